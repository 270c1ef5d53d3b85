// Stand-in for ITheme of MaterialDesignThemes.Wpf (not served here): the colours PaletteHelper
// applies, one per key of ThemeResourceKeys.
using System.Windows.Media;

namespace MaterialDesignThemes.Wpf
{
    public interface ITheme
    {
        Color Paper { get; set; }

        /// <summary>
        /// Primary text colour.
        /// </summary>
        Color Body { get; set; }

        Color BodyLight { get; set; }

        Color CardBackground { get; set; }

        Color Divider { get; set; }
    }
}
