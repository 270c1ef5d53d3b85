/*
 * Base for settings switches backed by a single bool setting: each subclass supplies how to read
 * and write the value and the analytics action name for each state. On initialize it reads the
 * value once with Observable.Start, subscribed on I/O and observed on the main thread, and pushes
 * it into the switch state. When the switch changes, it writes the value back and sends a
 * "settings" analytics event.
 */
using System;
using System.Reactive.Linq;
using TalriZo.Rx;
using TalriZo.Settings;
using TalriZo.Utils;
using TalriZo.Views.Common;

namespace TalriZo.Views.Settings
{
    public abstract class SimpleSwitchSettingsItemVM : SwitchSettingsItem, IChildScreen
    {
        private readonly IAppSettings _settings;
        private readonly ISchedulers _schedulers;

        protected abstract bool Getter(IAppSettings settings);

        protected abstract void Setter(IAppSettings settings, bool newValue);

        protected abstract string TranslateAnalyticsAction(bool newValue);

        public SimpleSwitchSettingsItemVM(
            IAppSettings settings,
            ISchedulers schedulers)
        {
            _settings = settings ?? throw new ArgumentNullException(nameof(settings));
            _schedulers = schedulers ?? throw new ArgumentNullException(nameof(schedulers));
        }

        public IDisposable OnChildInitialize()
        {
            // Disposing the returned handle drops the pending read if the screen is torn down
            // before the value arrives.
            return Observable
                .Start(() => Getter(_settings))
                .SubscribeOnIoObserveOnMain(_schedulers)
                .Subscribe(ChangeIsCheckedValue);
        }

        /// <summary>
        /// Nothing happens on activation; the value is only read at initialize.
        /// </summary>
        public IDisposable OnChildActivation() => System.Reactive.Disposables.Disposable.Empty;

        /// <summary>
        /// Subclasses that override this must call base, or the value is neither stored nor logged.
        /// </summary>
        protected override void OnIsCheckedChanged(bool newValue)
        {
            Setter(_settings, newValue);
            Analytics.SendEvent("settings", TranslateAnalyticsAction(newValue));
        }
    }
}
