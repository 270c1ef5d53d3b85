namespace TalriZo.Views.Common
{
    using System.Windows.Media;

    using global::MaterialDesignThemes.Wpf;

    public static class Themes
    {
        /// <summary>
        /// Switches the base theme, sets the Body colour to white for dark and black for light,
        /// then applies the theme.
        /// </summary>
        public static void SetDarkLightMode(bool isDark)
        {
            PaletteHelper ph = new PaletteHelper();
            ITheme theme = ph.GetTheme();
            theme.SetBaseTheme(isDark ? Theme.Dark : Theme.Light);
            theme.Body = isDark ? Color.FromRgb(255, 255, 255) : Color.FromRgb(0, 0, 0);
            ph.SetTheme(theme);
        }
    }
}
