// Stand-in for ThemeExtensions of MaterialDesignThemes.Wpf (not served here).
namespace MaterialDesignThemes.Wpf
{
    public static class ThemeExtensions
    {
        /// <summary>
        /// Copies every base colour into the theme, so a colour set afterwards (such as Body)
        /// overrides the base one.
        /// </summary>
        public static void SetBaseTheme(this ITheme theme, IBaseTheme baseTheme)
        {
            theme.Paper = baseTheme.Paper;
            theme.Body = baseTheme.Body;
            theme.BodyLight = baseTheme.BodyLight;
            theme.CardBackground = baseTheme.CardBackground;
            theme.Divider = baseTheme.Divider;
        }
    }
}
