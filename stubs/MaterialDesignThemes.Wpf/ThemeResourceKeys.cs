// Part of the stand-in for MaterialDesignThemes.Wpf (not served here): the application resource
// keys under which PaletteHelper puts the theme's brushes, for views to use with DynamicResource.
namespace MaterialDesignThemes.Wpf
{
    internal static class ThemeResourceKeys
    {
        /// <summary>
        /// Background of windows and pages.
        /// </summary>
        public const string Paper = "MaterialDesignPaper";

        /// <summary>
        /// Primary text.
        /// </summary>
        public const string Body = "MaterialDesignBody";

        /// <summary>
        /// Secondary text, such as subtitles.
        /// </summary>
        public const string BodyLight = "MaterialDesignBodyLight";

        /// <summary>
        /// Background of cards.
        /// </summary>
        public const string CardBackground = "MaterialDesignCardBackground";

        /// <summary>
        /// Separators and borders.
        /// </summary>
        public const string Divider = "MaterialDesignDivider";
    }
}
