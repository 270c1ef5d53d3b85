/*
 * Checks that DefaultSchedulers wraps the given Dispatcher and builds event-loop schedulers on
 * named background threads. It also uses virtual time to check that DelayedRetry resubscribes a
 * failed source after a fixed delay.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Threading;
using System.Windows.Threading;
using Microsoft.Reactive.Testing;
using TalriZo.Rx;
using TalriZo.Utils.Rx;
using Xunit;

namespace TalriZo.Tests.Utils
{
    public class SchedulersAndRxTests
    {
        [Fact]
        public void MainThreadWrapsTheDispatcherAndEventLoopsRunOnNamedBackgroundThreads()
        {
            // Mono's Dispatcher does not implement the BeginInvoke overload DispatcherScheduler
            // posts with, so the main-thread scheduler is checked here but not run.
            var dispatcher = Dispatcher.CurrentDispatcher;
            var schedulers = new DefaultSchedulers(dispatcher);
            Assert.Same(dispatcher, ((DispatcherScheduler)schedulers.MainThread()).Dispatcher);

            var loop = schedulers.EventLoop(EventThreadLoopOptions.Create("encoder", ThreadPriority.Highest));
            // Moving onto the loop and reading Thread.CurrentThread shows which thread the loop
            // runs on; Wait blocks until that value arrives or the timeout fires.
            var loopThread = Observable.Return(0).ObserveOn(loop)
                .Select(_ => Thread.CurrentThread).Timeout(TimeSpan.FromSeconds(5)).Wait();
            Assert.Equal("encoder", loopThread.Name);
            Assert.True(loopThread.IsBackground);
            // Each EventLoop call is expected to give a separate scheduler.
            Assert.NotSame(schedulers.EventLoop(), schedulers.EventLoop());
            ((IDisposable)loop).Dispose();
        }

        [Fact]
        public void DelayedRetryResubscribesAfterTheDelay()
        {
            var scheduler = new TestScheduler();
            var subscriptions = new List<long>();
            var source = Observable.Defer(() =>
            {
                subscriptions.Add(scheduler.Clock);
                // Defer runs on every subscription and records the virtual clock; the first two
                // subscriptions fail and the third yields 42.
                return subscriptions.Count < 3
                    ? Observable.Throw<int>(new InvalidOperationException())
                    : Observable.Return(42);
            });
            var values = new List<int>();

            source.DelayedRetry(TimeSpan.FromTicks(100), scheduler).Subscribe(values.Add);
            scheduler.Start();

            // The errors at 0 and 100 each cause a resubscription 100 ticks later, and neither
            // reaches the subscriber, which sees only 42.
            Assert.Equal(new long[] { 0, 100, 200 }, subscriptions);
            Assert.Equal(new[] { 42 }, values);
        }
    }
}

