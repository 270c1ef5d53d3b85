/*
 * Shows which version is available and turns the download command into a call to the callback with
 * that update. The command passes whatever update the latest SetStatus stored, so SetStatus must
 * run before it is used.
 */
using System;
using System.Windows.Input;
using TalriZo.Updates;
using TalriZo.Views.Common;
using TalriZo.Views.Updates.Status;
using ViewLibrary.ViewModel;

namespace TalriZo.Views.Updates.ViewModels
{
    public class UpdateAvailableStateVM : IUpdateStateVM
    {
        private readonly Action<AppUpdate> _onDownload;
        private AppUpdate _update;

        public UpdateAvailableStateVM(Action<AppUpdate> onDownload)
        {
            _onDownload = onDownload ?? throw new ArgumentNullException(nameof(onDownload));
            // The lambda reads _update when clicked, not when built, so it always passes the
            // newest status's update.
            DownloadCommand = new DelegateCommand(() => _onDownload(_update));
        }

        public ObservableValue<string> Title { get; } = new ObservableValue<string>();

        public ICommand DownloadCommand { get; }

        public void SetStatus(IStatus status)
        {
            // The cast throws for any other status, so the caller must check IsTypeMatch first, as
            // UpdateCardVM's Render does.
            _update = ((UpdateAvailableStatus)status).Update;
            Title.Value = $"Version {_update.Version} is available";
        }

        public bool IsTypeMatch(IStatus status) => status is UpdateAvailableStatus;
    }
}
