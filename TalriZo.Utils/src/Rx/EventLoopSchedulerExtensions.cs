using System;
using System.Reactive.Concurrency;

namespace TalriZo.Utils.Rx
{
    public static class EventLoopSchedulerExtensions
    {
        /// <summary>
        /// Disposes the loop after the work already queued on it, so a stage still handing items
        /// to it does not fail; a loop that is already disposed is left as it is.
        /// </summary>
        public static void SafeEventLoopDispose(this EventLoopScheduler scheduler)
        {
            if (scheduler == null) throw new ArgumentNullException(nameof(scheduler));

            try
            {
                scheduler.Schedule(scheduler.Dispose);
            }
            catch (ObjectDisposedException)
            {
                // Already disposed.
            }
        }
    }
}
