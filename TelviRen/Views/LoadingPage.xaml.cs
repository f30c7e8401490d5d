/*
 * Startup page that binds to a LoadingPageController's view model and runs its
 * UpdateCartInfoCommand off the UI thread. On iOS the command starts as soon as the page is built;
 * otherwise it waits for App.OnRequestPermissionsResult to call RunTask. When
 * App.CloseAppRequested is set, the page closes itself and then the app through the platform
 * IApplicationControls service.
 */
using TelviRen.Controller;
using TelviRen.CustomRenderer;
using TelviRen.Interface;
using TelviRen.Objects;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelviRen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoadingPage : ZalmelixContentPage
    {
        public static int PageIndex { get { return (int) MenuItemType.LoadingPage; } }
        private LoadingPageController Controller { get; set; }

        public LoadingPage()
        {
            InitializeComponent();
            InitializePage();
        }

        public void InitializePage()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            Controller = new LoadingPageController(this);
            BindingContext = Controller.ViewModel;
            if (DeviceDetails.IsIOS())
            {
                RunTask();
            }
        }

        /// <summary>
        /// Because this is async void, callers do not wait for it. CanExecute and Execute both run
        /// on a thread-pool thread.
        /// </summary>
        public async void RunTask()
        {
            await Task.Run(() => {
                if (Controller.ViewModel.UpdateCartInfoCommand.CanExecute(null))
                {
                    Controller.ViewModel.UpdateCartInfoCommand.Execute(null);
                }
            });

        }

        protected async override void OnAppearing()
        {
            if (App.CloseAppRequested)
            {
                await Controller?.ClosePage();
                var loginController = DependencyService.Get<IApplicationControls>();
                loginController?.CloseApplication();
            }
            base.OnAppearing();

        }

        protected override void OnDisappearing()
        {
            // Clearing the flag here means a later appearance of the page does not close the app
            // again.
            App.CloseAppRequested = false;
            base.OnDisappearing();
        }
    }
}
