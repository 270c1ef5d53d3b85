/*
 * Simulates the phone over a real TCP connection to the server's main port. The constructor sends
 * the ClientConfig at once; callers then read the ServerConfig and exchange length-delimited
 * protobuf Messages on the same stream. Heartbeats are sent separately as one-byte UDP datagrams
 * to the same port number. The ten-second receive timeout keeps a missing reply from blocking a
 * test forever.
 */
using System;
using System.Net;
using System.Net.Sockets;
using Google.Protobuf;
using TalriZo.Network;

namespace TalriZo.Tests.Support
{
    /// <summary>
    /// Plays the phone: connects, sends its ClientConfig, reads the ServerConfig, then exchanges
    /// messages and sends heartbeats.
    /// </summary>
    public sealed class TestPhone : IDisposable
    {
        private readonly TcpClient _connection;
        private readonly NetworkStream _stream;
        private readonly int _port;

        public TestPhone(TestServer server, ClientConfig config)
        {
            _port = server.Config.MainPort;
            _connection = new TcpClient();
            _connection.Connect(IPAddress.Loopback, _port);
            // Once the timeout has passed, a blocked read throws IOException instead of waiting
            // on.
            _connection.ReceiveTimeout = 10000;
            _stream = _connection.GetStream();
            // The config goes out with a varint length prefix, the same framing Send and Receive
            // use afterwards.
            config.WriteDelimitedTo(_stream);
        }

        /// <summary>
        /// Every phone claims 48 kHz, 16-bit stereo. Only the name, version, messages feature and
        /// premium flag vary.
        /// </summary>
        public static ClientConfig Config(string name, string version = "1.0.0", bool messages = true, bool premium = false) =>
            new ClientConfig
            {
                Name = name,
                AppVersion = version,
                SampleRate = 48000,
                Bits = 16,
                Channels = 2,
                IsPremium = premium,
                RequestedFeatures = new Features { Messages = new MessagesFeature { Activated = messages } }
            };

        public ServerConfig ReadServerConfig() => ServerConfig.Parser.ParseDelimitedFrom(_stream);

        public void Send(Message message) => message.WriteDelimitedTo(_stream);

        public Message Receive() => Message.Parser.ParseDelimitedFrom(_stream);

        /// <summary>
        /// True once the server has closed the connection.
        /// </summary>
        public bool IsClosedByServer()
        {
            try
            {
                // Read returns 0 after an orderly close, and an IOException from a reset or the
                // timeout also counts as closed. If a byte is waiting instead, it is consumed and
                // the result is false.
                return _stream.Read(new byte[1], 0, 1) == 0;
            }
            catch (System.IO.IOException)
            {
                return true;
            }
        }

        public void SendHeartbeat()
        {
            using (var udp = new UdpClient())
            {
                // A new UDP socket is used for each beat, and it sends a single byte.
                udp.Send(new byte[] { 1 }, 1, new IPEndPoint(IPAddress.Loopback, _port));
            }
        }

        public void Dispose()
        {
            _connection.Close();
        }
    }
}
