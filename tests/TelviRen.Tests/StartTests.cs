/*
 * Starts the app through AppRun, with its options set before launch, and checks the first product
 * page once the constructor has returned. With the site up and the permission granted, the page
 * shows eleven products with their names and descriptions, the site's cart count and a Log in
 * button, and there are no toasts. With the site down, a session-expired toast appears and the
 * activity finishes. With the permission denied, a toast asks for it and the app stays open.
 */
using System.Linq;
using Android.Stub;
using TelviRen.CustomRenderer;
using TelviRen.ViewModules;
using TelviRen.Views;
using Xunit;

namespace TelviRen.Tests
{
    /// <summary>
    /// The start from MainActivity, with the site up or down and the permission granted or denied.
    /// </summary>
    public class StartTests
    {
        [Fact]
        public void TheStartShowsTheProductPageWithItsProductsAndTheSitesCartCount()
        {
            // The before hook runs ahead of the start, so the site already holds 3 items when the
            // app first asks for the cart.
            using var run = new AppRun(before: r => r.AddToCart(3));

            var page = Assert.IsType<ProductPage>(run.Page);
            var texts = Phone.Texts(page);
            var products = Phone.Find<ZalmelixCollectionView>(page).Single().ItemsSource.Cast<ProductDetail>().ToList();
            Assert.Equal(11, products.Count);
            Assert.All(products, p => Assert.Contains(p.Name, texts));
            Assert.All(products, p => Assert.Contains(p.Description, texts));
            Assert.Equal(3, Phone.Find<ImageBadge>(page).Single().Count);
            Assert.Contains("Log in", texts);
            Assert.Empty(run.Toasts);
            Assert.False(run.Activity.IsFinishing);
        }

        [Fact]
        public void WithTheSiteDownTheSessionHasExpiredAndTheAppCloses()
        {
            using var run = new AppRun(siteUp: false);

            // The product page still appears even though the activity is finishing.
            Assert.IsType<ProductPage>(run.Page);
            Assert.Contains("Session has expired", run.Toasts);
            Assert.True(run.Activity.IsFinishing);
        }

        [Fact]
        public void WithThePermissionDeniedTheProductPageAsksForIt()
        {
            using var run = new AppRun(grant: false);

            Assert.IsType<ProductPage>(run.Page);
            Assert.Contains("Please enable premissions to access local photos", run.Toasts);
            Assert.False(run.Activity.IsFinishing);
        }
    }
}
