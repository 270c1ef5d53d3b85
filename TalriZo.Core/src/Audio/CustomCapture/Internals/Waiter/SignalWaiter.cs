/*
 * Blocks a capture thread until an event handle is signaled or the timeout of three buffer lengths
 * passes, and reports which of the two happened.
 */
namespace TalriZo.Audio.CustomCapture.Internals.Waiter
{
    using System;
    using System.Threading;
    using TalriZo.Audio.Wasapi;

    internal class SignalWaiter : Waiter
    {
        private readonly int _waitTimeoutInMs;
        private readonly EventWaitHandle _handle;

        public SignalWaiter(EventWaitHandle handle, long actualDuration)
        {
            _handle = handle ?? throw new ArgumentNullException(nameof(handle));
            // Timeout is three buffer lengths in ms; a 10 ms buffer gives 30 ms.
            _waitTimeoutInMs = (int)(actualDuration * 3 / WasapiCaptureConstants.RefTimesPerMs);
        }

        /// <summary>
        /// Returns true when the handle fired within the timeout and false when the wait timed out.
        /// </summary>
        public override bool Wait()
        {
            return _handle.WaitOne(_waitTimeoutInMs, false);
        }
    }
}
