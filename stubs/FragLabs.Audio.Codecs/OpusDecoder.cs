// Stand-in for the FragLabs Opus wrapper's decoder; the decoding itself is done by Concentus.
using System;
using Concentus;

namespace FragLabs.Audio.Codecs
{
    /// <summary>
    /// Decodes Opus packets into 16-bit little-endian interleaved PCM.
    /// </summary>
    public class OpusDecoder : IDisposable
    {
        private readonly IOpusDecoder _decoder;

        /// <summary>
        /// Largest frame Opus can carry (120 ms), in samples per channel.
        /// </summary>
        private readonly int _maxFrameSize;

        /// <summary>
        /// Samples per channel concealed for a lost packet: the last decoded frame's duration,
        /// 20 ms until a packet has been decoded.
        /// </summary>
        private int _lostFrameSize;

        private bool _disposed;

        private OpusDecoder(IOpusDecoder decoder, int outputSamplingRate, int outputChannels)
        {
            _decoder = decoder ?? throw new ArgumentNullException(nameof(decoder));
            OutputSamplingRate = outputSamplingRate;
            OutputChannels = outputChannels;
            _maxFrameSize = outputSamplingRate * 120 / 1000;
            _lostFrameSize = outputSamplingRate * 20 / 1000;
        }

        /// <param name="outputSampleRate">8000, 12000, 16000, 24000 or 48000.</param>
        /// <param name="outputChannels">1 or 2.</param>
        public static OpusDecoder Create(int outputSampleRate, int outputChannels)
        {
            OpusFormat.CheckSamplingRate(outputSampleRate, nameof(outputSampleRate));
            OpusFormat.CheckChannels(outputChannels, nameof(outputChannels));

            var decoder = OpusCodecFactory.CreateDecoder(outputSampleRate, outputChannels, null);
            return new OpusDecoder(decoder, outputSampleRate, outputChannels);
        }

        public int OutputSamplingRate { get; }

        public int OutputChannels { get; }

        /// <summary>
        /// Decodes the first <paramref name="dataLength"/> bytes of <paramref name="input"/>; a null
        /// input or a zero length stands for a lost packet, which is concealed.
        /// </summary>
        /// <param name="decodedLength">Samples decoded over all channels (16 bits each), so the
        /// PCM is twice that many bytes at the start of the returned array.</param>
        public byte[] Decode(byte[] input, int dataLength, out int decodedLength)
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(nameof(OpusDecoder));
            }

            if (dataLength < 0 || (input == null && dataLength != 0) || (input != null && dataLength > input.Length))
            {
                throw new ArgumentOutOfRangeException(nameof(dataLength), dataLength, "The length must lie within the input.");
            }

            var pcm = new short[_maxFrameSize * OutputChannels];
            int samplesPerChannel;
            if (dataLength == 0)
            {
                samplesPerChannel = _decoder.Decode(ReadOnlySpan<byte>.Empty, pcm, _lostFrameSize, false);
            }
            else
            {
                samplesPerChannel = _decoder.Decode(new ReadOnlySpan<byte>(input, 0, dataLength), pcm, _maxFrameSize, false);
                _lostFrameSize = ToWholeTenMilliseconds(samplesPerChannel);
            }

            decodedLength = samplesPerChannel * OutputChannels;
            return OpusFormat.ToBytes(pcm, decodedLength);
        }

        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }

            _disposed = true;
            _decoder.Dispose();
        }

        /// <summary>
        /// Concealment needs a multiple of 10 ms, so shorter frames are rounded up.
        /// </summary>
        private int ToWholeTenMilliseconds(int samplesPerChannel)
        {
            var tenMilliseconds = OutputSamplingRate / 100;
            var count = Math.Max(1, (samplesPerChannel + tenMilliseconds - 1) / tenMilliseconds);
            return count * tenMilliseconds;
        }
    }
}
