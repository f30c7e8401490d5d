/*
 * Loads the projects page's XAML, creates a ProjectPageController for this page, binds the page to
 * that controller's ViewModel, and then shows the navigation bar.
 */
using TelviRen.Controller;
using TelviRen.CustomRenderer;
using TelviRen.Objects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelviRen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProjectsPage : ZalmelixContentPage
    {
        public static int PageIndex
        {
            // The index is the ProjectsPage member of MenuItemType, cast to int.
            get => (int)MenuItemType.ProjectsPage;
        }

        private ProjectPageController Controller { get; set; }

        public ProjectsPage()
        {
            InitializeComponent();
            InitializePage();
            NavigationPage.SetHasNavigationBar(this, true);
        }

        private void InitializePage()
        {
            Controller = new ProjectPageController(this);
            // XAML bindings resolve against the ViewModel's properties, not the controller's.
            BindingContext = Controller.ViewModel;
        }
    }
}
