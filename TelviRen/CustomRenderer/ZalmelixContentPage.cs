/*
 * Abstract ContentPage base for the app's pages. The controller constructor argument is not
 * stored, and back presses use the base behaviour.
 */
using TelviRen.Controller;
using TelviRen.Interface;
using Xamarin.Forms;

namespace TelviRen.CustomRenderer
{
    public abstract class ZalmelixContentPage : ContentPage
    {
        public ZalmelixContentPage(): base()
        {

        }
        public ZalmelixContentPage(BaseController<IViewModel> controller): base()
        {

        }
        protected override bool OnBackButtonPressed()
        {
            return base.OnBackButtonPressed();
        }
    }
}
