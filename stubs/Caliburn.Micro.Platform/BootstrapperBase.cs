// Stand-in for BootstrapperBase of Caliburn.Micro's WPF platform package (not served here),
// with the 3.x synchronous signatures the application calls.
using System;
using System.Collections.Generic;
using System.Windows;

namespace Caliburn.Micro
{
    /// <summary>
    /// Hooks a WPF application up to Caliburn: routes IoC to the container methods, calls
    /// Configure, and forwards the application's Startup event.
    /// </summary>
    public abstract class BootstrapperBase
    {
        /// <summary>
        /// The bootstrapper attaches to Application.Current, which must exist when Initialize
        /// runs; the program always passes true.
        /// </summary>
        protected BootstrapperBase(bool useApplication = true)
        {
        }

        /// <summary>
        /// The application this bootstrapper is attached to.
        /// </summary>
        protected Application Application { get; private set; }

        /// <summary>
        /// IoC is routed before Configure, so Configure may already resolve through IoC once its
        /// container exists.
        /// </summary>
        public void Initialize()
        {
            Application = Application.Current
                ?? throw new InvalidOperationException("No WPF Application exists to attach the bootstrapper to.");
            Application.Startup += OnStartup;

            IoC.GetInstance = GetInstance;

            Configure();
        }

        protected virtual void Configure()
        {
        }

        protected abstract object GetInstance(Type service, string key);

        protected abstract IEnumerable<object> GetAllInstances(Type service);

        protected virtual void OnStartup(object sender, StartupEventArgs e)
        {
        }

        /// <summary>
        /// Resolves the view model and shows it through the registered IWindowManager; its window
        /// becomes the main window when the application has none yet.
        /// </summary>
        protected void DisplayRootViewFor<TViewModel>()
        {
            var windowManager = IoC.Get<IWindowManager>();
            var rootModel = IoC.GetInstance(typeof(TViewModel), null);
            windowManager.ShowWindow(rootModel);
        }
    }
}
