/*
 * Does one round of work on an audio client after each successful wait.
 */
namespace TalriZo.Audio.CustomCapture.Internals.Worker
{
    using NAudio.CoreAudioApi;

    internal abstract class CaptureWorker
    {
        public abstract void Work(AudioClient audioClient);
    }
}
