/*
 * Holds one immutable snapshot of everything the firewall page shows: profile, executable path,
 * existing and recommended rules, and apply-job status. Derived flags let the view bind to it
 * directly, and each change produces a new snapshot instead of mutating this one.
 */
using System.Collections.Generic;
using TalriZo.Views.Common;
using TalriZo.Views.Network.Firewall.Jobs;
using WindowsFirewallHelper;

namespace TalriZo.Views.Network.Firewall
{
	public class FirewallPageState
	{
		public FirewallPageState(
			FirewallProfiles? profile,
			string applicationPath,
			LceContent<IReadOnlyCollection<FirewallRuleVM>> oldRules,
			IReadOnlyCollection<FirewallRuleVM> newRules,
			ApplyingRulesJobStatus applyingRuleStatus
		)
		{
			Profile = profile;
			ApplicationPath = applicationPath;
			OldRules = oldRules;
			NewRules = newRules;
			ApplyingRuleStatus = applyingRuleStatus;
		}

		public string ProfileText
		{
			get
			{
				// A null profile, which means it has not been read yet or the read failed, renders
				// as an empty string.
				if (Profile.HasValue)
				{
					return Profile.ToString();
				}

				return "";
			}
		}

		/// <summary>
		/// The page counts as busy both while existing rules load and while rules are being
		/// applied, which is what CanApplyRules checks.
		/// </summary>
		public bool IsLoading => OldRules.IsLoading || IsApplyingRules;
		/// <summary>
		/// These two flags are both false while rules are loading or after a failed lookup, so
		/// neither message shows in those states.
		/// </summary>
		public bool HasFoundOldRules => OldRules.IsSuccess && OldRules.Content.Count > 0;
		public bool HasNotFoundOldRules => OldRules.IsSuccess && OldRules.Content.Count == 0;

		public bool IsApplyingRules => ApplyingRuleStatus.IsRunning;
		public int ApplyingRulesJobProgress => ApplyingRuleStatus.Progress;
		public string ApplyingRulesJobStatusText => ApplyingRuleStatus.StatusText;

		public FirewallProfiles? Profile { get; }
		public LceContent<IReadOnlyCollection<FirewallRuleVM>> OldRules { get; }
		public IReadOnlyCollection<FirewallRuleVM> NewRules { get; }
		public string ApplicationPath { get; }
		public ApplyingRulesJobStatus ApplyingRuleStatus { get; }
	}
}
