using System;
using System.Reactive;

namespace TalriZo.Network
{
    /// <summary>
    /// Announces a running server on the local network, using the given config.
    /// </summary>
    public interface IServerBroadcaster
    {
        /// <summary>
        /// Starts the server broadcasting.
        /// </summary>
        /// <param name="config">The server config to broadcast</param>
        /// <returns>An observable with an unit result, which confirms each broadcast has been sent</returns>
        IObservable<Unit> StartBroadcast(ServerConfig config);

    }

    
}
