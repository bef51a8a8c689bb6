// Stand-in for Xamarin.Essentials (not served here): ColorConverters.FromHex for #RRGGBB and #AARRGGBB.
using System.Drawing;
using System.Globalization;

namespace Xamarin.Essentials
{
    public static class ColorConverters
    {
        public static Color FromHex(string hex)
        {
            var digits = hex.TrimStart('#');
            var argb = uint.Parse(digits, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            return Color.FromArgb((int)(digits.Length == 6 ? 0xFF000000 | argb : argb));
        }
    }
}
