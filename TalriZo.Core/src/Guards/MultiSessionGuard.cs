/*
 * Enforces a single session for non-premium users and reports a countdown before enforcing it.
 * Both public streams build on ShouldDisconnectStream: false while premium, otherwise whether more
 * than one session exists. Guard acts once that has held for the timeout. It takes a fresh session
 * snapshot, keeps the newest session and disconnects the rest, then force-stops them after a short
 * delay. WillDisconnectCountdownStream emits the remaining time while a disconnect is pending and
 * zero otherwise. Nothing runs until a stream is subscribed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using TalriZo.Network;
using TalriZo.Network.Messages.Bus;
using TalriZo.Premium;
using TalriZo.Rx;
using TalriZo.Sessions;
using TalriZo.Utils;
using Session = TalriZo.Sessions.Session;
using DisconnectClientMessage = TalriZo.Network.DisconnectClientMessage;
using Message = TalriZo.Network.Message;

namespace TalriZo.Guards
{
    /// <summary>
    ///     A guard which checks that there are no 2+ sessions when user is a non-premium ones.
    ///     The behavior is:
    ///     - If session count is checked successively as > 1 for ~15 seconds, then:
    ///     - take all the sessions except one (the most recent one);
    ///     - send a message to these sessions to stop with a PREMIUM_NEEDED code;
    ///     - if still not stopped after a few seconds, kill them by force.
    /// </summary>
    public class MultiSessionGuard
    {
        // Noticing that the user doesn't have enough premium will take some time.
        private static readonly TimeSpan TimeoutBeforeDisconnect = TimeSpan.FromSeconds(15);

        // If the message didn't stop the session, waits a bit before killing the session.
        private static readonly TimeSpan DelayBeforeStoppingSession = TimeSpan.FromSeconds(2);
        private readonly PremiumManager _premiumManager;
        private readonly SessionManagement _sessions;
        private readonly IMessageSenderBus _messageSender;
        private readonly ClientBlacklist _blacklist;

        public MultiSessionGuard(
            PremiumManager premiumManager,
            SessionManagement sessions,
            IMessageSenderBus messageSender,
            ClientBlacklist blacklist)
        {
            _premiumManager = premiumManager ?? throw new ArgumentNullException(nameof(premiumManager));
            _sessions = sessions ?? throw new ArgumentNullException(nameof(sessions));
            _messageSender = messageSender ?? throw new ArgumentNullException(nameof(messageSender));
            _blacklist = blacklist ?? throw new ArgumentNullException(nameof(blacklist));
        }

        public IObservable<Unit> Guard(IScheduler scheduler)
        {
            if (scheduler == null) throw new ArgumentNullException(nameof(scheduler));

            // Passing true delays a true value by TimeoutBeforeDisconnect, so a second session
            // that closes within 15 seconds never triggers a disconnect.
            return ShouldDisconnectStream(true, scheduler)
                .Where(shouldDisconnect => shouldDisconnect)
                .SwitchMap(_ => _sessions.SessionsStream(scheduler).Take(1))
                .Select(GetSessionsToDisconnect)
                .SwitchMap(sessionsToDisconnect =>
                {
                    // Messages go out first, giving clients that can disconnect themselves
                    // DelayBeforeStoppingSession to leave before the forced stop.
                    Disconnect(sessionsToDisconnect);
                    // Wait a few seconds before killing the session, if the message didn't do it.
                    return EnsureSessionsStopped(sessionsToDisconnect, scheduler);
                })
                .Select(_ => Unit.Default);
        }

        public IObservable<TimeSpan> WillDisconnectCountdownStream(TimeSpan timerInterval, IScheduler scheduler)
        {
            // Passing false makes the countdown start as soon as a second session appears, while
            // Guard still waits the full timeout.
            return ShouldDisconnectStream(false, scheduler)
                .SwitchMap(willDisconnect =>
                    {
                        if (willDisconnect)
                        {
                            // The stopwatch starts when the pending state begins, so with a
                            // one-second interval the values are 15 s, about 14 s, about 13 s and
                            // so on.
                            var stopWatch = Stopwatch.StartNew();
                            return Observable.Timer(TimeSpan.Zero, timerInterval, scheduler)
                                .Select(_ => RemainingSecondsBeforeDisconnect(TimeSpan.FromMilliseconds(stopWatch.ElapsedMilliseconds)));
                        }

                        // Zero while no disconnect is pending, including for premium users.
                        return Observable.Return(TimeSpan.Zero);
                    });
        }

        /// <summary>
        /// With delayEmission false, every change passes straight through. The outer
        /// DistinctUntilChanged drops repeats across premium changes, such as false from premium
        /// followed by false from a single session.
        /// </summary>
        private IObservable<bool> ShouldDisconnectStream(bool delayEmission, IScheduler scheduler)
        {
            return _premiumManager.IsPremiumStream(scheduler).SwitchMap(isPremium =>
                {
                    if (isPremium)
                    {
                        return Observable.Return(false);
                    }

                    // With delayEmission true, Throttle holds a true for the timeout and drops it
                    // if the count falls back to one first; a false is released at once.
                    return _sessions.SessionsStream(scheduler)
                        .Select(sessions => sessions.Count > 1)
                        .DistinctUntilChanged()
                        .Throttle(shouldDisconnect => delayEmission & shouldDisconnect
                            ? Observable.Timer(TimeoutBeforeDisconnect, scheduler)
                            : Observable.Return(0L));
                })
                .DistinctUntilChanged();
        }

        /// <summary>
        /// Orders newest first and skips one: with creation times t1 &lt; t2 &lt; t3, t3 is kept
        /// and t2, t1 are returned.
        /// </summary>
        private static Session[] GetSessionsToDisconnect(IReadOnlyCollection<Session> allSessions)
        {
            return allSessions.OrderByDescending(t => t.CreationTime).Skip(1).ToArray();
        }

        private void Disconnect(IReadOnlyCollection<Session> sessionsToDisconnect)
        {
            // The event label is the number of sessions being disconnected.
            Analytics.SendEvent("sessions", "premium_guard_disconnecting_clients", sessionsToDisconnect.Count.ToString(), 0);
            foreach (var session in sessionsToDisconnect)
            {
                // Sessions that cannot take the message are stopped at once and their client
                // address is blacklisted; the others only receive the NeedPremiumForMulti message.
                if (session.CanDisconnect())
                {
                    _messageSender.SendMessage(
                        session,
                        new Message
                        {
                            DisconnectClient = new DisconnectClientMessage
                            {
                                Reason = DisconnectClientMessage.Types.Reason.NeedPremiumForMulti
                            }
                        });
                }
                else
                {
                    ForceSessionStop(session);
                    BlackList(session);
                }
            }
        }

        private IObservable<Unit> EnsureSessionsStopped(
            IEnumerable<Session> sessionsToDisconnect,
            IScheduler scheduler)
        {
            // Runs once, DelayBeforeStoppingSession after subscription, and calls Stop on every
            // listed session, including ones Disconnect already stopped.
            return Observable
                .Return(Unit.Default)
                .Delay(DelayBeforeStoppingSession, scheduler)
                .Do(_ => ForceSessionStop(sessionsToDisconnect));
        }

        private void ForceSessionStop(IEnumerable<Session> sessionsToDisconnect)
        {
            if (sessionsToDisconnect == null) throw new ArgumentNullException(nameof(sessionsToDisconnect));

            foreach (var session in sessionsToDisconnect)
            {
                ForceSessionStop(session);
            }
        }

        private void ForceSessionStop(Session session)
        {
            if (session == null) throw new ArgumentNullException(nameof(session));

            _sessions.Stop(session);
        }

        private void BlackList(Session session)
        {
            _blacklist.Add(session.ClientAddress.ToString());
        }

        /// <summary>
        /// Subtracts the elapsed time from the timeout, so 4.2 s elapsed gives 10.8 s.
        /// </summary>
        private static TimeSpan RemainingSecondsBeforeDisconnect(TimeSpan elapsed)
        {
            return TimeoutBeforeDisconnect.Add(-elapsed);
        }
    }
}
