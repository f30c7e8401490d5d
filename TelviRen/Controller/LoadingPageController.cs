/*
 * Controller for the loading page. UpdateCartInfoCommand fetches cart info through WebUrl. On
 * success it stores the result in UserInfo and refreshes the menu before navigating to the product
 * page. On failure it navigates straight to the product page, so both outcomes end there. The
 * controller passes itself to WebUrl as the SSO delegate and supplies empty auth info.
 */
using Zalmelix.Interface;
using Zalmelix.Services;
using Zalmelix.Shared.Web;
using TelviRen.CustomRenderer;
using TelviRen.Objects.Authentication;
using TelviRen.ViewModules;
using TelviRen.Views;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace TelviRen.Controller
{
    public class LoadingPageController : BaseController<LoadingPageViewModule>, ISSOInfoDelegate
    {
        /// <summary>
        /// Replaced on every UpdateCartInfo call.
        /// </summary>
        Zalmelix.Services.Logger logger;
        public LoadingPageController(ZalmelixContentPage page):base(page)
        {
        }

        public override void OnControllerInitialized()
        {
            BuildViewAsync();
            ActionLinks();
        }
        public void BuildViewAsync()
        {
            
        }
        
        

        public void ActionLinks()
        {
            ViewModel.CloseCommand = new Command(async () => {
                await ClosePage();
            });
            // Each execution starts a new, independent fetch; nothing stops overlapping fetches.
            ViewModel.UpdateCartInfoCommand = new Command(UpdateCartInfo);
            ViewModel.PermissionSettingsLoadedCommand = new Command(PermissionLoaded);
        }

        private void PermissionLoaded(object obj)
        {
        }

        public override async Task ClosePage()
        {
            if (!ViewModel.IsClosed)
            {
                ViewModel.IsClosed = true;
                await HandleClosePage();
            }
        }

        /// <summary>
        /// Exceptions raised before or inside the awaited call are caught and reported. The method
        /// is async void, so nothing awaits it.
        /// </summary>
        private async void UpdateCartInfo()
        {
            try
            {
                logger = new Zalmelix.Services.Logger(new CustomWebViewClient());
                WebUrl urlHandler = new WebUrl(logger, this);
                // The two callbacks are handed to WebUrl; the success or failure handler below
                // then picks the next page.
                await urlHandler.GetCartInfoAsync(OnGetCartInfoSuccess, OnGetCartInfofailure);
            }
            catch (Exception ex)
            {
                Services.CrashService.Error(ex);
            }
        }
        public void OnGetCartInfoSuccess(CartInfo cartInfo)
        {
            // The cart info is stored before the UI work is queued, so UpdateMenu reads state that
            // is already set.
            UserInfo.CartInfo = cartInfo;
            Device.BeginInvokeOnMainThread(async () => {
                // Instance is null until a MenuPageController has been initialized; in that case
                // the refresh is skipped.
                MenuPageController.Instance?.UpdateMenu();
                await ShowModal(ProductPage.PageIndex);
            });
        }

        /// <summary>
        /// The message is ignored; the user is still taken to the product page.
        /// </summary>
        public void OnGetCartInfofailure(string message)
        {
            Device.BeginInvokeOnMainThread(async () => {
                await ShowModal(ProductPage.PageIndex);
            });
        }

        public Dictionary<string, string> SSOInfoGetSSOAuthInfo()
        {
            // A new, empty dictionary is returned on every call.
            return new Dictionary<string, string>();
        }
    }
}
