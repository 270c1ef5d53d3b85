/*
 * Builds a SessionControllerVM for one session and shares the volume controller and schedulers
 * held here across every view model it creates. A null session throws ArgumentNullException.
 */
using System;
using TalriZo.Rx;
using TalriZo.Remote.Audio;
using TalriZo.Sessions;

namespace TalriZo.Views.Main {
    public class SessionControllerVMFactory {
        private readonly AndroidVolumeController _androidVolumeController;
        private readonly ISchedulers _schedulers;

        public SessionControllerVMFactory(
            AndroidVolumeController androidVolumeController,
            ISchedulers schedulers) {
            _androidVolumeController = androidVolumeController ?? throw new ArgumentNullException(nameof(androidVolumeController));
            _schedulers = schedulers ?? throw new ArgumentNullException(nameof(schedulers));
        }

        public SessionControllerVM Create(Session session) {
            if (session == null) throw new ArgumentNullException(nameof(session));
            if (_schedulers == null) throw new ArgumentNullException(nameof(_schedulers));

            // Each call returns a new instance that subscribes to the volume stream at once; the
            // caller disposes it.
            return new SessionControllerVM(session, _androidVolumeController, _schedulers);
        }
    }
}
