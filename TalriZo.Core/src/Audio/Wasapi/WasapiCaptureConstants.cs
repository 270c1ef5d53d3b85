namespace TalriZo.Audio.Wasapi
{
    /// <summary>
    /// WASAPI durations are given in 100-nanosecond units, so 10000000 of them make one second.
    /// </summary>
    public static class WasapiCaptureConstants
    {
        /// <summary>
        /// The number of reference time units (100 nano seconds each) per second.
        /// </summary>
        public const long RefTimesPerSec = 10000000;

        /// <summary>
        /// A ref time per MS, is the number of RefTimesPerSec per millisecond, required for some calculations relation to latency
        /// </summary>
        public const long RefTimesPerMs = 10000;
    }
}
