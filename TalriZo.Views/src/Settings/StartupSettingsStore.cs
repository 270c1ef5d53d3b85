/*
 * Reports and changes whether the app launches at Windows startup. StreamState re-reads the
 * startup entry on the IO scheduler each time the refresh subject emits. ChangeSettings enables or
 * disables the entry and then triggers a refresh on success or failure, so every stream subscriber
 * receives the state actually stored.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using TalriZo.Rx;
using TalriZo.Startup;
using TalriZo.Utils;
using static TalriZo.Rx.RxExtensions;

namespace TalriZo.Views.Settings
{
  public class StartupSettingsState
  {
    public StartupSettingsState(bool enabled, bool minimized)
    {
      Enabled = enabled;
      Minimized = minimized;
    }

    public bool Enabled { get; }
    public bool Minimized { get; }
  }

  public class StartupSettingsStore
  {
    private readonly WindowsStartup _startup;
    private readonly ISchedulers _schedulers;
    /// <summary>
    /// A BehaviorSubject seeded with one value, so each new subscriber reads the state once
    /// straight away and again after every Refresh.
    /// </summary>
    private readonly SubjectBase<object> _refreshSubject = new BehaviorSubject<object>(new object());

    public StartupSettingsStore(WindowsStartup startup, ISchedulers schedulers)
    {
      _startup = startup ?? throw new ArgumentNullException(nameof(startup));
      _schedulers = schedulers;
    }

    public IObservable<StartupSettingsState> StreamState()
    {
      return StreamState(false);
    }

    /// <summary>
    /// A read error ends the inner chain, so Catch resubscribes to a fresh StreamState(true) to
    /// keep the stream alive.
    /// </summary>
    private IObservable<StartupSettingsState> StreamState(bool skipOne)
    {
      return _refreshSubject
        .Skip(skipOne ? 1 : 0)
        .ObserveOn(_schedulers.Io())
        .Select(_ => GetState())
        .Catch<StartupSettingsState, Exception>(t =>
        {
          Analytics.SendEvent("settings", "failed_to_read_startup_settings", t.Message);
          Analytics.SendException(t);
          // After a read failure, report startup as disabled and keep listening, skipping the
          // subject's replayed value so the failed read is not retried at once.
          return StreamState(true).StartWith(new StartupSettingsState(false, false));
        });
    }

    private StartupSettingsState GetState()
    {
      // Minimized is true only when the startup entry carries the minimized argument; an exception
      // from either check is handled by the Catch in StreamState.
      return new StartupSettingsState(_startup.IsLaunchedOnStartup(),
        _startup.IsLaunchedOnStartupWithArguments(StartupConstants.MinimizedArgument));
    }

    public IObservable<object> ChangeSettings(StartupSettingsState targetState)
    {
      if (targetState == null)
      {
        throw new ArgumentNullException(nameof(targetState));
      }

      return Observable.Start(() =>
        {
          if (targetState.Enabled)
          {
            EnableStartup(targetState.Minimized);
          }
          else
          {
            DisableStartup();
          }

          // The returned object carries no data and only signals that the change finished.
          return new object();
        })
        .Do(_ => { Refresh(); })
        .DoOnError(_ => { Refresh(); });
    }

    private void EnableStartup(bool minimized)
    {
      // When not minimized, null is passed as the argument, so the entry launches with no extra
      // arguments.
      _startup.LaunchOnStartup(minimized ? StartupConstants.MinimizedArgument : null);
    }

    private void DisableStartup()
    {
      _startup.Disable();
    }

    private void Refresh()
    {
      // Each emitted object carries no data; it only makes every StreamState subscriber read the
      // state again.
      _refreshSubject.OnNext(new object());
    }
  }
}
