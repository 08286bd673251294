/*
 * Font helpers that turn a NamedSize into a Font or a numeric size. Android gets fixed sizes of
 * 24, 20, 16 and 12 for Large, Medium, Small and Micro, and iOS uses the framework's named size.
 * Windows Phone handling differs between the two methods.
 */
using Xamarin.Forms;

namespace DraveTo.Forms.Helpers
{
    public struct BrareMexFont
    {
        public static Font SystemFont(NamedSize namedSize, bool isBold)
        {
            // This initial font only covers sizes outside the four cases, because the switch
            // overwrites it for each listed size.
            Font font = isBold ? Font.SystemFontOfSize(namedSize, FontAttributes.Bold) : Font.SystemFontOfSize(namedSize);
            switch (namedSize)
            {
                case NamedSize.Large:
                    // The OnPlatform values are in the order iOS, Android, Windows Phone. On
                    // Windows Phone a bold font keeps the named size while a regular one gets the
                    // fixed number, so Large bold gives the named Large size but Large regular
                    // gives 24.
                    font = Device.OnPlatform(isBold ? Font.SystemFontOfSize(namedSize, FontAttributes.Bold) : Font.SystemFontOfSize(namedSize), isBold ? Font.SystemFontOfSize(24, FontAttributes.Bold) : Font.SystemFontOfSize(24), isBold ? Font.SystemFontOfSize(namedSize, FontAttributes.Bold) : Font.SystemFontOfSize(24));
                    break;
                case NamedSize.Medium:
                    font = Device.OnPlatform(isBold ? Font.SystemFontOfSize(namedSize, FontAttributes.Bold) : Font.SystemFontOfSize(namedSize), isBold ? Font.SystemFontOfSize(20, FontAttributes.Bold) : Font.SystemFontOfSize(20), isBold ? Font.SystemFontOfSize(namedSize, FontAttributes.Bold) : Font.SystemFontOfSize(20));
                    break;
                case NamedSize.Small:
                    font = Device.OnPlatform(isBold ? Font.SystemFontOfSize(namedSize, FontAttributes.Bold) : Font.SystemFontOfSize(namedSize), isBold ? Font.SystemFontOfSize(16, FontAttributes.Bold) : Font.SystemFontOfSize(16), isBold ? Font.SystemFontOfSize(namedSize, FontAttributes.Bold) : Font.SystemFontOfSize(16));
                    break;
                case NamedSize.Micro:
                    font = Device.OnPlatform(isBold ? Font.SystemFontOfSize(namedSize, FontAttributes.Bold) : Font.SystemFontOfSize(namedSize), isBold ? Font.SystemFontOfSize(12, FontAttributes.Bold) : Font.SystemFontOfSize(12), isBold ? Font.SystemFontOfSize(namedSize, FontAttributes.Bold) : Font.SystemFontOfSize(12));
                    break;
                // Any other NamedSize, such as Default, gets the named system size it was asked
                // for.
                default:
                    font = isBold ? Font.SystemFontOfSize(namedSize, FontAttributes.Bold) : Font.SystemFontOfSize(namedSize);
                    break;
            }
            return font;
        }

        public static double SystemFontSize(NamedSize namedSize)
        {
            // The initial 20 never survives, because every case, default included, assigns a
            // value.
            double fontSize = 20;
            switch (namedSize)
            {
                case NamedSize.Large:
                    // Here Windows Phone gets the named size whatever the weight, unlike in
                    // SystemFont; only Android gets the fixed 24, 20, 16 or 12.
                    fontSize = Device.OnPlatform(Device.GetNamedSize(NamedSize.Large, typeof(Label)), 24, Device.GetNamedSize(NamedSize.Large, typeof(Label)));
                    break;
                case NamedSize.Medium:
                    fontSize = Device.OnPlatform(Device.GetNamedSize(NamedSize.Medium, typeof(Label)), 20, Device.GetNamedSize(NamedSize.Medium, typeof(Label)));
                    break;
                case NamedSize.Small:
                    fontSize = Device.OnPlatform(Device.GetNamedSize(NamedSize.Small, typeof(Label)), 16, Device.GetNamedSize(NamedSize.Small, typeof(Label)));
                    break;
                case NamedSize.Micro:
                    fontSize = Device.OnPlatform(Device.GetNamedSize(NamedSize.Micro, typeof(Label)), 12, Device.GetNamedSize(NamedSize.Micro, typeof(Label)));
                    break;
                default:
                    // Unlisted sizes fall back to Medium rather than the requested size, unlike
                    // SystemFont's default branch.
                    fontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
                    break;
            }
            return fontSize;
        }
    }
}
