// Part of the stand-in for the FragLabs Opus wrapper: the PCM layout and limits its encoder and decoder share.
using System;

namespace FragLabs.Audio.Codecs
{
    /// <summary>
    /// 16-bit little-endian interleaved PCM, as the wrapper's callers hand it over.
    /// </summary>
    internal static class OpusFormat
    {
        public const int BytesPerSample = 2;

        public static void CheckSamplingRate(int samplingRate, string parameterName)
        {
            switch (samplingRate)
            {
                case 8000:
                case 12000:
                case 16000:
                case 24000:
                case 48000:
                    return;
                default:
                    throw new ArgumentOutOfRangeException(parameterName, samplingRate, "Opus supports 8000, 12000, 16000, 24000 and 48000 Hz.");
            }
        }

        public static void CheckChannels(int channels, string parameterName)
        {
            if (channels != 1 && channels != 2)
            {
                throw new ArgumentOutOfRangeException(parameterName, channels, "Opus supports one or two channels.");
            }
        }

        public static short[] ToSamples(byte[] bytes, int byteCount)
        {
            var samples = new short[byteCount / BytesPerSample];
            for (var i = 0; i < samples.Length; i++)
            {
                samples[i] = (short)(bytes[2 * i] | (bytes[2 * i + 1] << 8));
            }

            return samples;
        }

        public static byte[] ToBytes(short[] samples, int sampleCount)
        {
            var bytes = new byte[sampleCount * BytesPerSample];
            for (var i = 0; i < sampleCount; i++)
            {
                bytes[2 * i] = (byte)samples[i];
                bytes[2 * i + 1] = (byte)(samples[i] >> 8);
            }

            return bytes;
        }
    }
}
