/*
 * Sets up the WPF app through Caliburn.Micro. The constructor runs a fixed series of setup steps,
 * one of which builds a SimpleInjector container holding the view models and services. Caliburn's
 * service lookups (IoC.Get and its collection form) are then sent to that container. View models
 * are paired with views by a naming rule that swaps the VM suffix for View. At startup the
 * command-line arguments go into a StartupActions object that the container also hands out as a
 * singleton, and the shell window is either shown or created hidden. The restart callback given to
 * RestartRequester closes the single-instance mutex before shutting the app down.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Caching;
using System.Text.RegularExpressions;
using System.Windows;
using TalriZo.Audio.Capture;
using TalriZo.Audio.Converter;
using TalriZo.Audio.Encoder;
using TalriZo.Cache;
using TalriZo.Common;
using TalriZo.Config;
using TalriZo.Devices;
using TalriZo.Devices.Volume;
using TalriZo.Errors;
using TalriZo.Firewall;
using TalriZo.Guards;
using TalriZo.IO;
using TalriZo.LifeCycle;
using TalriZo.Links;
using TalriZo.Links.Dto;
using TalriZo.Network;
using TalriZo.Network.HeartBeat;
using TalriZo.Network.HeartBeat.Client;
using TalriZo.Network.Listener;
using TalriZo.Network.Messages.Bus;
using TalriZo.Network.Messages.Handlers;
using TalriZo.Network.Messages.Receiver;
using TalriZo.Network.Messages.Sender;
using TalriZo.Network.Payload;
using TalriZo.Premium;
using TalriZo.Remote.Audio;
using TalriZo.Rx;
using TalriZo.Settings;
using TalriZo.Sessions;
using TalriZo.Sessions.Tasks;
using TalriZo.Startup;
using TalriZo.Threads;
using TalriZo.UAC;
using TalriZo.Updates;
using TalriZo.Utils;
using TalriZo.Views;
using TalriZo.Views.Common;
using TalriZo.Views.Errors;
using TalriZo.Views.LifeCycle;
using TalriZo.Views.Links;
using TalriZo.Views.Main;
using TalriZo.Views.Network;
using TalriZo.Views.Network.Firewall;
using TalriZo.Views.Settings;
using TalriZo.Views.Sources;
using TalriZo.Views.Stats;
using TalriZo.Views.Status;
using TalriZo.Views.Taskbar;
using TalriZo.Views.Updates;
using TalriZo.Web;
using Caliburn.Micro;
using MaterialDesignThemes.Wpf;
using SimpleInjector;
using Application = System.Windows.Application;

namespace TalriZo
{
    public class AppBootstrapper : BootstrapperBase
    {
        /// <summary>
        /// Created by the bootstrapper, not by the container, so OnStartup can fill it from the
        /// command line while the container's singleton registration hands out this same object.
        /// </summary>
        private readonly StartupActions _startupActions = new StartupActions();
        /// <summary>
        /// Stays null until SetupDependencyInjection runs inside Configure; GetInstance and
        /// GetAllInstances dereference it unchecked, so they rely on that step having finished.
        /// </summary>
        private Container? _container;

        /// <summary>
        /// Passing true makes Caliburn.Micro attach to the running WPF Application, whose Startup
        /// event later reaches OnStartup; Initialize starts the Caliburn runtime, which in turn
        /// calls Configure.
        /// </summary>
        public AppBootstrapper() : base(true)
        {
            Initialize();
        }

        protected override void Configure()
        {
            base.Configure();

            // The steps run in order inside one try block: if one throws, the steps after it are
            // skipped and the exception is only sent to analytics, so startup carries on with
            // whatever was already set up.
            try
            {
                SetupUtils();
                SetupAnalytics();
                SetupColors();
                SetupConventions();
                SetupDependencyInjection();
                SetupSettings();
            }
            catch (Exception e)
            {
                Analytics.SendEvent("startup", "failed_to_startup", e.Message);
                Analytics.SendException(e);
            }
        }

        private static void SetupAnalytics()
        {
            // Error reporting depends on the saved user setting; when it is off, nothing is
            // enabled here.
            if (Properties.Settings.Default.ErrorReporting)
            {
                AnalyticsConfig.EnableErrorReporting();
            }
        }

        private static void SetupUtils()
        {
            // AppUtils gets its own new AppSettings object, separate from the IAppSettings
            // singleton that the container builds later.
            AppUtils.Initialize(new AppSettings());
        }

        private static void SetupColors()
        {
            BrandColors.SetInstance(new BrandColorsImpl());
        }

        private static void SetupConventions()
        {
            // Maps a view model to its view by swapping the "VM" suffix for "View" in the
            // assembly-qualified name. For example, TalriZo.Views.Main.MainVM becomes
            // TalriZo.Views.Main.MainView. Type.GetType returns null when no such type
            // exists.
            ViewLocator.LocateTypeForModelType = (type, displayLocation, context) => Type.GetType(Regex.Replace(type.AssemblyQualifiedName, "VM,", "View,"));
        }

        private void SetupDependencyInjection()
        {
            // Application is the WPF application that Caliburn.Micro captured because the
            // constructor passed true; the container later uses its Dispatcher for schedulers and
            // its Shutdown for restarts.
            _container = CreateContainer(Application);
        }

        private static void SetupSettings()
        {
            try
            {
                // When the saved UpgradeRequired flag is set, Upgrade brings previously stored
                // user settings into the current store; clearing the flag and saving keeps this
                // from running again on the next start.
                if (Properties.Settings.Default.UpgradeRequired)
                {
                    Properties.Settings.Default.Upgrade();
                    Properties.Settings.Default.UpgradeRequired = false;
                    Properties.Settings.Default.Save();
                }
            }
            catch (Exception e)
            {
                // A failure here is reported without being rethrown, so the handler in Configure
                // never sees it and startup continues.
                Analytics.SendEvent("startup", "failed_settings_setup", e.Message);
                Analytics.SendException(e);
            }
        }

        /// <summary>
        /// The key argument is ignored, so lookups go by type only. Asking for a type that was
        /// never registered throws, because CreateContainer turns off resolution of unregistered
        /// concrete types.
        /// </summary>
        protected override object GetInstance(Type service, string key)
        {
            if (service == null)
            {
                throw new ArgumentNullException(nameof(service));
            }

            return _container!.GetInstance(service);
        }

        protected override IEnumerable<object> GetAllInstances(Type service)
        {
            if (service == null)
            {
                throw new ArgumentNullException(nameof(service));
            }

            // Caliburn passes the element type, but SimpleInjector keeps collections under
            // IEnumerable<T>. For example, MessageHandler becomes IEnumerable<MessageHandler>,
            // which yields the five handlers registered in CreateContainer.
            var serviceType = typeof(IEnumerable<>).MakeGenericType(service);
            var producer = _container!.GetRegistration(serviceType);
            // When the collection type has no registration, an empty sequence comes back instead
            // of an exception.
            if (producer == null)
            {
                return new object[] { };
            }

            // The resolved object is the collection as a non-generic IEnumerable; Cast<object>
            // adapts it to the return type lazily.
            return ((IEnumerable)producer.GetInstance()).Cast<object>();
        }

        private Container CreateContainer(Application app)
        {
            if (app == null)
            {
                throw new ArgumentNullException(nameof(app));
            }

            // With ResolveUnregisteredConcreteTypes off, every class, even one with a public
            // constructor, must be registered below before it can be resolved.
            var container = new Container
            {
                Options =
                {
                    ResolveUnregisteredConcreteTypes = false,
                    // Auto-verification on the first resolve would refuse the transient, disposable
                    // MemoryCache.Default and Session (SessionManagement disposes it).
                    EnableAutoVerification = false,
                    // SimpleInjector 5 checks lifestyles on every first resolve; the singleton
                    // SessionManagement holds the transient client listener.
                    SuppressLifestyleMismatchVerification = true
                }
            };

            // The delegate registration is transient, but each call returns the process-wide
            // MemoryCache.Default, so every consumer gets the same cache.
            container.Register(() => MemoryCache.Default);
            container.Register(() => _startupActions, Lifestyle.Singleton);

            // CustomWindowManager is registered under its own type because DisplayRootView
            // resolves it directly to create a hidden window; IWindowManager is a separate
            // registration for code that depends on the interface.
            container.Register<CustomWindowManager>(Lifestyle.Singleton);
            container.Register<IWindowManager, CustomWindowManager>(Lifestyle.Singleton);
            container.Register<IEventAggregator, EventAggregator>(Lifestyle.Singleton);
            container.Register<IFileSystem, FileSystem>(Lifestyle.Singleton);
            container.Register<IWebClient, WebClient>(Lifestyle.Singleton);

            // Singletons, so the code that publishes to and subscribes to a given RxBus<T> all
            // holds the one object.
            container.Register<RxBus<AppStatus>>(Lifestyle.Singleton);
            container.Register<RxBus<SessionHeartbeat>>(Lifestyle.Singleton);
            // Each snackbar message stays on screen for ten seconds.
            container.Register<ISnackbarMessageQueue>(() =>
                    new SnackbarMessageQueue(TimeSpan.FromSeconds(10)),
                Lifestyle.Singleton);

            // ShellVM is the root view model for the main window and is also handed out as
            // IPageNavigator.
            container.Register<ShellVM>(Lifestyle.Singleton);
            container.Register<IPageNavigator, ShellVM>(Lifestyle.Singleton);

            container.Register<TaskbarVM>(Lifestyle.Singleton);
            // Registrations with no lifestyle are transient, so each resolve builds a new
            // instance.
            container.Register<MainVM>();
            container.Register<ErrorsVM>();
            container.Register<SettingsVM>();
            container.Register<DarkModeSettingsItemVM>();
            container.Register<MinimizeWindowSettingsItemVM>();
            container.Register<LaunchOnStartupSettingsItemVM>();
            container.Register<ErrorReportingItemVM>();
            container.Register<EventSyncItemVM>();
            container.Register<LinksVM>();
            container.Register<FooterVM>();
            container.Register<MachineInfoProvider>();
            container.Register<StatsCardVM>();
            container.Register<StatusVM>();

            container.Register<SessionVMFactory>();
            container.Register<SessionControllerVMFactory>();

            //logic
            container.Register<ISchedulers>(() => new DefaultSchedulers(app.Dispatcher), Lifestyle.Singleton);
            container.Register<NetworkInfoProvider>(Lifestyle.Singleton);
            // The main port (phones connect and stream on it) and the discovery broadcast port.
            container.Register<IAppConfig>(() => new AppConfig(59100, 59200), Lifestyle.Singleton);
            container.Register<IServerBroadcaster, ServerBroadcaster>(Lifestyle.Singleton);
            container.Register<IThreadPrioritizer, ThreadPrioritizer>(Lifestyle.Singleton);
            container.Register<ProcessPriorityUpdater>(Lifestyle.Singleton);
            container.Register<IAppSettings, AppSettings>(Lifestyle.Singleton);
            container.Register<AudioCaptureLatencyStore>(Lifestyle.Singleton);
            container.Register<PremiumManager>(Lifestyle.Singleton);
            container.Register<IIsPremium, PremiumManager>(Lifestyle.Singleton);

            container.Register<SessionManagement>(Lifestyle.Singleton);
            container.Register<Session>();
            // SessionFactory takes a new Session, with its own tasks, from the container per phone.
            container.RegisterInstance<Func<Session>>(container.GetInstance<Session>);
            container.Register<SessionFactory>(Lifestyle.Singleton);

            container.Register<SessionLifeCycleAwareCollection>(Lifestyle.Singleton);

            container.Register<MultiSessionGuard>(Lifestyle.Singleton);

            container.Register<AndroidVolumeController>(Lifestyle.Singleton);

            // Transient: each consumer gets its own PacketCache.
            container.Register<PacketCache>(Lifestyle.Transient);

            container.Register<PayloadTickTrackerFactory>();
            container.Register<IPayloadFormatterFactory, PayloadFormatterFactory>(Lifestyle.Transient);

            container.Register<EncoderFactory>(Lifestyle.Transient);
            container.Register<AudioConverterFactory>(Lifestyle.Transient);
            container.Register<AudioCaptureFactory>(Lifestyle.Transient);

            // Transient: each resolve creates a new IClientListener.
            container.Register<IClientListener, ClientListener>(Lifestyle.Transient);
            container.Register<ClientBlacklist>(Lifestyle.Singleton);
            container.Register<IHeartbeatUdpClientFactory, HeartbeatUdpClientFactory>(Lifestyle.Singleton);
            container.Register<HeartbeatGlobalListener>(Lifestyle.Singleton);

            container.Register<DeviceVolumeWatcher>(Lifestyle.Singleton);

            // These seven types make up the ISessionTask collection, enumerated in this order;
            // with no lifestyle argument, they get the container's default transient lifestyle.
            container.Collection.Register<ISessionTask>(
                typeof(HeartbeatSessionListener),
                typeof(Network.AudioStreamer.AudioStreamer),
                typeof(MessageSender),
                typeof(MessageReceiver),
                typeof(AnalyticsSessionTask),
                typeof(DeviceInspectorSessionTask),
                typeof(PingTask));

            // The MessageHandler collection below is registered as singletons, so each handler
            // type is built once and every enumeration yields the same handler objects.
            container.Register<GlobalMessageHandler>(Lifestyle.Singleton);
            container.Collection.Register<MessageHandler>(new[]
                {
                    typeof(RetransmissionMessageHandler),
                    typeof(MuteMessageHandler),
                    typeof(MediaKeyMessageHandler),
                    typeof(AndroidVolumeMessageHandler),
                    typeof(StopMessageHandler)
                },
                Lifestyle.Singleton);

            container.Register<IMessageReceiverBus, MessageReceiverBus>(Lifestyle.Singleton);
            container.Register<MessageSenderBus>(Lifestyle.Singleton);
            container.Register<IMessageSenderBus, MessageSenderBus>(Lifestyle.Singleton);

            // MessageSenderBus is resolved as itself, as IMessageSenderBus, and as the only member
            // of the ISessionLifeCycleAware collection.
            container.Collection.Register<ISessionLifeCycleAware>(typeof(MessageSenderBus));

            // Each config reader pairs a DTO root type with a mapper that turns it into the domain
            // collection.
            container.Register<IConfigReader<LinkCollection>>(() =>
                    new ConfigReader<LinksRootDto, LinkCollection>(LinkMapper.Map),
                Lifestyle.Singleton);
            container.Register<IConfigReader<ErrorDescriptionMatcherCollection>>(() =>
                    new ConfigReader<ErrorDescriptionMatchersRootDto, ErrorDescriptionMatcherCollection>(
                        ErrorDescriptionMatcherMapper.Map),
                Lifestyle.Singleton);
            // The delegate resolves ICachedFileDownloader and the reader only when the remote
            // config is first requested, which is why ICachedFileDownloader can be registered
            // further down. Each remote config gets its own named MemoryCache and a factory for an
            // empty collection.
            container.Register<IRemoteConfig<LinkCollection>>(() =>
                    new RemoteConfig<LinkCollection>(new ConfigFile(LinkConstants.Links),
                        container.GetInstance<ICachedFileDownloader>(),
                        container.GetInstance<IConfigReader<LinkCollection>>(),
                        new MemoryCache("link_cache"),
                        () => new LinkCollection()),
                Lifestyle.Singleton);

            container.Register<ExceptionDispatcher>(Lifestyle.Singleton);
            container.Register<ErrorStore>(Lifestyle.Singleton);
            container.Register<ICachedFileDownloader, CachedFileDownloader>(Lifestyle.Singleton);
            // Same pattern as the links config, with its own cache for error descriptions.
            container.Register<IRemoteConfig<ErrorDescriptionMatcherCollection>>(() =>
                    new RemoteConfig<ErrorDescriptionMatcherCollection>(
                        new ConfigFile(LinkConstants.ErrorDescriptions),
                        container.GetInstance<ICachedFileDownloader>(),
                        container.GetInstance<IConfigReader<ErrorDescriptionMatcherCollection>>(),
                        new MemoryCache("error_description_cache"),
                        () => new ErrorDescriptionMatcherCollection()),
                Lifestyle.Singleton);
            
            container.Register<AppUpdateChecker>(Lifestyle.Singleton);
            container.Register<AppUpdateDownloader>(Lifestyle.Singleton);
            container.Register<UpdateCardVM>();
            
            //network
            container.Register<NetworkInfoCardVM>();
            container.Register<ApplicationFirewallPageVM>();
            // The firewall object is the WindowsFirewallHelper library's shared
            // FirewallManager.Instance rather than one built by the container.
            container.Register<WindowsFirewallHelper.IFirewall>(() => WindowsFirewallHelper.FirewallManager.Instance, Lifestyle.Singleton);
            container.Register<ApplicationFirewall>(Lifestyle.Singleton);
            container.Register<Elevation>(Lifestyle.Singleton);
            container.Register<ElevationExecuter>(Lifestyle.Singleton);
            
            //sources
            container.Register<SourceSelectionStore>(Lifestyle.Singleton);
            container.Register<AudioSourceStore>(Lifestyle.Singleton);
            container.Register<SourceDeviceFactory>(Lifestyle.Singleton);
            container.Register<ISourceSelectionPersistence, AppSettingsSourceSelectionPersistence>(Lifestyle.Singleton);
            container.Register<SourceCardVM>();
            container.Register<SourceSelectionPageVM>();
            
            //settings
            container.Register<StartupSettingsStore>(Lifestyle.Singleton);
            
            //startup
            container.Register<WindowsStartup>(
                () => new WindowsStartup(StartupConstants.WindowsStartupRegistryName, AppUtils.GetCurrentProcessPath()),
                Lifestyle.Singleton);
            // RestartRequester gets a callback rather than the Application; calling it runs
            // StartShutdown for this app.
            container.Register<RestartRequester>(
                () => new RestartRequester(() => StartShutdown(app), container.GetInstance<Elevation>()),
                Lifestyle.Singleton);

            return container;
        }

        /// <summary>
        /// The mutex is closed before shutdown so another process can pass the single-instance
        /// check in Program while this one is still exiting.
        /// </summary>
        private static void StartShutdown(Application app)
        {
            if (app == null)
            {
                throw new ArgumentNullException(nameof(app));
            }

            Program.AllowMultipleInstances();
            app.Shutdown();
        }

        /// <summary>
        /// Caliburn.Micro calls this on the WPF Startup event, after Configure, so the container
        /// already exists. The arguments are stored before the root view is created, so anything
        /// that resolves StartupActions can read them.
        /// </summary>
        protected override void OnStartup(object sender, StartupEventArgs e)
        {
            _startupActions.ReadStartupArguments(e.Args);
            DisplayRootView(ShouldStartMinimized(e));
        }

        private static bool ShouldStartMinimized(StartupEventArgs e)
        {
            // The minimized flag is matched case-insensitively against every argument.
            return e.Args.Contains(StartupConstants.MinimizedArgument, StringComparer.InvariantCultureIgnoreCase);
        }

        private void DisplayRootView(bool isMinimized)
        {
            // The analytics event records which of the two start modes was used.
            Analytics.SendEvent("startup", isMinimized ? "window_minimized" : "window_visible");

            if (isMinimized)
            {
                // IoC.Get is served by GetInstance above, so this is the container's singleton
                // CustomWindowManager; it creates the shell window without showing it.
                var windowManager = IoC.Get<CustomWindowManager>();
                windowManager.CreateHiddenRootView<ShellVM>();
            }
            else
            {
                // DisplayRootViewFor creates and shows the shell window through the IWindowManager
                // taken from the container.
                DisplayRootViewFor<ShellVM>();
            }
        }
    }
}
