using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using TalriZo.Rx;
using TalriZo.Updates;
using TalriZo.Utils;
using TalriZo.Views.Common;
using TalriZo.Views.Updates.Status;
using TalriZo.Views.Updates.ViewModels;

namespace TalriZo.Views.Updates
{
    /// <summary>
    /// Checks once for a newer version and offers to download it; the downloaded installer is
    /// started at once. The card is hidden when there is no update.
    /// </summary>
    public class UpdateCardVM : ChildScreenBase
    {
        private readonly AppUpdateChecker _checker;
        private readonly AppUpdateDownloader _downloader;
        private readonly ISchedulers _schedulers;
        private readonly IReadOnlyCollection<IUpdateStateVM> _states;
        private readonly Subject<Unit> _checkRequests = new Subject<Unit>();
        private readonly Subject<AppUpdate> _downloadRequests = new Subject<AppUpdate>();

        /// <summary>
        /// The view model of the state shown, or null when the card is hidden.
        /// </summary>
        public ObservableValue<object> CurrentState { get; } = new ObservableValue<object>();

        public UpdateCardVM(AppUpdateChecker checker, AppUpdateDownloader downloader, ISchedulers schedulers)
        {
            _checker = checker ?? throw new ArgumentNullException(nameof(checker));
            _downloader = downloader ?? throw new ArgumentNullException(nameof(downloader));
            _schedulers = schedulers ?? throw new ArgumentNullException(nameof(schedulers));

            _states = new IUpdateStateVM[]
            {
                new CheckingStateVM(),
                new UpdateAvailableStateVM(RequestDownload),
                new DownloadingStateVM(),
                new UpdateFailedStateVM(Retry)
            };
        }

        public override IDisposable OnChildInitialize()
        {
            var checks = _checkRequests.StartWith(Unit.Default).SwitchMap(_ => CheckForUpdate());
            var downloads = _downloadRequests.SwitchMap(Download);

            return checks
                .Merge(downloads)
                .SubscribeOnIoObserveOnMain(_schedulers)
                .Subscribe(Render);
        }

        private IObservable<IStatus> CheckForUpdate()
        {
            return Observable.Defer(() => _checker.CheckForUpdate())
                .Do(update => Analytics.SendEvent("updates", "update_available", update.Version))
                .Select(update => (IStatus)new UpdateAvailableStatus(update))
                .DefaultIfEmpty(NoUpdateStatus.Instance)
                .Catch((Exception e) =>
                {
                    Analytics.SendEvent("updates", "failed_to_check_for_update", e.Message);
                    Analytics.SendException(e);
                    return Observable.Return<IStatus>(new UpdateFailedStatus($"Could not check for updates: {GetMessage(e)}"));
                })
                .StartWith(CheckingStatus.Instance);
        }

        /// <summary>
        /// Once the installer has started the update is still offered, in case it was cancelled.
        /// </summary>
        private IObservable<IStatus> Download(AppUpdate update)
        {
            return Observable.Defer(() => _downloader.Download(update))
                .Do(_downloader.Start)
                .Select(_ => (IStatus)new UpdateAvailableStatus(update))
                .Catch((Exception e) =>
                {
                    Analytics.SendEvent("updates", "failed_to_download_update", e.Message);
                    Analytics.SendException(e);
                    return Observable.Return<IStatus>(
                        new UpdateFailedStatus($"Could not install version {update.Version}: {GetMessage(e)}", update));
                })
                .StartWith(new DownloadingStatus(update));
        }

        private void RequestDownload(AppUpdate update)
        {
            Analytics.SendEvent("updates", "clicked_on_download_update", update.Version);
            _downloadRequests.OnNext(update);
        }

        /// <summary>
        /// A failed download is tried again; a failed check is made again.
        /// </summary>
        private void Retry(AppUpdate update)
        {
            Analytics.SendEvent("updates", "clicked_on_retry_update");
            if (update != null)
            {
                _downloadRequests.OnNext(update);
            }
            else
            {
                _checkRequests.OnNext(Unit.Default);
            }
        }

        /// <summary>
        /// A status no state view model accepts, such as no update, hides the card.
        /// </summary>
        private void Render(IStatus status)
        {
            var state = _states.FirstOrDefault(t => t.IsTypeMatch(status));
            state?.SetStatus(status);
            CurrentState.Value = state;
        }

        private static string GetMessage(Exception e) => e.FindUpMostMessage() ?? e.GetType().Name;
    }
}
