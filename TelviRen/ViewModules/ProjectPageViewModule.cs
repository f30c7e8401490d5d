/*
 * Holds what the saved-projects page binds to: an observable collection of ProjectInfo, the page
 * title, toolbar icon and logged-in label, plus commands for deleting or selecting a project, the
 * cart, home, closing the menu and going back.
 */
using System.Windows.Input;
using System.Collections.ObjectModel;
using Zalmelix.Shared.Project;

namespace TelviRen.ViewModules
{
    public class ProjectPageViewModule : BaseViewModule
    {
        public ObservableCollection<ProjectInfo> Projects { get; set; }
        public string PageTitle { get; set; }
        public string ToolbarIconSource { get; set; }
        public string LoggedInAsText { get; set; }
        public ICommand DeleteProjectCommand { get; set; }
        public ICommand ItemSelectedCommand { get; set; }
        public ICommand GoToCartCommand { get; set; }
        public ICommand ZalmelixHomeCommand { get; set; }
        public ICommand CloseMenuCommand { get; set; }

        public ICommand OnBackCommand { get; set; }
    }
}
