// Stand-in for WindowManager of Caliburn.Micro's WPF platform package (not served here),
// with the 3.x synchronous CreateWindow; the view model lifecycle goes through Core 5's async API.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;

namespace Caliburn.Micro
{
    public class WindowManager : IWindowManager
    {
        public virtual void ShowWindow(object rootModel, object context = null)
        {
            CreateWindow(rootModel, false, context, null).Show();
        }

        /// <summary>
        /// Builds the window for the view model without showing it. The view model is activated
        /// right away, so a window that stays hidden (a start in the tray) still runs it, and it is
        /// deactivated and closed when the window closes.
        /// </summary>
        protected virtual Window CreateWindow(object rootModel, bool isDialog, object context, IDictionary<string, object> settings)
        {
            var view = ViewLocator.LocateForModel(rootModel, null, context);
            var window = (Window)view;
            window.DataContext = rootModel;
            (rootModel as IViewAware)?.AttachView(view, context);

            BindTitle(window, rootModel);

            // The program opens only root windows (isDialog is false); the first is the main one.
            var application = Application.Current;
            if (application != null && application.MainWindow == null)
            {
                application.MainWindow = window;
            }

            AttachLifecycle(window, rootModel);
            return window;
        }

        private static void BindTitle(Window window, object rootModel)
        {
            if (!(rootModel is IHaveDisplayName))
            {
                return;
            }

            window.SetBinding(Window.TitleProperty, new Binding(nameof(IHaveDisplayName.DisplayName))
            {
                Mode = BindingMode.TwoWay
            });
        }

        private static void AttachLifecycle(Window window, object rootModel)
        {
            if (rootModel is IGuardClose guard)
            {
                GuardClosing(window, guard);
            }

            if (rootModel is IDeactivate deactivatable)
            {
                window.Closed += (sender, e) => Await(deactivatable.DeactivateAsync(true, CancellationToken.None));
            }

            if (rootModel is IActivate activatable)
            {
                Await(activatable.ActivateAsync(CancellationToken.None));
            }
        }

        /// <summary>
        /// The guard answers at once and decides the close.
        /// </summary>
        private static void GuardClosing(Window window, IGuardClose guard)
        {
            window.Closing += (sender, e) =>
                e.Cancel = !guard.CanCloseAsync(CancellationToken.None).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Async void so that a failure is rethrown on the dispatcher, where
        /// DispatcherUnhandledException sees it, instead of being lost with the task.
        /// </summary>
        private static async void Await(Task task)
        {
            await task;
        }
    }
}
