// Stand-in for Android.Graphics and Android.Graphics.Drawables: colours, and bitmaps that really decode and encode
// images (through SkiaSharp, as Skia does on Android).
using System;
using System.IO;
using SkiaSharp;

namespace Android.Graphics
{
    public struct Color
    {
        private readonly int _argb;
        public Color(int argb) { _argb = argb; }
        public Color(int r, int g, int b, int a = 255) { _argb = (a << 24) | ((r & 255) << 16) | ((g & 255) << 8) | (b & 255); }

        public int ToArgb() => _argb;

        public static Color Black => new Color(0, 0, 0);
        public static Color Red => new Color(255, 0, 0);
        public static Color Blue => new Color(0, 0, 255);
        public static Color Transparent => new Color(0);

        public static Color Rgb(int red, int green, int blue) => new Color(red, green, blue);
        public static Color ParseColor(string colorString) => new Color(AndroidHost.Res.ParseColor(colorString));

        /// <summary>hsv: hue 0-360, saturation and value 0-1.</summary>
        public static Color HSVToColor(float[] hsv)
        {
            double h = ((hsv[0] % 360) + 360) % 360 / 60, s = Math.Clamp(hsv[1], 0, 1), v = Math.Clamp(hsv[2], 0, 1);
            double c = v * s, x = c * (1 - Math.Abs(h % 2 - 1)), m = v - c;
            var (r, g, b) = h < 1 ? (c, x, 0d) : h < 2 ? (x, c, 0d) : h < 3 ? (0d, c, x) : h < 4 ? (0d, x, c) : h < 5 ? (x, 0d, c) : (c, 0d, x);
            return new Color((int)Math.Round((r + m) * 255), (int)Math.Round((g + m) * 255), (int)Math.Round((b + m) * 255));
        }

        public override string ToString() => "#" + ((uint)_argb).ToString("x8");
    }

    public class Rect : Java.Lang.Object
    {
        public int Left, Top, Right, Bottom;
    }

    public enum TypefaceStyle { Normal = 0, Bold = 1, Italic = 2, BoldItalic = 3 }

    public class Typeface : Java.Lang.Object { }

    /// <summary>An image in memory, held as a Skia bitmap.</summary>
    public sealed class Bitmap : Java.Lang.Object
    {
        internal SKBitmap Skia;
        internal Bitmap(SKBitmap skia) { Skia = skia; }

        public int Width => Skia.Width;
        public int Height => Skia.Height;

        public sealed class CompressFormat : Java.Lang.Object
        {
            internal readonly SKEncodedImageFormat Format;
            private CompressFormat(SKEncodedImageFormat format) { Format = format; }
            public static readonly CompressFormat Jpeg = new CompressFormat(SKEncodedImageFormat.Jpeg);
        }

        /// <summary>Encodes the image into the stream; quality 0-100.</summary>
        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            using var image = SKImage.FromBitmap(Skia);
            // Quality outside 0-100 is clamped here, where Android's compress throws
            // IllegalArgumentException.
            using var data = image.Encode(format.Format, Math.Clamp(quality, 0, 100));
            if (data == null) return false;
            data.SaveTo(stream);
            return true;
        }

        public void Recycle()
        {
            Skia?.Dispose();
            Skia = null;
        }
    }

    public static class BitmapFactory
    {
        /// <summary>Decodes an image (JPEG, PNG, GIF, BMP, WebP); null when the stream holds none.</summary>
        public static Bitmap DecodeStream(Stream stream)
        {
            if (stream == null) return null;
            using var copy = new MemoryStream();
            stream.CopyTo(copy);
            copy.Position = 0;
            var skia = SKBitmap.Decode(copy);
            return skia == null ? null : new Bitmap(skia);
        }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        /// <summary>
        /// Always 0 here, whereas Android's base Drawable gives -1, meaning it has no intrinsic
        /// width.
        /// </summary>
        public int IntrinsicWidth => 0;
        public int Alpha { get; set; } = 255;
        public Rect Bounds { get; } = new Rect();
        public void SetAlpha(int alpha) => Alpha = alpha;
        public void SetBounds(int left, int top, int right, int bottom)
        {
            Bounds.Left = left; Bounds.Top = top; Bounds.Right = right; Bounds.Bottom = bottom;
        }
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color) { Color = color; }
        public Color Color { get; }
    }
}

namespace Android.Media
{
    /// <summary>The EXIF tag names of android.media.ExifInterface (the app reads no image metadata).</summary>
    public static class ExifInterface
    {
        public const string TagOrientation = "Orientation";
    }
}
