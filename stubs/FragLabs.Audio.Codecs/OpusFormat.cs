// Part of the stand-in for the FragLabs Opus wrapper: the PCM layout its encoder and decoder share.
namespace FragLabs.Audio.Codecs
{
    /// <summary>
    /// 16-bit little-endian interleaved PCM, as the wrapper's callers hand it over.
    /// </summary>
    internal static class OpusFormat
    {
        public const int BytesPerSample = 2;
    }
}
