// Stands in for Android.Graphics.Canvas, Paint, RectF and Color (and Android.Text.TextPaint):
// drawing on a Bitmap through SkiaSharp. The canvas records what is drawn on it, so a run can see it.
using SkiaSharp;
using System.Collections.Generic;

namespace Android.Graphics
{
    public class Canvas
    {
        private readonly SKCanvas skia;

        public Canvas(Bitmap bitmap)
        {
            Width = bitmap.Width;
            Height = bitmap.Height;
            skia = new SKCanvas(bitmap.Skia);
        }

        public int Width { get; }
        public int Height { get; }

        /// <summary>
        /// What was drawn, one line each: "circle X,Y rR #AARRGGBB" or "text 'T' X,Y #AARRGGBB".
        /// </summary>
        public List<string> Drawn { get; } = new List<string>();

        public void DrawCircle(float cx, float cy, float radius, Paint paint)
        {
            Drawn.Add($"circle {cx},{cy} r{radius} {paint.Color}");
            using (var skiaPaint = paint.Skia())
            {
                skia.DrawCircle(cx, cy, radius, skiaPaint);
            }
        }

        public void DrawText(string text, float x, float y, Paint paint)
        {
            Drawn.Add($"text '{text}' {x},{y} {paint.Color}");
            var align = paint.TextAlign == Paint.Align.Center ? SKTextAlign.Center : paint.TextAlign == Paint.Align.Right ? SKTextAlign.Right : SKTextAlign.Left;
            using (var font = paint.Font())
            using (var skiaPaint = paint.Skia())
            {
                skia.DrawText(text, x, y, align, font, skiaPaint);
            }
        }
    }

    public class Paint
    {
        public enum Style { Fill, Stroke, FillAndStroke }
        public enum Align { Left, Center, Right }

        private Style style = Style.Fill;

        public Color Color { get; set; } = new Color(unchecked((int)0xFF000000));
        public bool AntiAlias { get; set; }
        public Align TextAlign { get; set; }
        public float TextSize { get; set; } = 12;

        public void SetStyle(Style style) => this.style = style;
        public float Ascent() => Measure(font => font.Metrics.Ascent);
        public float Descent() => Measure(font => font.Metrics.Descent);
        public float MeasureText(string text) => Measure(font => font.MeasureText(text));

        private float Measure(System.Func<SKFont, float> measure)
        {
            using (var font = Font())
            {
                return measure(font);
            }
        }

        /// <summary>
        /// Text is always drawn and measured in the default typeface here, and this stub gives no
        /// way to set another one as Android's Paint does.
        /// </summary>
        internal SKFont Font() => new SKFont(SKTypeface.Default, TextSize);

        internal SKPaint Skia() => new SKPaint
        {
            Color = new SKColor((uint)Color.ToArgb()),
            IsAntialias = AntiAlias,
            Style = style == Style.Fill ? SKPaintStyle.Fill : style == Style.Stroke ? SKPaintStyle.Stroke : SKPaintStyle.StrokeAndFill
        };
    }

    public class RectF
    {
        public RectF(float left, float top, float right, float bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public float Left { get; }
        public float Top { get; }
        public float Right { get; }
        public float Bottom { get; }

        public float CenterY() => (Top + Bottom) / 2;
    }

    public struct Color
    {
        private readonly int argb;

        public Color(int argb)
        {
            this.argb = argb;
        }

        public byte A => (byte)(argb >> 24);
        public byte R => (byte)(argb >> 16);
        public byte G => (byte)(argb >> 8);
        public byte B => (byte)argb;

        public int ToArgb() => argb;

        public override string ToString() => "#" + argb.ToString("X8");
    }
}

namespace Android.Text
{
    public class TextPaint : global::Android.Graphics.Paint
    {
    }
}
