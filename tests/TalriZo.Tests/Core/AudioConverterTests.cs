/*
 * Checks converters built by AudioConverterFactory toward 48 kHz 16-bit output. IEEE float samples
 * must be scaled to shorts, and going from two channels to one must keep the first channel of each
 * frame.
 */
using System;
using System.Linq;
using NAudio.Wave;
using TalriZo.Audio.Converter;
using TalriZo.Network;
using TalriZo.Tests.Utils;
using TalriZo.Utils.Arrays;
using Xunit;

namespace TalriZo.Tests.Core
{
    /// <summary>
    /// Conversions that need no Windows codec. Channel changes go through the multiplexing
    /// fallback here, since Media Foundation cannot start off Windows.
    /// </summary>
    public sealed class AudioConverterTests
    {
        private static IAudioConverter Converter(WaveFormat input, int channels) =>
            new AudioConverterFactory().Create(input, new ClientConfig { SampleRate = 48000, Bits = 16, Channels = channels });

        private static short[] Convert(IAudioConverter converter, byte[] input)
        {
            // The segment is bounded by input.Length, so the converter must read only the bytes
            // given and not the rest of the pooled array.
            var array = ArrayPool.Get(input.Length);
            Buffer.BlockCopy(input, 0, array, 0, input.Length);
            // The converter yields several segments; they are flattened and read back as 16-bit
            // samples, two bytes each in machine byte order.
            var output = converter.Convert(new ArraySegment<byte>(array, 0, input.Length)).SelectMany(s => s).ToArray();
            return Enumerable.Range(0, output.Length / 2).Select(i => BitConverter.ToInt16(output, 2 * i)).ToArray();
        }

        private static byte[] Bytes(params short[] samples) => samples.SelectMany(BitConverter.GetBytes).ToArray();

        [Fact]
        public void TurnsFloatInto16BitBlockByBlock()
        {
            TestLogger.EnsureInitialized();
            using (var converter = Converter(WaveFormat.CreateIeeeFloatWaveFormat(48000, 2), 2))
            {
                var floats = new[] { 0.5f, -0.5f, 0f, 1f };
                // Samples are scaled by 32767 and truncated toward zero: 0.5 gives 16383.5, which
                // becomes 16383; 1 gives 32767; -0.25 gives -8191.75, which becomes -8191.
                Assert.Equal(new short[] { 16383, -16383, 0, 32767 },
                    Convert(converter, floats.SelectMany(BitConverter.GetBytes).ToArray()));

                // A shorter block after a longer one gives only its own samples.
                Assert.Equal(new short[] { -8191, 8191 },
                    Convert(converter, new[] { -0.25f, 0.25f }.SelectMany(BitConverter.GetBytes).ToArray()));
                // An empty block must give no samples.
                Assert.Empty(Convert(converter, new byte[0]));
            }
        }

        [Theory]
        [InlineData(2, 1, new short[] { 1, -2, 3, -4, 5, -6 }, new short[] { 1, 3, 5 })]
        public void ChangesTheChannelCountThroughTheFallback(int inputChannels, int outputChannels, short[] input, short[] expected)
        {
            TestLogger.EnsureInitialized();
            using (var converter = Converter(new WaveFormat(48000, 16, inputChannels), outputChannels))
            {
                // From 1, -2, 3, -4, 5, -6 only the left samples 1, 3, 5 remain.
                Assert.Equal(expected, Convert(converter, Bytes(input)));
                // The same input a second time gives the same output, so no samples may carry over
                // between blocks.
                Assert.Equal(expected, Convert(converter, Bytes(input)));
            }
        }
    }
}
