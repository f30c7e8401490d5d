/*
 * Root flyout page that swaps its Detail between cached NavigationPages keyed by MenuItemType
 * values. The constructor creates the shared App.LoadingPage and shows it bare as the first
 * detail, while the XAML-defined detail is kept under Browse. NavigateToPage builds a page on its
 * first request and rebuilds the web page each time. It then switches Detail and closes the
 * flyout.
 */
using TelviRen.CustomRenderer;
using TelviRen.Objects;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelviRen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : ZalmelixMasterDetailPage
    {
        /// <summary>
        /// Cache of detail pages keyed by the int value of a MenuItemType. The constructor and
        /// NavigateToPage add entries to it.
        /// </summary>
        Dictionary<int, NavigationPage> MenuPages { get; set; } = new Dictionary<int, NavigationPage>();
        public MainPage()
        {
            InitializeComponent();
            FlyoutLayoutBehavior = FlyoutLayoutBehavior.Popover;
            // The cast requires the XAML Detail to be a NavigationPage. This entry keeps that page
            // reachable after Detail is replaced below.
            MenuPages.Add((int)MenuItemType.Browse, (NavigationPage)Detail);
            App.LoadingPage = new LoadingPage();
            // The bare LoadingPage is the first detail. A later LoadingPage request wraps the same
            // instance in a new NavigationPage.
            Detail = App.LoadingPage;
        }

        /// <summary>
        /// Pages are built on first request and reused after that. WebPage is rebuilt every time so
        /// the given url is used.
        /// </summary>
        public async Task NavigateToPage(int id, string url = null)
        {
            if (!MenuPages.ContainsKey(id))
            {
                switch (id)
                {
                    case (int)MenuItemType.LoadingPage:
                        MenuPages.Add(id, new NavigationPage(App.LoadingPage));
                        break;
                    case (int)MenuItemType.ProductPage:
                        MenuPages.Add(id, new NavigationPage(new ProductPage()));
                        break;
                    case (int)MenuItemType.WebPage:
                        MenuPages.Add(id, new NavigationPage(new CustomWebViewPage(url))
                        {
                            BarBackgroundColor = ProjectColors.Primary,
                            BarTextColor = ProjectColors.BarTextColor
                        });
                        break;
                    case (int)MenuItemType.ProjectsPage:
                        MenuPages.Add(id, new NavigationPage(new ProjectsPage()));
                        break;
                }
            }
            else
            {
                // Example: a call with WebPage and url A caches a page for A. A later call with
                // url B removes it and stores a fresh page for B.
                if (id == (int)MenuItemType.WebPage)
                {
                    if (MenuPages.ContainsKey(id))
                    {
                        MenuPages.Remove(id);
                    }

                    MenuPages.Add(id, new NavigationPage(new CustomWebViewPage(url))
                    {
                        BarBackgroundColor = ProjectColors.Primary,
                        BarTextColor = ProjectColors.BarTextColor
                    });
                }
            }

                var newPage = MenuPages[id];
            // If the requested page is already the Detail, nothing changes and the flyout stays as
            // it is.
            if (newPage != null && Detail != newPage)
            {
                Detail = newPage;

                // On Android, a 100 ms wait comes between setting Detail and hiding the flyout.
                if (Device.RuntimePlatform == Device.Android)
                    await Task.Delay(100);

                IsPresented = false;
            }
        }

        protected override void OnAppearing()
        {
            // Flyout swipe gestures are off while this page is shown and are turned back on when
            // it disappears.
            IsGestureEnabled = false;
            base.OnAppearing();
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            IsGestureEnabled = true;
        }
    }
}
