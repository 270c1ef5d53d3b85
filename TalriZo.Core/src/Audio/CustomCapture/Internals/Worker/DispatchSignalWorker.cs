/*
 * Used on the signal-only thread, where each wakeup sets the handle that the recording thread's
 * waiter blocks on.
 */
namespace TalriZo.Audio.CustomCapture.Internals.Worker
{
    using System;
    using System.Threading;

    using NAudio.CoreAudioApi;

    /// <summary>
    /// Relays each device event to the recording thread's handle.
    /// </summary>
    internal class DispatchSignalWorker : CaptureWorker
    {
        private readonly EventWaitHandle _signalHandle;

        public DispatchSignalWorker(EventWaitHandle signalHandle)
        {
            _signalHandle = signalHandle ?? throw new ArgumentNullException(nameof(signalHandle));
        }

        /// <summary>
        /// The audio client is ignored, so no data is read from the signal client.
        /// </summary>
        public override void Work(AudioClient audioClient)
        {
            _signalHandle.Set();
        }
    }
}
