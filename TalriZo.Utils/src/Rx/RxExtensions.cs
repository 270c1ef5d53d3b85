/*
 * Adds Rx shorthands for rate limiting, scheduler pairing, delayed retry, switching streams, error
 * side effects and collecting subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Concurrency;
using System.Reactive.Linq;

namespace TalriZo.Rx
{
	public static class RxExtensions
	{
		public static IObservable<T> ThrottleFirst<T>(this IObservable<T> source, TimeSpan timeSpan)
		{
			// Windows are back-to-back spans of timeSpan from subscription, and only the first
			// item of each passes: items at 0, 0.3 and 1.2 s with 1 s spans yield 0 and 1.2 s.
			return source.Window(timeSpan).SelectMany(windowedObservable => windowedObservable.Take(1));
		}

		public static IObservable<T> SubscribeOnIoObserveOnMain<T>(this IObservable<T> source, ISchedulers schedulers)
		{
			if(source == null)
				throw new ArgumentNullException(nameof(source));
			if(schedulers == null)
				throw new ArgumentNullException(nameof(schedulers));

			return source
				.SubscribeOn(schedulers.Io())
				.ObserveOn(schedulers.MainThread());
		}

		public static IObservable<T> DelayedRetry<T>(this IObservable<T> source, TimeSpan delay, IScheduler scheduler = null)
		{
			// Each error waits for the delay, then resubscribes the source, with no retry limit.
			return source.RetryWhen(errorObs => scheduler != null ? errorObs.Delay(delay, scheduler) : errorObs.Delay(delay));
		}

		public static IObservable<TResult> SwitchMap<TInput, TResult>(this IObservable<TInput> source, Func<TInput, IObservable<TResult>> func)
		{
			// Switch drops the previous inner stream once a newer one arrives.
			return source.Select(func).Switch();
		}

		public static IObservable<T> DoOnError<T>(this IObservable<T> source, Action<Exception> handler)
		{
			return source.Do(_ => { }, handler);
		}

		public static IDisposable AddTo(this IDisposable self, ICollection<IDisposable> disposables)
		{
			disposables.Add(self);
			// Returns the same disposable so the call can end a subscription chain.
			return self;
		}
	}
}
