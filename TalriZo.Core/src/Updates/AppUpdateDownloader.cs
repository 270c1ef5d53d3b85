using System;
using System.Diagnostics;
using System.IO;
using System.Reactive.Linq;
using TalriZo.IO;
using TalriZo.Utils;
using TalriZo.Web;

namespace TalriZo.Updates
{
    public class AppUpdateDownloader
    {
        private readonly IWebClient _webClient;
        private readonly IFileSystem _fileSystem;

        public AppUpdateDownloader(IWebClient webClient, IFileSystem fileSystem)
        {
            _webClient = webClient ?? throw new ArgumentNullException(nameof(webClient));
            _fileSystem = fileSystem ?? throw new ArgumentNullException(nameof(fileSystem));
        }

        /// <summary>
        /// Downloads the installer into the app data's Updates folder, under the last segment of
        /// its address, and emits its path.
        /// </summary>
        public IObservable<string> Download(AppUpdate update)
        {
            if (update == null) throw new ArgumentNullException(nameof(update));

            return Observable.Start(() =>
            {
                var fileName = Path.GetFileName(new Uri(update.DownloadUrl).AbsolutePath);
                var folder = Path.Combine(Paths.GetApplicationDataFolderPath(), "Updates");
                var path = Path.Combine(folder, fileName);
                _fileSystem.EnsureDirectoryExists(folder);
                _webClient.DownloadFile(update.DownloadUrl, path);
                return path;
            });
        }

        /// <summary>
        /// Starts the downloaded installer; closing the running program is left to the installer.
        /// </summary>
        public void Start(string installerPath)
        {
            if (string.IsNullOrWhiteSpace(installerPath))
            {
                throw new ArgumentException("Value cannot be null or whitespace.", nameof(installerPath));
            }

            Process.Start(new ProcessStartInfo(installerPath) { UseShellExecute = true });
        }
    }
}
