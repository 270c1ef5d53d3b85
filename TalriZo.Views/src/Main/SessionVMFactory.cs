/*
 * Assembles a SessionVM for a session. It first creates the session's own SessionControllerVM
 * through the controller factory, then passes on the shared heartbeat bus and schedulers.
 */
using System;
using TalriZo.Rx;
using TalriZo.Sessions;
using TalriZo.Utils;

namespace TalriZo.Views.Main {
    public class SessionVMFactory {
        private readonly SessionControllerVMFactory _sessionControllerFactory;
        private readonly RxBus<SessionHeartbeat> _heartbeats;
        private readonly ISchedulers _schedulers;

        public SessionVMFactory(
            SessionControllerVMFactory sessionControllerFactory,
            RxBus<SessionHeartbeat> heartbeats,
            ISchedulers schedulers) {
            _sessionControllerFactory = sessionControllerFactory ?? throw new ArgumentNullException(nameof(sessionControllerFactory));
            _heartbeats = heartbeats ?? throw new ArgumentNullException(nameof(heartbeats));
            _schedulers = schedulers ?? throw new ArgumentNullException(nameof(schedulers));
        }

        public SessionVM Create(Session session) {
            if (session == null) throw new ArgumentNullException(nameof(session));

            // The new controller is handed to SessionVM, whose Dispose also disposes it, so each
            // SessionVM owns its controller and nothing else should dispose it.
            return new SessionVM(session, _sessionControllerFactory.Create(session), _heartbeats, _schedulers);
        }
    }
}
