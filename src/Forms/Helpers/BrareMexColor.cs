/*
 * Named app colors are kept as hex strings and turned into Xamarin.Forms colors on demand; the
 * implicit conversion lets a palette entry be used wherever a Color is expected.
 */
using Xamarin.Forms;

namespace DraveTo.Forms.Helpers
{
    // The app's palette.
    public struct BrareMexColor
    {
        public static readonly BrareMexColor White = new BrareMexColor("#FFFFFF");
        public static readonly BrareMexColor Black = new BrareMexColor("#000000");
        public static readonly BrareMexColor Gray = new BrareMexColor("#808080");
        public static readonly BrareMexColor Red = new BrareMexColor("#D32F2F");
        public static readonly BrareMexColor Green = new BrareMexColor("#2E7D32");
        public static readonly BrareMexColor ThemeBlue = new BrareMexColor("#3A80AA");
        public static readonly BrareMexColor ThemeDarkColor = new BrareMexColor("#1F4E6B");
        public static readonly BrareMexColor ThemeGray = new BrareMexColor("#757575");
        public static readonly BrareMexColor ButtonBlueColor = new BrareMexColor("#3A75B5");
        public static readonly BrareMexColor ButtonEnabled = new BrareMexColor("#3A80AA");
        public static readonly BrareMexColor PageBackground = new BrareMexColor("#F2F2F2");

        readonly string _hex;

        BrareMexColor(string hex)
        {
            _hex = hex;
        }

        /// <summary>
        /// Parses the hex on each call; six-digit values such as these give fully opaque colors.
        /// </summary>
        public Color ToFormsColor() => Color.FromHex(_hex);

        /// <summary>
        /// Lets converters and views assign a palette entry straight to a Color-typed property.
        /// </summary>
        public static implicit operator Color(BrareMexColor color) => color.ToFormsColor();
    }
}
