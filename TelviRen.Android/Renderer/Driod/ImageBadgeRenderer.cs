/*
 * Draws a count badge over an ImageBadge image. After the base image is drawn, OnDraw paints a
 * filled circle near the canvas's top-right corner and centers the count text in it, using the
 * element's BadgeColor and TextColor. Counts above 99 show as "99+". No badge is drawn when
 * ShowBadge is false, or when HideIfZero is set and the count is zero or less.
 */
using Android.Content;
using Android.Graphics;
using Android.Text;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using BadgeView = TelviRen.CustomRenderer.ImageBadge;

[assembly: ExportRenderer(typeof(BadgeView), typeof(TelviRen.Android.Renderer.Driod.ImageBadgeRenderer))]
namespace TelviRen.Android.Renderer.Driod
{
	public class ImageBadgeRenderer : ImageRenderer
	{
		Xamarin.Forms.Color _defaultBadgeColor { get; set; }
		Xamarin.Forms.Color _defaultTextColor { get; set; }
		public ImageBadgeRenderer(Context context) : base(context)
		{
			AutoPackage = false;
			// Clearing this flag makes Android call OnDraw, which is where the badge is drawn.
			SetWillNotDraw(false);
			_defaultBadgeColor = new global::Android.Graphics.Color(context.GetColor(Resource.Color.orange)).ToColor();
			_defaultTextColor = new global::Android.Graphics.Color(context.GetColor(Resource.Color.white)).ToColor();
		}

		protected override void OnElementChanged(ElementChangedEventArgs<Image> e)
		{
			base.OnElementChanged(e);
		}
		protected override void OnDraw(Canvas canvas)
		{
			base.OnDraw(canvas);
			var imageBadge = (BadgeView)Element;
			var CountText = "";
			if (imageBadge.Count > 99){CountText = "99+";}
			else{CountText = imageBadge.Count.ToString();}
			// && binds tighter than ||, so this reads: not shown, or (HideIfZero and count <= 0).
			if (!imageBadge.ShowBadge || imageBadge.HideIfZero && imageBadge.Count <= 0){return;}
			int iconWidth = canvas.Width;
			int iconHeight = canvas.Height;
			// The center sits 5 pixels past the right edge and 35 down, so with radius 35 only the
			// circle's left part falls inside the image.
			int cx = iconWidth + 5;
			int cy = 35;
			int circleRadius = 35;
			Paint circleBackground = new Paint();
			circleBackground.Color = imageBadge.BadgeColor.ToAndroid();
			circleBackground.SetStyle(Paint.Style.Fill);
			circleBackground.AntiAlias = true;
			canvas.DrawCircle(cx, cy, circleRadius, circleBackground);
			// The RectF arguments are left, top, right, bottom, so CenterY() is (35 + 35) / 2 =
			// 35, which is the circle's center y.
			RectF circleBounds = new RectF(cx, cy, circleRadius, circleRadius);
			TextPaint textPaint = new TextPaint();
			textPaint.Color = imageBadge.TextColor.ToAndroid();
			textPaint.TextAlign = Paint.Align.Center;
			textPaint.AntiAlias = true;
			// Scales by screen density; at density 2.0 this gives 24 pixels.
			textPaint.TextSize = 12 * Context.Resources.DisplayMetrics.Density;
			textPaint.SetStyle(Paint.Style.FillAndStroke);
			static float getTextHeight(Paint paint)
			{
				float descent = paint.Descent();
				float ascent = paint.Ascent();
				return descent - ascent;
			}
			float textHeight = getTextHeight(textPaint);
			float textWidth = textPaint.MeasureText(CountText);
			if (imageBadge.Count > 9)
			{
				textWidth -= textPaint.MeasureText("0");
			}
			// Lowers the baseline so the text's middle lands on the center line: with ascent -20
			// and descent 5 the height is 25 and the offset is 12.5 - 5 = 7.5.
			float descent = textHeight / 2 - textPaint.Descent();
			float xPosition = textWidth / 2;
			canvas.DrawText(CountText, cx, circleBounds.CenterY() + descent, textPaint);
		}
	}
}
