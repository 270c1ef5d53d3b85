/*
 * Runs an action when the process is already elevated; otherwise it asks the user, through a
 * dialog, whether to restart as admin and passes the arguments to the restarter on Yes. The
 * elevation check and the first analytics event happen when ExecuteOrAskRestart is called, but the
 * action or the dialog runs only on subscription. Either path emits a single Unit, so subscribers
 * cannot tell whether a restart was requested.
 */
using TalriZo.UAC;
using TalriZo.Utils;
using TalriZo.Views.Common;
using Caliburn.Micro;
using MaterialDesignThemes.Wpf;
using System;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace TalriZo.Views.LifeCycle
{
    public class ElevationExecuter
    {
        private readonly Elevation _elevation;
        private readonly TalriZo.LifeCycle.RestartRequester _restarter;

        public ElevationExecuter(Elevation elevation, TalriZo.LifeCycle.RestartRequester restarter)
        {
            _elevation = elevation ?? throw new ArgumentNullException(nameof(elevation));
            _restarter = restarter ?? throw new ArgumentNullException(nameof(restarter));
        }
        
        public IObservable<Unit> ExecuteOrAskRestart(Action ifElevatedAction, string restartArguments, IScheduler restartScheduler)
        {
            if (ifElevatedAction == null) throw new ArgumentNullException(nameof(ifElevatedAction));
            if (restartArguments == null) throw new ArgumentNullException(nameof(restartArguments));
            if (restartScheduler == null) throw new ArgumentNullException(nameof(restartScheduler));

            // Checked once when the method is called, so the branch is fixed even if the returned
            // observable is subscribed later.
            if (IsElevated())
            {
                // Defer keeps the action from running until subscription, and each new
                // subscription runs it again.
                return Observable.Defer(() =>
                {
                    ifElevatedAction();
                    return Observable.Return(Unit.Default);
                });
            }

            // Sent when the method is called, even if nothing ever subscribes.
            Analytics.SendEvent("firewall", "asked_to_restart_as_admin");
            // Each subscription opens a new dialog on restartScheduler.
            return Observable.FromAsync(token => AskRestartAsAdmin(), restartScheduler)
                             .Do(result =>
                             {
                                 // Any answer other than Yes counts as declining.
                                 if (result == DialogResult.Yes)
                                 {
                                     Analytics.SendEvent("firewall", "restarting_as_admin");
                                     RestartAsAdmin(restartArguments);
                                 }
                                 else
                                 {
                                     Analytics.SendEvent("firewall", "not_restarting_as_admin");
                                 }
                             })
                             .Select(_ => Unit.Default);
        }

        private bool IsElevated()
        {
            return _elevation.IsElevated();
        }

        private static async Task<DialogResult>
            AskRestartAsAdmin()
        {
            // The cast expects the dialog to close with a DialogResult value.
            return (DialogResult) await DialogHost.Show(
                new SimpleDialogVM("Restart",
                                   "Admin rights are required to change firewall rules.\n\nWould you like to restart the app?",
                                   "RESTART AS ADMIN", "CANCEL"));
        }

        private void RestartAsAdmin(string restartArguments)
        {
            _restarter.RestartAsAdmin(restartArguments);
        }
    }
}
