// Stand-in for the FragLabs Opus wrapper's encoder; the encoding itself is done by Concentus.
using System;
using System.Runtime.InteropServices;
using Concentus;
using Concentus.Enums;
using FragLabs.Audio.Codecs.Opus;

namespace FragLabs.Audio.Codecs
{
    /// <summary>
    /// Encodes frames of 16-bit little-endian interleaved PCM into Opus packets.
    /// </summary>
    public class OpusEncoder : IDisposable
    {
        /// <summary>
        /// The packet size libopus recommends allocating; one frame never encodes to more.
        /// </summary>
        private const int MaxPacketBytes = 4000;

        private readonly IOpusEncoder _encoder;
        private readonly int _channels;

        private OpusEncoder(IOpusEncoder encoder, int inputSamplingRate, int inputChannels)
        {
            _encoder = encoder;
            _channels = inputChannels;
            InputSamplingRate = inputSamplingRate;
        }

        public static OpusEncoder Create(int inputSamplingRate, int inputChannels, Application application)
        {
            var encoder = OpusCodecFactory.CreateEncoder(inputSamplingRate, inputChannels, OpusApplication.OPUS_APPLICATION_AUDIO, null);
            return new OpusEncoder(encoder, inputSamplingRate, inputChannels);
        }

        public int InputSamplingRate { get; }

        /// <summary>
        /// Target bitrate in bits per second.
        /// </summary>
        public int Bitrate
        {
            set => _encoder.Bitrate = value;
        }

        /// <summary>
        /// Bytes of 16-bit PCM that hold frameSize samples per channel.
        /// </summary>
        public int FrameByteCount(int frameSize) => frameSize * OpusFormat.BytesPerSample * _channels;

        /// <summary>
        /// Encodes the whole of input as one frame; sampleLength is the most bytes the packet may
        /// take (capped at 4000). The returned packet is exactly encodedLength bytes long.
        /// </summary>
        public byte[] Encode(byte[] input, int sampleLength, out int encodedLength)
        {
            var frameSize = input.Length / (OpusFormat.BytesPerSample * _channels);
            var packet = new byte[MaxPacketBytes];
            encodedLength = _encoder.Encode(MemoryMarshal.Cast<byte, short>(new ReadOnlySpan<byte>(input)), frameSize, packet, Math.Min(sampleLength, MaxPacketBytes));
            return packet.AsSpan(0, encodedLength).ToArray();
        }

        public void Dispose()
        {
            _encoder.Dispose();
        }
    }
}
