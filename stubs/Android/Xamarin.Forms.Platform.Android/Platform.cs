// Stands in for Xamarin.Forms' Android Platform: the renderer registered for an element is made through
// the Registrar (constructor taking a Context), given the element, and kept on it.
using System.Runtime.CompilerServices;
using Android.Content;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    public static class Platform
    {
        static readonly ConditionalWeakTable<NavigationPage, Context> watched = new ConditionalWeakTable<NavigationPage, Context>();
        static readonly BindableProperty RendererProperty = BindableProperty.CreateAttached("Renderer", typeof(IVisualElementRenderer), typeof(Platform), null);

        public static IVisualElementRenderer GetRenderer(VisualElement bindable) => (IVisualElementRenderer)bindable.GetValue(RendererProperty);

        public static void SetRenderer(VisualElement bindable, IVisualElementRenderer value) => bindable.SetValue(RendererProperty, value);

        /// <summary>
        /// Null when no renderer of this platform is registered for the element's type.
        /// </summary>
        public static IVisualElementRenderer CreateRendererWithContext(VisualElement element, Context context)
        {
            if (!typeof(IVisualElementRenderer).IsAssignableFrom(Registrar.Registered.GetHandlerTypeForObject(element)))
            {
                return null;
            }
            var renderer = Registrar.Registered.GetHandlerForObject<IVisualElementRenderer>(element, context);
            renderer.SetElement(element);
            return renderer;
        }

        /// <summary>
        /// Shows a page: makes the renderers of the elements on it (a navigation page's current page,
        /// also when that changes), then sends it Appearing.
        /// </summary>
        internal static void Show(Page page, Context context)
        {
            if (page is NavigationPage navigation && watched.TryAdd(navigation, context))
            {
                navigation.PropertyChanged += (sender, e) =>
                {
                    if (e.PropertyName == NavigationPage.CurrentPageProperty.PropertyName)
                    {
                        Render(navigation.CurrentPage, context);
                    }
                };
            }
            Render(page is NavigationPage shown ? shown.CurrentPage : page, context);
            page.SendAppearing();
        }

        static void Render(Element element, Context context)
        {
            if (element == null)
            {
                return;
            }
            if (element is VisualElement visual && GetRenderer(visual) == null)
            {
                CreateRendererWithContext(visual, context);
            }
            foreach (Element child in ((IElementController)element).LogicalChildren)
            {
                Render(child, context);
            }
        }
    }

    public interface IVisualElementRenderer : IRegisterable
    {
        VisualElement Element { get; }

        global::Android.Views.View View { get; }

        void SetElement(VisualElement element);
    }

    public class ElementChangedEventArgs<TElement> : System.EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }

        public TElement NewElement { get; }
    }
}
