/*
 * Supplies the schedulers an ISchedulers consumer asks for: the shared task pool for I/O work, one
 * dispatcher-bound scheduler for the main thread, and new event-loop schedulers.
 */
using System;
using System.Reactive.Concurrency;
using System.Threading;
using System.Windows.Threading;
using TalriZo.Utils.Rx;

namespace TalriZo.Rx
{
	public class DefaultSchedulers : ISchedulers
	{
		private readonly IScheduler _mainThreadScheduler;

		public DefaultSchedulers(Dispatcher dispatcher)
		{
			if(dispatcher == null)
				throw new ArgumentNullException(nameof(dispatcher));

			// Built once, so every MainThread call returns this same scheduler.
			_mainThreadScheduler = new DispatcherScheduler(dispatcher);
		}

		public IScheduler Io()
		{
			return TaskPoolScheduler.Default;
		}

		public IScheduler EventLoop(EventThreadLoopOptions options = null)
		{
			if(options != null)
				return CreateEventLoop(options);

			// Each call creates a new scheduler with its own thread.
			return new EventLoopScheduler();
		}

		public IScheduler MainThread()
		{
			return _mainThreadScheduler;
		}

		private static IScheduler CreateEventLoop(EventThreadLoopOptions options)
		{
			if(options == null)
				throw new ArgumentNullException(nameof(options));

			// IsBackground lets the process exit while this loop thread still runs.
			return new EventLoopScheduler(start => new Thread(start)
			{
				Name = options.Name,
				Priority = options.Priority,
				IsBackground = true
			});
		}
	}
}
