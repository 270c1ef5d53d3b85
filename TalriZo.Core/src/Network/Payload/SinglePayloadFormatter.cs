/*
 * Yields each input segment unchanged as the only output, with no framing or buffering.
 */
using System;
using System.Collections.Generic;

namespace TalriZo.Network.Payload
{
    public class SinglePayloadFormatter : PayloadFormatter
    {
        public override IEnumerable<ArraySegment<byte>> Format(ArraySegment<byte> segment)
        {
            yield return segment;
        }
    }
}
