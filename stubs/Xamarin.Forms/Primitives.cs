// Stand-in for Xamarin.Forms (Xamarin.Forms.Core): value types and enums (Color, Font, Thickness, Rectangle, LayoutOptions, GridLength...).
using System;
using System.Globalization;

namespace Xamarin.Forms
{
    /// <summary>
    /// Only RGBA is stored here, while the Xamarin.Forms Color also carries hue, saturation and
    /// luminosity and offers FromHsla and the WithHue, WithSaturation and WithLuminosity methods.
    /// </summary>
    public struct Color : IEquatable<Color>
    {
        readonly bool _isSet; // default(Color) is Color.Default, as in Xamarin.Forms
        readonly double _r, _g, _b, _a;

        public Color(double r, double g, double b, double a)
        {
            _r = Clamp(r); _g = Clamp(g); _b = Clamp(b); _a = Clamp(a);
            _isSet = true;
        }


        static double Clamp(double v) => v < 0 ? 0 : v > 1 ? 1 : v;

        public double R => _isSet ? _r : -1;
        public double G => _isSet ? _g : -1;
        public double B => _isSet ? _b : -1;
        public double A => _isSet ? _a : -1;
        public bool IsDefault => !_isSet;

        public static Color Default => default(Color);

        public static Color FromRgb(int r, int g, int b) => FromRgba(r, g, b, 255);
        public static Color FromRgba(int r, int g, int b, int a) => new Color(r / 255.0, g / 255.0, b / 255.0, a / 255.0);

        public static Color FromHex(string hex)
        {
            if (string.IsNullOrEmpty(hex) || hex.Length < 3) return Default;
            hex = hex.TrimStart('#');
            int H(int i) => int.Parse(hex.Substring(i, 1), NumberStyles.HexNumber) * 17;
            int HH(int i) => int.Parse(hex.Substring(i, 2), NumberStyles.HexNumber);
            switch (hex.Length)
            {
                case 3: return FromRgb(H(0), H(1), H(2));
                case 4: return FromRgba(H(1), H(2), H(3), H(0));
                case 6: return FromRgb(HH(0), HH(2), HH(4));
                case 8: return FromRgba(HH(2), HH(4), HH(6), HH(0));
                default: return Default;
            }
        }

        public string ToHex() => $"#{(int)(A * 255):X2}{(int)(R * 255):X2}{(int)(G * 255):X2}{(int)(B * 255):X2}";

        public bool Equals(Color other) => _isSet == other._isSet && R == other.R && G == other.G && B == other.B && A == other.A;
        public override bool Equals(object obj) => obj is Color c && Equals(c);
        public override int GetHashCode() => HashCode.Combine(R, G, B, A, _isSet);
        public static bool operator ==(Color a, Color b) => a.Equals(b);
        public static bool operator !=(Color a, Color b) => !a.Equals(b);
        public override string ToString() => !_isSet ? "Default" : ToHex();

        public static readonly Color Black = FromRgb(0, 0, 0);
        public static readonly Color White = FromRgb(255, 255, 255);
        public static readonly Color Gray = FromRgb(128, 128, 128);
        public static readonly Color LightGray = FromRgb(211, 211, 211);
        public static readonly Color Red = FromRgb(255, 0, 0);
        public static readonly Color Green = FromRgb(0, 128, 0);
        public static readonly Color Blue = FromRgb(0, 0, 255);
        public static readonly Color WhiteSmoke = FromRgb(245, 245, 245);
        public static readonly Color Transparent = FromRgba(255, 255, 255, 0);
    }

    public enum NamedSize { Default, Micro, Small, Medium, Large, Body, Header, Title, Subtitle, Caption }

    [Flags]
    public enum FontAttributes { None = 0, Bold = 1, Italic = 2 }

    public struct Font : IEquatable<Font>
    {
        public string FontFamily { get; private set; }
        public double FontSize { get; private set; }
        public NamedSize NamedSize { get; private set; }
        public FontAttributes FontAttributes { get; private set; }
        public bool IsDefault => FontFamily == null && FontSize == 0 && NamedSize == NamedSize.Default && FontAttributes == FontAttributes.None;

        public static Font Default => default(Font);

        public static Font SystemFontOfSize(double size, FontAttributes attributes = FontAttributes.None) => new Font { FontSize = size, FontAttributes = attributes };
        public static Font SystemFontOfSize(NamedSize size, FontAttributes attributes = FontAttributes.None) => new Font { NamedSize = size, FontAttributes = attributes };
        public static Font OfSize(string name, double size) => new Font { FontFamily = name, FontSize = size };
        public Font WithAttributes(FontAttributes attributes) { var f = this; f.FontAttributes = attributes; return f; }

        // The size in points, named sizes resolved as on Android.
        internal double ResolvedSize => FontSize > 0 ? FontSize : Device.GetNamedSize(NamedSize, typeof(Label));

        public bool Equals(Font other) => FontFamily == other.FontFamily && FontSize == other.FontSize && NamedSize == other.NamedSize && FontAttributes == other.FontAttributes;
        public override bool Equals(object obj) => obj is Font f && Equals(f);
        public override int GetHashCode() => HashCode.Combine(FontFamily, FontSize, NamedSize, FontAttributes);
        public static bool operator ==(Font a, Font b) => a.Equals(b);
        public static bool operator !=(Font a, Font b) => !a.Equals(b);
    }

    /// <summary>
    /// The HorizontalThickness, VerticalThickness and IsDefault members of the Xamarin.Forms
    /// Thickness are absent here.
    /// </summary>
    public struct Thickness : IEquatable<Thickness>
    {
        public Thickness(double uniformSize) : this(uniformSize, uniformSize, uniformSize, uniformSize) { }
        public Thickness(double horizontalSize, double verticalSize) : this(horizontalSize, verticalSize, horizontalSize, verticalSize) { }
        public Thickness(double left, double top, double right, double bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }

        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }

        public static implicit operator Thickness(double uniformSize) => new Thickness(uniformSize);

        public bool Equals(Thickness o) => Left == o.Left && Top == o.Top && Right == o.Right && Bottom == o.Bottom;
        public override bool Equals(object obj) => obj is Thickness t && Equals(t);
        public override int GetHashCode() => HashCode.Combine(Left, Top, Right, Bottom);
        public static bool operator ==(Thickness a, Thickness b) => a.Equals(b);
        public static bool operator !=(Thickness a, Thickness b) => !a.Equals(b);
    }

    /// <summary>
    /// This Size has no equality members, Zero or IsZero, unlike the Xamarin.Forms Size, so two
    /// sizes cannot be compared with == here.
    /// </summary>
    public struct Size
    {
        public Size(double width, double height) { Width = width; Height = height; }
        public double Width { get; set; }
        public double Height { get; set; }
    }

    /// <summary>
    /// Only position and size are kept here, while the Xamarin.Forms Rectangle also has Left, Top,
    /// Right, Bottom, Center and Contains.
    /// </summary>
    public struct Rectangle : IEquatable<Rectangle>
    {
        public Rectangle(double x, double y, double width, double height) { X = x; Y = y; Width = width; Height = height; }

        public double X { get; set; }
        public double Y { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public Size Size => new Size(Width, Height);

        public bool Equals(Rectangle o) => X == o.X && Y == o.Y && Width == o.Width && Height == o.Height;
        public override bool Equals(object obj) => obj is Rectangle r && Equals(r);
        public override int GetHashCode() => HashCode.Combine(X, Y, Width, Height);
        public static bool operator ==(Rectangle a, Rectangle b) => a.Equals(b);
        public static bool operator !=(Rectangle a, Rectangle b) => !a.Equals(b);
    }

    public enum LayoutAlignment { Start, Center, End, Fill }

    public struct LayoutOptions
    {
        public LayoutOptions(LayoutAlignment alignment, bool expands) { Alignment = alignment; Expands = expands; }
        public LayoutAlignment Alignment { get; set; }
        public bool Expands { get; set; }

        public static readonly LayoutOptions Start = new LayoutOptions(LayoutAlignment.Start, false);
        public static readonly LayoutOptions Center = new LayoutOptions(LayoutAlignment.Center, false);
        public static readonly LayoutOptions End = new LayoutOptions(LayoutAlignment.End, false);
        public static readonly LayoutOptions Fill = new LayoutOptions(LayoutAlignment.Fill, false);
        public static readonly LayoutOptions StartAndExpand = new LayoutOptions(LayoutAlignment.Start, true);
        public static readonly LayoutOptions CenterAndExpand = new LayoutOptions(LayoutAlignment.Center, true);
        public static readonly LayoutOptions EndAndExpand = new LayoutOptions(LayoutAlignment.End, true);
        public static readonly LayoutOptions FillAndExpand = new LayoutOptions(LayoutAlignment.Fill, true);
    }

    public enum GridUnitType { Absolute, Star, Auto }

    public struct GridLength
    {
        public GridLength(double value) : this(value, GridUnitType.Absolute) { }
        /// <summary>
        /// A negative or NaN value is stored as given here, while Xamarin.Forms throws
        /// ArgumentException; the IsAbsolute, IsStar and IsAuto helpers are also absent.
        /// </summary>
        public GridLength(double value, GridUnitType type) { Value = value; GridUnitType = type; }
        public double Value { get; }
        public GridUnitType GridUnitType { get; }

        public static readonly GridLength Auto = new GridLength(1, GridUnitType.Auto);
        public static readonly GridLength Star = new GridLength(1, GridUnitType.Star);
        public static implicit operator GridLength(double absoluteValue) => new GridLength(absoluteValue);
    }

    public enum TextAlignment { Start, Center, End }
    public enum LineBreakMode { NoWrap, WordWrap, CharacterWrap, HeadTruncation, TailTruncation, MiddleTruncation }
    public enum StackOrientation { Vertical, Horizontal }
    public enum Aspect { AspectFit, AspectFill, Fill }
    public enum TargetPlatform { Other, iOS, Android, WinPhone, Windows }
    public enum SeparatorVisibility { Default, None }
    public enum ListViewCachingStrategy { RetainElement = 0, RecycleElement = 1, RecycleElementAndDataTemplate = 3 }
    public enum TableIntent { Menu, Settings, Form, Data }
    public enum ToolbarItemOrder { Default, Primary, Secondary }

    [Flags]
    public enum KeyboardFlags { None = 0, CapitalizeSentence = 1, Spellcheck = 2, Suggestions = 4, CapitalizeWord = 8, CapitalizeCharacter = 16, CapitalizeNone = 32, All = -1 }

    /// <summary>
    /// Only Default and Numeric exist here, while Xamarin.Forms also offers Chat, Email, Plain,
    /// Telephone, Text and Url keyboards.
    /// </summary>
    public class Keyboard
    {
        readonly string _name;
        Keyboard(string name) { _name = name; }
        public KeyboardFlags Flags { get; private set; }

        public static Keyboard Default { get; } = new Keyboard("Default");
        public static Keyboard Numeric { get; } = new Keyboard("Numeric");
        public static Keyboard Create(KeyboardFlags flags) => new Keyboard("Custom") { Flags = flags };

        public override string ToString() => _name;
    }
}
