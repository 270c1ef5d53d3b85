/*
 * Turns the three-way event-sync choice into a plain flag, treating Auto the same as Enabled.
 */
namespace TalriZo.Settings
{
    using System;

    public static class UseEventSyncStatusExtensions
    {
        public static bool ToBool(this UseEventSyncStatus status)
        {
            switch (status)
            {
                case UseEventSyncStatus.Auto:
                    return true;
                case UseEventSyncStatus.Disabled:
                    return false;
                case UseEventSyncStatus.Enabled:
                    return true;
                // Any value outside the three named members, such as a cast integer, throws
                // ArgumentOutOfRangeException.
                default:
                    throw new ArgumentOutOfRangeException(nameof(status), status, null);
            }
        }
    }
}
