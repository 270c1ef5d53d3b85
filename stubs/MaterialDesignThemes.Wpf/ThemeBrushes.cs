// Part of the stand-in for MaterialDesignThemes.Wpf (not served here): turns a theme into the
// brushes under ThemeResourceKeys.
using System.Windows;
using System.Windows.Media;

namespace MaterialDesignThemes.Wpf
{
    internal static class ThemeBrushes
    {
        /// <summary>
        /// Replacing an entry (rather than changing a brush) is what makes DynamicResource users
        /// pick up the new colour.
        /// </summary>
        public static void Write(ResourceDictionary resources, ITheme theme)
        {
            resources[ThemeResourceKeys.Paper] = CreateBrush(theme.Paper);
            resources[ThemeResourceKeys.Body] = CreateBrush(theme.Body);
            resources[ThemeResourceKeys.BodyLight] = CreateBrush(theme.BodyLight);
            resources[ThemeResourceKeys.CardBackground] = CreateBrush(theme.CardBackground);
            resources[ThemeResourceKeys.Divider] = CreateBrush(theme.Divider);
        }

        private static SolidColorBrush CreateBrush(Color color)
        {
            var brush = new SolidColorBrush(color);
            brush.Freeze();
            return brush;
        }
    }
}
