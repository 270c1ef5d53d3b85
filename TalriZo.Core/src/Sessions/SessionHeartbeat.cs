using System;
using TalriZo.Network.HeartBeat;

namespace TalriZo.Sessions
{
    /// <summary>
    /// A heartbeat from a session's phone, or the lack of one.
    /// </summary>
    public class SessionHeartbeat
    {
        public SessionHeartbeat(Session session, HeartBeatStatus status, HeartBeatValue heartBeat)
        {
            Session = session ?? throw new ArgumentNullException(nameof(session));
            Status = status;
            HeartBeat = heartBeat;
        }

        public Session Session { get; }

        public HeartBeatStatus Status { get; }

        /// <summary>
        /// Null when no heartbeat arrived (TimedOut).
        /// </summary>
        public HeartBeatValue HeartBeat { get; }
    }
}
