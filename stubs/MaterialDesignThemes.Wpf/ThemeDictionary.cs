// Part of the stand-in for MaterialDesignThemes.Wpf (not served here): the initial theme brushes,
// for App.xaml to merge so that views have them before any theme is set.
using System.Windows;

namespace MaterialDesignThemes.Wpf
{
    /// <summary>
    /// Holds the brushes of the light theme. PaletteHelper writes into the application's own
    /// dictionary, which takes precedence over merged ones.
    /// </summary>
    public class ThemeDictionary : ResourceDictionary
    {
        public ThemeDictionary()
        {
            var theme = new Theme();
            theme.SetBaseTheme(Theme.Light);
            ThemeBrushes.Write(this, theme);
        }
    }
}
