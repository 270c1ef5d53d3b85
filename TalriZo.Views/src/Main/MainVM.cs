/*
 * Builds the home page from the child view models it is given and keeps one session view model for
 * each live session. GetChildren gives the base screen its children in a fixed order. OnInitialize
 * subscribes to the session stream on the main thread, and Render compares each snapshot with
 * Sessions, removing and disposing leavers and creating view models for newcomers. The
 * subscription and a final disposal of the remaining session view models both go into
 * CloseDisposables.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Disposables;
using TalriZo.Rx;
using TalriZo.Sessions;
using TalriZo.Views.Common;
using TalriZo.Views.Errors;
using TalriZo.Views.Links;
using TalriZo.Views.Network;
using TalriZo.Views.Settings;
using TalriZo.Views.Sources;
using TalriZo.Views.Stats;
using TalriZo.Views.Status;
using TalriZo.Views.Updates;

namespace TalriZo.Views.Main {
    /// <summary>
    /// The home page: the server status, one entry per connected phone, and the cards.
    /// </summary>
    public class MainVM : ScreenBase {
        private readonly SessionManagement _sessionManagement;
        private readonly SessionVMFactory _sessionFactory;
        private readonly ISchedulers _schedulers;

        /// <summary>
        /// Every dependency is required; a null argument throws before any field is used.
        /// </summary>
        public MainVM(
            StatusVM status,
            SessionManagement sessionManagement,
            SessionVMFactory sessionFactory,
            SourceCardVM sourceCard,
            NetworkInfoCardVM networkInfoCard,
            StatsCardVM statsCard,
            ErrorsVM errors,
            LinksVM links,
            UpdateCardVM updateCard,
            SettingsVM settings,
            FooterVM footer,
            ISchedulers schedulers) {
            Status = status ?? throw new ArgumentNullException(nameof(status));
            _sessionManagement = sessionManagement ?? throw new ArgumentNullException(nameof(sessionManagement));
            _sessionFactory = sessionFactory ?? throw new ArgumentNullException(nameof(sessionFactory));
            SourceCard = sourceCard ?? throw new ArgumentNullException(nameof(sourceCard));
            NetworkInfoCard = networkInfoCard ?? throw new ArgumentNullException(nameof(networkInfoCard));
            StatsCard = statsCard ?? throw new ArgumentNullException(nameof(statsCard));
            Errors = errors ?? throw new ArgumentNullException(nameof(errors));
            Links = links ?? throw new ArgumentNullException(nameof(links));
            UpdateCard = updateCard ?? throw new ArgumentNullException(nameof(updateCard));
            Settings = settings ?? throw new ArgumentNullException(nameof(settings));
            Footer = footer ?? throw new ArgumentNullException(nameof(footer));
            _schedulers = schedulers ?? throw new ArgumentNullException(nameof(schedulers));
        }

        public StatusVM Status { get; }

        public SourceCardVM SourceCard { get; }

        public NetworkInfoCardVM NetworkInfoCard { get; }

        public StatsCardVM StatsCard { get; }

        public ErrorsVM Errors { get; }

        public LinksVM Links { get; }

        public UpdateCardVM UpdateCard { get; }

        public SettingsVM Settings { get; }

        public FooterVM Footer { get; }

        public ObservableCollection<SessionVM> Sessions { get; } = new ObservableCollection<SessionVM>();

        /// <summary>
        /// Yields the instances set in the constructor, so each enumeration returns the same
        /// children.
        /// </summary>
        protected override IEnumerable<IChildScreen> GetChildren() {
            yield return Status;
            yield return Errors;
            yield return UpdateCard;
            yield return SourceCard;
            yield return NetworkInfoCard;
            yield return StatsCard;
            yield return Settings;
            yield return Links;
            yield return Footer;
        }

        /// <summary>
        /// The session view models live until their session leaves or the page closes.
        /// </summary>
        protected override void OnInitialize() {
            base.OnInitialize();

            // The main-thread scheduler makes Render, which changes Sessions, run on the main
            // thread.
            _sessionManagement
                .SessionsStream(_schedulers.MainThread())
                .Subscribe(Render)
                .AddTo(CloseDisposables);

            // Render disposes only the view models whose session leaves, so this catches the ones
            // still shown when the page closes.
            Disposable.Create(DisposeSessions).AddTo(CloseDisposables);
        }

        private void Render(IReadOnlyCollection<Session> sessions) {
            // ToList copies the leavers first, because Sessions can't change while it is being
            // enumerated. Example: shown A, B and snapshot B, C: A is removed and disposed here, C
            // is created below, B keeps its view model.
            foreach (var left in Sessions.Where(t => !sessions.Contains(t.Session)).ToList()) {
                Sessions.Remove(left);
                left.Dispose();
            }

            // The filter runs lazily against the live Sessions, so a session listed twice in one
            // snapshot still gets only one view model.
            foreach (var session in sessions.Where(session => Sessions.All(t => t.Session != session))) {
                Sessions.Add(_sessionFactory.Create(session));
            }
        }

        private void DisposeSessions() {
            // Each view model is disposed before the collection is cleared, so none is dropped
            // without disposal.
            foreach (var session in Sessions) {
                session.Dispose();
            }

            Sessions.Clear();
        }
    }
}
