/*
 * Keeps a local copy of a remote file current. It downloads when the local file is missing, empty
 * or older than the server's last-modified time, and it deletes the target if the download fails.
 * The check and the download both run through Observable.Start. Callers receive one Unit once the
 * file is up to date, whether a download was needed or not.
 */
namespace TalriZo.Cache
{
    using System;
    using System.IO;
    using System.Reactive;
    using System.Reactive.Linq;
    using IO;
    using Rx;
    using Utils;
    using Web;

    public class CachedFileDownloader : ICachedFileDownloader
    {
        private readonly IFileSystem _fileSystem;
        private readonly IWebClient _webClient;

        public CachedFileDownloader(IFileSystem fileSystem, IWebClient webClient)
        {
            _fileSystem = fileSystem ?? throw new ArgumentNullException(nameof(fileSystem));
            _webClient = webClient ?? throw new ArgumentNullException(nameof(webClient));
        }

        public IObservable<Unit> DownloadIfNecessary(string sourceUrl, string targetPath)
        {
            if (string.IsNullOrWhiteSpace(sourceUrl))
            {
                throw new ArgumentException("Value cannot be null or whitespace.", nameof(sourceUrl));
            }

            if (string.IsNullOrWhiteSpace(targetPath))
            {
                throw new ArgumentException("Value cannot be null or whitespace.", nameof(targetPath));
            }

            // Observable.Start begins the check as soon as this method is called, not on
            // subscription, and runs it on the default scheduler.
            return Observable
                .Start(() => ShouldDownload(sourceUrl, targetPath))
                .SelectMany(shouldDownload => shouldDownload
                    ? TryUpdateCache(sourceUrl, targetPath)
                    : Observable.Return(Unit.Default));
        }

        /// <summary>
        /// A missing or zero-length file returns true without contacting the server. Otherwise, for
        /// example, a file written at 09:00 UTC returns true when the server reports 10:00 UTC, and
        /// false when it reports 09:00 or earlier.
        /// </summary>
        private bool ShouldDownload(string sourceUrl, string targetPath)
        {
            if (!_fileSystem.Exists(targetPath))
            {
                return true;
            }

            var fileInfo = _fileSystem.GetFileInfo(targetPath);
            if (fileInfo.Length == 0)
            {
                return true;
            }

            var localModificationDate = fileInfo.LastWriteTimeUtc;
            var onlineModificationDate = GetOnlineLastModificationDateUtc(sourceUrl);

            return localModificationDate < onlineModificationDate;
        }

        private IObservable<Unit> TryUpdateCache(string sourceUrl, string targetPath)
        {
            // On failure the target is removed, so the next ShouldDownload finds no file and
            // downloads again instead of keeping what was left.
            return UpdateCache(sourceUrl, targetPath)
                .DoOnError(_ => TryDelete(targetPath))
                .Select(t => Unit.Default);
        }

        private void TryDelete(string targetPath)
        {
            try
            {
                if (_fileSystem.Exists(targetPath))
                {
                    _fileSystem.Delete(targetPath);
                }
            }
            catch (Exception exception)
            {
                // A failed deletion is only reported, so it never replaces the download error.
                Analytics.SendEvent("downloader", "failed_to_delete_file", Path.GetFileName(targetPath));
                Analytics.SendException(exception);
            }
        }

        private IObservable<object> UpdateCache(string sourceUrl, string targetPath)
        {
            return Observable.Start<object>(() =>
            {
                Analytics.SendEvent("cache", "updating_local_file", Path.GetFileName(targetPath));

                // The directory must exist first, because the download writes directly to
                // targetPath.
                _fileSystem.EnsureDirectoryExists(Path.GetDirectoryName(targetPath));
                _webClient.DownloadFile(sourceUrl, targetPath);

                return new object();
            });
        }

        private DateTime GetOnlineLastModificationDateUtc(string sourceUrl)
        {
            return _webClient.GetLastModifiedDateUtc(sourceUrl);
        }
    }
}
