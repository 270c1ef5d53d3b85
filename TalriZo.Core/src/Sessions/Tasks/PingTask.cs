/*
 * Pings the session's phone every five seconds on the session loop and logs each failed reply; it
 * emits only for failures and does not complete by itself.
 */
using System;
using System.Net.NetworkInformation;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using TalriZo.Utils;

namespace TalriZo.Sessions.Tasks
{
    /// <summary>
    /// Pings the session's phone every few seconds and logs when it does not answer.
    /// </summary>
    public class PingTask : ISessionTask
    {
        private const int TimeoutMs = 2000;
        private static readonly TimeSpan Interval = TimeSpan.FromSeconds(5);

        public bool CanExecute(SessionContext context) => true;

        public IObservable<Unit> Execute(SessionContext context, EventLoopScheduler loopScheduler)
        {
            if (context == null) throw new ArgumentNullException(nameof(context));

            // Using makes one Ping per subscription and disposes it when the subscription ends;
            // Send is synchronous, so each tick blocks the loop thread up to 2 seconds.
            return Observable.Using(() => new Ping(), ping => Observable.Interval(Interval, loopScheduler)
                .Select(_ => ping.Send(context.ClientAddress, TimeoutMs))
                .Where(reply => reply.Status != IPStatus.Success)
                .Do(reply => Logger.Warn($"{context.ClientName} ({context.ClientAddress}) did not answer a ping: {reply.Status}"))
                .Select(_ => Unit.Default));
        }
    }
}
