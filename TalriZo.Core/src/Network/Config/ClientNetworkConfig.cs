using System;
using System.Net;

namespace TalriZo.Network.Config
{
    /// <summary>
    /// What a connected phone asked for, and where it is.
    /// </summary>
    public class ClientNetworkConfig
    {
        public ClientNetworkConfig(ClientConfig config, IPAddress clientAddress)
        {
            Config = config ?? throw new ArgumentNullException(nameof(config));
            ClientAddress = clientAddress ?? throw new ArgumentNullException(nameof(clientAddress));
        }

        public ClientConfig Config { get; }

        public IPAddress ClientAddress { get; }
    }
}
