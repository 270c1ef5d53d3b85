/*
 * Switch row for the audio-capture EventSync option, which is stored as a UseEventSyncStatus value
 * rather than a bool. On a toggle the base stores the value and logs it, and then the code checks
 * once whether any session is active. If one is, it shows a restart dialog on the UI thread, and
 * if the user confirms, it stops all sessions on the I/O scheduler. Errors anywhere in that chain
 * are sent to Analytics.SendException.
 */
using System;
using System.Reactive.Linq;
using System.Threading.Tasks;
using TalriZo.Rx;
using TalriZo.Sessions;
using TalriZo.Utils;
using TalriZo.Views.Common;
using TalriZo.Settings;
using Caliburn.Micro;
using MaterialDesignThemes.Wpf;

namespace TalriZo.Views.Settings
{
    public class EventSyncItemVM : SimpleSwitchSettingsItemVM
    {
        public override string Title { get; } = "Use EventSync";
        public override string Subtitle { get; } = "Method used to capture the audio, best kept on";
        public override string Tooltip { get; }
            = "This setting is temporarily available for testing purposes. Please send feedback if your experience is better when switched off";

        private readonly SessionManagement _sessions;
        private readonly ISchedulers _schedulers;

        public EventSyncItemVM(
            IAppSettings settings,
            SessionManagement sessions,
            ISchedulers schedulers)
            : base(settings, schedulers)
        {
            _sessions = sessions ?? throw new ArgumentNullException(nameof(sessions));
            // Kept here because the base class holds its own schedulers privately.
            _schedulers = schedulers ?? throw new ArgumentNullException(nameof(schedulers));
        }

        protected override bool Getter(IAppSettings settings)
        {
            return settings.AudioCaptureUseEventSync.ToBool();
        }

        protected override void Setter(IAppSettings settings, bool newValue)
        {
            // Writes only an explicit Enabled or Disabled status, never any other enum value.
            settings.AudioCaptureUseEventSync = newValue 
                ? UseEventSyncStatus.Enabled 
                : UseEventSyncStatus.Disabled;
        }

        protected override void OnIsCheckedChanged(bool newValue)
        {
            base.OnIsCheckedChanged(newValue);
            // Take(1) reads only the current activity state and Where drops false, so no dialog
            // appears when no session is running. The dialog must be shown from the main thread,
            // and StopAll is moved back to the I/O scheduler afterwards.
            _sessions
                .HasActiveSessionsStream(_schedulers.Io())
                .Take(1)
                .Where(t => t)
                .ObserveOn(_schedulers.MainThread())
                .SwitchMap(_ => Observable.FromAsync(token => AskRestartSessions()))
                .ObserveOn(_schedulers.Io())
                .Subscribe(result =>
                    {
                        // Only a Success result stops the sessions; any other dialog result leaves
                        // them running.
                        if (result == DialogResult.Success)
                        {
                            _sessions.StopAll();
                        }
                    },
                    ex =>
                    {
                        Analytics.SendException(ex);
                    });
        }

        /// <summary>
        /// Awaits DialogHost.Show and casts its boxed result to DialogResult; it relies on being
        /// called on the UI thread, which the ObserveOn before SwitchMap provides.
        /// </summary>
        private static async Task<DialogResult> AskRestartSessions()
        {
            return (DialogResult) await DialogHost.Show(
                new SimpleDialogVM(
                    "Restart",
                    "Restart the sessions now to apply the change?",
                    "RESTART SESSIONS",
                    "LATER"));
        }

        protected override string TranslateAnalyticsAction(bool newValue)
        {
            return newValue ? "enabled_event_sync" : "disabled_event_sync";
        }
    }
}
