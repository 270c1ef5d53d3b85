using System.Reactive.Concurrency;
using TalriZo.Rx;
using TalriZo.Utils.Rx;

namespace TalriZo.Tests.Support
{
    /// <summary>
    /// Mono's Dispatcher does not run DispatcherScheduler's work, so the main thread is immediate.
    /// </summary>
    public class TestSchedulers : ISchedulers
    {
        public IScheduler Io() => TaskPoolScheduler.Default;

        public IScheduler EventLoop(EventThreadLoopOptions options = null) => new EventLoopScheduler();

        public IScheduler MainThread() => Scheduler.Immediate;
    }
}
