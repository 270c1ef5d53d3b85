using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using TalriZo.Common;
using TalriZo.Config;
using TalriZo.Errors;
using TalriZo.Network;
using TalriZo.Network.Listener;
using TalriZo.Rx;
using TalriZo.Utils;

namespace TalriZo.Sessions
{
    /// <summary>
    /// Runs the server: announces the PC, accepts phones and keeps one session per phone until it
    /// ends.
    /// </summary>
    public class SessionManagement
    {
        private static readonly TimeSpan RestartDelay = TimeSpan.FromSeconds(5);

        private readonly IClientListener _clientListener;
        private readonly IServerBroadcaster _broadcaster;
        private readonly SessionFactory _sessionFactory;
        private readonly SessionLifeCycleAwareCollection _lifeCycle;
        private readonly ExceptionDispatcher _exceptionDispatcher;
        private readonly RxBus<AppStatus> _statusBus;
        private readonly IAppConfig _appConfig;
        private readonly BehaviorSubject<IReadOnlyCollection<Session>> _sessions =
            new BehaviorSubject<IReadOnlyCollection<Session>>(new Session[0]);

        public SessionManagement(
            IClientListener clientListener,
            IServerBroadcaster broadcaster,
            SessionFactory sessionFactory,
            SessionLifeCycleAwareCollection lifeCycle,
            ExceptionDispatcher exceptionDispatcher,
            RxBus<AppStatus> statusBus,
            IAppConfig appConfig)
        {
            _clientListener = clientListener ?? throw new ArgumentNullException(nameof(clientListener));
            _broadcaster = broadcaster ?? throw new ArgumentNullException(nameof(broadcaster));
            _sessionFactory = sessionFactory ?? throw new ArgumentNullException(nameof(sessionFactory));
            _lifeCycle = lifeCycle ?? throw new ArgumentNullException(nameof(lifeCycle));
            _exceptionDispatcher = exceptionDispatcher ?? throw new ArgumentNullException(nameof(exceptionDispatcher));
            _statusBus = statusBus ?? throw new ArgumentNullException(nameof(statusBus));
            _appConfig = appConfig ?? throw new ArgumentNullException(nameof(appConfig));
        }

        /// <summary>
        /// Listens and broadcasts while subscribed. The status is sent as Running with every
        /// broadcast; a failure is sent as the status and the server starts again after a delay.
        /// Disposing the subscription stops every session.
        /// </summary>
        public IObservable<Unit> Start()
        {
            var config = new ServerConfig { Name = Environment.MachineName, MainPort = _appConfig.MainPort };

            var sessions = _clientListener.Listen(config)
                .Select(_sessionFactory.Create)
                .Do(StartSession)
                .Select(_ => Unit.Default);
            var broadcasts = _broadcaster.StartBroadcast(config)
                .Do(_ => _statusBus.Send(AppStatus.Running));

            return Observable.Merge(sessions, broadcasts)
                .DoOnError(ex => _statusBus.Send(AppStatus.Failed(ex)))
                .DelayedRetry(RestartDelay)
                .Finally(StopAll);
        }

        /// <summary>
        /// The current sessions first, then the sessions after every change.
        /// </summary>
        public IObservable<IReadOnlyCollection<Session>> SessionsStream(IScheduler scheduler) =>
            _sessions.ObserveOn(scheduler);

        public IObservable<bool> HasActiveSessionsStream(IScheduler scheduler) =>
            SessionsStream(scheduler).Select(sessions => sessions.Count > 0).DistinctUntilChanged();

        public void Stop(Session session)
        {
            if (session == null) throw new ArgumentNullException(nameof(session));

            session.Dispose();
        }

        public void StopAll()
        {
            foreach (var session in _sessions.Value)
            {
                session.Dispose();
            }
        }

        /// <summary>
        /// A task's failure ends the session and is shown to the user.
        /// </summary>
        private void StartSession(SessionContext context)
        {
            var session = context.Session;
            // Run binds the session to its phone, so it has its name and address when listed.
            var run = session.Run(context);
            _lifeCycle.OnPreSessionStart(session);
            Update(sessions => sessions.ConcatOne(session));
            Logger.Info($"Session started for {context.ClientName} ({context.ClientAddress})");

            run.Finally(() =>
                {
                    Update(sessions => sessions.Where(t => t != session));
                    _lifeCycle.OnPostSessionStop(session);
                    Logger.Info($"Session ended for {context.ClientName} ({context.ClientAddress})");
                })
                .Subscribe(_ => { }, _exceptionDispatcher.Dispatch);
        }

        private void Update(Func<IEnumerable<Session>, IEnumerable<Session>> change)
        {
            lock (_sessions)
            {
                _sessions.OnNext(change(_sessions.Value).ToArray());
            }
        }
    }
}
