/*
 * Contract: turn one input segment into a sequence of segments to send.
 */
using System;
using System.Collections.Generic;

namespace TalriZo.Network.Payload
{
    public abstract class PayloadFormatter
    {
        public abstract IEnumerable<ArraySegment<byte>> Format(ArraySegment<byte> segment);
    }
}
