/*
 * Renders the app's MainPage flyout on Android and keeps swipes from opening the drawer while the
 * page's gestures are turned off. OnElementChanged caches the page and subscribes to its property
 * changes. Each IsGestureEnabled change then refreshes a cached flag, which both touch overrides
 * read, so the two must be updated together.
 */
using Android.Content;
using Android.Views;
using AndroidX.Core.View;
using AndroidX.DrawerLayout.Widget;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(TelviRen.Views.MainPage), typeof(TelviRen.Android.Renderer.Driod.AppMasterDetailPageRenderer))]
namespace TelviRen.Android.Renderer.Driod
{
    public class AppMasterDetailPageRenderer : FlyoutPageRenderer
    {
        private FlyoutPage _masterDetailPage;
        private bool _isSwipeOpenEnabled;

        public AppMasterDetailPageRenderer(Context context) : base(context)
        {
        }
        /// <summary>
        /// Takes the page the base is given and follows its IsGestureEnabled from then on.
        /// </summary>
        protected override void OnElementChanged(VisualElement oldElement, VisualElement newElement)
        {
            base.OnElementChanged(oldElement, newElement);
            // The cast throws if the new element isn't a FlyoutPage.
            _masterDetailPage = (FlyoutPage)newElement;
            _masterDetailPage.PropertyChanged += OnMasterDetailPagePropertyChanged;
            // Reads the flag once now, because the handler only reacts to later changes.
            UpdateIsSwipeOpenEnabled();
        }
        private void OnMasterDetailPagePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == FlyoutPage.IsGestureEnabledProperty.PropertyName)
                UpdateIsSwipeOpenEnabled();
        }

        private void UpdateIsSwipeOpenEnabled()
        {
            _isSwipeOpenEnabled = _masterDetailPage.IsGestureEnabled;
            // The drawer is set unlocked rather than locked, so blocking swipes is left to the
            // touch overrides, which still let an open drawer be dragged shut.
            if (!_masterDetailPage.IsGestureEnabled)
                SetDrawerLockMode(DrawerLayout.LockModeUnlocked);
        }

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            // Returning false when swipes are off and the start drawer is closed keeps the drawer
            // from taking the gesture, and the child content still receives the events.
            if (!_isSwipeOpenEnabled && !IsDrawerVisible(GravityCompat.Start))
                return false;
            return base.OnInterceptTouchEvent(ev);
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            // Same test as the intercept; here, returning false reports the event as unhandled.
            if (!_isSwipeOpenEnabled && !IsDrawerVisible(GravityCompat.Start))
                return false;
            return base.OnTouchEvent(e);
        }
    }
}
