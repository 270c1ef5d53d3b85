/*
 * Checks that every setter on AppSettings saves its value. The test changes all eight settings,
 * reloads the underlying ApplicationSettingsBase from storage, and requires every new value to
 * survive the reload. The original values are taken first and assigned back in finally, so the
 * stored settings end up as they started.
 */
using System.Configuration;
using TalriZo.Settings;
using Xunit;

namespace TalriZo.Tests.Program
{
    public class AppSettingsTests
    {
        [Fact]
        public void EverySettingIsSavedWhenSet()
        {
            var settings = new AppSettings();
            // The settings class is looked up by name through reflection. Default is a static
            // property, which is why GetValue is called with null.
            var stored = (ApplicationSettingsBase)typeof(AppSettings).Assembly
                .GetType("TalriZo.Properties.Settings").GetProperty("Default").GetValue(null);
            var before = (settings.ClientId, settings.AudioSourceId, settings.MinimizeOnClose, settings.DarkMode,
                settings.ErrorReporting, settings.AudioCaptureUseEventSync, settings.BufferLengthInMsWithEventSync,
                settings.BufferLengthInMsWithoutEventSync);
            try
            {
                settings.ClientId = "client";
                settings.AudioSourceId = "device";
                // Each boolean is flipped from its current value, so the check sees a change
                // whatever was stored before.
                settings.MinimizeOnClose = !before.MinimizeOnClose;
                settings.DarkMode = !before.DarkMode;
                settings.ErrorReporting = !before.ErrorReporting;
                settings.AudioCaptureUseEventSync = UseEventSyncStatus.Disabled;
                // The two buffer lengths get different values, so a mix-up between the two
                // settings would show in the comparison.
                settings.BufferLengthInMsWithEventSync = 31;
                settings.BufferLengthInMsWithoutEventSync = 42;

                // Reload drops whatever was not saved.
                stored.Reload();

                // Comparing one tuple reports every field at once, expected against actual.
                Assert.Equal(("client", "device", !before.MinimizeOnClose, !before.DarkMode, !before.ErrorReporting, UseEventSyncStatus.Disabled, 31, 42),
                    (settings.ClientId, settings.AudioSourceId, settings.MinimizeOnClose, settings.DarkMode, settings.ErrorReporting,
                        settings.AudioCaptureUseEventSync, settings.BufferLengthInMsWithEventSync, settings.BufferLengthInMsWithoutEventSync));
            }
            finally
            {
                (settings.ClientId, settings.AudioSourceId, settings.MinimizeOnClose, settings.DarkMode, settings.ErrorReporting,
                    settings.AudioCaptureUseEventSync, settings.BufferLengthInMsWithEventSync, settings.BufferLengthInMsWithoutEventSync) = before;
            }
        }
    }
}
