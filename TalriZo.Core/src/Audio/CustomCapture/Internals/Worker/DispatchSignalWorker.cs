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
        private readonly EventWaitHandle signalHandle;

        public DispatchSignalWorker(EventWaitHandle signalOnHandle)
        {
            signalHandle = signalOnHandle ?? throw new ArgumentNullException("signalOnHandle");
        }

        public override void Work(AudioClient audioClient)
        {
            signalHandle.Set();
        }
    }
}
