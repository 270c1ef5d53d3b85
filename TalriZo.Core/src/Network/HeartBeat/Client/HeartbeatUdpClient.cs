/*
 * Owns one UdpClient, which Bind creates on all interfaces at the given port. Receive blocks until
 * a datagram arrives and sets the sender's endpoint, and Dispose closes the socket.
 */
using System;
using System.Net;
using System.Net.Sockets;

namespace TalriZo.Network.HeartBeat.Client
{
    /// <summary>
    /// Receives the phones' heartbeat datagrams on the main port.
    /// </summary>
    public class HeartbeatUdpClient : IHeartbeatUdpClient
    {
        private readonly int _port;
        /// <summary>
        /// Stays null until Bind; Receive before Bind throws NullReferenceException, but Dispose
        /// accepts an unbound client.
        /// </summary>
        private UdpClient _client;

        public HeartbeatUdpClient(int port)
        {
            _port = port;
        }

        public void Bind()
        {
            _client = new UdpClient(new IPEndPoint(IPAddress.Any, _port));
        }

        public byte[] Receive(ref IPEndPoint endpoint)
        {
            return _client.Receive(ref endpoint);
        }

        public void Dispose()
        {
            _client?.Close();
        }
    }
}
