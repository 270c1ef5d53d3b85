using System;

namespace TalriZo.Network
{
    /// <summary>
    /// Disposing the writer releases its underlying connection.
    /// </summary>
    public interface IAudioPacketWriter : IDisposable
    {
        /// <summary>
        /// Writes data to the stream, typically over network TCP
        /// </summary>
        /// <param name="segment">The buffer to write, also includes a length parameter</param>
        void Write(ArraySegment<byte> segment);
    }
}
