// Stand-in for Theme of MaterialDesignThemes.Wpf (not served here): a settable ITheme, and the
// light and dark base themes.
using System.Windows.Media;

namespace MaterialDesignThemes.Wpf
{
    public class Theme : ITheme
    {
        public static IBaseTheme Light { get; } = new BaseTheme(
            paper: Color.FromRgb(0xFA, 0xFA, 0xFA),
            body: Color.FromArgb(0xDD, 0x00, 0x00, 0x00),
            bodyLight: Color.FromArgb(0x89, 0x00, 0x00, 0x00),
            cardBackground: Color.FromRgb(0xFF, 0xFF, 0xFF),
            divider: Color.FromArgb(0x1F, 0x00, 0x00, 0x00));

        public static IBaseTheme Dark { get; } = new BaseTheme(
            paper: Color.FromRgb(0x30, 0x30, 0x30),
            body: Color.FromArgb(0xDD, 0xFF, 0xFF, 0xFF),
            bodyLight: Color.FromArgb(0x89, 0xFF, 0xFF, 0xFF),
            cardBackground: Color.FromRgb(0x42, 0x42, 0x42),
            divider: Color.FromArgb(0x1F, 0xFF, 0xFF, 0xFF));

        public Color Paper { get; set; }

        public Color Body { get; set; }

        public Color BodyLight { get; set; }

        public Color CardBackground { get; set; }

        public Color Divider { get; set; }
    }
}
