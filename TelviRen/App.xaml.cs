/*
 * Holds app-wide static state and drives the application lifecycle. The constructor installs a
 * MainPage as the root page. OnStart starts App Center analytics and crash reporting for the
 * detected platform. OnSleep closes the database and saves settings, and OnResume reopens the
 * database. The static LoadingPage is assigned by the MainPage constructor, so it exists before
 * OnRequestPermissionsResult stores permission answers in the shared PermissionHelper and restarts
 * the loading work through it.
 */
using Acr.UserDialogs;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using TelviRen.Controller;
using TelviRen.CustomRenderer;
using TelviRen.Objects;
using TelviRen.Service;
using TelviRen.Services;
using TelviRen.Views;
using Newtonsoft.Json;
using Plugin.Settings;
using System;
using System.Linq;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelviRen
{
    public partial class App : Application
    {
        /// <summary>
        /// Backing field for PermissionHelper; it stays null until the property is first read.
        /// </summary>
        private static PermissionHelper _permissionHelper;


        public static string Firstname { get; internal set; }
        public static string Lastname { get; internal set; }
        public static MainPage MainDetailPage { get; set; }
        public static LoadingPage LoadingPage { get; set; }
        public static bool CloseAppRequested { get; set; } = false;
        public static bool DidTry { get; set; } = false;
        public static bool CanNavigateAway { get; set; } = false;
        public static string Username { get; set; } = Zalmelix.Shared.Statics.GuestText;
        public static bool IsGuestUser { get; set; } = true;
        public static int ScreenHeight { get; set; }
        public static int ScreenWidth { get; set; }
        public static bool IsAuthenticationCallBusy { get; set; } = false;
        /// <summary>
        /// Created on first access and reused afterwards, so results stored by SetList are read
        /// back by IsAllApproved from the same instance.
        /// </summary>
        public static PermissionHelper PermissionHelper
        {
            get
            {
                if (_permissionHelper == null)
                {
                    _permissionHelper = new PermissionHelper();
                }

                return _permissionHelper;
            }
        }

        /// <summary>
        /// Shows or hides the navigation bar of the top page on the root page's stack. If
        /// Navigation is null, the lifted comparison is false and nothing happens.
        /// </summary>
        public static void HideShowToolBar(bool show)
        {
            if (Current.MainPage.Navigation?.NavigationStack.Count > 0)
            {
                var currentNavPage = Current.MainPage.Navigation?.NavigationStack.Last();
                if (currentNavPage != null)
                {
                    NavigationPage.SetHasNavigationBar(currentNavPage, show);
                }
            }
        }

        public App()
        {
            InitializeComponent();
            // MainDetailPage keeps a typed reference to the root, so NavigateToPage can be called
            // without casting MainPage.
            MainDetailPage = new MainPage();
            MainPage = MainDetailPage;
            MainDetailPage.BackgroundColor = ProjectColors.Primary;
        }

        public static bool PermissionsApproved
        {
            get
            {
                return PermissionHelper.IsAllApproved();
            }
        }

        protected override void OnStart()
        {
            if (DeviceDetails.IsAndroid())
            {
                // Each branch starts App Center with that platform's own key string. On an
                // unrecognised platform, only a console line is written.
                AppCenter.Start("android={Your Android App secret here};",
                       typeof(Analytics), typeof(Crashes));
            }
            else if (DeviceDetails.IsIOS())
            {
                AppCenter.Start("ios={Your iOS App secret here}",
                       typeof(Analytics), typeof(Crashes));
            }
            else if (DeviceDetails.IsUWP())
            {
                AppCenter.Start("uwp={Your UWP App secret here};",
                       typeof(Analytics), typeof(Crashes));
            }
            else
            {
                System.Console.WriteLine("No App Center option found");
            }
        }

        protected override void OnSleep()
        {
            //Want to save  database if we kill the app
            ZalmelixDB.CloseDatabase();
            Settings.SaveBeforeClose();
        }

        protected override void OnResume()
        {
            ZalmelixDB.OpenDatabase();
        }
        
        /// <summary>
        /// Stores the permission answers first and then starts the loading work. LoadingPage must
        /// already be set, which the MainPage constructor does.
        /// </summary>
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, int[] response)
        {
            PermissionHelper.SetList(requestCode, permissions, response);
            LoadingPage.RunTask();
        }

        
    }
}
