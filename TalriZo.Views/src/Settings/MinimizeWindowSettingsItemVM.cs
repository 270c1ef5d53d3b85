/*
 * Switch for the MinimizeOnClose app setting: it gives the base class a getter and a setter for
 * that property, plus the analytics action names for turning it on and off.
 */
using TalriZo.Rx;
using TalriZo.Settings;

namespace TalriZo.Views.Settings
{
  public class MinimizeWindowSettingsItemVM : SimpleSwitchSettingsItemVM
  {
    public override string Title { get; } = "Minimize window";
    public override string Subtitle { get; } = "Minimize to the system tray instead of closing";

    public MinimizeWindowSettingsItemVM(IAppSettings settings, ISchedulers schedulers) : base(settings, schedulers) { }

    protected override bool Getter(IAppSettings settings) => settings.MinimizeOnClose;
    protected override void Setter(IAppSettings settings, bool newValue) => settings.MinimizeOnClose = newValue;

    protected override string TranslateAnalyticsAction(bool newValue) =>
      newValue
      ? "enable_minimize_on_close"
      : "disable_minimize_on_close";
  }
}
