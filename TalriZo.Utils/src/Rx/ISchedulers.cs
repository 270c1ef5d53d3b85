/*
 * Supplies Rx schedulers for I/O work, an event loop and the main thread.
 */
using System.Reactive.Concurrency;
using TalriZo.Utils.Rx;

namespace TalriZo.Rx
{
    public interface ISchedulers
    {
        IScheduler Io();

        IScheduler EventLoop(EventThreadLoopOptions options = null);

        IScheduler MainThread();
    }
}
