// Part of the stand-in for MaterialDesignThemes.Wpf (not served here): one fixed set of base
// colours, as handed out by Theme.Light and Theme.Dark.
using System.Windows.Media;

namespace MaterialDesignThemes.Wpf
{
    internal sealed class BaseTheme : IBaseTheme
    {
        public BaseTheme(Color paper, Color body, Color bodyLight, Color cardBackground, Color divider)
        {
            Paper = paper;
            Body = body;
            BodyLight = bodyLight;
            CardBackground = cardBackground;
            Divider = divider;
        }

        public Color Paper { get; }

        public Color Body { get; }

        public Color BodyLight { get; }

        public Color CardBackground { get; }

        public Color Divider { get; }
    }
}
