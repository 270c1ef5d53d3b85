/*
 * Builds the SessionContext for each accepted connection: a Session from the provider, the
 * handshake config paired with the phone's remote address, and the connection itself.
 */
using System;
using System.Net;
using TalriZo.Network.Config;
using TalriZo.Network.Listener;

namespace TalriZo.Sessions
{
    /// <summary>
    /// Turns a phone that passed the handshake into a new session from the container.
    /// </summary>
    public class SessionFactory
    {
        /// <summary>
        /// Invoked once per Create call.
        /// </summary>
        private readonly Func<Session> _sessionProvider;

        public SessionFactory(Func<Session> sessionProvider)
        {
            _sessionProvider = sessionProvider ?? throw new ArgumentNullException(nameof(sessionProvider));
        }

        public SessionContext Create(ClientListenerResult result)
        {
            if (result == null) throw new ArgumentNullException(nameof(result));

            // The socket's remote endpoint supplies the phone's IP; its port is dropped.
            var address = ((IPEndPoint)result.Connection.Client.RemoteEndPoint).Address;
            return new SessionContext(
                _sessionProvider(),
                new ClientNetworkConfig(result.Config, address),
                result.Connection);
        }
    }
}
