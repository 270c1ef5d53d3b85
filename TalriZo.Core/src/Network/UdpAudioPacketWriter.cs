/*
 * Sends each packet as one UDP datagram to a fixed endpoint, then hands the packet's array back to
 * ArrayPool. After Dispose, Write skips the send but still returns the array.
 */
using System;
using System.Net;
using System.Net.Sockets;
using TalriZo.Utils.Arrays;

namespace TalriZo.Network
{
    public class UdpAudioPacketWriter : IAudioPacketWriter
    {
        private readonly UdpClient _udpClient;
        private readonly IPEndPoint _remoteEndPoint;
        private bool _isDisposed;

        public UdpAudioPacketWriter(UdpClient udpClient, IPEndPoint remoteEndPoint)
        {
            _udpClient = udpClient ?? throw new ArgumentNullException(nameof(udpClient));
            _remoteEndPoint = remoteEndPoint ?? throw new ArgumentNullException(nameof(remoteEndPoint));
        }

        public void Write(ArraySegment<byte> bytes)
        {
            if (!_isDisposed)
            {
                _udpClient.Send(bytes.Array, bytes.Count, _remoteEndPoint);
            }

            ArrayPool.Return(bytes.Array);
        }

        public void Dispose()
        {
            _isDisposed = true;
            // Disposes the UdpClient supplied by the caller, so the caller must not use it
            // afterwards.
            _udpClient?.Dispose();
        }
    }
}
