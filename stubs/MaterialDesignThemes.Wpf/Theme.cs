// Stand-in for Theme of MaterialDesignThemes.Wpf (not served here): a settable ITheme, and the
// light and dark base themes.
using System.Windows.Media;

namespace MaterialDesignThemes.Wpf
{
    /// <summary>
    /// Holds only the five base colours, unlike the library's Theme, which also carries primary,
    /// secondary and validation colours.
    /// </summary>
    public class Theme : ITheme, IBaseTheme
    {
        public static IBaseTheme Light { get; } = new Theme
        {
            Paper = Color.FromRgb(0xFA, 0xFA, 0xFA),
            Body = Color.FromArgb(0xDD, 0x00, 0x00, 0x00),
            BodyLight = Color.FromArgb(0x89, 0x00, 0x00, 0x00),
            CardBackground = Color.FromRgb(0xFF, 0xFF, 0xFF),
            Divider = Color.FromArgb(0x1F, 0x00, 0x00, 0x00)
        };

        public static IBaseTheme Dark { get; } = new Theme
        {
            Paper = Color.FromRgb(0x30, 0x30, 0x30),
            Body = Color.FromArgb(0xDD, 0xFF, 0xFF, 0xFF),
            BodyLight = Color.FromArgb(0x89, 0xFF, 0xFF, 0xFF),
            CardBackground = Color.FromRgb(0x42, 0x42, 0x42),
            Divider = Color.FromArgb(0x1F, 0xFF, 0xFF, 0xFF)
        };

        public Color Paper { get; set; }

        public Color Body { get; set; }

        public Color BodyLight { get; set; }

        public Color CardBackground { get; set; }

        public Color Divider { get; set; }
    }
}
