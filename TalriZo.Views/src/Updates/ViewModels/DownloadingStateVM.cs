using TalriZo.Views.Common;
using TalriZo.Views.Updates.Status;

namespace TalriZo.Views.Updates.ViewModels
{
    /// <summary>
    /// The downloader reports no progress, so the view shows an indeterminate bar.
    /// </summary>
    public class DownloadingStateVM : IUpdateStateVM
    {
        public ObservableValue<string> Title { get; } = new ObservableValue<string>();

        public void SetStatus(IStatus status)
        {
            Title.Value = $"Downloading version {((DownloadingStatus)status).Update.Version}...";
        }

        public bool IsTypeMatch(IStatus status) => status is DownloadingStatus;
    }
}
