/*
 * Turns a generator function into an observable that keeps calling the generator and emitting each
 * result until the subscription is disposed. A static switch chooses between a loop on a
 * long-running scheduler and a loop inside Task.Run. In the long-running form, disposing the
 * subscription ends the loop before the next generator call, and an exception from the generator
 * is passed to OnError, which ends the loop.
 */
using System;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;

namespace TalriZo.Rx
{
    public static class Observables
    {
        /// <summary>
        /// Global switch that each Infinite call reads, so changing it only affects observables
        /// created afterwards.
        /// </summary>
        public static bool RunInfiniteOnLongRunning = true;
        public static IObservable<T> Infinite<T>(Func<T> generator, IScheduler scheduler)
        {
            return RunInfiniteOnLongRunning
                ? InfiniteLongRunningImpl(generator, scheduler)
                : InfiniteAsyncImpl(generator, scheduler);
        }

        private static IObservable<T> InfiniteLongRunningImpl<T>(Func<T> generator, IScheduler scheduler)
        {
            // AsLongRunning returns null for a scheduler that does not support long-running work,
            // so the exception is thrown when Infinite is called, before anyone subscribes.
            var longRunning = Scheduler.AsLongRunning(scheduler);
            if (longRunning == null)
            {
                throw new InvalidOperationException($"A long running scheduler needs to be used in order to have a cancelable generator");
            }

            return Observable.Create((IObserver<T> obs) =>
            {
                return longRunning.ScheduleLongRunning(0, (_, cancelable) =>
                {
                    try
                    {
                        while (!cancelable.IsDisposed)
                        {
                            obs.OnNext(generator());
                        }
                    }
                    catch (Exception ex)
                    {
                        obs.OnError(ex);
                    }
                });
            });
        }

        private static IObservable<T> InfiniteAsyncImpl<T>(Func<T> generator, IScheduler scheduler)
        {
            return Observable.Create((IObserver<T> obs) =>
                scheduler.ScheduleAsync((_, token) => Task.Run(() =>
                {
                    // Disposing the subscription cancels this token; the flag is checked before
                    // each generator call, so a call already running finishes first.
                    while (!token.IsCancellationRequested)
                    {
                        obs.OnNext(generator());
                    }
                }, token)));
        }
    }
}
