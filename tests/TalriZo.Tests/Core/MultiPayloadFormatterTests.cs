using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using TalriZo.Network.Payload;
using Xunit;

namespace TalriZo.Tests.Core
{
    public sealed class MultiPayloadFormatterTests
    {
        /// <summary>Splits a payload at its 4-byte big-endian length prefixes.</summary>
        private static List<byte[]> Chunks(byte[] payload, int count)
        {
            var chunks = new List<byte[]>();
            for (var at = 0; at < count;)
            {
                var length = (payload[at] << 24) | (payload[at + 1] << 16) | (payload[at + 2] << 8) | payload[at + 3];
                chunks.Add(payload.Skip(at + 4).Take(length).ToArray());
                at += 4 + length;
            }
            return chunks;
        }

        /// <summary>
        /// Formats a block of <paramref name="length"/> bytes of <paramref name="value"/> and
        /// describes each payload as its chunks, e.g. "40x1+40x2", payloads joined by " | ".
        /// </summary>
        private static string Format(PayloadFormatter formatter, int length, byte value) =>
            string.Join(" | ", formatter.Format(new ArraySegment<byte>(Enumerable.Repeat(value, length).ToArray()))
                .Select(p => string.Join("+", Chunks(p.Array, p.Count).Select(c => $"{c.Length}x{c.Distinct().Single()}"))));

        [Fact]
        public void FlushesAFullPayloadAndHoldsTheIncomingChunkForTheNext()
        {
            var formatter = new MultiPayloadFormatter(100, 60000);

            Assert.Equal("", Format(formatter, 40, 1));
            Assert.Equal("", Format(formatter, 40, 2));
            // 88 + 40 + 4 > 100: the two chunks go out, the third waits.
            Assert.Equal("40x1+40x2", Format(formatter, 40, 3));
            // 44 + 52 + 4 = 100, an exact fit, also flushes.
            Assert.Equal("40x3", Format(formatter, 52, 4));
            // Blocks are cut at 100 - 4 = 96 bytes; each full chunk fills a payload of its own.
            Assert.Equal("52x4 | 96x5 | 96x5", Format(formatter, 200, 5));
            // The 8 bytes left from the cut lead the next payload.
            Assert.Equal("8x5", Format(formatter, 90, 6));
        }

        [Fact]
        public void FlushesWhenTheIntervalHasPassed()
        {
            var formatter = new MultiPayloadFormatter(1000, 200);

            Assert.Equal("", Format(formatter, 10, 1));
            Thread.Sleep(250);
            Assert.Equal("10x1", Format(formatter, 10, 2));
            // The interval starts again with the flush.
            Assert.Equal("", Format(formatter, 10, 3));
            Thread.Sleep(250);
            Assert.Equal("10x2+10x3", Format(formatter, 10, 4));
        }
    }
}
