/*
 * Turns heartbeat events for one session into display state held by RunningInfo. Alive heartbeats
 * for this session are marked on RunningInfo and pushed into two subjects. One restarts a
 * seconds-since-last-pulse counter; the other, fed only on high latency, raises a latency flag
 * that clears after two quiet seconds. The constructor starts all three subscriptions and bundles
 * them with the session controller, so Dispose ends them and disposes the controller too.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using TalriZo.Network.HeartBeat;
using TalriZo.Rx;
using TalriZo.Sessions;
using TalriZo.Utils;
using System.Reactive.Subjects;

namespace TalriZo.Views.Main {
    public class SessionVM : IDisposable {
        private readonly RxBus<SessionHeartbeat> _heartbeats;
        private readonly ISchedulers _schedulers;
        private readonly IDisposable _disposable;
        private readonly ISubject<object> _latencySubject = new Subject<object>();
        private readonly ISubject<object> _aliveNotificationsSubject = new Subject<object>();

        public SessionVM(Session session, SessionControllerVM sessionController, RxBus<SessionHeartbeat> heartbeats, ISchedulers schedulers) {
            Session = session ?? throw new ArgumentNullException(nameof(session));
            SessionController = sessionController ?? throw new ArgumentNullException(nameof(sessionController));
            _heartbeats = heartbeats ?? throw new ArgumentNullException(nameof(heartbeats));
            _schedulers = schedulers ?? throw new ArgumentNullException(nameof(schedulers));
            _disposable = new CompositeDisposable(ObserveHeartbeats(), ObserveAliveNotifications(), ObserveLatency(), sessionController);
        }

        public RunningInfoVM RunningInfo { get; } = new RunningInfoVM();

        public Session Session { get; }

        public SessionControllerVM SessionController { get; }

        public string ClientName => Session.ClientName;

        private IDisposable ObserveHeartbeats() {
            // Only alive heartbeats for this session get through; other statuses never reach
            // OnHeartBeat.
            return _heartbeats.Stream()
                              .Where(t => t.Session == Session)
                              .Where(t => t.Status == HeartBeatStatus.Alive)
                              .Select(t => t.HeartBeat)
                              .ObserveOn(_schedulers.MainThread())
                              .Subscribe(OnHeartBeat);
        }

        private void OnHeartBeat(HeartBeatValue heartbeat) {
            NotifyClientAlive();

            if (heartbeat.HasHighLatency) NotifyHighLatency();
        }

        private void NotifyClientAlive() {
            RunningInfo.HeartbeatAvailable = true;
            _aliveNotificationsSubject.OnNext(new object());
        }

        private void NotifyHighLatency() {
            Analytics.SendEvent("status", "notified_high_latency");

            _latencySubject.OnNext(new object());
        }

        public void Dispose() {
            _disposable?.Dispose();
        }

        private IDisposable ObserveLatency() {
            // currentIndex is shared by the Select and the Where. Each event bumps it, so a
            // two-second timer started by an older event fails the Where, and only the latest
            // event's timer clears the flag. For example, two events 1.5 s apart keep the flag set
            // until 2 s after the second. Finally also clears the flag when the subscription ends.
            var currentIndex = 0;
            return _latencySubject.Select(_ => ++currentIndex)
                                  .ObserveOn(_schedulers.MainThread())
                                  .Do(_ => OnLatencyChange(true))
                                  .SwitchMap(index => Observable.Timer(TimeSpan.FromSeconds(2)).Select(_ => index))
                                  .Where(index => index == currentIndex)
                                  .ObserveOn(_schedulers.MainThread())
                                  .Finally(() => OnLatencyChange(false))
                                  .Subscribe(_ => OnLatencyChange(false));
        }

        private IDisposable ObserveAliveNotifications() {
            // Each alive notification bumps currentIndex and resets the pulse to 0. Its timer
            // waits one second, then an interval ticks every second. TakeWhile stops those ticks
            // once a newer notification changes the index, and the Select index restarts for each
            // notification. Traced: the pulse is 0 at once, then seconds is 1 at about 2 s and the
            // pulse shown is 3, then 4 at about 3 s.
            var currentIndex = 0;
            return _aliveNotificationsSubject.Select(_ => ++currentIndex)
                                             .ObserveOn(_schedulers.MainThread())
                                             .Do(_ => OnPulseChange(0))
                                             .SwitchMap(index => Observable.Timer(TimeSpan.FromSeconds(1))
                                                                           .SelectMany(_ => Observable.Interval(TimeSpan.FromSeconds(1)))
                                                                           .TakeWhile(t => currentIndex == index)
                                                                           .Select((_, i) => i + 1))
                                             .ObserveOn(_schedulers.MainThread())
                                             .Subscribe(seconds => OnPulseChange(seconds + 1 + 1));
        }

        private void OnLatencyChange(bool hasHighLatency) {
            RunningInfo.HasHighLatency = hasHighLatency;
        }

        private void OnPulseChange(int pulse) {
            RunningInfo.SecondsSinceLastPulse = pulse;
        }
    }
}
