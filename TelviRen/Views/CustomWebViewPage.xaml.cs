/*
 * Shows a web page in a hybrid web view that carries the user's cookies, and hands navigation to a
 * CustomWebviewController built around this page. The constructor creates the controller and
 * subscribes to the view's close events, then sets cookies and the Uri. The appearing and
 * disappearing overrides keep the view's IsDisappearing flag in step with the page. The back
 * button opens a confirmation dialog, and a Yes opens the product page modally.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TelviRen.CustomRenderer;
using TelviRen.Objects.Authentication;
using TelviRen.Controller;
using TelviRen.Objects;
using Acr.UserDialogs;

namespace TelviRen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomWebViewPage : ZalmelixContentPage
    {
        public static int PageIndex => (int)MenuItemType.WebPage;

        private CustomWebviewController Controller;
        public CustomWebViewPage(string url)
        {
            InitializeComponent();
            InitializePage();

            NavigationPage.SetHasNavigationBar(this, true);

            // Cookies are assigned before Uri, so they are already on the view when the address is
            // set.
            hybridWebView.Cookies = UserInfo.GetAsCookieCollection();
            hybridWebView.Uri = url;
        }

        public void InitializePage()
        {
            Controller = new CustomWebviewController(this);
            BindingContext = Controller.ViewModel;

            Controller.ViewModel.HybridWebView = hybridWebView;

            hybridWebView.OnCloseWebViewActionRequest += CloseItUp;
            hybridWebView.OnCloseWebViewAndLoadCartRequest += CloseItUpAndLoadCartWebView;
        }

        private void CloseItUp(bool dif)
        {
            Device.BeginInvokeOnMainThread(async () => {
                await Controller.ClosePage();
            });
        }

        private async void CloseItUpAndLoadCartWebView(string url)
        {
            await Controller.ShowModal(PageIndex, url);
        }

        protected override void OnAppearing()
        {
            hybridWebView.IsDisappearing = false;

            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            hybridWebView.IsDisappearing = true;

            base.OnDisappearing();
        }

        protected override bool OnBackButtonPressed()
        {
            ConfirmConfig config = new ConfirmConfig()
            {
                OkText = "Yes",
                CancelText = "No",
                Title = "Are you sure you want to leave?",
                OnAction = OnNavigateAwayOk
            };
            UserDialogs.Instance.Confirm(config);

            // Returning true stops the default back navigation; leaving happens only through the
            // dialog's Yes callback.
            return true;
        }

        public async void OnNavigateAwayOk(bool action)
        {
            // The answer is stored on App.CanNavigateAway whether Yes or No was chosen.
            App.CanNavigateAway = action;

            if (action)
            {
                await Controller.ShowModal(ProductPage.PageIndex, null);
            }
        }
    }
}
