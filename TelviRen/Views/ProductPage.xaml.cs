/*
 * A Xamarin.Forms page that builds its controller, binds to the controller's view model, and
 * refreshes cart info each time it appears. Both constructors share one setup path, and any
 * non-null argument marks cart details for reload.
 */
using TelviRen.Controller;
using TelviRen.Objects;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelviRen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductPage : CustomRenderer.ZalmelixContentPage
    {   
        public static int PageIndex => (int)MenuItemType.ProductPage;

        private Controller.ProductPageController Controller { get; set; }

        public ProductPage() : base()
        {
            SharedConstructor(null);
        }

        public ProductPage(string value) : base()
        {
            SharedConstructor(value); 
        }

        public void SharedConstructor(string value)
        {
            InitializeComponent();
            // This must run before the check below, because it creates Controller and setting
            // ReloadCartDetails on a null Controller would throw.
            InitializePage();

            // Only whether the argument is null matters. Its text is never read, so even an empty
            // string sets the flag.
            if (value != null)
            {
                Controller.ReloadCartDetails = true;
            }

            NavigationPage.SetHasNavigationBar(this, false);
           
        }
        
        private void InitializePage()
        {
            Controller = new ProductPageController(this);
            BindingContext = Controller.ViewModel;
        }

        protected async override void OnAppearing()
        {
            App.CanNavigateAway = true;

            // The view updates only after the cart info is fetched, and base.OnAppearing runs
            // after both.
            await Controller.UpdateCartInfoAsync();
            Controller.UpdateView();

            base.OnAppearing();            
        }

        protected override bool OnBackButtonPressed()
        {
            // The flag is set before the default back handling runs.
            App.CloseAppRequested = true;
            return base.OnBackButtonPressed();
        }
    }
}
