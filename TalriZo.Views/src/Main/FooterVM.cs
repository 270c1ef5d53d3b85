/*
 * Supplies footer data: the app version, a command that opens the product website through the
 * shell, and a premium status label. OnChildInitialize subscribes to the premium stream and
 * returns that subscription, and each emitted flag passes through Render into PremiumStatusText,
 * which stays null until the first value arrives.
 */
using System;
using System.Diagnostics;
using System.Reactive;
using System.Windows.Input;
using ViewLibrary.ViewModel;
using TalriZo.Premium;
using TalriZo.Rx;
using TalriZo.Views.Common;
using TalriZo.Utils;

namespace TalriZo.Views.Main {
    public class FooterVM : ChildScreenBase {
        private readonly PremiumManager _premiumManager;
        private readonly ISchedulers _schedulers;
        private ICommand _openWebsiteCommand;

        public ObservableValue<string> PremiumStatusText { get; } = new ObservableValue<string>(null);

        public FooterVM(PremiumManager premiumManager, ISchedulers schedulers) {
            _premiumManager = premiumManager ?? throw new ArgumentNullException(nameof(premiumManager));
            _schedulers = schedulers ?? throw new ArgumentNullException(nameof(schedulers));
        }

        public string AppVersion => AppUtils.GetSemVer();

        /// <summary>
        /// Created on first read and reused after that; CanExecute is always true.
        /// </summary>
        public ICommand OpenWebsiteCommand => _openWebsiteCommand ?? (_openWebsiteCommand = new DelegateCommand {
            CanExecuteDelegate = prm => true,
            ExecuteDelegate = prm => OpenWebsite()
        });

        private void OpenWebsite() {
            Process.Start("https://soundbridge.example");
        }

        public override IDisposable OnChildInitialize() {
            return _premiumManager.IsPremiumStream(_schedulers.Io()).Subscribe(Render);
        }

        public void Render(bool isPremium) {
            PremiumStatusText.Value = isPremium ? "Premium" : "Free";
        }
    }
}
