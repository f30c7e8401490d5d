/*
 * Loads the page's XAML layout, then creates a controller that is handed this page and uses the
 * controller's view model as the binding source.
 */
using System.ComponentModel;

using TelviRen.Controller;
using TelviRen.CustomRenderer;
using TelviRen.Objects;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelviRen.Views {
    [DesignTimeVisible(false)]
    public partial class MenuPage : ZalmelixContentPage {

        private MenuPageController Controller;

        /// <summary>
        /// Gets the index.
        /// </summary>
        /// <value>The index.</value>
        public static int PageIndex {
            // Returns the MenuPage member of MenuItemType as an int, so the index follows whatever
            // value that enum assigns.
            get { return (int)MenuItemType.MenuPage; }
        }

        public MenuPage() {
            InitializeComponent();
            // Runs after InitializeComponent, so the controller is built for a page whose XAML
            // content already exists.
            InitializePage();
        }

        /// <summary>
        /// Initializes the page.
        /// </summary>
        public void InitializePage() {
            Controller = new MenuPageController(this);
            // XAML bindings on this page resolve against the controller's view model from here on.
            BindingContext = Controller.ViewModel;
        }
    }
}
