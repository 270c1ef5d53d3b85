// Part of the stand-in for the FragLabs Opus wrapper: the PCM layout its encoder and decoder share.
namespace FragLabs.Audio.Codecs
{
    /// <summary>
    /// 16-bit little-endian interleaved PCM, as the wrapper's callers hand it over.
    /// </summary>
    internal static class OpusFormat
    {
        public const int BytesPerSample = 2;

        public static short[] ToSamples(byte[] bytes)
        {
            var samples = new short[bytes.Length / BytesPerSample];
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
