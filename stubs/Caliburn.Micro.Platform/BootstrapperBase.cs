// Stand-in for BootstrapperBase of Caliburn.Micro's WPF platform package (not served here),
// with the 3.x synchronous signatures the application calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Caliburn.Micro
{
    /// <summary>
    /// Hooks a WPF application up to Caliburn: routes IoC to the overridable container methods,
    /// calls Configure, and forwards the application's Startup and Exit events.
    /// </summary>
    public abstract class BootstrapperBase
    {
        private readonly bool _useApplication;
        private bool _isInitialized;

        /// <summary>
        /// With useApplication the bootstrapper attaches to Application.Current, which must exist
        /// when Initialize runs.
        /// </summary>
        protected BootstrapperBase(bool useApplication = true)
        {
            _useApplication = useApplication;
        }

        /// <summary>
        /// The application this bootstrapper is attached to; null when it was built without one.
        /// </summary>
        protected Application Application { get; set; }

        /// <summary>
        /// Runs once; later calls do nothing. IoC is routed before Configure, so Configure may
        /// already resolve through IoC once its container exists.
        /// </summary>
        public void Initialize()
        {
            if (_isInitialized)
            {
                return;
            }

            _isInitialized = true;

            if (_useApplication)
            {
                Application = Application.Current
                    ?? throw new InvalidOperationException("No WPF Application exists to attach the bootstrapper to.");
                Application.Startup += OnStartup;
                Application.Exit += OnExit;
            }

            IoC.GetInstance = GetInstance;
            IoC.GetAllInstances = GetAllInstances;
            IoC.BuildUp = BuildUp;

            Configure();
        }

        protected virtual void Configure()
        {
        }

        /// <summary>
        /// The default creates concrete types with their parameterless constructor; applications
        /// with a container override it.
        /// </summary>
        protected virtual object GetInstance(Type service, string key)
        {
            if (service == null)
            {
                throw new ArgumentNullException(nameof(service));
            }

            if (service == typeof(IWindowManager))
            {
                return new WindowManager();
            }

            if (service.IsAbstract || service.IsInterface)
            {
                throw new InvalidOperationException($"Cannot create {service.FullName}: override GetInstance to resolve it.");
            }

            return Activator.CreateInstance(service);
        }

        protected virtual IEnumerable<object> GetAllInstances(Type service)
        {
            return Enumerable.Empty<object>();
        }

        protected virtual void BuildUp(object instance)
        {
        }

        protected virtual void OnStartup(object sender, StartupEventArgs e)
        {
        }

        protected virtual void OnExit(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Resolves the view model and shows it through the registered IWindowManager; its window
        /// becomes the main window when the application has none yet.
        /// </summary>
        protected void DisplayRootViewFor<TViewModel>(IDictionary<string, object> settings = null)
        {
            var windowManager = IoC.Get<IWindowManager>();
            var rootModel = IoC.GetInstance(typeof(TViewModel), null);
            windowManager.ShowWindow(rootModel, null, settings);
        }
    }
}
