using System;
using System.Net;

namespace TalriZo.Network.HeartBeat.Client
{
    /// <summary>
    /// Produces a new UDP client for each heartbeat listening attempt.
    /// </summary>
    public interface IHeartbeatUdpClientFactory
    {
        IHeartbeatUdpClient Create();
    }
    
    /// <summary>
    /// Bind must be called before Receive; Receive fills in the endpoint of the sender.
    /// </summary>
    public interface IHeartbeatUdpClient : IDisposable
    {
        /// <summary>
        /// Binds the client to the endpoint so listening can begin
        /// </summary>
        void Bind();
        
        /// <summary>
        /// Receives a byte array from the wire
        /// </summary>
        byte[] Receive(ref IPEndPoint endpoint);
    }
}
