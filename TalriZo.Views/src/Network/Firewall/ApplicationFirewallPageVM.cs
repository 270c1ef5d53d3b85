/*
 * Shows a firewall page for the running executable and applies a set of recommended inbound allow
 * rules to it. On activation, it loads the active firewall profile and the existing rules for this
 * executable's path in the background and pushes them into behaviour subjects. One CombineLatest
 * folds those subjects, together with the recommended rules and the apply-job status, into a
 * FirewallPageState that Render publishes to the view. Applying rules reads the cached existing
 * rules and runs an ApplyingRulesJob. The job's progress flows back through a subject, and when
 * the job ends the page reloads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Windows.Input;
using TalriZo.Common;
using TalriZo.Firewall;
using TalriZo.LifeCycle;
using TalriZo.Rx;
using TalriZo.Startup;
using TalriZo.UAC;
using TalriZo.Utils;
using TalriZo.Views.Common;
using TalriZo.Views.Network.Firewall.Jobs;
using MaterialDesignThemes.Wpf;
using ViewLibrary.ViewModel;
using WindowsFirewallHelper;
using WindowsFirewallHelper.FirewallRules;

namespace TalriZo.Views.Network.Firewall
{
	public class ApplicationFirewallPageVM : ScreenBase, IPage
	{
		private readonly ApplicationFirewall _firewall;
		private readonly RestartRequester _restartRequester;
		private readonly Elevation _elevation;
		private readonly IPageNavigator _navigator;
		private readonly ISchedulers _schedulers;
		private FirewallPageState _currentState;

		/// <summary>
		/// Each subject starts with a value (empty status, null profile, loading rules), so
		/// CombineLatest can emit a state before any background load finishes.
		/// </summary>
		private readonly SubjectBase<ApplyingRulesJobStatus> _applyingRulesJobSubject = new BehaviorSubject<ApplyingRulesJobStatus>(ApplyingRulesJobStatus.Empty());
		private readonly SubjectBase<FirewallProfiles?> _currentProfile = new BehaviorSubject<FirewallProfiles?>(null);
		private readonly SubjectBase<LceContent<IReadOnlyCollection<FirewallRuleVM>>> _oldRules = new BehaviorSubject<LceContent<IReadOnlyCollection<FirewallRuleVM>>>(LceContent.CreateLoading<IReadOnlyCollection<FirewallRuleVM>>());

		/// <summary>
		/// Both profiles are selected by default; these flags drive GetRecommendedRules and
		/// CanApplyRules.
		/// </summary>
		public ObservableValue<bool> ShouldApplyToPublicProfile { get; } = new ObservableValue<bool>(true);
		public ObservableValue<bool> ShouldApplyToPrivateProfile { get; } = new ObservableValue<bool>(true);
		public ObservableValue<bool> HasAdminRights { get; } = new ObservableValue<bool>(false);

		public ApplicationFirewallPageVM(ApplicationFirewall firewall, RestartRequester restartRequester, Elevation elevation, IPageNavigator navigator, ISchedulers schedulers)
		{
			_firewall = firewall ?? throw new ArgumentNullException(nameof(firewall));
			_navigator = navigator ?? throw new ArgumentNullException(nameof(navigator));
			_schedulers = schedulers ?? throw new ArgumentNullException(nameof(schedulers));
			_restartRequester = restartRequester ?? throw new ArgumentNullException(nameof(restartRequester));
			_elevation = elevation ?? throw new ArgumentNullException(nameof(elevation));

			OnBackCommand = new DelegateCommand((_) =>
			{
				OnBack();
			});

			// CanExecute is re-queried whenever Render invalidates WPF's command state, so the
			// button follows loading and job status.
			ApplyRecommendedRulesCommand = new DelegateCommand((_) =>
			{
				OnApplyRules();
			}, (_) => CanApplyRules());

			RestartAsAdminCommand = new DelegateCommand((_) =>
			{
				OnRestartAsAdmin();
			}, (_) => true);
		}

		public string PageName => "FIREWALL_SETTINGS";

		public FirewallPageState CurrentState
		{
			get => _currentState;
			set => Set(ref _currentState, value);
		}

		public ICommand OnBackCommand { get; }
		public ICommand ApplyRecommendedRulesCommand { get; }
		public ICommand RestartAsAdminCommand { get; }

		protected override void OnActivate()
		{
			base.OnActivate();

			// Reload seeds the subjects before SubscribeToStateChanges combines them; everything
			// subscribed here is disposed with ActivationDisposables on deactivation.
			Reload();
			SubscribeToStateChanges();
			CheckAdminRights();
		}

		private void CheckAdminRights()
		{
			// Defer postpones the elevation check until subscription on the IO scheduler; the
			// empty observable then completes at once, so the only effect is setting
			// HasAdminRights.
			Observable
				.Defer(() =>
				{
					HasAdminRights.Value = _elevation.IsElevated();
					return Observable.Empty<Unit>();
				})
				.SubscribeOn(_schedulers.Io())
				.Subscribe()
				.AddTo(ActivationDisposables);
		}

		private void SubscribeToStateChanges()
		{
			// The lazy rule sequence is enumerated when CombineLatest subscribes, so NewRules
			// reflects the checkbox values at activation. CreateApplyRulesJob calls
			// GetRecommendedRules again and reads the checkboxes as they are at click time.
			var recommendedRules = GetRecommendedRules().Select(CreateRuleVM).ToObservable().ToList();
			Observable
				.CombineLatest(
					_currentProfile,
					Observable.Start(GetApplicationPath),
					_oldRules,
					recommendedRules,
					_applyingRulesJobSubject,
					(profile, appPath, oldRules, newRules, applyingRulesJobStatus) => new FirewallPageState(profile, appPath, oldRules, newRules.ToList(), applyingRulesJobStatus)
				)
				.SubscribeOnIoObserveOnMain(_schedulers)
				.Subscribe(Render)
				.AddTo(ActivationDisposables);
		}

		private void Reload()
		{
			// Going back to loading makes CurrentState.IsLoading true, which disables the apply
			// command until the rules arrive again.
			_oldRules.OnNext(LceContent.CreateLoading<IReadOnlyCollection<FirewallRuleVM>>());

			// If reading the profile fails, the error is only reported and _currentProfile keeps
			// its previous value (null on first load).
			GetProfile()
				.SubscribeOn(_schedulers.Io())
				.Subscribe(t =>
				{
					Analytics.SendEvent("firewall", "current_profile", t.ToString());
					_currentProfile.OnNext(t);
				}, exception =>
				{
					Analytics.SendEvent("firewall", "failed_to_retrieve_profile", exception.Message);
					Analytics.SendException(exception);
				})
				.AddTo(ActivationDisposables);

			// Success or failure both end in a non-loading LceContent, so the page never stays
			// stuck in loading once the query ends.
			FindRules()
				.Do(LogRules)
				.Select(t => t.Select(CreateRuleVM).ToList())
				.SubscribeOn(_schedulers.Io())
				.Subscribe(t =>
				{
					_oldRules.OnNext(LceContent.CreateSuccess<IReadOnlyCollection<FirewallRuleVM>>(t));
				}, exception =>
				{
					Analytics.SendEvent("firewall", "failed_to_find_rules", exception.Message);
					Analytics.SendException(exception);
					_oldRules.OnNext(LceContent.CreateFailure<IReadOnlyCollection<FirewallRuleVM>>(exception));
				})
				.AddTo(ActivationDisposables);
		}

		private IObservable<FirewallProfiles> GetProfile()
		{
			return Observable.Start(() => _firewall.FindActiveProfile());
		}

		private IObservable<IReadOnlyCollection<FirewallWASRule>> FindRules()
		{
			// The lookup is keyed on this process's executable path, and the result is
			// materialized into a list so later enumeration does not query again.
			return Observable.Start(() => _firewall.FindAll(GetApplicationPath())).Select(t => t.ToList());
		}

		private void Render(FirewallPageState state)
		{
			CurrentState = state;

			// WPF does not re-evaluate CanExecute by itself when view-model state changes, so this
			// forces the apply button to refresh.
			CommandManager.InvalidateRequerySuggested();
		}

		private void OnBack()
		{
			_navigator.GoBack();
		}

		private void OnRestartAsAdmin()
		{
			_restartRequester.RestartAsAdmin(StartupConstants.ShowFirewallPage);
		}

		public SnackbarMessageQueue ApplyingRulesMessageQueue { get; } = new SnackbarMessageQueue(TimeSpan.FromSeconds(10));

		private void OnApplyRules()
		{
			Analytics.SendEvent("firewall", "clicked_on_apply_rules");

			// Finally runs Reload after both success and error, so the listed rules always reflect
			// the firewall after an attempt.
			CreateApplyRulesJob()
				.SelectMany(t => t.Start())
				.SubscribeOn(_schedulers.Io())
				.Finally(Reload)
				.Subscribe((_) =>
				{
					Analytics.SendEvent("firewall", "applied_rules_successfully");
					ApplyingRulesMessageQueue.Enqueue("Rules have been added to your firewall, congratulations!");
				}, (exception) =>
				{
					Analytics.SendException(exception);
					Analytics.SendEvent("firewall", "failed_to_apply_rules", exception.Message);
					var message = $"Failed to apply rules:{Environment.NewLine}{exception.Message}";
					ApplyingRulesMessageQueue.Enqueue(message);
				});
		}

		private IObservable<ApplyingRulesJob> CreateApplyRulesJob()
		{
			// FirstAsync takes the value the BehaviorSubject currently holds and completes, so the
			// job uses the rules already shown instead of querying again.
			return _oldRules
				.FirstAsync()
				.Do(t =>
				{
					// A loading or failed rule list becomes an error, which sends the click into
					// the failure snackbar path.
					if (!t.IsSuccess)
					{
						throw new InvalidOperationException("");
					}
				})
				.Select(t => t.Content.Select(vm => vm.Rule))
				.Select(oldRules =>
				{
					return new ApplyingRulesJob(
						GetApplicationPath(),
						_firewall,
						oldRules.ToList(),
						GetRecommendedRules().ToList(),
						new Progress<ApplyingRulesJobStatus>(status => { _applyingRulesJobSubject.OnNext(status); })
					);
				});
		}

		/// <summary>
		/// For example, with both profile checkboxes cleared this returns false, because no
		/// recommended rules would be produced.
		/// </summary>
		private bool CanApplyRules()
		{
			if (CurrentState == null)
			{
				return false;
			}

			if (CurrentState.IsLoading)
			{
				return false;
			}

			return ShouldApplyToPrivateProfile.Value || ShouldApplyToPublicProfile.Value;
		}

		/// <summary>
		/// Yields one rule per selected profile and protocol, private first. With both profiles
		/// checked it yields four: Private/TCP, Private/UDP, Public/TCP, Public/UDP.
		/// </summary>
		private IEnumerable<FirewallWASRule> GetRecommendedRules()
		{
			var selectedProfiles = new List<FirewallProfiles>();
			if (ShouldApplyToPrivateProfile.Value)
			{
				selectedProfiles.Add(FirewallProfiles.Private);
			}

			if (ShouldApplyToPublicProfile.Value)
			{
				selectedProfiles.Add(FirewallProfiles.Public);
			}

			var recommendedProtocols = new[] { FirewallProtocol.TCP, FirewallProtocol.UDP };
			foreach (var profile in selectedProfiles)
			{
				foreach (var protocol in recommendedProtocols)
				{
					yield return CreateRecommendedRule(protocol, profile);
				}
			}
		}

		private static FirewallWASRule CreateRecommendedRule(FirewallProtocol protocol, FirewallProfiles profile)
		{
			if (protocol == null)
			{
				throw new ArgumentNullException(nameof(protocol));
			}

			return new FirewallWASRule(CreateRecommendedRuleName(protocol, profile), FirewallAction.Allow, FirewallDirection.Inbound, profile)
			{
				Protocol = protocol
			};
		}

		private static string CreateRecommendedRuleName(FirewallProtocol protocol, FirewallProfiles profile)
		{
			// The name is a fixed prefix, the protocol text lowercased with spaces removed, and
			// the lowercased profile enum name, joined by hyphens; Public, for instance,
			// contributes "public".
			var protocolName = FirewallHelpers.ToText(protocol).ToLower().Replace(" ", "");
			var profileName = profile.ToString().ToLower();
			return $"audiorelay-{protocolName}-{profileName}";
		}

		private static string GetApplicationPath()
		{
			return AppUtils.GetCurrentProcessPath();
		}

		private static FirewallRuleVM CreateRuleVM(FirewallWASRule rule)
		{
			if (rule == null)
			{
				throw new ArgumentNullException(nameof(rule));
			}

			return new FirewallRuleVM(rule);
		}

		/// <summary>
		/// Sends one analytics event per protocol/profile pair that an enabled blocking rule
		/// covers, or a single event when no rules exist.
		/// </summary>
		private static void LogRules(IReadOnlyCollection<FirewallWASRule> rules)
		{
			if (rules.IsEmpty())
			{
				Analytics.SendEvent("firewall", "no_rules");
				return;
			}

			var protocols = new[] { FirewallProtocol.TCP, FirewallProtocol.UDP };
			var profiles = new[] { FirewallProfiles.Private, FirewallProfiles.Public };
			foreach (var protocol in protocols)
			{
				foreach (var profile in profiles)
				{
					// A rule matches if its protocol is the tested one or Any, and its profile
					// flags contain the tested profile. An enabled Block rule with protocol Any on
					// Private|Public therefore reports all four pairs.
					if (
						rules.Where(t => t.Protocol == protocol || t.Protocol == FirewallProtocol.Any)
							.Where(t => (t.Profiles & profile) == profile)
							.Where(t => t.Action == FirewallAction.Block)
							.Where(t => t.IsEnable)
							.Any()
					)
					{
						Analytics.SendEvent("firewall", "blocking_rules", $"{profile}_{protocol}".ToLower());
					}
				}
			}
		}
	}
}
