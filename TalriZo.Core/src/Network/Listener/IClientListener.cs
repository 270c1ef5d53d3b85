using System;

namespace TalriZo.Network.Listener
{
    /// <summary>
    /// Stop ends listening started by Listen.
    /// </summary>
    public interface IClientListener
    {
        /// <summary>
        /// Starts listening for new clients on a separate thread, the returned observable gets notified when a new client has connected   
        /// </summary>
        /// <param name="serverConfig">The serverconfig used by the client</param>
        /// <returns>Stream of new connected clients</returns>
        IObservable<ClientListenerResult> Listen(ServerConfig serverConfig);

        /// <summary>
        /// Stop the listening for new connections
        /// </summary>
        void Stop();
    }
}
