/*
 * Paces a polling capture loop by sleeping a fixed interval instead of waiting on an event.
 */
namespace TalriZo.Audio.CustomCapture.Internals.Waiter
{
    using System.Threading;
    using TalriZo.Audio.Wasapi;

    internal class SleepWaiter : Waiter
    {
        private readonly int _sleepInMs;

        public SleepWaiter(long actualDuration)
        {
            // Sleeps half a buffer length; a 10 ms buffer gives 5 ms.
            _sleepInMs = (int)(actualDuration / WasapiCaptureConstants.RefTimesPerMs / 2);
        }

        /// <summary>
        /// Always reports true, since a sleep has no timeout.
        /// </summary>
        public override bool Wait()
        {
            Thread.Sleep(_sleepInMs);
            return true;
        }
    }
}
