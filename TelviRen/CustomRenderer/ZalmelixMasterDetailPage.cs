/*
 * Abstract FlyoutPage base with the same shape as ZalmelixContentPage. The controller argument is
 * not stored, and back presses use the base behaviour.
 */
using TelviRen.Controller;
using TelviRen.Interface;
using TelviRen.ViewModules;
using Xamarin.Forms;

namespace TelviRen.CustomRenderer
{
    public abstract class ZalmelixMasterDetailPage : FlyoutPage
    {
        public ZalmelixMasterDetailPage() : base()
        {

        }
        public ZalmelixMasterDetailPage(BaseController<IViewModel> controller) : base()
        {

        }
        protected override bool OnBackButtonPressed()
        {
            return base.OnBackButtonPressed();
        }
    }
}
