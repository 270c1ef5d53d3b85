using System;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using TalriZo.Sessions;

namespace TalriZo.Premium
{
    /// <summary>
    /// Premium is bought on the phone: the PC is premium only while a connected phone reports it.
    /// </summary>
    public class PremiumManager : IIsPremium
    {
        private readonly SessionManagement _sessions;

        public PremiumManager(SessionManagement sessions)
        {
            _sessions = sessions ?? throw new ArgumentNullException(nameof(sessions));
        }

        public IObservable<bool> IsPremiumStream(IScheduler scheduler) =>
            _sessions.SessionsStream(scheduler)
                .Select(sessions => sessions.Any(session => session.IsPremium))
                .DistinctUntilChanged();
    }
}
