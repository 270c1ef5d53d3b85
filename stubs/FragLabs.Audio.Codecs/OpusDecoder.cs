// Stand-in for the FragLabs Opus wrapper's decoder; the decoding itself is done by Concentus.
using System;
using System.Runtime.InteropServices;
using Concentus;

namespace FragLabs.Audio.Codecs
{
    /// <summary>
    /// Decodes Opus packets into 16-bit little-endian interleaved PCM.
    /// </summary>
    public class OpusDecoder : IDisposable
    {
        private readonly IOpusDecoder _decoder;
        private readonly int _sampleRate;
        private readonly int _channels;

        /// <summary>
        /// Largest frame Opus can carry (120 ms), in samples per channel.
        /// </summary>
        private readonly int _maxFrameSize;

        /// <summary>
        /// Samples per channel concealed for a lost packet: the last decoded frame's duration,
        /// 20 ms until a packet has been decoded.
        /// </summary>
        private int _lostFrameSize;

        private OpusDecoder(IOpusDecoder decoder, int outputSampleRate, int outputChannels)
        {
            _decoder = decoder;
            _sampleRate = outputSampleRate;
            _channels = outputChannels;
            _maxFrameSize = outputSampleRate * 120 / 1000;
            _lostFrameSize = outputSampleRate * 20 / 1000;
        }

        public static OpusDecoder Create(int outputSampleRate, int outputChannels)
        {
            return new OpusDecoder(OpusCodecFactory.CreateDecoder(outputSampleRate, outputChannels, null), outputSampleRate, outputChannels);
        }

        /// <summary>
        /// A null input or a zero length stands for a lost packet, which is concealed.
        /// decodedLength counts the samples over all channels (16 bits each).
        /// </summary>
        public byte[] Decode(byte[] input, int dataLength, out int decodedLength)
        {
            var pcm = new short[_maxFrameSize * _channels];
            int samplesPerChannel;
            if (input == null || dataLength == 0)
            {
                samplesPerChannel = _decoder.Decode(ReadOnlySpan<byte>.Empty, pcm, _lostFrameSize, false);
            }
            else
            {
                samplesPerChannel = _decoder.Decode(new ReadOnlySpan<byte>(input, 0, dataLength), pcm, _maxFrameSize, false);
                _lostFrameSize = ToWholeTenMilliseconds(samplesPerChannel);
            }

            decodedLength = samplesPerChannel * _channels;
            return MemoryMarshal.AsBytes(pcm.AsSpan(0, decodedLength)).ToArray();
        }

        public void Dispose()
        {
            _decoder.Dispose();
        }

        /// <summary>
        /// Concealment needs a multiple of 10 ms, so shorter frames are rounded up.
        /// </summary>
        private int ToWholeTenMilliseconds(int samplesPerChannel)
        {
            var tenMilliseconds = _sampleRate / 100;
            return Math.Max(1, (samplesPerChannel + tenMilliseconds - 1) / tenMilliseconds) * tenMilliseconds;
        }
    }
}
