using System;
using System.Net;
using System.Net.Sockets;
using TalriZo.Network.Config;

namespace TalriZo.Sessions
{
    /// <summary>
    /// A session with the phone it serves and the connection the phone opened. Disposing it
    /// closes that connection.
    /// </summary>
    public class SessionContext : IDisposable
    {
        private readonly TcpClient _connection;

        public SessionContext(Session session, ClientNetworkConfig clientNetworkConfig, TcpClient connection)
        {
            Session = session ?? throw new ArgumentNullException(nameof(session));
            ClientNetworkConfig = clientNetworkConfig ?? throw new ArgumentNullException(nameof(clientNetworkConfig));
            _connection = connection ?? throw new ArgumentNullException(nameof(connection));
        }

        public Session Session { get; }

        public ClientNetworkConfig ClientNetworkConfig { get; }

        public string ClientName => ClientNetworkConfig.Config.Name;

        public IPAddress ClientAddress => ClientNetworkConfig.ClientAddress;

        /// <summary>
        /// Messages go both ways over the connection only when the phone asked for them.
        /// </summary>
        public bool HasMessageStream() => ClientNetworkConfig.Config.IsMessagesActivated();

        public System.IO.Stream GetMessageStream() => _connection.GetStream();

        public void Dispose()
        {
            _connection.Close();
        }
    }
}
