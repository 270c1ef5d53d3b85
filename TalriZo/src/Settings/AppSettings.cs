/*
 * Wraps the generated per-user settings so that each property reads the stored value and each
 * write changes it and saves at once. All access goes through the one shared Default instance, so
 * every AppSettings object sees the same values.
 */
using System;

namespace TalriZo.Settings
{
    /// <summary>
    /// The settings stored for the Windows user; every change is saved at once.
    /// </summary>
    public class AppSettings : IAppSettings
    {
        /// <summary>
        /// Default is a single synchronized instance, so nothing is cached here and each read sees
        /// the latest value.
        /// </summary>
        private static Properties.Settings Stored => Properties.Settings.Default;

        public string ClientId
        {
            get => Stored.ClientId;
            // Every setter in this class goes through Save, so a change is written to disk before
            // the setter returns.
            set => Save(() => Stored.ClientId = value);
        }

        public string AudioSourceId
        {
            get => Stored.AudioSourceId;
            set => Save(() => Stored.AudioSourceId = value);
        }

        public bool MinimizeOnClose
        {
            get => Stored.MinimizeOnClose;
            set => Save(() => Stored.MinimizeOnClose = value);
        }

        public bool DarkMode
        {
            get => Stored.DarkMode;
            set => Save(() => Stored.DarkMode = value);
        }

        public bool ErrorReporting
        {
            get => Stored.ErrorReporting;
            set => Save(() => Stored.ErrorReporting = value);
        }

        public UseEventSyncStatus AudioCaptureUseEventSync
        {
            get => Stored.AudioCaptureUseEventSync;
            set => Save(() => Stored.AudioCaptureUseEventSync = value);
        }

        public int BufferLengthInMsWithEventSync
        {
            get => Stored.BufferLengthInMsWithEventSync;
            set => Save(() => Stored.BufferLengthInMsWithEventSync = value);
        }

        public int BufferLengthInMsWithoutEventSync
        {
            get => Stored.BufferLengthInMsWithoutEventSync;
            set => Save(() => Stored.BufferLengthInMsWithoutEventSync = value);
        }

        /// <summary>
        /// Applies the change first, then persists it, so the saved file already holds the new
        /// value.
        /// </summary>
        private static void Save(Action change)
        {
            change();
            // ApplicationSettingsBase.Save writes every user-scoped setting, not only the one just
            // changed.
            Stored.Save();
        }
    }
}
