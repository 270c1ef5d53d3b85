// Stand-in for the PackIcon control of MaterialDesignThemes.Wpf (not served here): draws each kind
// as a text character, scaled to the control's size, in its Foreground.
using System.Windows;
using System.Windows.Controls;

namespace MaterialDesignThemes.Wpf
{
    /// <summary>
    /// Its look (the Glyph in a Viewbox, 16 x 16 by default) is in Themes/Generic.xaml.
    /// </summary>
    public class PackIcon : Control
    {
        public static readonly DependencyProperty KindProperty = DependencyProperty.Register(
            nameof(Kind),
            typeof(PackIconKind),
            typeof(PackIcon),
            new PropertyMetadata(default(PackIconKind), OnKindChanged));

        private static readonly DependencyPropertyKey GlyphPropertyKey = DependencyProperty.RegisterReadOnly(
            nameof(Glyph),
            typeof(string),
            typeof(PackIcon),
            new PropertyMetadata(ToGlyph(default(PackIconKind))));

        public static readonly DependencyProperty GlyphProperty = GlyphPropertyKey.DependencyProperty;

        static PackIcon()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PackIcon), new FrameworkPropertyMetadata(typeof(PackIcon)));
        }

        public PackIconKind Kind
        {
            get => (PackIconKind)GetValue(KindProperty);
            set => SetValue(KindProperty, value);
        }

        /// <summary>
        /// The character drawn for Kind.
        /// </summary>
        public string Glyph => (string)GetValue(GlyphProperty);

        private static void OnKindChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            d.SetValue(GlyphPropertyKey, ToGlyph((PackIconKind)e.NewValue));
        }

        private static string ToGlyph(PackIconKind kind)
        {
            switch (kind)
            {
                case PackIconKind.ArrowLeft:
                    return "\u2190";
                case PackIconKind.Check:
                    return "\u2713";
                case PackIconKind.Close:
                    return "\u2715";
                default:
                    return "?";
            }
        }
    }
}
