using System.Net;
using System.Net.Sockets;

namespace TalriZo.Config
{
    /// <summary>
    /// Ports for the main connection and for broadcasts.
    /// </summary>
    public interface IAppConfig
    {
        int MainPort { get; }
        
        int BroadcastPort { get; }

        /// <summary>
        /// Where the discovery datagrams go.
        /// </summary>
        IPAddress BroadcastAddress { get; }
    }
}
