// Stands in for Xamarin.Forms' Android FlyoutPageRenderer: a drawer layout that, given its page, shows
// it (Appearing) and its detail; a new detail is shown and the one replaced gets Disappearing; the
// drawer follows IsPresented, and a drawer opened by a swipe presents the flyout.
using System.ComponentModel;
using Android.Content;
using AndroidX.Core.View;
using AndroidX.DrawerLayout.Widget;
using AView = Android.Views.View;

namespace Xamarin.Forms.Platform.Android
{
    public class FlyoutPageRenderer : DrawerLayout, IVisualElementRenderer
    {
        FlyoutPage page;

        public FlyoutPageRenderer(Context context) : base(context)
        {
        }

        VisualElement IVisualElementRenderer.Element => page;

        AView IVisualElementRenderer.View => this;

        public void SetElement(VisualElement element)
        {
            FlyoutPage oldPage = page;
            page = (FlyoutPage)element;
            Platform.SetRenderer(page, this);
            page.PropertyChanging += OnPagePropertyChanging;
            page.PropertyChanged += OnPagePropertyChanged;
            OnElementChanged(oldPage, page);
            page.SendAppearing();
            Platform.Show(page.Detail, Context);
        }

        protected virtual void OnElementChanged(VisualElement oldElement, VisualElement newElement)
        {
        }

        public override void OpenDrawer(int gravity)
        {
            base.OpenDrawer(gravity);
            page.IsPresented = true;
        }

        void OnPagePropertyChanging(object sender, PropertyChangingEventArgs e)
        {
            if (e.PropertyName == nameof(FlyoutPage.Detail))
            {
                page.Detail?.SendDisappearing();
            }
        }

        void OnPagePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(FlyoutPage.Detail))
            {
                Platform.Show(page.Detail, Context);
            }
            else if (e.PropertyName == FlyoutPage.IsPresentedProperty.PropertyName && page.IsPresented)
            {
                base.OpenDrawer(GravityCompat.Start);
            }
            else if (e.PropertyName == FlyoutPage.IsPresentedProperty.PropertyName)
            {
                CloseDrawer(GravityCompat.Start);
            }
        }
    }
}
