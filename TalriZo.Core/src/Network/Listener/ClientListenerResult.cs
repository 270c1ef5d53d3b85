using System;
using System.Net.Sockets;

namespace TalriZo.Network.Listener
{
    /// <summary>
    /// A phone that passed the handshake: its open connection and the config it sent.
    /// </summary>
    public class ClientListenerResult
    {
        public ClientListenerResult(TcpClient connection, ClientConfig config)
        {
            Connection = connection ?? throw new ArgumentNullException(nameof(connection));
            Config = config ?? throw new ArgumentNullException(nameof(config));
        }

        public TcpClient Connection { get; }

        public ClientConfig Config { get; }
    }
}
