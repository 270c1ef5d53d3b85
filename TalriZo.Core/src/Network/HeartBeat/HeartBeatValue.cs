using System;

namespace TalriZo.Network.HeartBeat
{
    /// <summary>
    /// A phone sends a heartbeat every second; one that comes much later than that shows a slow
    /// network.
    /// </summary>
    public class HeartBeatValue
    {
        private static readonly TimeSpan HighLatencyGap = TimeSpan.FromMilliseconds(1500);

        public HeartBeatValue(TimeSpan sincePreviousHeartbeat)
        {
            SincePreviousHeartbeat = sincePreviousHeartbeat;
        }

        /// <summary>
        /// Zero for the first heartbeat of a session.
        /// </summary>
        public TimeSpan SincePreviousHeartbeat { get; }

        public bool HasHighLatency => SincePreviousHeartbeat > HighLatencyGap;
    }
}
