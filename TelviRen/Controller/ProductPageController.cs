/*
 * Drives the product page. On initialization it fills the view model with the product list, the
 * saved-project count, the cart count, the account label and the icon and button strings, then
 * binds each view-model command to a handler. GetProductList and SetSavedProjectCount are async
 * void and are not awaited, so their results arrive after BuildViewAsync has moved on, and each
 * raises its own property change. Cart data lives in UserInfo.CartInfo, which UpdateCartInfoAsync
 * refreshes through WebUrl with a success and a failure callback. Handlers that open content call
 * ShowModal with a page index and a relative path, and every close goes through ClosePage.
 */
using Acr.UserDialogs;
using Zalmelix.Services;
using Zalmelix.Shared.Project;
using Zalmelix.Shared.Web;
using TelviRen.Controller;
using TelviRen.CustomRenderer;
using TelviRen.Module;
using TelviRen.Objects;
using TelviRen.Objects.Authentication;
using TelviRen.Objects.Custom;
using TelviRen.Service;
using TelviRen.Services;
using TelviRen.ViewModules;
using TelviRen.Views;
using Zalmelix.Interface;
using Zalmelix.Shared;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace TelviRen.Controller
{
    public class ProductPageController : BaseController<ProductPageViewModule>, ISSOInfoDelegate
    {
        /// <summary>
        /// UpdateCartInfoAsync reads this flag before fetching and then sets it to true. A
        /// controller that starts with false skips the first fetch, and every later call fetches.
        /// </summary>
        public bool ReloadCartDetails { get; set; }
       
        public ProductPageController() : base(null)
        {
            
        }
        public ProductPageController(ZalmelixContentPage page) : base(page)
        {
          

        }

        public override void OnControllerInitialized()
        {
            // BuildViewAsync is not awaited. It runs synchronously up to its first await, which is
            // reached only when permissions are approved and no authentication settings exist;
            // ActionLinks runs after that point.
            BuildViewAsync();
            
            ActionLinks();

        }

        private async void BuildViewAsync()
        {
            // Placeholder text. SetSavedProjectCount replaces it once the database count comes
            // back.
            ViewModel.SavedProjectButtonText =  $"Saved Projects Loading..";
            // Both calls only start their work here. The view model is updated later, when the
            // awaited database or product-list call completes.
            GetProductList();
            SetSavedProjectCount();
            // With no cart info loaded yet, the badge shows 0 instead of keeping an older value.
            if (UserInfo.CartInfo != null)
            {
                ViewModel.CartCount = UserInfo.CartInfo.TotalQty;
            }
            else
            {
                ViewModel.CartCount = 0;
            }

            // Guests see the login text and signed-in users see the logout text.
            // OnGetCartInfoSuccess applies the same rule again after each cart refresh.
            ViewModel.AccountActionText = (App.IsGuestUser) ? Statics.LoginText : Statics.LoginOutText;
            ViewModel.UploadButtonIcon = Statics.UploadButtonIconPath;
            ViewModel.UploadButtonText = Statics.UploadYourPhotos;
            ViewModel.ToolbarIconSource = Statics.ToolbarIconSource;
            ViewModel.UploadIconSource = Statics.UploadIconSource;
            ViewModel.SavedProjectIconSource = Statics.SavedProjectIconSource;
            ViewModel.SavedProjectButtonIcon = Statics.SavedProjectIconPath;

            // With permissions approved but no authentication settings, the session counts as
            // expired: the page is closed first and the toast is shown afterwards. Without
            // permissions, only a toast appears and the page stays open.
            if (App.PermissionsApproved)
            {
                if (Settings.GetZalmelixAuthenticationSettings() == null)
                {
                    await ClosePage(); 
                    ToastConfig config = new ToastConfig("Session has expired")
                    {
                        BackgroundColor = System.Drawing.Color.FromArgb(12, 131, 193),
                        MessageTextColor = System.Drawing.Color.White,
                        Duration = TimeSpan.FromMilliseconds(3000)
                    };
                    UserDialogs.Instance.Toast(config);
                }
            }
            else
            {
                var config = new ToastConfig("Please enable premissions to access local photos")
                {
                    BackgroundColor = System.Drawing.Color.FromArgb(12, 131, 193),
                    MessageTextColor = System.Drawing.Color.White,
                    Duration = TimeSpan.FromMilliseconds(5000)
                };
                UserDialogs.Instance.Toast(config);
            }
        }

        public void ActionLinks()
        {
            // Command takes a plain delegate, so ClosePage is awaited inside an async lambda.
            ViewModel.CloseCommand = new Command(async () =>
            {
                await ClosePage();
            });

            ViewModel.ShowSavedProjectListCommand = new Command(ShowSavedProjects);
            ViewModel.LoadCartWebViewCommand = new Command(LoadCartInWebView);
            ViewModel.ItemSelectedCommand = new Command(ProductItemSelected);
            ViewModel.AccountActionCommand = new Command(AccountAction);
            ViewModel.ShowUploadRequestWindowCommand = new Command(ShowUploadRequestWindow);
            ViewModel.ResetLoadingPageCommand = new Command(ResetLoadingPage);
        }
        /// <summary>
        /// Refreshes only the saved-project count and button text; the cart and product list are
        /// left as they are.
        /// </summary>
        internal void UpdateView()
        {
            SetSavedProjectCount();
        }

        internal async Task UpdateCartInfoAsync()
        {
            // Example: the first call, with the flag false, skips the fetch and sets the flag to
            // true, and the second call then fetches the cart.
            if (ReloadCartDetails )
            {
                // The controller is passed as the ISSOInfoDelegate. Its SSOInfoGetSSOAuthInfo
                // returns an empty dictionary.
                var webUrl = new WebUrl(new Zalmelix.Services.Logger(new CustomWebViewClient()), this);
                await webUrl.GetCartInfoAsync(OnGetCartInfoSuccess, OnGetCartInfofailure);
            }
            ReloadCartDetails = true;
        }
        
        /// <summary>
        /// Stores the result in UserInfo.CartInfo even when it is null. It refreshes the account
        /// label, raises changes for both bound properties, and updates the menu when a
        /// MenuPageController instance exists.
        /// </summary>
        public void OnGetCartInfoSuccess(CartInfo cartInfo)
        {
            UserInfo.CartInfo = cartInfo;

            if (App.IsGuestUser)
            {
                ViewModel.AccountActionText = Statics.LoginText;
            }
            else
            {
                ViewModel.AccountActionText = Statics.LoginOutText;
            }

            // A null cart leaves the previous CartCount in place, while UserInfo.CartInfo is still
            // set to null above.
            if (cartInfo != null)
            {
                ViewModel.CartCount = cartInfo.TotalQty;
            }

            ViewModel.OnPropertyChanged("AccountActionText");
            ViewModel.OnPropertyChanged("CartCount");
            MenuPageController.Instance?.UpdateMenu();
        }
        public void OnGetCartInfofailure(string message)
        {
            // Only the stored cart info is cleared; ViewModel.CartCount keeps its value even
            // though its change is raised. The toast is posted to the main thread.
            UserInfo.CartInfo = null;
            ViewModel.OnPropertyChanged("CartCount");
            Device.BeginInvokeOnMainThread(() =>
            {
                var config = new ToastConfig("Oops! Unable to find any shopping cart items.")
                {
                    BackgroundColor = System.Drawing.Color.FromArgb(12, 131, 193),
                    MessageTextColor = System.Drawing.Color.White,
                    Duration = TimeSpan.FromMilliseconds(3000)
                };

                UserDialogs.Instance.Toast(config);
            });
        }

        private async void GetProductList()
        {
            // Replaces the whole product collection and then raises Products so the bound list
            // rebinds.
            ViewModel.Products = await ProductModule.BuildProjectList();
            ViewModel.OnPropertyChanged("Products");
        }

        private async void SetSavedProjectCount()
        {
            // Example: with 3 saved projects the button reads "Saved Projects (3)". HasProjects is
            // raised as well as the button text.
            ViewModel.ProjectCount = await ZalmelixDB.GetProjectCount();
            ViewModel.SavedProjectButtonText = $"Saved Projects ({ViewModel.ProjectCount})";
            ViewModel.OnPropertyChanged("SavedProjectButtonText");
            ViewModel.OnPropertyChanged("HasProjects");
        }

        /// <summary>
        /// The IsClosed guard means repeated close requests (close button, logout, expired session)
        /// run HandleClosePage once. The flag is set before HandleClosePage starts.
        /// </summary>
        public override async Task ClosePage()
        {
            if (!ViewModel.IsClosed)
            {
                ViewModel.IsClosed = true;
                await HandleClosePage();
            }
        }


        private async void ResetLoadingPage()
        {
            await Task.Run(() => { });
        }
        private async void ShowUploadRequestWindow()
        {
            CrashService.Log("click", new ZalmelixDictionary<string, object>().AddAsNew("action", "show: upload window").ToStringStringDictionary());
            // Opens the shared web-view page at the upload path.
            await ShowModal(CustomWebViewPage.PageIndex, "/applephotos-upload");
        }

        public async void AccountAction(object obj)
        {
            try
            {
                // Signed-in branch: logs the click, clears every stored setting, drops the
                // username, marks the user as a guest and sets CloseAppRequested before ClosePage
                // runs. Guest branch: opens the sign-in path.
                if (!App.IsGuestUser)
                {
                    CrashService.Log("click", new ZalmelixDictionary<string, object>().AddAsNew("action", "log out").ToStringStringDictionary());

                    Settings.ClearAllSettings();
                    App.Username = null;
                    App.IsGuestUser = true;

                    App.CloseAppRequested = true;
                    await ClosePage();
                }
                else
                {
                    CrashService.Log("click", new ZalmelixDictionary<string, object>().AddAsNew("action", "show: loggin window").ToStringStringDictionary());
                    await ShowModal(CustomWebViewPage.PageIndex, "/applephotos-signin");
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The product path opens only when authentication settings exist, and obj is cast to
        /// ProductDetail for that. The permissions toast is checked separately, so it can show
        /// whether or not the product opened.
        /// </summary>
        private async void ProductItemSelected(object obj)
        {
            if (Settings.GetZalmelixAuthenticationSettings() != null)
            {
                ProductDetail project = (ProductDetail)obj;
                CrashService.Log("click", new ZalmelixDictionary<string, object>().AddAsNew("action", $"show: {project.Name}").ToStringStringDictionary());
                await ShowModal(CustomWebViewPage.PageIndex, project.PathToProduct);
            }

            if (!App.PermissionsApproved)
            {
                var config = new ToastConfig("Local photos permissions disabled")
                {
                    BackgroundColor = System.Drawing.Color.FromArgb(12, 131, 193),
                    MessageTextColor = System.Drawing.Color.White,
                    Duration = TimeSpan.FromMilliseconds(3000)
                };
                UserDialogs.Instance.Toast(config);
            }

        }

        /// <summary>
        /// Count above 0 with authentication settings: opens the cart. Count above 0 without them:
        /// nothing happens. Count of 0 or less: an empty-cart alert is shown.
        /// </summary>
        private async void LoadCartInWebView()
        {
            if (ViewModel.CartCount > 0)
            {
                if (Settings.GetZalmelixAuthenticationSettings() != null)
                {
                    CrashService.Log("click", new ZalmelixDictionary<string, object>().AddAsNew("action", "show: cart webview").ToStringStringDictionary());
                    await ShowModal(CustomWebViewPage.PageIndex, "/shopping-cart");
                }
            }
            else
            {
                var confirmConfig = new AlertConfig()
                {
                    OkText = "Ok",
                    Message = "It looks like your cart is empty. Try one of the links below to add items to your cart.",
                    Title = "Empty Cart"
                };

                await UserDialogs.Instance.AlertAsync(confirmConfig);
            }
        }

        private async void ShowSavedProjects()
        {
            CrashService.Log("click", new ZalmelixDictionary<string, object>().AddAsNew("action", $"show: saved projects").ToStringStringDictionary());
            // Opens the saved-projects page, passing null for the URL.
            await ShowModal(ProjectsPage.PageIndex, null);
        }

        public Dictionary<string, string> SSOInfoGetSSOAuthInfo()
        {
            // Returns a new empty dictionary on each call.
            return new Dictionary<string, string>();
        }
    }
}
