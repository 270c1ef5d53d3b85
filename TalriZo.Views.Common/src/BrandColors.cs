/*
 * Supplies the app's named color brushes through a static facade: callers read a BrandColors
 * property, which forwards to whichever BrandColorsImpl was installed with SetInstance.
 * BrandColorsImpl builds each brush once, when it is constructed, from a hex string that must
 * include the alpha digits.
 */
namespace TalriZo.Views.Common
{
    using System;
    using System.Windows.Media;

    public static class BrandColors
    {
        /// <summary>
        /// Holds the installed palette; until SetInstance runs it is null, so reading any property
        /// above throws NullReferenceException.
        /// </summary>
        private static BrandColorsImpl _impl;

        public static SolidColorBrush PrimaryBlue => _impl.PrimaryBlue;

        public static SolidColorBrush PrimaryGray => _impl.PrimaryGray;

        public static SolidColorBrush PrimaryGreen => _impl.PrimaryGreen;

        public static SolidColorBrush PrimaryRed => _impl.PrimaryRed;

        public static SolidColorBrush Warning => _impl.Warning;

        public static SolidColorBrush BackgroundBlue => _impl.BackgroundBlue;

        public static SolidColorBrush BackgroundGray => _impl.BackgroundGray;

        public static SolidColorBrush BackgroundGreen => _impl.BackgroundGreen;

        public static SolidColorBrush BackgroundRed => _impl.BackgroundRed;

        /// <summary>
        /// Replaces the palette for all later reads, while brushes already handed out keep their
        /// old colors; null is refused, so this method cannot put the facade back into the unset
        /// state.
        /// </summary>
        public static void SetInstance(BrandColorsImpl impl)
        {
            _impl = impl ?? throw new ArgumentNullException(nameof(impl));
        }
    }

    public class BrandColorsImpl
    {
        private static SolidColorBrush CreateBrush(string hex)
        {
            if (string.IsNullOrWhiteSpace(hex)) throw new ArgumentException("Value cannot be null or whitespace.", nameof(hex));

            // Only the nine-character '#AARRGGBB' form passes, e.g. '#FF9E9E9E' is '#' plus eight
            // hex digits; a six-digit '#RRGGBB' string has length 7 and is refused here even
            // though ColorConverter would parse it.
            if (hex.Length != 9)
            {
                throw new InvalidOperationException("Invalid color, don't forget the alpha value.");
            }

            // ConvertFromString returns object, hence the cast to Color.
            return new SolidColorBrush((Color)ColorConverter.ConvertFromString(hex));
        }

        public SolidColorBrush PrimaryBlue { get; } = CreateBrush("#FF03A9F4");

        public SolidColorBrush PrimaryGray { get; } = CreateBrush("#FF9E9E9E");

        public SolidColorBrush PrimaryGreen { get; } = CreateBrush("#FF64DD17");

        public SolidColorBrush PrimaryRed { get; } = CreateBrush("#FFAB000E");

        public SolidColorBrush Warning { get; } = CreateBrush("#FFE89700");

        public SolidColorBrush BackgroundBlue { get; } = CreateBrush("#FFe1f5fe");

        public SolidColorBrush BackgroundGray { get; } = CreateBrush("#FFFAFAFA");

        public SolidColorBrush BackgroundGreen { get; } = CreateBrush("#FFE8F5E9");

        public SolidColorBrush BackgroundRed { get; } = CreateBrush("#FFFFEBEE");
    }
}
