/*
 * Each read of the property takes the current UTC time afresh, so two reads can differ.
 */
using System;

namespace TalriZo.Utils
{
    public static class TimeUtils
    {
        /// <summary>
        /// Milliseconds since 1970-01-01 UTC.
        /// </summary>
        public static long ElapsedMsSinceEpoch => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
    }
}
