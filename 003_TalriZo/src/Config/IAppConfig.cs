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
    }
}
