/*
 * Tests AppUpdateChecker and AppUpdateDownloader against release JSON and an installer served by
 * LoopbackHttpServer. Each test instance uses its own release path. Dispose stops the server and
 * deletes the local copy of that file, whose path is derived from the same URL. Every wait is
 * bounded by Patience.
 */
using System;
using System.IO;
using System.Reactive.Linq;
using TalriZo.Cache;
using TalriZo.Common;
using TalriZo.IO;
using TalriZo.Tests.Utils;
using TalriZo.Updates;
using TalriZo.Utils;
using TalriZo.Web;
using Xunit;

namespace TalriZo.Tests.Services
{
    public class AppUpdateTests : IDisposable
    {
        /// <summary>
        /// Every served file carries this fixed Last-Modified time.
        /// </summary>
        private static readonly DateTime Published = new DateTime(2024, 3, 1, 10, 0, 0, DateTimeKind.Utc);
        private static readonly TimeSpan Patience = TimeSpan.FromSeconds(10);

        private readonly LoopbackHttpServer _server = new LoopbackHttpServer();
        private readonly AppUpdateChecker _checker = new AppUpdateChecker(new CachedFileDownloader(new FileSystem(), new WebClient()));
        private readonly string _path = $"/latest-{Guid.NewGuid():N}.json";

        public AppUpdateTests()
        {
            TestLogger.EnsureInitialized();
        }

        [Fact]
        public void TheRunningVersionIsNotOffered()
        {
            // The release has the same version as the running one. ToList collects all offered
            // updates, so an empty list means none was offered.
            var url = _server.Put(_path, Release("1.9.0", _server.BaseUrl + "/setup.exe"), Published);

            var updates = _checker.CheckForUpdate(url, "1.9.0").ToList().Timeout(Patience).Wait();

            Assert.Empty(updates);
        }

        /// <summary>
        /// A 404 surfaces as a WebException, and a 200 with an empty body as an
        /// InvalidDataException.
        /// </summary>
        [Theory]
        [InlineData(404, "", typeof(System.Net.WebException))]
        [InlineData(200, "", typeof(InvalidDataException))]
        public void AMissingOrBrokenReleaseFileFailsTheCheck(int status, string body, Type expected)
        {
            var url = _server.Put(_path, body, Published, status);

            // Wait rethrows the error from the stream, and Record.Exception captures it for the
            // type check.
            var error = Record.Exception(() => _checker.CheckForUpdate(url, "1.9.0").ToList().Timeout(Patience).Wait());

            Assert.IsType(expected, error);
        }

        [Fact]
        public void TheOfferedInstallerIsDownloadedIntoTheUpdatesFolder()
        {
            var installer = $"/TalriZo-{Guid.NewGuid():N}.exe";
            _server.Put(installer, "MZ installer bytes", Published);
            var url = _server.Put(_path, Release("2.0.0", _server.BaseUrl + installer), Published);
            var downloader = new AppUpdateDownloader(new WebClient(), new FileSystem());

            // Wait returns the single update offered for version 2.0.0.
            var update = _checker.CheckForUpdate(url, "1.9.0").Timeout(Patience).Wait();
            var path = downloader.Download(update).Timeout(Patience).Wait();
            try
            {
                // The installer lands in Updates under the application data folder, named after
                // the URL's file part without its leading slash.
                Assert.Equal(Path.Combine(Paths.GetApplicationDataFolderPath(), "Updates", installer.Substring(1)), path);
                Assert.Equal("MZ installer bytes", File.ReadAllText(path));
            }
            finally
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// Builds a minimal release file holding only the version and download_url fields.
        /// </summary>
        private static string Release(string version, string downloadUrl) =>
            $"{{\"version\":\"{version}\",\"download_url\":\"{downloadUrl}\"}}";

        public void Dispose()
        {
            _server.Dispose();
            // Removes the local copy that CachedFileDownloader kept for this instance's release
            // URL.
            File.Delete(new ConfigFile(_server.BaseUrl + _path).GetLocalPath());
        }
    }
}
