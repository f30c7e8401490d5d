/*
 * Uses the app's pages as a user would. Helpers find controls on the current page, fire the same
 * controller calls that a tap, a row selection or a context action would, and then let the run
 * settle before asserting. Every interaction goes through Do, which wraps it in Phone.Run and then
 * calls run.Settle, so navigation, site calls, toasts and alerts have finished before any check.
 * ComeBack makes the product page appear again, and tests use it after changing the cart so the
 * badge shows the site's new count. The checks cover the cart badge, the menu flyout, the loaded
 * web addresses and the saved projects list.
 */
using System.Linq;
using System.Threading.Tasks;
using Android.Stub;
using Plugin.CurrentActivity;
using TelviRen.Android.Renderer.Driod;
using TelviRen.CustomRenderer;
using TelviRen.Service;
using TelviRen.Services;
using TelviRen.ViewModules;
using TelviRen.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using Zalmelix.Shared.Project;
using CookieManager = Android.Webkit.CookieManager;

namespace TelviRen.Tests
{
    /// <summary>
    /// The product page, the site's pages it opens, the menu, the saved projects page
    /// and the cart badge, used as a user does.
    /// </summary>
    public class ScreenTests
    {
        /// <summary>
        /// The root page is read inside Phone.Run, and the cast requires it to be a FlyoutPage.
        /// </summary>
        static FlyoutPage Main => (FlyoutPage)Phone.Run(() => Application.Current.MainPage);

        /// <summary>
        /// Single throws unless exactly one ImageBadge is on the current page.
        /// </summary>
        static ImageBadge Badge(AppRun run) => Phone.Find<ImageBadge>(run.Page).Single();

        static ZalmelixListView List(Page page) => Phone.Find<ZalmelixListView>(page).Single();

        /// <summary>
        /// The address the web page on display loaded.
        /// </summary>
        static string WebPage(AppRun run) => ((HybridWebViewRenderer)Platform.GetRenderer(Phone.Find<HybridWebView>(run.Page).Single())).Control.Url;

        /// <summary>
        /// What the cart badge drew last.
        /// </summary>
        static string Drawn(AppRun run) => Phone.Run(() => string.Join(" ", ((global::Android.Views.View)Platform.GetRenderer(Badge(run)).View).LastCanvas.Drawn));

        /// <summary>
        /// Settling after the action lets the page changes and site calls it starts finish before
        /// the caller asserts anything.
        /// </summary>
        static void Do(AppRun run, System.Action tap)
        {
            Phone.Run(tap);
            run.Settle();
        }

        /// <summary>
        /// Picks the first button whose text matches exactly; First throws if there is none.
        /// </summary>
        static void Tap(AppRun run, string button) => Do(run, () => ((IButtonController)Phone.Find<Button>(run.Page).First(b => b.Text == button)).SendClicked());

        /// <summary>
        /// The badge must carry exactly one gesture recognizer, and the tap is sent with the badge
        /// itself as the sender.
        /// </summary>
        static void TapCart(AppRun run) => Do(run, () => ((TapGestureRecognizer)Badge(run).GestureRecognizers.Single()).SendTapped(Badge(run)));

        static void TapRow(AppRun run, Page page, int row) => Do(run, () => ((IListViewController)List(page)).NotifyRowTapped(row, null));

        /// <summary>
        /// The row index is the title's position among the flyout's texts.
        /// </summary>
        static void Menu(AppRun run, string title) => TapRow(run, Main.Flyout, Phone.Texts(Main.Flyout).IndexOf(title));

        /// <summary>
        /// Activates the single context action of the given row, as a swipe menu would.
        /// </summary>
        static void Delete(AppRun run, int row) => Do(run, () => ((IMenuItemController)((ViewCell)List(run.Page).TemplatedItems[row]).ContextActions.Single()).Activate());

        /// <summary>
        /// Goes to the projects page by its page index instead of through a button.
        /// </summary>
        static void OpenProjects(AppRun run) => Do(run, () => App.MainDetailPage.NavigateToPage(ProjectsPage.PageIndex));

        /// <summary>
        /// To the upload page and Home again, so the product page appears once more.
        /// </summary>
        static void ComeBack(AppRun run)
        {
            Tap(run, "Upload Your Photos");
            Menu(run, "Home");
            Assert.IsType<ProductPage>(run.Page);
        }

        [Fact]
        public void TheProductPageFetchesTheCartOnlyOnLaterAppearancesAndCountsSavedProjects()
        {
            using var run = new AppRun();
            // Starting the app asks the site for the cart once.
            Assert.Equal(1, run.Site.CartInfoRequests);

            AppRun.SaveProject("Book");
            // The cart changes on the site after the page has loaded; the badge shows it only
            // after ComeBack.
            run.AddToCart(2);
            ComeBack(run);
            Assert.Equal(2, Badge(run).Count);
            Assert.Contains($"Saved Projects ({AppRun.SavedProjects})", Phone.Texts(run.Page));

            // With the site stopped, the cart fetch on the next appearance fails and shows the
            // toast checked below.
            run.Site.Stop();
            ComeBack(run);
            Assert.Equal(new[] { "Oops! Unable to find any shopping cart items." }, run.Toasts);

            // The button's text includes the current project count, so it is built from
            // AppRun.SavedProjects.
            Tap(run, $"Saved Projects ({AppRun.SavedProjects})");
            Assert.IsType<ProjectsPage>(run.Page);
        }

        [Fact]
        public void AProductOpensItsPageWithTheSessionCookieAndWarnsWhenPhotosAreOff()
        {
            using var run = new AppRun(grant: false);
            var products = Phone.Find<ZalmelixCollectionView>(run.Page).Single();

            // Selecting a product sets SelectedItem, which opens that product's site page.
            Do(run, () => products.SelectedItem = products.ItemsSource.Cast<ProductDetail>().Single(p => p.Name == "Cards"));

            Assert.Equal(run.BaseUrl + "/applephotos-cards", WebPage(run));
            // The cookie for the loaded page carries the stored session token.
            Assert.Equal("ZalmelixSession=" + Settings.GetZalmelixAuthenticationSettings().SessionToken, CookieManager.Instance.GetCookie(WebPage(run)));
            Assert.Equal("Local photos permissions disabled", run.Toasts.Last());
        }

        [Fact]
        public void TheCartIconSaysTheCartIsEmptyAtZeroAndOpensTheCartAboveIt()
        {
            using var run = new AppRun();
            TapCart(run);
            // At a count of zero, tapping the cart shows an alert and the app stays on the product
            // page.
            Assert.Equal("Empty Cart: It looks like your cart is empty. Try one of the links below to add items to your cart.", Assert.Single(run.Alerts));
            Assert.IsType<ProductPage>(run.Page);

            run.AddToCart(1);
            // ComeBack refreshes the badge to 1 before the tap, so this tap opens the cart page.
            ComeBack(run);
            TapCart(run);
            Assert.Equal(run.BaseUrl + "/shopping-cart", WebPage(run));
        }

        [Fact]
        public void AGuestSignsInOnTheSitesPageAndLogsOutFromTheProductPage()
        {
            using var run = new AppRun();
            Tap(run, "Log in");
            Assert.Equal(run.BaseUrl + "/applephotos-signin", WebPage(run));

            // The sign-in happens on the site's page; going Home then shows the signed-in state.
            run.SignIn("ada");
            Menu(run, "Home");
            Assert.Contains("Log out", Phone.Texts(run.Page));
            Assert.Contains("Logged in as ada", Phone.Texts(Main.Flyout));

            Tap(run, "Log out");
            Assert.True(App.IsGuestUser);
            Assert.Null(Settings.GetZalmelixAuthenticationSettings());
            // Logging out clears the session, returns the app to guest, and finishes the activity.
            Assert.True(run.Activity.IsFinishing);
        }

        [Fact]
        public void TheUploadButtonOpensTheUploadPage()
        {
            using var run = new AppRun();
            Tap(run, "Upload Your Photos");
            Assert.Equal(run.BaseUrl + "/applephotos-upload", WebPage(run));
        }

        [Fact]
        public void TheMenuGoesToTheCartAndHomeAndClosesWhileASwipeCannotOpenIt()
        {
            using var run = new AppRun();
            // Swipe returns false because a swipe cannot open the menu.
            Assert.False(Phone.Swipe());
            Assert.False(Main.IsPresented);

            Do(run, () => Main.IsPresented = true);
            // The "Logged in as Guest" row neither closes the menu nor leaves the product page.
            Menu(run, "Logged in as Guest");
            Assert.True(Main.IsPresented);
            Assert.IsType<ProductPage>(run.Page);
            Menu(run, "Close menu");
            Assert.False(Main.IsPresented);

            Menu(run, "Go to cart");
            Assert.Equal(run.BaseUrl + "/shopping-cart", WebPage(run));
            Menu(run, "Home");
            Assert.IsType<ProductPage>(run.Page);
        }

        [Fact]
        public void SavedProjectsAreListedOpenedAndDeletedAndTheLastDeletionClosesThePage()
        {
            // Before the app starts, the before hook deletes every project in the store, so only
            // the two saved below are listed. Wait blocks until the deletions have finished.
            using var run = new AppRun(before: r => Task.Run(async () =>
            {
                foreach (ProjectData project in await ZalmelixDB.GetProjectList())
                {
                    await ZalmelixDB.DeleteProject(project);
                }
            }).Wait());
            int album = AppRun.SaveProject("Album");
            AppRun.SaveProject("Book");
            OpenProjects(run);
            // Each project shows as two texts: its name, then its description.
            Assert.Equal(new[] { "Album", "Album description", "Book", "Book description" }, Phone.Texts(run.Page));

            TapRow(run, run.Page, 0);
            // The project opens at the base URL plus a fragment that holds its id and its name.
            Assert.Equal($"{run.BaseUrl}#/existing-project/{album}?projectName=Album", WebPage(run));

            OpenProjects(run);
            Delete(run, 0);
            Assert.Equal(new[] { "Book", "Book description" }, Phone.Texts(run.Page));
            Assert.Equal(new[] { "Project Deleted." }, run.Toasts);
            // The activity stays alive while a project remains; deleting the last one finishes it.
            Assert.False(run.Activity.IsFinishing);
            Delete(run, 0);
            Assert.Equal(0, AppRun.SavedProjects);
            Assert.True(run.Activity.IsFinishing);
        }

        [Fact]
        public void AProjectDeletedElsewhereStaysListedWithoutAMessage()
        {
            using var run = new AppRun();
            int gone = AppRun.SaveProject("Gone");
            OpenProjects(run);
            // The project is removed from the store after the list is shown, so the list still
            // holds a row for it.
            Task.Run(() => ZalmelixDB.DeleteProject(gone)).Wait();

            // The row is found by project id rather than by an assumed position.
            Delete(run, List(run.Page).ItemsSource.Cast<ProjectInfo>().ToList().FindIndex(p => p.ProjectId == gone));
            Assert.Contains("Gone", Phone.Texts(run.Page));
            Assert.Empty(run.Toasts);
        }

        [Fact]
        public void AClosedProductPageDoesNotAskTheAppToCloseAgain()
        {
            using var run = new AppRun();
            // The command is captured once, so the second Execute runs on the same view model
            // after the first has already finished the activity.
            var close = ((ProductPageViewModule)run.Page.BindingContext).CloseCommand;
            Do(run, () => close.Execute(null));
            Assert.True(run.Activity.IsFinishing);

            var next = new global::Android.App.Activity();
            // The current activity is replaced with a new one; the second Execute must leave it
            // running.
            CrossCurrentActivity.Current.Activity = next;
            Do(run, () => close.Execute(null));
            Assert.False(next.IsFinishing);
        }

        [Fact]
        public void TheCartBadgeDrawsTheCountUpTo99PlusAndNothingAtZero()
        {
            using var run = new AppRun();
            Assert.Equal("", Drawn(run));

            run.AddToCart(7);
            ComeBack(run);
            // The badge draws its circle first, then the count as text.
            Assert.Matches("^circle .* text '7' ", Drawn(run));

            run.AddToCart(100);
            ComeBack(run);
            // A count of 100 is drawn as '99+'; the regex escapes the plus sign.
            Assert.Matches("^circle .* text '99\\+' ", Drawn(run));
        }
    }
}
