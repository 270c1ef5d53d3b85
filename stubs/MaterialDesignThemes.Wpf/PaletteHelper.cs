// Stand-in for PaletteHelper of MaterialDesignThemes.Wpf (not served here): applies the theme as
// brushes in Application.Current.Resources.
using System;
using System.Windows;

namespace MaterialDesignThemes.Wpf
{
    public class PaletteHelper
    {
        /// <summary>
        /// A theme to fill: its only caller sets every colour through SetBaseTheme before applying it.
        /// </summary>
        public ITheme GetTheme() => new Theme();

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
