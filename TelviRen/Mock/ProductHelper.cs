/*
 * Gives a fixed catalogue of eleven products. The list is built on first access and cached, so
 * each later call returns the same list object. Each entry has a title, description, image file
 * name and a relative navigation path, and all of them share the same chevron icon. ProductList
 * reads the cached property on a pool thread and returns the result as a task.
 */
using TelviRen.ViewModules;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TelviRen.Mock
{
    public class ProductHelper
    {
        /// <summary>
        /// Backing store for the cache; null until the first access to _productList.
        /// </summary>
        List<ProductDetail> _pl { get; set; }
        /// <summary>
        /// Each call awaits the same cached list, so a caller that adds or removes items changes
        /// what every later caller gets.
        /// </summary>
        public async Task<List<ProductDetail>> ProductList()
        {
            // Task.Run only moves the property read off the calling thread. The list is still
            // built on first access, on whichever pool thread runs this.
            return await Task.Run(() => _productList);
        }
        /// <summary>
        /// Lazy getter: it builds the list once, then returns the same stored instance on every
        /// later access.
        /// </summary>
        List<ProductDetail> _productList
        {
            get
            {
                // The null check is the only guard, so the list is built only while _pl is still
                // null.
                if (_pl == null)
                {
                    // The order here is the display order. Each navUrl is a relative path under
                    // "/applephotos-", and the last entry, Browse, points to the undefined project
                    // type. Every entry uses Statics.ChevronGrayIcon as its icon.
                    _pl = new List<ProductDetail>()
                {
                    new ProductDetail(
                        title: "Prints",
                        description: "Bring your snapshots to life with premium quality prints",
                        imageName: "PrintProductsProjectType.png",
                        navUrl: "/applephotos-prints",
                        iconName:Zalmelix.Shared.Statics.ChevronGrayIcon),
                    new ProductDetail(
                        title: "Premium Hardcover Photo Book",
                        description: "Create a timeless professionally bound book in record time with new Quick Ordering.",
                        imageName: "ZalmelixPremiumBooksProjectType.png",
                        navUrl: "/applephotos-books-hardcover",
                        iconName:Zalmelix.Shared.Statics.ChevronGrayIcon),
                    new ProductDetail(
                        title: "Simple Softcover Books",
                        description: "Quickly order a beautiful lay-flat photo book of your favorite snapshots.",
                        imageName: "ZalmelixBooksProjectType.png",
                        navUrl: "/applephotos-books",
                        iconName:Zalmelix.Shared.Statics.ChevronGrayIcon),
                    new ProductDetail(
                        title: "Cards",
                        description: "Browse exclusive designs to find the perfect Card for any occasion",
                        imageName: "CardsProjectType.png",
                        navUrl: "/applephotos-cards",
                        iconName:Zalmelix.Shared.Statics.ChevronGrayIcon),
                    new ProductDetail(
                        title: "Gallery Wraps",
                        description: "Printed on premium canvas and stretched by hand around a sturdy wooden frame",
                        imageName: "GalleryWrapsProjectType.png",
                        navUrl: "/applephotos-gallerywrap",
                        iconName:Zalmelix.Shared.Statics.ChevronGrayIcon),
                    new ProductDetail(
                        title: "Modern Metal Prints",
                        description: "Transform your favorite photos into an eye-catching piece of contemporary wall art",
                        imageName: "MetalPrintsProjectType.png",
                        navUrl: "/applephotos-metalprint",
                        iconName:Zalmelix.Shared.Statics.ChevronGrayIcon),
                    new ProductDetail(
                        title: "Wood Prints",
                        description: "Your photo is printed directly on sustainably sourced wood",
                        imageName: "WoodPrintProjectType.png",
                        navUrl: "/applephotos-woodprint",
                        iconName:Zalmelix.Shared.Statics.ChevronGrayIcon),
                    new ProductDetail(
                        title: "Acrylic Prints",
                        description: "Modern and sleek, your photo is printed on quarter-inch acrylic for enhanced depth and radiance",
                        imageName: "AcrylicPrintProjectType.png",
                        navUrl: "/applephotos-acrylicprint",
                        iconName:Zalmelix.Shared.Statics.ChevronGrayIcon),
                    new ProductDetail(
                        title: "Collagewall® Displays",
                        description: "The easiest solution to create gorgeous photo displays on your walls",
                        imageName: "CollageWallProjectType.png",
                        navUrl: "/applephotos-collagewall",
                        iconName:Zalmelix.Shared.Statics.ChevronGrayIcon),
                    new ProductDetail(
                        title: "Collages",
                        description: "Show off your most cherished photographs in a stylish Photo Collage",
                        imageName: "CollagesProjectType.png",
                        navUrl: "/applephotos-collages",
                        iconName:Zalmelix.Shared.Statics.ChevronGrayIcon),
                    new ProductDetail(
                        title: "Browse",
                        description: "Browse our line of Personalized Photo Products",
                        imageName: "UndefinedProjectType.png",
                        navUrl: "/applephotos-undefined",
                        iconName:Zalmelix.Shared.Statics.ChevronGrayIcon)
                };
                }
                // Returns the cached list itself, not a copy.
                return _pl;
            }
        }
    }
}
