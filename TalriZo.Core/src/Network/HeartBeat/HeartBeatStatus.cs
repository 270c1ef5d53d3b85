namespace TalriZo.Network.HeartBeat
{
    /// <summary>
    /// States reported by heartbeat monitoring of a connection.
    /// </summary>
    public enum HeartBeatStatus
    {
        /// <summary>
        /// All is good, Heart beat received on time
        /// </summary>
        Alive,
        
        /// <summary>
        /// No heart beat received for a while
        /// </summary>
        TimedOut,
        
        /// <summary>
        /// Heart beat listening has been stopped
        /// </summary>
        StopRequested,
        
        /// <summary>
        /// Trying to find the host server again
        /// </summary>
        Reconnecting,
    }
}
