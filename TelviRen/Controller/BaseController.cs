/*
 * Base for page controllers, each typed to its view model. The constructor builds the view model,
 * stores the page and then calls the subclass's OnControllerInitialized hook. Subclasses route
 * navigation through ShowModal and app shutdown through HandleClosePage.
 */
using TelviRen.CustomRenderer;
using TelviRen.Interface;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace TelviRen.Controller
{
    /// <summary>
    /// The view model type is created by reflection, so it must have a public parameterless
    /// constructor.
    /// </summary>
    public abstract class BaseController<TViewModel> : IController
    {
        public TViewModel ViewModel { get; set; }
        public ZalmelixContentPage ContentPage { get; set; }
        public BaseController(ZalmelixContentPage page)
        {
            try
            {
                // ViewModel and ContentPage are assigned before the hook, so overrides can use
                // both. The hook runs inside the base constructor, so the derived constructor
                // bodies have not run yet.
                ViewModel = (TViewModel)Activator.CreateInstance(typeof(TViewModel));
                ContentPage = page;
                OnControllerInitialized();
            }
            catch (Exception ex)
            {
                // Any exception from creation or from the hook is reported here and the
                // constructor still completes. ViewModel may then be left at its default.
                Services.CrashService.Error(ex);
            }
            
        }
        public abstract void OnControllerInitialized();

        public async Task ShowModal(int pageIndex, string value = null)
        {
            // The value is passed through with the index, for example a path such as
            // "/shopping-cart".
            await App.MainDetailPage.NavigateToPage(pageIndex, value);
        }
        public async Task HandleClosePage()
        {
            // The close call runs on a pool thread. If no IApplicationControls is registered, the
            // ?. makes it a no-op.
            await Task.Run(() =>
            {
                DependencyService.Get<Interface.IApplicationControls>()?.CloseApplication();
            });

            return;
        }
        public abstract Task ClosePage();
    }
}
