/*
 * Settings switch for launching on startup, backed by StartupSettingsStore. The store's state
 * stream sets the switch value and enables it. A user toggle sends an analytics event and asks the
 * store to change its settings on the IO scheduler.
 */
using System;
using System.Reactive.Linq;
using MaterialDesignThemes.Wpf;
using TalriZo.Rx;
using TalriZo.Utils;
using TalriZo.Views.Common;
using static TalriZo.Rx.RxExtensions;

namespace TalriZo.Views.Settings
{
  public class LaunchOnStartupSettingsItemVM : SwitchSettingsItem, IChildScreen
  {
    private readonly StartupSettingsStore _startupSettingsStore;
    private readonly ISnackbarMessageQueue _snackbarMessageQueue;
    private readonly ISchedulers _schedulers;

    public override string Title { get; } = "Launch on startup";
    public override string Subtitle { get; } = "Automatically open AudioRelay on computer startup";

    public LaunchOnStartupSettingsItemVM(StartupSettingsStore startupSettingsStore,
      ISnackbarMessageQueue snackbarMessageQueue,
      ISchedulers schedulers)
    {
      _startupSettingsStore = startupSettingsStore ?? throw new ArgumentNullException(nameof(startupSettingsStore));
      _snackbarMessageQueue = snackbarMessageQueue ?? throw new ArgumentNullException(nameof(snackbarMessageQueue));
      _schedulers = schedulers ?? throw new ArgumentNullException(nameof(schedulers));
    }

    /// <summary>
    /// Runs after the base class has already flipped IsChecked, so the switch shows the new value
    /// before the store confirms it.
    /// </summary>
    protected override void OnIsCheckedChanged(bool newValue)
    {
      Analytics.SendEvent("settings", newValue ? "enable_windows_startup" : "disable_windows_startup");

      _startupSettingsStore.ChangeSettings(new StartupSettingsState(newValue, true))
        .DoOnError(e =>
        {
          Analytics.SendEvent("settings", "windows_startup_fail", e.Message);
          Analytics.SendException(e);
          _snackbarMessageQueue.Enqueue($"Failed to apply your changes: {e.Message}");
        })
        .SubscribeOn(_schedulers.Io())
        .Subscribe();
    }

    public IDisposable OnChildInitialize()
    {
      return _startupSettingsStore.StreamState()
        .SubscribeOnIoObserveOnMain(_schedulers)
        .Subscribe(state =>
        {
          // Uses ChangeIsCheckedValue rather than OnUserClick, so updates from the store do not
          // call OnIsCheckedChanged again.
          ChangeIsCheckedValue(state.Enabled);
        });
    }

    public IDisposable OnChildActivation()
    {
      // Nothing needs setting up on activation.
      return System.Reactive.Disposables.Disposable.Empty;
    }
  }
}
