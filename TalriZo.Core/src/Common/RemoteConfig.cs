namespace TalriZo.Common
{
    using System;
    using System.Reactive;
    using System.Reactive.Linq;
    using System.Reactive.Subjects;
    using System.Runtime.Caching;
    using Cache;
    using Rx;
    using Utils;

    /// <summary>
    /// Supplies a configuration model that is refreshed from a remote file, cached on disk and
    /// shared between callers. Get hands out one published observable per cache entry. That
    /// observable downloads the file if needed, then reads it. It falls back to the default factory
    /// when the download fails, the file is absent or blank, or reading throws. The observable
    /// lives in a MemoryCache entry whose removal disconnects it.
    /// </summary>
    public class RemoteConfig<TModel> : IRemoteConfig<TModel> where TModel: class
    {
        private readonly ICachedFileDownloader _downloader;
        private readonly IConfigReader<TModel> _configReader;
        private readonly ConfigFile _config;
        private readonly MemoryCache _cache;
        private readonly Func<TModel> _defaultValueFactory;

        public RemoteConfig(ConfigFile config, ICachedFileDownloader downloader, IConfigReader<TModel> configReader, MemoryCache cache, Func<TModel> defaultValueFactory)
        {
            _downloader = downloader ?? throw new ArgumentNullException(nameof(downloader));
            _config = config ?? throw new ArgumentNullException(nameof(config));
            _configReader = configReader ?? throw new ArgumentNullException(nameof(configReader));
            _cache = cache ?? throw new ArgumentNullException(nameof(cache));
            _defaultValueFactory = defaultValueFactory ?? throw new ArgumentNullException(nameof(defaultValueFactory));
        }

        public IObservable<TModel> Get()
        {
            // The lock makes concurrent first calls share one observable instead of each starting
            // its own download.
            lock (this)
            {
                var cached = _cache["observable"] as IObservable<TModel>;
                if (cached != null)
                {
                    return cached;
                }

                // PublishLast with an immediate Connect starts the work now and replays the single
                // final model to every present and later subscriber.
                var published = CreateObservable().PublishLast();
                var connection = published.Connect();

                cached = published;

                // Sliding expiration keeps the entry alive as long as Get reads it at least once
                // an hour. Once the entry is evicted, the callback disconnects, and the next Get
                // starts a fresh download and read.
                _cache.Set("observable", cached, new CacheItemPolicy
                {
                    SlidingExpiration = RemoteConfigConstants.ConfigCacheTime,
                    RemovedCallback = (CacheEntryRemovedArguments args) =>
                    {
                        connection.Dispose();
                    }
                });

                return cached;
            }
        }

        private IObservable<TModel> CreateObservable()
        {
            return _downloader
                .DownloadIfNecessary(_config.LinkUrl, _config.GetLocalPath())
                .Catch((Exception t) =>
                {
                    Analytics.SendEvent("remote_config", "failed_to_download", t.Message);
                    Analytics.SendException(t);

                    return Observable.Return(Unit.Default);
                })
                .SwitchMap(_ => TryRead());
        }

        private IObservable<TModel> TryRead()
        {
            return Observable.Start(() =>
            {
                try
                {
                    var result = _configReader.Read(_config);
                    if (result == null)
                    {
                        result = GetDefaultValue();
                    }
                    return result;
                }
                catch (Exception exception)
                {
                    Analytics.SendEvent("remote_config", "failed_to_read", _config.GetName());
                    Analytics.SendException(exception);

                    return GetDefaultValue();
                }
            });
        }

        private TModel GetDefaultValue()
        {
            var defaultValue = _defaultValueFactory();
            if (defaultValue == null)
            {
                // This check means the model observable never emits null; a null factory result
                // makes it end with an error instead.
                throw new InvalidOperationException("The default value factory can't return a null value.");
            }
            return defaultValue;
        }
    }
}
