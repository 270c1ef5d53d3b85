using System;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Caliburn.Micro;
using MaterialDesignThemes.Wpf;
using TalriZo.Audio.Capture;
using TalriZo.Devices.Volume;
using TalriZo.Guards;
using TalriZo.Network.HeartBeat;
using TalriZo.Network.Messages.Handlers;
using TalriZo.Rx;
using TalriZo.Sessions;
using TalriZo.Settings;
using TalriZo.Threads;
using TalriZo.Utils;
using TalriZo.Views.Common;
using TalriZo.Views.LifeCycle;
using TalriZo.Views.Main;
using TalriZo.Views.Network.Firewall;
using TalriZo.Views.Taskbar;

namespace TalriZo.Views
{
    /// <summary>
    /// The root of the window: shows one page at a time over the home page, keeps the app in the
    /// tray, and owns the work that lasts as long as the app. The window is the view attached
    /// through IViewAware.
    /// </summary>
    public class ShellVM : Conductor<IScreen>.Collection.OneActive, IPageNavigator
    {
        private readonly IAppSettings _settings;
        private readonly StartupActions _startupActions;
        private readonly SessionManagement _sessions;
        private readonly GlobalMessageHandler _messageHandler;
        private readonly MultiSessionGuard _multiSessionGuard;
        private readonly AudioCaptureLatencyStore _latencyStore;
        private readonly DeviceVolumeWatcher _volumeWatcher;
        private readonly HeartbeatGlobalListener _heartbeatListener;
        private readonly ProcessPriorityUpdater _priorityUpdater;
        private readonly ISchedulers _schedulers;
        private readonly CompositeDisposable _appLifetime = new CompositeDisposable();
        private IScreen _home;
        private bool _hasStarted;
        private bool _isExiting;

        /// <summary>
        /// Does nothing else, so building it has no side effect; everything starts on the first
        /// activation. The home page is resolved then too: it needs IPageNavigator, which is this
        /// class.
        /// </summary>
        public ShellVM(
            TaskbarVM taskbar,
            ISnackbarMessageQueue messageQueue,
            IAppSettings settings,
            StartupActions startupActions,
            SessionManagement sessions,
            GlobalMessageHandler messageHandler,
            MultiSessionGuard multiSessionGuard,
            AudioCaptureLatencyStore latencyStore,
            DeviceVolumeWatcher volumeWatcher,
            HeartbeatGlobalListener heartbeatListener,
            ProcessPriorityUpdater priorityUpdater,
            ISchedulers schedulers)
        {
            Taskbar = taskbar ?? throw new ArgumentNullException(nameof(taskbar));
            MessageQueue = messageQueue ?? throw new ArgumentNullException(nameof(messageQueue));
            _settings = settings ?? throw new ArgumentNullException(nameof(settings));
            _startupActions = startupActions ?? throw new ArgumentNullException(nameof(startupActions));
            _sessions = sessions ?? throw new ArgumentNullException(nameof(sessions));
            _messageHandler = messageHandler ?? throw new ArgumentNullException(nameof(messageHandler));
            _multiSessionGuard = multiSessionGuard ?? throw new ArgumentNullException(nameof(multiSessionGuard));
            _latencyStore = latencyStore ?? throw new ArgumentNullException(nameof(latencyStore));
            _volumeWatcher = volumeWatcher ?? throw new ArgumentNullException(nameof(volumeWatcher));
            _heartbeatListener = heartbeatListener ?? throw new ArgumentNullException(nameof(heartbeatListener));
            _priorityUpdater = priorityUpdater ?? throw new ArgumentNullException(nameof(priorityUpdater));
            _schedulers = schedulers ?? throw new ArgumentNullException(nameof(schedulers));

            // Program finds the running window by this title.
            DisplayName = AppUtils.WindowTitle;
        }

        public TaskbarVM Taskbar { get; }

        public ISnackbarMessageQueue MessageQueue { get; }

        /// <summary>
        /// Each call shows a new page of type T from the container; the page shown before it waits
        /// underneath, deactivated, until GoBack.
        /// </summary>
        public void NavigateTo<T>()
        {
            if (!(IoC.Get<T>() is IScreen page))
            {
                throw new InvalidOperationException($"{typeof(T).Name} is not a page.");
            }

            Analytics.SendEvent("navigation", "opened_page", (page as IPage)?.PageName ?? typeof(T).Name);
            Await(ActivateItemAsync(page, CancellationToken.None), "failed_to_open_page");
        }

        /// <summary>
        /// Closes the page shown now and shows the previous one again. The home page stays.
        /// </summary>
        public void GoBack()
        {
            var page = ActiveItem;
            if (page == null || ReferenceEquals(page, _home))
            {
                return;
            }

            Await(DeactivateItemAsync(page, true, CancellationToken.None), "failed_to_go_back");
        }

        /// <summary>
        /// With MinimizeOnClose, closing the window hides it in the tray instead. Exiting from the
        /// tray always closes.
        /// </summary>
        public override Task<bool> CanCloseAsync(CancellationToken cancellationToken = default)
        {
            if (!_isExiting && _settings.MinimizeOnClose)
            {
                Analytics.SendEvent("window", "closed_to_tray");
                (GetView() as Window)?.Hide();
                return Task.FromResult(false);
            }

            return base.CanCloseAsync(cancellationToken);
        }

        protected override async Task OnInitializedAsync(CancellationToken cancellationToken)
        {
            await base.OnInitializedAsync(cancellationToken);

            Themes.SetDarkLightMode(_settings.DarkMode);
            ObserveTaskbar();

            // Not active yet, so this only makes it the page that the activation below shows.
            _home = IoC.Get<MainVM>();
            await ActivateItemAsync(_home, cancellationToken);
        }

        protected override async Task OnActivatedAsync(CancellationToken cancellationToken)
        {
            // The base activates the page shown, so the home page listens before the server starts.
            await base.OnActivatedAsync(cancellationToken);

            if (_hasStarted)
            {
                return;
            }

            _hasStarted = true;
            StartAppLifetimeWork();
            RunStartupActions();
        }

        /// <summary>
        /// Deactivation with close means the window has closed: the work stops and the app ends.
        /// </summary>
        protected override async Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
        {
            await base.OnDeactivateAsync(close, cancellationToken);

            if (!close)
            {
                return;
            }

            StopAppLifetimeWork();
            Application.Current?.Shutdown();
        }

        private void ObserveTaskbar()
        {
            Taskbar.OpenRequests
                .ObserveOn(_schedulers.MainThread())
                .Subscribe(_ => ShowWindow())
                .AddTo(_appLifetime);

            Taskbar.ExitRequests
                .ObserveOn(_schedulers.MainThread())
                .Subscribe(_ => Exit())
                .AddTo(_appLifetime);
        }

        private void ShowWindow()
        {
            if (!(GetView() is Window window))
            {
                return;
            }

            window.Show();
            if (window.WindowState == WindowState.Minimized)
            {
                window.WindowState = WindowState.Normal;
            }

            window.Activate();
        }

        /// <summary>
        /// Shutdown closes the window, which then passes CanCloseAsync and stops the work.
        /// </summary>
        private void Exit()
        {
            _isExiting = true;
            Application.Current?.Shutdown();
        }

        private void RunStartupActions()
        {
            foreach (var action in _startupActions.GetActions())
            {
                if (action is ShowFirewallScreenAction)
                {
                    NavigateTo<ApplicationFirewallPageVM>();
                }
            }
        }

        /// <summary>
        /// Each piece runs on its own subscription, so the failure of one leaves the others
        /// running.
        /// </summary>
        private void StartAppLifetimeWork()
        {
            Run("server", _sessions.Start);
            Run("message_handler", _messageHandler.HandleMessages);
            Run("multi_session_guard", () => _multiSessionGuard.Guard(_schedulers.Io()));
            Run("capture_latency", () => Observable.Using(() => _latencyStore.Start(), _ => Observable.Never<Unit>()));
            Run("device_volume", _volumeWatcher.Watch);
            Run("heartbeat", () => _heartbeatListener.Listen().Select(_ => Unit.Default));
            Run("process_priority", _priorityUpdater.Update);
        }

        /// <summary>
        /// Work that throws while starting fails its own stream only; the failure is reported.
        /// </summary>
        private void Run(string name, Func<IObservable<Unit>> work)
        {
            Observable.Defer(work)
                .SubscribeOn(_schedulers.Io())
                .Subscribe(_ => { }, e => OnWorkFailed(name, e))
                .AddTo(_appLifetime);
        }

        /// <summary>
        /// Disposing stops the server asynchronously, so the sessions are also stopped here before
        /// the app exits.
        /// </summary>
        private void StopAppLifetimeWork()
        {
            _appLifetime.Dispose();

            try
            {
                _sessions.StopAll();
            }
            catch (Exception e)
            {
                OnWorkFailed("stop_sessions", e);
            }
        }

        private static void OnWorkFailed(string name, Exception e)
        {
            Analytics.SendEvent("lifecycle", "app_work_failed", $"{name}: {e.Message}");
            Analytics.SendException(e);
        }

        /// <summary>
        /// Page changes are started from synchronous callers; a failure is reported instead of
        /// being lost with the task.
        /// </summary>
        private static async void Await(Task task, string failureAction)
        {
            try
            {
                await task;
            }
            catch (Exception e)
            {
                Analytics.SendEvent("navigation", failureAction, e.Message);
                Analytics.SendException(e);
            }
        }
    }
}
