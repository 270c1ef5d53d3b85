/*
 * Bundles the settings for one start, taken from the capture object's fields, which the static
 * client initialization helpers read.
 */
namespace TalriZo.Audio.CustomCapture.Internals
{
    using NAudio.CoreAudioApi;
    using NAudio.Wave;

    internal class InitializationOptions
    {
        public bool UseEventSync { get; set; }
        public AudioClientShareMode ShareMode { get; set; }
        public long AudioBufferMillisecondsLength { get; set; }
        public WaveFormat WaveFormat { get; set; }
        public AudioClientStreamFlags Flags { get; set; }
    }
}
