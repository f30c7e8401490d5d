using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Android.Stub;
using TelviRen.Android;
using TelviRen.Service;
using TelviRen.Services;
using Xamarin.Forms;
using Xunit;
using Zalmelix.Shared.Project;
using ZalmelixServer;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TelviRen.Tests
{
    /// <summary>
    /// One start of the app as a user makes it: the site's stand-in on a free loopback port (or
    /// nothing listening there), MainActivity launched on the stand-in phone, the storage permission
    /// answered, and the app settled. The dialogs the app shows are recorded.
    /// </summary>
    public sealed class AppRun : IDisposable, IUserDialogs
    {
        public AppRun(bool siteUp = true, bool grant = true, Action<AppRun> before = null)
        {
            BaseUrl = "http://127.0.0.1:" + SharedRulesTests.FreePort();
            Environment.SetEnvironmentVariable("ZALMELIX_BASE_URL", BaseUrl);
            if (siteUp)
            {
                Site = new Site(new Uri(BaseUrl).Port);
                Site.Start();
            }
            Phone.Run(() =>
            {
                Forms.Init(global::Android.App.Application.Context, null);
                Settings.ClearAllSettings();
            });
            App.CloseAppRequested = false;
            UserDialogs.Instance = this;
            Phone.GrantPermissions = grant;
            before?.Invoke(this);
            Activity = Phone.Launch<MainActivity>();
            Settle();
        }

        public string BaseUrl { get; }

        public Site Site { get; }

        public MainActivity Activity { get; }

        public List<string> Toasts { get; } = new List<string>();

        public List<string> Alerts { get; } = new List<string>();

        public List<ConfirmConfig> Confirms { get; } = new List<ConfirmConfig>();

        /// <summary>
        /// The page on display.
        /// </summary>
        public Page Page => Phone.Page;

        public void Settle(Func<bool> until = null) => Assert.True(Phone.Settle(until), "the app did not settle");

        /// <summary>
        /// Adds to this device's cart on the site, as the site's product pages do.
        /// </summary>
        public void AddToCart(int qty) => OnSite("/api/cart/add", ("qty", qty.ToString()));

        /// <summary>
        /// Signs this device's session in on the site, as its sign-in page does.
        /// </summary>
        public void SignIn(string username) => OnSite("/applephotos-signin", ("username", username), ("firstname", "Ada"), ("lastname", "Lovelace"));

        void OnSite(string path, params (string Name, string Value)[] form)
        {
            using var http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() });
            http.GetStringAsync(BaseUrl + "/api/app/cart-info?deviceToken=" + Settings.GetDeviceToken(true)).Wait();
            http.PostAsync(BaseUrl + path, new FormUrlEncodedContent(form.ToDictionary(f => f.Name, f => f.Value)))
                .Result.EnsureSuccessStatusCode();
        }

        /// <summary>
        /// Saves a project in the app's database, as the designer page does; its id.
        /// </summary>
        public static int SaveProject(string name)
        {
            var project = new ProjectInfo();
            project.Project.AddAsNew("projectName", name).AddAsNew("projectDescription", name + " description");
            return Task.Run(() => ZalmelixDB.SaveProject(project)).Result;
        }

        /// <summary>
        /// How many projects the app's database holds.
        /// </summary>
        public static int SavedProjects => Task.Run(ZalmelixDB.GetProjectCount).Result;

        public void Dispose()
        {
            Site?.Stop();
        }

        IDisposable IUserDialogs.Toast(ToastConfig config)
        {
            Console.WriteLine("[toast] " + config.Message);
            lock (Toasts)
            {
                Toasts.Add(config.Message);
            }
            return null;
        }

        Task IUserDialogs.AlertAsync(AlertConfig config)
        {
            Alerts.Add(config.Title + ": " + config.Message);
            return Task.CompletedTask;
        }

        IDisposable IUserDialogs.Confirm(ConfirmConfig config)
        {
            Confirms.Add(config);
            return null;
        }
    }
}
