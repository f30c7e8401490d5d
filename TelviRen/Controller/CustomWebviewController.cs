/*
 * Controller for the web view screen. On initialization it copies the filter text and title into
 * the view model, then binds CloseCommand to a guarded close that shuts the application down once.
 */
using TelviRen.CustomRenderer;
using TelviRen.Objects;
using TelviRen.ViewModules;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace TelviRen.Controller
{
    public class CustomWebviewController : BaseController<CustomWebviewModule>
    {
        /// <summary>
        /// With this constructor the controller starts with a null page, so ContentPage stays null.
        /// </summary>
        public CustomWebviewController():base(null)
        {
        }
        public CustomWebviewController(ZalmelixContentPage page):base(page)
        {
        }

        public override void OnControllerInitialized()
        {
            BuildViewAsync();
            ActionLinks();
        }
        private void BuildViewAsync()
        {
            // Both values are copied once at initialization, so later changes to the sources are
            // not picked up.
            ViewModel.FilterTemplatesText = Zalmelix.Shared.Statics.FilterTemplatesText;
            ViewModel.Title = ProjectRes.WebViewTitle;
        }
        public void ActionLinks()
        {
            // The command awaits ClosePage, so the IsClosed guard applies to taps from the UI.
            ViewModel.CloseCommand = new Command(async() => {
                await ClosePage();
            });
        }
        /// <summary>
        /// IsClosed is set before closing starts, so two quick taps start one close.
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
