/*
 * A session task that reports whether it applies to a context, then runs on an event loop
 * scheduler.
 */
using System;
using System.Reactive;
using System.Reactive.Concurrency;

namespace TalriZo.Sessions.Tasks
{
    public interface ISessionTask
    {
        bool CanExecute(SessionContext context);
        IObservable<Unit> Execute(SessionContext context, EventLoopScheduler loopScheduler);
    }
}
