/*
 * Switch row that keeps the stored ErrorReporting flag in step with its checked state; on each
 * toggle the base stores the value and sends an analytics event, and then AnalyticsConfig is told
 * to enable or disable error reporting to match.
 */
using TalriZo.Rx;
using TalriZo.Settings;
using TalriZo.Views.Common;
using Caliburn.Micro;

namespace TalriZo.Views.Settings
{
    public class ErrorReportingItemVM : SimpleSwitchSettingsItemVM
    {
        public override string Title { get; } = "Error reporting";
        public override string Subtitle { get; } = "Help improve the app by automatically sending errors";

        public ErrorReportingItemVM(
            IAppSettings settings,
            ISchedulers schedulers)
            : base(settings, schedulers)
        {
        }

        protected override bool Getter(IAppSettings settings) => settings.ErrorReporting;

        protected override void Setter(IAppSettings settings, bool newValue) => settings.ErrorReporting = newValue;

        protected override void OnIsCheckedChanged(bool newValue)
        {
            base.OnIsCheckedChanged(newValue);

            // true maps to EnableErrorReporting and false to DisableErrorReporting, so the runtime
            // state follows the new value within the same call.
            if (newValue)
            {
                AnalyticsConfig.EnableErrorReporting();
            }
            else
            {
                AnalyticsConfig.DisableErrorReporting();
            }
        }

        protected override string TranslateAnalyticsAction(bool newValue)
        {
            // Action names the base sends under the "settings" analytics category.
            return newValue ? "enabled_error_reporting" : "disabled_error_reporting";
        }
    }
}
