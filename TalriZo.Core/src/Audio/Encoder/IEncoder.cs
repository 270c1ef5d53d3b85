using System;
using System.Collections.Generic;

namespace TalriZo.Audio.Encoder
{
    /// <summary>
    /// Output may lag input, since the encoder can need more audio before it emits a frame.
    /// </summary>
    public interface IEncoder : IDisposable
    {
        /// <summary>
        /// Encodes the segment using an audio compressor
        /// </summary>
        /// <param name="segment">The audio segment</param>
        /// <returns>Encoded segments (sometimes we may need more from the compressor to return a correctly compressed audio segment)</returns>
        IEnumerable<ArraySegment<byte>> Encode(ArraySegment<byte> segment);
    }
}
