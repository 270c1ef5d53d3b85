// Stand-in for DialogHost of MaterialDesignThemes.Wpf (not served here): shows a view model as a
// modal window over the main window instead of an overlay.
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Caliburn.Micro;

namespace MaterialDesignThemes.Wpf
{
    public static class DialogHost
    {
        /// <summary>
        /// A button inside a dialog closes it with this command; its CommandParameter becomes the
        /// dialog's result.
        /// </summary>
        public static readonly RoutedCommand CloseDialogCommand = new RoutedCommand(nameof(CloseDialogCommand), typeof(DialogHost));

        /// <summary>
        /// Shows the view located for content (through Caliburn's ViewLocator, with content as its
        /// DataContext) in a modal window on the application's dispatcher. Only CloseDialogCommand
        /// closes it, and the task ends with its parameter; any other close is cancelled, except
        /// while the application shuts down (WPF ignores the cancel then), which ends it with null.
        /// </summary>
        public static Task<object> Show(object content)
        {
            var application = Application.Current;
            var result = new TaskCompletionSource<object>(TaskCreationOptions.RunContinuationsAsynchronously);
            // Shown from a dispatcher callback of its own, so the caller returns to its awaiting
            // code before the modal loop starts.
            application.Dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    ShowModal(content, result);
                }
                catch (Exception e)
                {
                    result.TrySetException(e);
                }
            }));
            return result.Task;
        }

        private static void ShowModal(object content, TaskCompletionSource<object> result)
        {
            var view = ViewLocator.LocateForModel(content, null, null);

            var owner = Application.Current.MainWindow;
            var hasVisibleOwner = owner != null && owner.IsVisible;
            var window = new Window
            {
                Content = view,
                DataContext = content,
                Title = owner?.Title ?? string.Empty,
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                ShowInTaskbar = !hasVisibleOwner,
                WindowStartupLocation = hasVisibleOwner
                    ? WindowStartupLocation.CenterOwner
                    : WindowStartupLocation.CenterScreen
            };

            if (hasVisibleOwner)
            {
                window.Owner = owner;
            }

            window.SetResourceReference(Window.BackgroundProperty, ThemeResourceKeys.Paper);
            window.SetResourceReference(Window.ForegroundProperty, ThemeResourceKeys.Body);

            object closeParameter = null;
            var isClosedByCommand = false;
            window.CommandBindings.Add(new CommandBinding(
                CloseDialogCommand,
                (sender, e) =>
                {
                    closeParameter = e.Parameter;
                    isClosedByCommand = true;
                    window.Close();
                }));
            window.Closing += (sender, e) => e.Cancel = !isClosedByCommand;
            window.Closed += (sender, e) => result.TrySetResult(closeParameter);

            window.ShowDialog();
        }
    }
}
