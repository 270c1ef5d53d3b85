/*
 * Shows why an update check or download failed and offers a retry that hands the callback the
 * failed update, or null when the check itself failed. Both the reason and the update come from
 * the latest status given to SetStatus.
 */
using System;
using System.Windows.Input;
using TalriZo.Updates;
using TalriZo.Views.Common;
using TalriZo.Views.Updates.Status;
using ViewLibrary.ViewModel;

namespace TalriZo.Views.Updates.ViewModels
{
    public class UpdateFailedStateVM : IUpdateStateVM
    {
        private readonly Action<AppUpdate> _onRetry;
        private AppUpdate _update;

        /// <summary>
        /// onRetry gets the update whose download failed, or null to check again.
        /// </summary>
        public UpdateFailedStateVM(Action<AppUpdate> onRetry)
        {
            _onRetry = onRetry ?? throw new ArgumentNullException(nameof(onRetry));
            // _update is read when the command runs, so a retry follows the most recent failure.
            RetryCommand = new DelegateCommand(() => _onRetry(_update));
        }

        public ObservableValue<string> Reason { get; } = new ObservableValue<string>();

        public ICommand RetryCommand { get; }

        public void SetStatus(IStatus status)
        {
            var failure = (UpdateFailedStatus)status;
            // A null update here makes the retry check again rather than download again.
            _update = failure.Update;
            Reason.Value = failure.Reason;
        }

        public bool IsTypeMatch(IStatus status) => status is UpdateFailedStatus;
    }
}
