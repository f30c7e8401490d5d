// Stands in for Android.Graphics.Bitmap, BitmapFactory and Matrix: pictures in memory, decoded,
// scaled, turned and encoded by SkiaSharp.
using SkiaSharp;
using System;
using System.IO;

namespace Android.Graphics
{
    public sealed class Bitmap : IDisposable
    {
        public enum Config { Argb8888 }
        public enum CompressFormat { Jpeg, Png }

        internal Bitmap(SKBitmap skia)
        {
            Skia = skia;
        }

        internal SKBitmap Skia { get; }
        public int Width => Skia.Width;
        public int Height => Skia.Height;

        public static Bitmap CreateBitmap(int width, int height, Config config) => new Bitmap(new SKBitmap(width, height));

        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter) =>
            new Bitmap(src.Skia.Resize(new SKImageInfo(dstWidth, dstHeight), filter ? new SKSamplingOptions(SKFilterMode.Linear, SKMipmapMode.Linear) : SKSamplingOptions.Default));

        /// <summary>
        /// The part (x, y, width, height) of source transformed by m, moved so that it starts at 0, 0.
        /// </summary>
        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter)
        {
            SKRect bounds = m.Value.MapRect(SKRect.Create(width, height));
            var result = new SKBitmap((int)Math.Round(bounds.Width), (int)Math.Round(bounds.Height));
            using (var canvas = new SKCanvas(result))
            using (var image = SKImage.FromBitmap(source.Skia))
            {
                canvas.Translate(-bounds.Left, -bounds.Top);
                canvas.Concat(m.Value);
                var sampling = filter ? new SKSamplingOptions(SKFilterMode.Linear) : SKSamplingOptions.Default;
                canvas.DrawImage(image, SKRect.Create(x, y, width, height), SKRect.Create(width, height), sampling, null);
            }
            return new Bitmap(result);
        }

        /// <summary>
        /// Writes the picture to stream, with no metadata (no EXIF).
        /// </summary>
        public bool Compress(CompressFormat format, int quality, Stream stream) =>
            Skia.Encode(stream, format == CompressFormat.Jpeg ? SKEncodedImageFormat.Jpeg : SKEncodedImageFormat.Png, quality);

        public void Dispose() => Skia.Dispose();
    }

    public static class BitmapFactory
    {
        /// <summary>
        /// The file's pixels as stored (its EXIF orientation is not applied); null when it is no picture.
        /// </summary>
        public static Bitmap DecodeFile(string pathName)
        {
            var skia = SKBitmap.Decode(pathName);
            return skia == null ? null : new Bitmap(skia);
        }

        public static Bitmap DecodeResource(global::Android.Content.Res.Resources res, int id)
        {
            using (var stream = res.OpenRawResource(id))
            {
                var skia = SKBitmap.Decode(stream);
                return skia == null ? null : new Bitmap(skia);
            }
        }
    }

    public class Matrix
    {
        internal SKMatrix Value { get; private set; } = SKMatrix.Identity;

        public bool PostRotate(float degrees)
        {
            Value = Value.PostConcat(SKMatrix.CreateRotationDegrees(degrees));
            return true;
        }
    }
}
