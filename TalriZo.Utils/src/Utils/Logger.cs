using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading.Tasks;

namespace TalriZo.Utils
{
	public static class Logger
	{
		private const string DateFormat = "yyyy/MM/dd HH:mm:ss.fff";
		/// <summary>
		/// Callers only enqueue. The single writer task drains the queue in order, so logging never
		/// waits on trace listeners.
		/// </summary>
		private static readonly BlockingCollection<string> Queue = new BlockingCollection<string>();
		private static bool _isInitialized;

		public static void Initialize()
		{
			if (_isInitialized)
				throw new InvalidOperationException("Logger is already initialized.");

			// A console listener is added only when the listener list is empty. Listeners that are
			// already configured are kept.
			if (Trace.Listeners.Count == 0)
				Trace.Listeners.Add(new ConsoleTraceListener());

			// Calling Initialize a second time throws rather than starting a second writer.
			StartWriterTask();
			_isInitialized = true;
		}

		private static void StartWriterTask()
		{
			Task.Run(() =>
			{
				while (true)
				{
					// Take blocks until a message arrives. This loop never exits and runs on a
					// pool background thread.
					string message = Queue.Take();
					Trace.WriteLine(message);
				}
			});
		}

		/// <summary>
		/// Execute action and log elapsed time.
		/// </summary>
		/// <param name="timingName">Custom string to better identify sequences</param>
		/// <param name="action">Action to execute</param>
		public static void DebugTiming(string timingName, Action action)
		{
			var watch = Stopwatch.StartNew();
			action.Invoke();
			double s = watch.ElapsedMilliseconds;
		}
		/// <summary>
		/// Execute action and log elapsed time.
		/// </summary>
		/// <param name="timingName">Custom string to better identify sequences</param>
		/// <param name="action">Action to execute</param>
		public static T DebugTiming<T>(string timingName, Func<T> action)
		{
			var watch = Stopwatch.StartNew();
			var result = action.Invoke();
			double s = watch.ElapsedMilliseconds;
			return result;
		}

		/// <summary>
		/// In builds without DEBUG, calls to this method are removed, including the evaluation of
		/// their arguments.
		/// </summary>
		[Conditional("DEBUG")]
		public static void Debug(string message)
		{
			WriteInternal("D", message);
		}

		public static void Info(string message)
		{
			WriteInternal("I", message);
		}

		public static void Warn(string message)
		{
			WriteInternal("W", message);
		}

		public static void Error(string message)
		{
			WriteInternal("E", message);
		}

		private static void WriteInternal(string level, string message)
		{
			// Every level throws until Initialize has been called.
			AssertInitialized();
			// Produces "[yyyy/MM/dd HH:mm:ss.fff][I]message", with no space before the message.
			Queue.Add("[" + GetFormattedDate() + "]" + "[" + level + "]" + message);
		}

		private static void AssertInitialized()
		{
			if (!_isInitialized)
				throw new InvalidOperationException("Call Logger.Initialize()");
		}

		private static string GetFormattedDate()
		{
			return DateTime.Now.ToString(DateFormat);
		}
	}
}
