/*
 * Turns each non-empty payload from the wrapped formatter into a serialized StreamData message.
 * The cached entries are what RetransmissionMessageHandler searches when a client asks for a tick
 * again.
 */
using System;
using System.Collections.Generic;
using TalriZo.Network.Stream;
using TalriZo.Utils;
using TalriZo.Utils.Arrays;
using Google.Protobuf;

namespace TalriZo.Network.Payload
{
    /// <summary>
    /// Decorates another formatter. Every non-empty payload it yields is stamped with a tick and timestamp,
    /// cached for retransmission, and serialized.
    /// </summary>
    public class StreamDataPayloadFormatter : PayloadFormatter
    {
        private readonly PayloadTickTracker _payloadTickTracker;
        private readonly PayloadFormatter _decoratedFormatter;
        private readonly PacketCache _packetCache;

        public StreamDataPayloadFormatter(PayloadTickTracker payloadTickTracker,
                                          PayloadFormatter decoratedFormatter,
                                          PacketCache packetCache)
        {
            _payloadTickTracker = payloadTickTracker ?? throw new ArgumentNullException(nameof(payloadTickTracker));
            _decoratedFormatter = decoratedFormatter ?? throw new ArgumentNullException(nameof(decoratedFormatter));
            _packetCache = packetCache ?? throw new ArgumentNullException(nameof(packetCache));
        }

        public override IEnumerable<ArraySegment<byte>> Format(ArraySegment<byte> inputPayload)
        {
            // As an iterator, nothing runs until the caller enumerates the result, including tick
            // generation and caching. The wrapped formatter advances in step.
            foreach (var formattedPayload in _decoratedFormatter.Format(inputPayload))
            {
                // An empty payload stays empty, so NetworkCapture drops it as it drops the others.
                yield return formattedPayload.Count > 0 ? WrapInStreamData(formattedPayload) : formattedPayload;
            }
        }

        private ArraySegment<byte> WrapInStreamData(ArraySegment<byte> formattedPayload)
        {
            // A tick is taken only for non-empty payloads. The empty results MultiPayloadFormatter
            // yields between flushes therefore leave no gaps in the tick sequence.
            var data = new StreamData
            {
                Tick = _payloadTickTracker.Generate(),
                TimestampMs = TimeUtils.ElapsedMsSinceEpoch,
                Payload = ByteString.CopyFrom(formattedPayload.Array, 0, formattedPayload.Count),
                PayloadSize = formattedPayload.Count
            };
            _packetCache.Cache(data);
            // The bytes were already copied into the ByteString, so the StreamData no longer needs
            // the pooled array when it goes back to ArrayPool.
            ArrayPool.Return(formattedPayload.Array);
            // The returned array comes from ToByteArray, and the segment spans its whole length,
            // which is what CalculateSize reports.
            return new ArraySegment<byte>(data.ToByteArray(), 0, data.CalculateSize());
        }
    }
}
