/*
 * Reports a session to analytics: when subscribed it fetches machine info, sends the phone's app
 * version, compression and multi-payload flags and the PC's operating system, then stays open
 * until disposed and sends the session length.
 */
using System;
using System.Diagnostics;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using TalriZo.Network.Config;
using TalriZo.Utils;

namespace TalriZo.Sessions.Tasks
{
    /// <summary>
    /// Reports which phone app, features and PC a session runs with, and how long it lasted.
    /// </summary>
    public class AnalyticsSessionTask : ISessionTask
    {
        private readonly MachineInfoProvider _machineInfoProvider;

        public AnalyticsSessionTask(MachineInfoProvider machineInfoProvider)
        {
            _machineInfoProvider = machineInfoProvider ?? throw new ArgumentNullException(nameof(machineInfoProvider));
        }

        public bool CanExecute(SessionContext context) => true;

        public IObservable<Unit> Execute(SessionContext context, EventLoopScheduler loopScheduler)
        {
            if (context == null) throw new ArgumentNullException(nameof(context));

            var config = context.ClientNetworkConfig.Config;
            // Defer starts the stopwatch at subscription, not when Execute is called, so the
            // length counts from when the task runs.
            return Observable.Defer(() =>
            {
                // Elapsed seconds are truncated when sent: 59.9 seconds is reported as 59.
                var duration = Stopwatch.StartNew();
                // Once the machine info arrives, the inner Never keeps the stream open, so the
                // ended event waits for disposal or an error.
                return _machineInfoProvider.GetInfo()
                    .Do(machine =>
                    {
                        Analytics.SendEvent("session", "started", config.AppVersion);
                        Analytics.SendEvent("session", "compression", config.IsCompressionActivated().ToString());
                        Analytics.SendEvent("session", "multi_payload", config.IsMultiPayloadActivated().ToString());
                        Analytics.SendEvent("session", "operating_system", machine.OperatingSystem);
                    })
                    .SelectMany(_ => Observable.Never<Unit>())
                    .Finally(() => Analytics.SendEvent("session", "ended", null, (long)duration.Elapsed.TotalSeconds));
            }).SubscribeOn(loopScheduler);
        }
    }
}
