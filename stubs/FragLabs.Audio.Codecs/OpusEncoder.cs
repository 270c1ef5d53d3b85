// Stand-in for the FragLabs Opus wrapper's encoder; the encoding itself is done by Concentus.
using System;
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
        private bool _disposed;

        private OpusEncoder(IOpusEncoder encoder, int inputSamplingRate, int inputChannels)
        {
            _encoder = encoder ?? throw new ArgumentNullException(nameof(encoder));
            InputSamplingRate = inputSamplingRate;
            InputChannels = inputChannels;
        }

        /// <param name="inputSamplingRate">8000, 12000, 16000, 24000 or 48000.</param>
        /// <param name="inputChannels">1 or 2.</param>
        public static OpusEncoder Create(int inputSamplingRate, int inputChannels, Application application)
        {
            OpusFormat.CheckSamplingRate(inputSamplingRate, nameof(inputSamplingRate));
            OpusFormat.CheckChannels(inputChannels, nameof(inputChannels));

            var encoder = OpusCodecFactory.CreateEncoder(inputSamplingRate, inputChannels, ToConcentus(application), null);
            return new OpusEncoder(encoder, inputSamplingRate, inputChannels);
        }

        public int InputSamplingRate { get; }

        public int InputChannels { get; }

        /// <summary>
        /// Target bitrate in bits per second.
        /// </summary>
        public int Bitrate
        {
            get
            {
                ThrowIfDisposed();
                return _encoder.Bitrate;
            }
            set
            {
                ThrowIfDisposed();
                _encoder.Bitrate = value;
            }
        }

        /// <summary>
        /// Bytes of 16-bit PCM that hold <paramref name="frameSize"/> samples per channel.
        /// </summary>
        public int FrameByteCount(int frameSize)
        {
            if (frameSize <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(frameSize), frameSize, "The frame size must be positive.");
            }

            return frameSize * OpusFormat.BytesPerSample * InputChannels;
        }

        /// <summary>
        /// Encodes the whole of <paramref name="input"/> as one frame, so its length must be the
        /// byte count of a valid Opus frame duration (2.5, 5, 10, 20, 40 or 60 ms).
        /// </summary>
        /// <param name="sampleLength">The most bytes the packet may take; capped at 4000.</param>
        /// <returns>The packet, exactly <paramref name="encodedLength"/> bytes long.</returns>
        public byte[] Encode(byte[] input, int sampleLength, out int encodedLength)
        {
            ThrowIfDisposed();
            if (input == null)
            {
                throw new ArgumentNullException(nameof(input));
            }

            if (sampleLength <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(sampleLength), sampleLength, "The packet size limit must be positive.");
            }

            var bytesPerFrameSample = OpusFormat.BytesPerSample * InputChannels;
            if (input.Length == 0 || input.Length % bytesPerFrameSample != 0)
            {
                throw new ArgumentException($"The input must hold whole samples for {InputChannels} channel(s).", nameof(input));
            }

            var frameSize = input.Length / bytesPerFrameSample;
            var pcm = OpusFormat.ToSamples(input, input.Length);
            var packet = new byte[MaxPacketBytes];
            encodedLength = _encoder.Encode(pcm, frameSize, packet, Math.Min(sampleLength, MaxPacketBytes));

            var result = new byte[encodedLength];
            Buffer.BlockCopy(packet, 0, result, 0, encodedLength);
            return result;
        }

        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }

            _disposed = true;
            _encoder.Dispose();
        }

        private void ThrowIfDisposed()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(nameof(OpusEncoder));
            }
        }

        private static OpusApplication ToConcentus(Application application)
        {
            switch (application)
            {
                case Application.Voip:
                    return OpusApplication.OPUS_APPLICATION_VOIP;
                case Application.Audio:
                    return OpusApplication.OPUS_APPLICATION_AUDIO;
                case Application.RestrictedLowLatency:
                    return OpusApplication.OPUS_APPLICATION_RESTRICTED_LOWDELAY;
                default:
                    throw new ArgumentOutOfRangeException(nameof(application), application, "Unknown Opus application.");
            }
        }
    }
}
