/*
 * Controller for the flyout menu. On initialization it builds four menu items and binds
 * ListClicked to a dispatcher keyed on item Id. It then publishes itself in the static Instance so
 * other controllers can call UpdateMenu. UpdateMenu rebuilds the list, so the login label picks up
 * guest or username changes.
 */
using Zalmelix.Shared;
using TelviRen.CustomRenderer;
using TelviRen.Objects;
using TelviRen.ViewModules;
using TelviRen.Views;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace TelviRen.Controller
{
    public class MenuPageController : BaseController<MenuViewModule>
    {
        /// <summary>
        /// Holds the most recently initialized controller; each new one overwrites it.
        /// </summary>
        public static MenuPageController Instance;
        public MenuPageController():base(null)
        {
        }
        public MenuPageController(ZalmelixContentPage page):base(page)
        {
        }

        public override void OnControllerInitialized()
        {
            BuildViewAsync();
            ActionLinks();
            // Set only after the menu is built and commands are bound, so callers reaching
            // Instance see a ready menu.
            Instance = this;
        }
        private void BuildViewAsync()
        {
            // The old list is cleared before being replaced, so anything still holding the
            // previous list reference sees it empty.
            if(ViewModel.MenuItems != null)
            {
                ViewModel.MenuItems.Clear();
            }
            // The Ids are routing keys: UserLoginLable is the login label and does nothing when
            // tapped, WebPage is the cart, CloseMenu closes the menu, and any other Id, such as
            // ProductPage for home, is passed to ShowModal as a page index.
            ViewModel.MenuItems = new List<MainPageMasterMenuItem>() {
                new MainPageMasterMenuItem() { Id = (int)MenuItemType.UserLoginLable, Title = GetUserLoginText() },
                new MainPageMasterMenuItem() { Id = (int)MenuItemType.WebPage, Title = Zalmelix.Shared.Statics.GoToCartText},
                new MainPageMasterMenuItem() { Id = (int)MenuItemType.ProductPage, Title = Zalmelix.Shared.Statics.ZalmelixHomeText},
                new MainPageMasterMenuItem() { Id = (int)MenuItemType.CloseMenu, Title = Zalmelix.Shared.Statics.CloseMenuText}
            };
            // Raised by hand because a fresh list is assigned; a list change notification alone
            // would not cover the reassignment.
            ViewModel.OnPropertyChanged(nameof(ViewModel.MenuItems));
        }
        internal string GetUserLoginText()
        {
            // string.Format fills LoggedInAsText's placeholder with GuestText for guests,
            // otherwise with App.Username.
            return string.Format(Zalmelix.Shared.Statics.LoggedInAsText, App.IsGuestUser ? Zalmelix.Shared.Statics.GuestText : App.Username);
        }
        internal void UpdateMenu()
        {
            BuildViewAsync();
        }
        public void ActionLinks()
        {
            ViewModel.ListClicked = new Command(MenuItemSelected);
        }
        /// <summary>
        /// The method is async void, so exceptions from ShowModal are not observed by the command.
        /// </summary>
        private async void MenuItemSelected(object obj)
        {
            // A null parameter is ignored.
            if (obj == null)
            {
                return;
            }
            // The cast throws if the command gets any other item type.
            var menuItem = (MainPageMasterMenuItem)obj;
            // CloseMenu hides the flyout by clearing IsPresented on the current MainPage.
            if(menuItem.Id == (int)MenuItemType.CloseMenu)
            {
                (Xamarin.Forms.Application.Current.MainPage as Views.MainPage).IsPresented = false;
            }
            else if(menuItem.Id == (int)MenuItemType.UserLoginLable)
            {
                return;
            }
            else if(menuItem.Id == (int)MenuItemType.WebPage)
            {
                // Because the WebPage item's text is always GoToCartText, the sign-in branch is
                // never reached with this menu.
                if (menuItem.Title == Zalmelix.Shared.Statics.GoToCartText)
                {
                    GoToCart();
                }else
                {
                    await ShowModal(menuItem.Id, "/applephotos-signin");
                }
            }
            else
            {
                // Any other Id is used directly as the page index, so menu Ids and page indexes
                // must agree.
                await ShowModal(menuItem.Id);
            }
        }
        private async void ZalmelixHome()
        {
            await ShowModal(ProductPage.PageIndex);
        }

        public async void GoToCart()
        {
            // Opens the web view page at the cart path.
            await ShowModal(CustomWebViewPage.PageIndex, "/shopping-cart");
        }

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
