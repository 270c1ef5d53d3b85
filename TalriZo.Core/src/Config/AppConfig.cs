using System.Net;

namespace TalriZo.Config
{
    /// <summary>
    /// Holds both port numbers as given, with no range check.
    /// </summary>
    public class AppConfig : IAppConfig
    {
        /// <summary>
        /// The discovery datagrams go to the broadcast address unless another is given.
        /// </summary>
        public AppConfig(int mainPort, int broadcastPort, IPAddress broadcastAddress = null)
        {
            BroadcastAddress = broadcastAddress ?? IPAddress.Broadcast;
            BroadcastPort = broadcastPort;
            MainPort = mainPort;
        }

        public int MainPort { get; }

        public int BroadcastPort { get; }

        public IPAddress BroadcastAddress { get; }
    }
}
