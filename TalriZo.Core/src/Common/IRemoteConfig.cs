using System;

namespace TalriZo.Common
{
    /// <summary>
    /// Result may come from cache or from a fresh fetch.
    /// </summary>
    public interface IRemoteConfig<T>
    {
        /// <summary>
        /// Gets the remote config, this could return cached data or it could update the config
        /// </summary>
        /// <returns>A stream of the configuration</returns>
        IObservable<T> Get();
    }
}
