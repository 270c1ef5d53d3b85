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
            var theme = new Theme();
            theme.SetBaseTheme(Theme.Light);
            ThemeBrushes.Read(Application.Current.Resources, theme);
            return theme;
        }

        /// <summary>
        /// Writes the brushes into the application's resources; views that use the keys of
        /// ThemeResourceKeys as DynamicResource follow at once.
        /// </summary>
        public void SetTheme(ITheme theme)
        {
            if (theme == null)
            {
                throw new ArgumentNullException(nameof(theme));
            }

            ThemeBrushes.Write(Application.Current.Resources, theme);
        }
    }
}
