// Stand-in for PaletteHelper of MaterialDesignThemes.Wpf (not served here): reads and applies the
// theme as brushes in Application.Current.Resources.
using System;
using System.Windows;

namespace MaterialDesignThemes.Wpf
{
    public class PaletteHelper
    {
        /// <summary>
        /// The applied colours, the light theme's where nothing was applied yet.
        /// </summary>
        public ITheme GetTheme()
        {
            var application = RequireApplication();
            if (!application.Dispatcher.CheckAccess())
            {
                return application.Dispatcher.Invoke(GetTheme);
            }

            var theme = new Theme();
            theme.SetBaseTheme(Theme.Light);
            ThemeBrushes.Read(application.Resources, theme);
            return theme;
        }

        /// <summary>
        /// Writes the brushes on the application's dispatcher; views that use the keys of
        /// ThemeResourceKeys as DynamicResource follow at once.
        /// </summary>
        public void SetTheme(ITheme theme)
        {
            if (theme == null)
            {
                throw new ArgumentNullException(nameof(theme));
            }

            var application = RequireApplication();
            if (!application.Dispatcher.CheckAccess())
            {
                application.Dispatcher.Invoke(() => SetTheme(theme));
                return;
            }

            ThemeBrushes.Write(application.Resources, theme);
        }

        private static Application RequireApplication()
        {
            return Application.Current
                ?? throw new InvalidOperationException("Themes apply to a running WPF Application.");
        }
    }
}
