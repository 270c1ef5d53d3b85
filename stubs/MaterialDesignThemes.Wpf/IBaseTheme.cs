// Stand-in for IBaseTheme of MaterialDesignThemes.Wpf (not served here): the colours that differ
// between the light and the dark theme.
using System.Windows.Media;

namespace MaterialDesignThemes.Wpf
{
    public interface IBaseTheme
    {
        Color Paper { get; }

        Color Body { get; }

        Color BodyLight { get; }

        Color CardBackground { get; }

        Color Divider { get; }
    }
}
