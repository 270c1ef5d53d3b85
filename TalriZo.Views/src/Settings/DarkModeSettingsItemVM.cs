/*
 * Switch row for the dark-mode setting: it reads and writes the stored DarkMode flag through the
 * shared switch base, names its analytics actions, and on every toggle passes the new value to
 * Themes.SetDarkLightMode.
 */
using TalriZo.Rx;
using TalriZo.Settings;
using TalriZo.Views.Common;
using Caliburn.Micro;

namespace TalriZo.Views.Settings
{
    public class DarkModeSettingsItemVM : SimpleSwitchSettingsItemVM
    {
        public override string Title { get; } = "Dark mode";
        public override string Subtitle { get; } = "";

        public DarkModeSettingsItemVM(
            IAppSettings settings,
            ISchedulers schedulers)
            : base(settings, schedulers)
        {
        }

        protected override bool Getter(IAppSettings settings) => 
            settings.DarkMode;

        protected override void Setter(IAppSettings settings, bool newValue) => 
            settings.DarkMode = newValue;

        protected override string TranslateAnalyticsAction(bool newValue)
        {
            return newValue ? "enabled_dark_mode" : "disabled_dark_mode";
        }

        protected override void OnIsCheckedChanged(bool newValue)
        {
            // The base call runs first, so the value is stored and the analytics event sent before
            // the theme change is requested.
            base.OnIsCheckedChanged(newValue);
            Themes.SetDarkLightMode(newValue);
        }
    }
}
