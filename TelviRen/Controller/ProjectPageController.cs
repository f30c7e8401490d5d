/*
 * Drives the saved-projects page. It sets the title, loads the saved project records from the
 * local database, converts each usable record into a ProjectInfo for the bound Projects list, and
 * binds commands to open, delete, go to the cart, go home and close. Opening builds a web path
 * from the project's id and name. Deleting removes the record from the database and from the list,
 * and the page closes itself once the list is empty.
 */
using Acr.UserDialogs;
using Zalmelix.Shared.Project;
using TelviRen.CustomRenderer;
using TelviRen.Objects;
using TelviRen.Objects.Custom;
using TelviRen.Services;
using TelviRen.ViewModules;
using TelviRen.Views;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using WebView = Xamarin.Forms.WebView;
using Zalmelix.Shared;
using System.Collections.ObjectModel;

namespace TelviRen.Controller
{
    public class ProjectPageController : BaseController<ProjectPageViewModule>
    {
        public ProjectPageController() : base(null)
        {

        }
        public ProjectPageController(ZalmelixContentPage page) : base(page)
        {


        }

        public override void OnControllerInitialized()
        {
            BuildViewAsync();
            ActionLinks();
        }
        private void BuildViewAsync()
        {
            ViewModel.PageTitle = Statics.SavedProjectPageTitle;
            GetProjectList();
        }


        /// <summary>
        /// Example: 3 records, one with empty Data and one whose conversion returns null, leave 1
        /// project in the list. A null result leaves any existing Projects untouched but still
        /// raises the change, and exceptions are passed to CrashService.Error.
        /// </summary>
        private async void GetProjectList()
        {
            try
            {
                List<ProjectData> projectData = await ZalmelixDB.GetProjectList();

                if (projectData != null)
                {
                    // A fresh collection replaces any earlier one, so reloading does not duplicate
                    // entries.
                    ViewModel.Projects = new ObservableCollection<ProjectInfo>();
                }

                foreach (ProjectData pd in projectData ?? new List<ProjectData>())
                {
                    if (pd != null && !string.IsNullOrEmpty(pd.Data))
                    {
                        var projInfo = pd.ConvertFromProjectDataToProjectInfo();

                        if (projInfo != null)
                        {
                            ViewModel.Projects.Add(projInfo);
                        }

                    }
                }

                ViewModel.OnPropertyChanged("Projects");
            }
            catch (Exception e)
            {
                CrashService.Error(e, new ZalmelixDictionary<string, object>().AddAsNew("GetProjectList", e.Message).ToStringStringDictionary());
            }
        }

        private void ActionLinks()
        {
            ViewModel.CloseCommand = new Command(async () =>
            {
                await ClosePage();
            });

            // The command parameter arrives as object, and each handler casts it to ProjectInfo
            // after a null check.
            ViewModel.DeleteProjectCommand = new Command<object>(async (projectInfo) =>
            {
                await DeleteProjectCommand(projectInfo);
            });

            ViewModel.ItemSelectedCommand = new Command<object>(async (projectInfo) =>
            {
                await OpenProjectCommand(projectInfo);
            });

            ViewModel.CloseCommand = new Command(async () =>
            {
                await ClosePage();
            });

            ViewModel.GoToCartCommand = new Command<object>(GoToCart);
            ViewModel.ZalmelixHomeCommand = new Command(ZalmelixHome);
            ViewModel.CloseMenuCommand = new Command(CloseMenuCommand);
        }

        /// <summary>
        /// Example: if IsMultiOrderCart is false, ProjectId is 42 and the name is "Album", the path
        /// is "#" + Statics.GetUrl("existing-project/") + "/42?projectName=Album". A null name
        /// becomes empty, and the name is escaped for the query string.
        /// </summary>
        private async Task OpenProjectCommand(object projectInfo)
        {
            if (projectInfo != null)
            {
                var project = (ProjectInfo)projectInfo;
                var productType = "existing-project/";

                if (project.IsMultiOrderCart)
                {
                    productType = "existing-project-multiorder/";
                }

                await ShowModal(CustomWebViewPage.PageIndex, $"#{Statics.GetUrl(productType)}/{project.ProjectId.ToString()}?projectName={Uri.EscapeDataString(project.ProjectName ?? "")}");
            }
        }

        /// <summary>
        /// The item leaves the list only when DeleteProject returns 1. Example: with two projects,
        /// deleting one leaves the page open, and deleting the second brings the count to 0, which
        /// calls ClosePage.
        /// </summary>
        private async Task DeleteProjectCommand(object projectInfo)
        {
            if (projectInfo != null)
            {
                var project = (ProjectInfo)projectInfo;

                if (await ZalmelixDB.DeleteProject(project.ProjectId) == 1)
                {
                    ViewModel.Projects.Remove(project);
                    var config = new ToastConfig("Project Deleted.")
                    {
                        BackgroundColor = System.Drawing.Color.FromArgb(12, 131, 193),
                        MessageTextColor = System.Drawing.Color.White,
                        Duration = TimeSpan.FromMilliseconds(3000)
                    };

                    UserDialogs.Instance.Toast(config);
                    if (ViewModel.Projects.Count == 0)
                    {
                        await ClosePage();
                    }
                };
            }
        }

        private void CloseMenuCommand()
        {
        }

        /// <summary>
        /// Going home just closes this page.
        /// </summary>
        private async void ZalmelixHome()
        {
            await ClosePage();
        }

        /// <summary>
        /// The parameter is ignored, and the shared web-view page opens at the cart path.
        /// </summary>
        private async void GoToCart(object obj)
        {
            await ShowModal(CustomWebViewPage.PageIndex, $"/shopping-cart");
        }

        /// <summary>
        /// Same guard as the product page: HandleClosePage runs once, and IsClosed is set before it
        /// starts.
        /// </summary>
        public override async Task ClosePage()
        {
            if (!ViewModel.IsClosed)
            {
                ViewModel.IsClosed = true;
                await HandleClosePage();
            }
        }

    }
}
