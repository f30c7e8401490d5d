// Stands in for Xamarin.Forms' Android ViewRenderer and ImageRenderer: a renderer is given its element
// (OnElementChanged), follows its property changes, and holds the native control; an image renderer
// takes the element's requested size and is drawn when made and when the element changes.
using System;
using System.ComponentModel;
using Android.Content;
using AView = Android.Views.View;

namespace Xamarin.Forms.Platform.Android
{
    public abstract class ViewRenderer<TView, TNativeView> : global::Android.Views.ViewGroup, IVisualElementRenderer
        where TView : View where TNativeView : AView
    {
        protected ViewRenderer(Context context) : base(context)
        {
        }

        public TView Element { get; private set; }

        public TNativeView Control { get; private set; }

        protected bool AutoPackage { get; set; } = true;

        VisualElement IVisualElementRenderer.Element => Element;

        AView IVisualElementRenderer.View => this;

        public void SetElement(VisualElement element)
        {
            TView oldElement = Element;
            if (oldElement != null)
            {
                oldElement.PropertyChanged -= OnElementPropertyChanged;
            }
            Element = (TView)element;
            Platform.SetRenderer(Element, this);
            Element.PropertyChanged += OnElementPropertyChanged;
            OnElementChanged(new ElementChangedEventArgs<TView>(oldElement, Element));
        }

        protected void SetNativeControl(TNativeView control)
        {
            Control = control;
            AddView(control);
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TView> e)
        {
        }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && Element != null)
            {
                Element.PropertyChanged -= OnElementPropertyChanged;
                Platform.SetRenderer(Element, null);
            }
            base.Dispose(disposing);
        }
    }

    public class ImageRenderer : ViewRenderer<Image, AView>
    {
        public ImageRenderer(Context context) : base(context)
        {
        }

        /// <summary>
        /// Unlike Xamarin.Forms, whose ImageRenderer shows the Image's Source in an Android
        /// ImageView, this stub makes a plain view and never loads the Source. It only lays itself
        /// out at WidthRequest and HeightRequest times the display density, with a negative request
        /// counting as 0.
        /// </summary>
        protected override void OnElementChanged(ElementChangedEventArgs<Image> e)
        {
            base.OnElementChanged(e);
            if (Control == null)
            {
                SetNativeControl(new AView(Context));
            }
            float density = Context.Resources.DisplayMetrics.Density;
            Layout(0, 0, (int)(Math.Max(e.NewElement.WidthRequest, 0) * density), (int)(Math.Max(e.NewElement.HeightRequest, 0) * density));
            Invalidate();
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            Invalidate();
        }
    }

    public static class ColorExtensions
    {
        public static global::Android.Graphics.Color ToAndroid(this Color self) => new global::Android.Graphics.Color(
            (int)(byte.MaxValue * self.A) << 24 | (int)(byte.MaxValue * self.R) << 16 | (int)(byte.MaxValue * self.G) << 8 | (int)(byte.MaxValue * self.B));

        public static Color ToColor(this global::Android.Graphics.Color color) => Color.FromRgba(color.R, color.G, color.B, color.A);
    }
}
