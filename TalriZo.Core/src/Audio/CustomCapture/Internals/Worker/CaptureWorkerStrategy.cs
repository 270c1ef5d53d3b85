/*
 * Starts the audio client, then alternates waiting and working until the shared state leaves
 * Capturing.
 */
namespace TalriZo.Audio.CustomCapture.Internals.Worker
{
    using NAudio.CoreAudioApi;

    using TalriZo.Audio.CustomCapture.Internals.Waiter;

    internal class CaptureWorkerStrategy
    {
        public Waiter Waiter { get; set; }

        public CaptureWorker Worker { get; set; }

        public void Start(CaptureContext context, AudioClient audioClient)
        {
            audioClient.Start();
            // Only Starting moves to Capturing; if a stop arrived first, the state isn't Capturing
            // and the loop never runs.
            if (context.State == CaptureState.Starting)
            {
                context.State = CaptureState.Capturing;
            }
            for (
                var shouldContinue = context.State == CaptureState.Capturing;
                shouldContinue;
                shouldContinue = context.State == CaptureState.Capturing)
            {
                var wait = Waiter.Wait();
                // Rechecked after the wait so that a stop requested during a long wait ends the
                // loop without another read.
                if (context.State != CaptureState.Capturing)
                {
                    break;
                }
                if (wait)
                {
                    Worker.Work(audioClient);
                }
            }
        }
    }
}
