/*
 * Declares a three-way event-sync choice and a settings contract holding client, audio source,
 * window, theme, error-reporting, event-sync and buffer values.
 */
namespace TalriZo.Settings
{
    public enum UseEventSyncStatus
    {
        Auto,
        Disabled,
        Enabled
    }

    public interface IAppSettings
    {
        string ClientId { get; set; }
        string AudioSourceId { get; set; }
        bool MinimizeOnClose { get; set; }
        bool DarkMode { get; set; }
        bool ErrorReporting { get; set; }
        UseEventSyncStatus AudioCaptureUseEventSync { get; set; }
        /// <summary>
        /// Two buffer lengths are kept, one per event-sync mode.
        /// </summary>
        int BufferLengthInMsWithEventSync { get; set; }
        int BufferLengthInMsWithoutEventSync { get; set; }
    }
}
