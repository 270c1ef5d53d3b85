/*
 * Builds the settings page from five switch items and lists them in Items in constructor order. On
 * initialization it starts each item's own initialization and gathers the returned disposables, so
 * one Dispose stops them all.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Disposables;
using TalriZo.Common;
using TalriZo.Views.Common;
using static TalriZo.Rx.RxExtensions;

namespace TalriZo.Views.Settings
{
  public class SettingsVM : ChildScreenBase
  {
    private readonly IReadOnlyCollection<IChildScreen> _childrenToInitialize;

    public ObservableCollection<object> Items { get; } = new ObservableCollection<object>();

    public SettingsVM(
      DarkModeSettingsItemVM darkMode,
      MinimizeWindowSettingsItemVM minimizeWindow,
      LaunchOnStartupSettingsItemVM launchOnStartup,
      ErrorReportingItemVM errorReporting,
      EventSyncItemVM eventSync)
    {
      var settingsVMs = new SwitchSettingsItem[] { darkMode, minimizeWindow, launchOnStartup, errorReporting, eventSync };
      // Cast throws here, while ToArray enumerates, if any item does not implement IChildScreen.
      _childrenToInitialize = settingsVMs.Cast<IChildScreen>().ToArray();
      Items.Set(settingsVMs.ToList());
    }
    
    public override IDisposable OnChildInitialize()
    {
      var compositeDisposable = new CompositeDisposable();
        
      foreach (var child in _childrenToInitialize)
      {
        // Children are initialized in the same order in which they are shown.
        child.OnChildInitialize().AddTo(compositeDisposable);
      }

      return compositeDisposable;
    }
  }
}
