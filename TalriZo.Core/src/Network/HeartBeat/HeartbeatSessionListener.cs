/*
 * Narrows the app-wide heartbeat stream to the session's phone address, moves it onto the
 * session's event loop and turns each heartbeat into an Alive SessionHeartbeat that carries the
 * gap since the previous one. A second branch of the same published stream waits for five seconds
 * without an Alive and then emits TimedOut. Both branches are merged and sent on the bus, and the
 * task's output only signals activity.
 */
using System;
using System.Diagnostics;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using TalriZo.Sessions;
using TalriZo.Sessions.Tasks;
using TalriZo.Utils;

namespace TalriZo.Network.HeartBeat
{
    /// <summary>
    /// Session task: each heartbeat of the session's phone goes on the bus as Alive, and a silence
    /// of a few seconds as TimedOut.
    /// </summary>
    public class HeartbeatSessionListener : ISessionTask
    {
        private static readonly TimeSpan TimeoutAfter = TimeSpan.FromSeconds(5);

        private readonly HeartbeatGlobalListener _listener;
        private readonly RxBus<SessionHeartbeat> _heartbeats;

        public HeartbeatSessionListener(HeartbeatGlobalListener listener, RxBus<SessionHeartbeat> heartbeats)
        {
            _listener = listener ?? throw new ArgumentNullException(nameof(listener));
            _heartbeats = heartbeats ?? throw new ArgumentNullException(nameof(heartbeats));
        }

        public bool CanExecute(SessionContext context) => true;

        public IObservable<Unit> Execute(SessionContext context, EventLoopScheduler loopScheduler)
        {
            if (context == null) throw new ArgumentNullException(nameof(context));

            // Defer gives each subscription its own stopwatch, so subscribing again starts over
            // with a zero gap.
            return Observable.Defer(() =>
            {
                Stopwatch sincePrevious = null;
                return _listener.Listen()
                    .Where(address => address.Equals(context.ClientAddress))
                    .ObserveOn(loopScheduler)
                    .Select(_ =>
                    {
                        // The first heartbeat has no stopwatch yet, so its gap is zero. Later gaps
                        // are measured between heartbeats handled on the loop: heartbeats at 0 s,
                        // 1 s and 2.8 s give gaps of 0, 1 and 1.8 s, and only the last one has
                        // HasHighLatency, since 1.8 s is above 1.5 s.
                        var value = new HeartBeatValue(sincePrevious?.Elapsed ?? TimeSpan.Zero);
                        sincePrevious = Stopwatch.StartNew();
                        return new SessionHeartbeat(context.Session, HeartBeatStatus.Alive, value);
                    })
                    .Publish(alive => alive.Merge(alive
                        .Select(_ => Unit.Default)
                        .StartWith(Unit.Default)
                        .Throttle(TimeoutAfter, loopScheduler)
                        .Select(_ => new SessionHeartbeat(context.Session, HeartBeatStatus.TimedOut, null))));
            })
            .Do(_heartbeats.Send)
            .Select(_ => Unit.Default);
        }
    }
}
