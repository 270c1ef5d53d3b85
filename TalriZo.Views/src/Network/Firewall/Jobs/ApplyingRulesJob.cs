/*
 * Applies a firewall rule change for one program in two phases: the given rules are removed, then
 * each rule to add is allowed for the target file with its name, protocol and profiles. Both
 * phases run through Observable.Start and are joined by SelectMany, so additions begin only after
 * removals finish. They share one tick counter that drives percentage reports to the progress
 * sink, and however the sequence ends, a final idle status is reported.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using WindowsFirewallHelper.FirewallRules;
using TalriZo.Firewall;
using System.Collections.Generic;

namespace TalriZo.Views.Network.Firewall.Jobs {
    public class ApplyingRulesJob {
        private readonly IProgress<ApplyingRulesJobStatus> _progress;
        private readonly ApplicationFirewall _firewall;
        private readonly string _targetFileName;
        private readonly IReadOnlyCollection<FirewallWASRule> _rulesToRemove;
        private readonly IReadOnlyCollection<FirewallWASRule> _rulesToAdd;
        private readonly int _numberOfOperationNecessary;
        private int _currentOperationTick;

        public ApplyingRulesJob(
            string targetFileName,
            ApplicationFirewall firewall,
            IReadOnlyCollection<FirewallWASRule> rulesToRemove,
            IReadOnlyCollection<FirewallWASRule> rulesToAdd,
            IProgress<ApplyingRulesJobStatus> progress) {
            if (String.IsNullOrWhiteSpace(targetFileName)) throw new ArgumentException("Value cannot be null or whitespace.", nameof(targetFileName));

            _targetFileName = targetFileName;
            _firewall = firewall ?? throw new ArgumentNullException(nameof(firewall));
            _rulesToRemove = rulesToRemove ?? throw new ArgumentNullException(nameof(rulesToRemove));
            _rulesToAdd = rulesToAdd ?? throw new ArgumentNullException(nameof(rulesToAdd));
            _progress = progress ?? throw new ArgumentNullException(nameof(progress));
            _numberOfOperationNecessary = rulesToAdd.Count + _rulesToRemove.Count;
        }

        /// <summary>
        /// RemoveRulesIfNecessary is called here, and Observable.Start begins its work when called
        /// rather than on subscription, so removal can start as soon as Start runs.
        /// </summary>
        public IObservable<Unit> Start() => RemoveRulesIfNecessary().SelectMany(_ => ApplyRules())
                                                                    .Finally(() => UpdateStatus(ApplyingRulesJobStatus.Empty()));

        private IObservable<Unit> ApplyRules() {
            return Observable.Start(() => {
                var currentIndex = 1;
                foreach (var rule in _rulesToAdd) {
                    SetCurrentTick($"Adding rule n°{currentIndex}...");
                    _firewall.AllowApplication(_targetFileName, rule.Name, rule.Protocol, rule.Profiles);
                    ++currentIndex;
                }

                return Unit.Default;
            });
        }

        private IObservable<Unit> RemoveRulesIfNecessary() {
            // With nothing to remove, a ready value lets SelectMany move straight to the
            // additions.
            if (_rulesToRemove.Count == 0) return Observable.Return(Unit.Default);

            return Observable.Start(() => {
                var currentIndex = 1;
                foreach (var rule in _rulesToRemove) {
                    SetCurrentTick($"Removing rule n°{currentIndex}...");
                    _firewall.Remove(rule);
                    ++currentIndex;
                }

                return Unit.Default;
            });
        }

        private void SetCurrentTick(string operationText) {
            if (String.IsNullOrWhiteSpace(operationText)) throw new ArgumentException("Value cannot be null or whitespace.", nameof(operationText));

            // Progress is reported before the tick is counted, so it shows the share already done.
            // With one removal and two additions the reports read 0, 33 and 66, and 100 is never
            // sent.
            UpdateStatus(ApplyingRulesJobStatus.Running(operationText, GetCurrentProgress()));
            ++_currentOperationTick;
        }

        /// <summary>
        /// Divides as double so the share is not lost to integer division, then the cast truncates
        /// the percent.
        /// </summary>
        private int GetCurrentProgress() => (int)((_currentOperationTick / (double)_numberOfOperationNecessary) * 100);

        private void UpdateStatus(ApplyingRulesJobStatus status) {
            if (status == null) throw new ArgumentNullException(nameof(status));

            _progress.Report(status);
        }
    }
}
