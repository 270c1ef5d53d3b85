/*
 * Wraps CustomWasapiCapture so that the caller picks the audio client stream flags. Every other
 * setting passes unchanged to the base constructor, and the override hands the stored flags back.
 */
namespace TalriZo.Audio
{
    using NAudio.CoreAudioApi;
    using NAudio.Wave;
    using CustomCapture;

    public class LowLatencyCapture : CustomWasapiCapture
    {
        private readonly AudioClientStreamFlags _streamFlags;

        public LowLatencyCapture(MMDevice device, AudioClientStreamFlags streamFlags, bool useEventSync, int audioBufferInMilliseconds, WaveFormat suggestedFormat)
            : base(device, useEventSync, audioBufferInMilliseconds, suggestedFormat)
        {
            _streamFlags = streamFlags;
        }

        /// <summary>
        /// Gives the base class the flags fixed at construction; they never change afterwards.
        /// </summary>
        protected override AudioClientStreamFlags GetAudioClientStreamFlags()
        {
            return _streamFlags;
        }
    }
}
