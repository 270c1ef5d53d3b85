using System;
using System.IO;
using System.Reactive.Linq;
using TalriZo.Cache;
using TalriZo.Common;
using TalriZo.Updates.Dto;
using TalriZo.Utils;

namespace TalriZo.Updates
{
    public class AppUpdateChecker
    {
        private readonly ICachedFileDownloader _downloader;
        private readonly IConfigReader<AppUpdate> _reader = new ConfigReader<AppUpdateDto, AppUpdate>(Map);

        public AppUpdateChecker(ICachedFileDownloader downloader)
        {
            _downloader = downloader ?? throw new ArgumentNullException(nameof(downloader));
        }

        /// <summary>
        /// Emits the published version when it is newer than the running one, then completes; it
        /// completes without a value when there is none. Failing to fetch or read the release
        /// file fails the stream. The program passes nothing: the release file is then
        /// LinkConstants.LatestRelease and the running version AppUtils.GetSemVer().
        /// </summary>
        public IObservable<AppUpdate> CheckForUpdate(string latestReleaseUrl = null,
            string currentVersion = null)
        {
            var file = new ConfigFile(latestReleaseUrl ?? LinkConstants.LatestRelease);
            return _downloader
                .DownloadIfNecessary(file.LinkUrl, file.GetLocalPath())
                .Select(_ => _reader.Read(file) ?? throw new InvalidDataException($"{file.GetName()} is empty."))
                .Where(update => AppUtils.IsSemVerInferiorTo(currentVersion ?? AppUtils.GetSemVer(), update.Version));
        }

        private static AppUpdate Map(AppUpdateDto dto)
        {
            if (dto == null) throw new ArgumentNullException(nameof(dto));

            return new AppUpdate(dto.Version, dto.DownloadUrl);
        }
    }
}
