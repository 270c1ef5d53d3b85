/*
 * Switches the Material Design base theme between dark and light and sets the body color to
 * contrast, white on dark and black on light.
 */
namespace TalriZo.Views.Common
{
    using System.Windows.Media;

    using global::MaterialDesignThemes.Wpf;

    public static class Themes
    {
        public static void SetDarkLightMode(bool isDark)
        {
            PaletteHelper paletteHelper = new PaletteHelper();
            ITheme theme = paletteHelper.GetTheme();
            theme.SetBaseTheme(isDark ? Theme.Dark : Theme.Light);
            theme.Body = isDark ? Colors.White : Colors.Black;
            // Edits to the theme object take effect only once SetTheme writes it back.
            paletteHelper.SetTheme(theme);
        }
    }
}
