// Stand-in for Mono.Android: Android.Graphics (Color, Typeface, Bitmap, BitmapFactory, Drawables).
using System;
using System.IO;
using System.IO.Compression;

namespace Android.Graphics
{
    public struct Color : IEquatable<Color>
    {
        public Color(byte r, byte g, byte b, byte a) { R = r; G = g; B = b; A = a; }
        public Color(byte r, byte g, byte b) : this(r, g, b, 255) { }
        public byte R { get; }
        public byte G { get; }
        public byte B { get; }
        public byte A { get; }

        public static Color Black => new Color(0, 0, 0);
        public static Color White => new Color(255, 255, 255);
        public static Color Blue => new Color(0, 0, 255);
        public static Color Rgb(int red, int green, int blue) => new Color((byte)red, (byte)green, (byte)blue);

        public int ToArgb() => (A << 24) | (R << 16) | (G << 8) | B;
        public bool Equals(Color other) => ToArgb() == other.ToArgb();
        public override bool Equals(object obj) => obj is Color c && Equals(c);
        public override int GetHashCode() => ToArgb();
        public static bool operator ==(Color a, Color b) => a.Equals(b);
        public static bool operator !=(Color a, Color b) => !a.Equals(b);
        public override string ToString() => "#" + ((uint)ToArgb()).ToString("X8");
    }

    public enum TypefaceStyle { Normal = 0, Bold = 1, Italic = 2, BoldItalic = 3 }

    public class Typeface
    {
        Typeface(string familyName, TypefaceStyle style) { FamilyName = familyName; Style = style; }
        public string FamilyName { get; }
        public TypefaceStyle Style { get; }
        public static Typeface Default { get; } = new Typeface("sans-serif", TypefaceStyle.Normal);
        public static Typeface Create(string familyName, TypefaceStyle style) => new Typeface(familyName ?? "sans-serif", style);
        public static Typeface Create(Typeface family, TypefaceStyle style) => new Typeface(family?.FamilyName ?? "sans-serif", style);
    }

    // A bitmap keeps its size and the encoded bytes it was decoded from (or the colour it was filled with);
    // no pixels are drawn.
    public class Bitmap : IDisposable
    {
        public enum CompressFormat { Jpeg = 0, Png = 1, Webp = 2 }

        internal Bitmap(int width, int height, byte[] source, Color fill) { Width = width; Height = height; Source = source; Fill = fill; }

        public int Width { get; }
        public int Height { get; }
        public bool IsRecycled { get; private set; }
        internal byte[] Source { get; }
        internal Color Fill { get; }

        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter)
        {
            if (dstWidth <= 0 || dstHeight <= 0) throw new ArgumentException("width and height must be > 0");
            // The new bitmap keeps the source's encoded bytes as they are, so Compress to Jpeg or
            // Webp still writes the original image at its original size, and only Png output takes
            // the new size; Android scales the pixels.
            return new Bitmap(dstWidth, dstHeight, src.Source, src.Fill);
        }

        // Png gives a real PNG of the bitmap's size in its fill colour; other formats give the decoded source bytes
        // when there are any, else that PNG.
        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            if (IsRecycled) throw new InvalidOperationException("Can't compress a recycled bitmap");
            // Quality is ignored and the source bytes are not re-encoded, so a decoded PNG
            // compressed as Jpeg comes out as PNG bytes; Android encodes to the format asked for.
            byte[] bytes = format != CompressFormat.Png && Source != null ? Source : Png.Encode(Width, Height, Fill);
            stream.Write(bytes, 0, bytes.Length);
            return true;
        }

        public void Recycle() => IsRecycled = true;
        public void Dispose() => Recycle();
    }

    public static class BitmapFactory
    {
        // Reads the size from a PNG or JPEG header; anything else does not decode (null, as on Android).
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length)
        {
            var bytes = new byte[length];
            Array.Copy(data, offset, bytes, 0, length);
            // Only PNG and JPEG headers are read, so GIF, WebP or BMP data that Android would
            // decode gives null here; a decoded bitmap's Png output is a plain white image of its
            // size, not the decoded picture.
            return Png.TryReadSize(bytes, out int w, out int h) || Jpeg.TryReadSize(bytes, out w, out h)
                ? new Bitmap(w, h, bytes, Color.White) : null;
        }
    }

    static class Png
    {
        static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };

        public static bool TryReadSize(byte[] b, out int w, out int h)
        {
            w = h = 0;
            if (b.Length < 24) return false;
            for (int i = 0; i < 8; i++) if (b[i] != Signature[i]) return false;
            w = BigEndian(b, 16); h = BigEndian(b, 20);
            return w > 0 && h > 0;
        }

        public static byte[] Encode(int width, int height, Color fill)
        {
            var ms = new MemoryStream();
            ms.Write(Signature, 0, 8);
            var ihdr = new byte[13];
            PutBigEndian(ihdr, 0, width); PutBigEndian(ihdr, 4, height);
            ihdr[8] = 8; ihdr[9] = 6; // 8-bit RGBA
            Chunk(ms, "IHDR", ihdr);
            var raw = new byte[(1 + width * 4) * height];
            for (int y = 0, p = 0; y < height; y++)
            {
                raw[p++] = 0;
                for (int x = 0; x < width; x++) { raw[p++] = fill.R; raw[p++] = fill.G; raw[p++] = fill.B; raw[p++] = fill.A; }
            }
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) zs.Write(raw, 0, raw.Length);
            Chunk(ms, "IDAT", z.ToArray());
            Chunk(ms, "IEND", new byte[0]);
            return ms.ToArray();
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            PutBigEndian(head, 0, data.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);
            uint crc = Crc(Crc(0xFFFFFFFF, head, 4, 4), data, 0, data.Length) ^ 0xFFFFFFFF;
            var tail = new byte[4];
            PutBigEndian(tail, 0, (int)crc);
            s.Write(tail, 0, 4);
        }

        static uint Crc(uint c, byte[] b, int offset, int count)
        {
            for (int i = offset; i < offset + count; i++)
            {
                c ^= b[i];
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
            }
            return c;
        }

        internal static int BigEndian(byte[] b, int i) => (b[i] << 24) | (b[i + 1] << 16) | (b[i + 2] << 8) | b[i + 3];
        static void PutBigEndian(byte[] b, int i, int v) { b[i] = (byte)(v >> 24); b[i + 1] = (byte)(v >> 16); b[i + 2] = (byte)(v >> 8); b[i + 3] = (byte)v; }
    }

    static class Jpeg
    {
        // Walks the JPEG segments up to the first start-of-frame marker, which holds the size.
        public static bool TryReadSize(byte[] b, out int w, out int h)
        {
            w = h = 0;
            if (b.Length < 4 || b[0] != 0xFF || b[1] != 0xD8) return false;
            int i = 2;
            while (i + 9 < b.Length)
            {
                if (b[i] != 0xFF) return false;
                byte marker = b[i + 1];
                if (marker == 0xFF) { i++; continue; }
                int len = (b[i + 2] << 8) | b[i + 3];
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    h = (b[i + 5] << 8) | b[i + 6];
                    w = (b[i + 7] << 8) | b[i + 8];
                    return w > 0 && h > 0;
                }
                i += 2 + len;
            }
            return false;
        }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable
    {
    }

    public class StateListDrawable : Drawable
    {
    }
}
