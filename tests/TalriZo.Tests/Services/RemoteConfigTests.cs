/*
 * Tests RemoteConfig, built as Create shows, against a LoopbackHttpServer. Links JSON is
 * downloaded, mapped to a LinkCollection and kept as a local file, and it is replaced only when
 * the server's Last-Modified is newer. Each read builds a fresh RemoteConfig with its own
 * MemoryCache, so only the local file and the server keep state between reads. Dispose releases
 * the caches, stops the server and deletes that local file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using System.Runtime.Caching;
using TalriZo.Cache;
using TalriZo.Common;
using TalriZo.IO;
using TalriZo.Links;
using TalriZo.Links.Dto;
using TalriZo.Tests.Utils;
using TalriZo.Web;
using Xunit;

namespace TalriZo.Tests.Services
{
    public class RemoteConfigTests : IDisposable
    {
        private static readonly DateTime Published = new DateTime(2024, 3, 1, 10, 0, 0, DateTimeKind.Utc);
        /// <summary>
        /// Two links; the second has a subtitle that is a single space.
        /// </summary>
        private const string Guide = "{\"links\":[{\"title\":\"Guide\",\"subtitle\":\"First steps\",\"url\":\"https://soundbridge.example/guide\"},{\"title\":\"Forum\",\"subtitle\":\" \",\"url\":\"https://soundbridge.example/forum\"}]}";
        private const string Faq = "{\"links\":[{\"title\":\"FAQ\",\"url\":\"https://soundbridge.example/faq\"}]}";

        private readonly LoopbackHttpServer _server = new LoopbackHttpServer();
        private readonly string _path;
        private readonly string _url;
        private readonly List<IDisposable> _caches = new List<IDisposable>();

        public RemoteConfigTests()
        {
            TestLogger.EnsureInitialized();
            _path = $"/config-{Guid.NewGuid():N}.json";
            _url = _server.BaseUrl + _path;
        }

        [Fact]
        public void LinksAreDownloadedOnceAndReplacedOnlyByANewerCopy()
        {
            _server.Put(_path, Guide, Published);
            var first = ReadLinks();
            // Forum's blank subtitle comes back empty after mapping.
            Assert.Equal(new[] { "Guide|First steps|https://soundbridge.example/guide", "Forum||https://soundbridge.example/forum" },
                first.Select(t => $"{t.Title}|{t.Subtitle}|{t.Url}"));

            // Same date, other content: the local copy is kept without a second download.
            _server.Put(_path, Faq, Published);
            Assert.Equal("Guide", ReadLinks().First().Title);
            // Gets counts only GET requests, so a count of one shows the second read fetched no
            // body.
            Assert.Equal(1, _server.Gets(_path));

            // A Last-Modified one hour newer leads to a fresh download and a second GET.
            _server.Put(_path, Faq, Published.AddHours(1));
            Assert.Equal("FAQ", Assert.Single(ReadLinks()).Title);
            Assert.Equal(2, _server.Gets(_path));
        }

        [Fact]
        public void AFailingServerGivesTheDefaultFirstAndTheLocalCopyOnceThereIsOne()
        {
            // With the server failing and no local copy yet, the result is the default, an empty
            // collection made by new TModel().
            _server.Put(_path, "", Published, 500);
            Assert.Empty(ReadLinks());

            _server.Put(_path, Faq, Published);
            Assert.Single(ReadLinks());

            // The server fails again, this time with a newer date, so the FAQ copy saved by the
            // previous read is returned.
            _server.Put(_path, "", Published.AddHours(1), 503);
            Assert.Equal("FAQ", Assert.Single(ReadLinks()).Title);
        }

        /// <summary>
        /// A new instance per read, as at a new start of the program: each one keeps its result.
        /// </summary>
        private LinkCollection ReadLinks()
        {
            return Create<LinksRootDto, LinkCollection>(LinkMapper.Map).Get().Timeout(TimeSpan.FromSeconds(10)).Wait();
        }

        /// <summary>
        /// Joined as AppBootstrapper joins it.
        /// </summary>
        private IRemoteConfig<TModel> Create<TDto, TModel>(Func<TDto, TModel> map) where TModel : class, new()
        {
            // Each cache gets a unique name so that instances share nothing. It is kept in the
            // list so Dispose can release it.
            var cache = new MemoryCache("test-" + Guid.NewGuid().ToString("N"));
            _caches.Add(cache);
            return new RemoteConfig<TModel>(new ConfigFile(_url), new CachedFileDownloader(new FileSystem(), new WebClient()),
                new ConfigReader<TDto, TModel>(map), cache, () => new TModel());
        }

        public void Dispose()
        {
            _caches.ForEach(t => t.Dispose());
            _server.Dispose();
            File.Delete(new ConfigFile(_url).GetLocalPath());
        }
    }
}
