/*
 * Holds the capture state shared by the capture object and its worker threads.
 */
namespace TalriZo.Audio.CustomCapture.Internals
{
    using NAudio.CoreAudioApi;

    internal class CaptureContext
    {
        public CaptureState State { get; set; }
    }
}
