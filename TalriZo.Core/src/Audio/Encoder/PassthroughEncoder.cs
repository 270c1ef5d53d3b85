/*
 * Yields each input segment as it is, unencoded, so the caller gets back the same array.
 */
using System;
using System.Collections.Generic;

namespace TalriZo.Audio.Encoder
{
    public class PassthroughEncoder : IEncoder
    {
        public IEnumerable<ArraySegment<byte>> Encode(ArraySegment<byte> segment)
        {
            yield return segment;
        }

        public void Dispose()
        {
        }
    }
}
