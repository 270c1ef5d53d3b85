/*
 * Sets the process priority class from whether any session is active: High while at least one
 * exists, Normal when none.
 */
using System;
using System.Diagnostics;
using System.Reactive;
using System.Reactive.Linq;
using TalriZo.Rx;
using TalriZo.Sessions;

namespace TalriZo.Threads
{
    /// <summary>
    /// Raises the process priority while phones are connected and lowers it again after.
    /// </summary>
    public class ProcessPriorityUpdater
    {
        private readonly SessionManagement _sessions;
        private readonly ISchedulers _schedulers;

        public ProcessPriorityUpdater(SessionManagement sessions, ISchedulers schedulers)
        {
            _sessions = sessions ?? throw new ArgumentNullException(nameof(sessions));
            _schedulers = schedulers ?? throw new ArgumentNullException(nameof(schedulers));
        }

        /// <summary>
        /// The stream gives the current state first and then only changes, so priority is set once
        /// at subscription and again only when the count crosses zero.
        /// </summary>
        public IObservable<Unit> Update() =>
            _sessions.HasActiveSessionsStream(_schedulers.Io())
                .Do(hasSessions =>
                {
                    // Process objects hold a handle, so each one is disposed after use.
                    using (var process = Process.GetCurrentProcess())
                    {
                        process.PriorityClass = hasSessions ? ProcessPriorityClass.High : ProcessPriorityClass.Normal;
                    }
                })
                .Select(_ => Unit.Default);
    }
}
