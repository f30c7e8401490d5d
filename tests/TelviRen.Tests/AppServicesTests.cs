using System;
using System.Collections.Generic;
using System.IO;
using Android.App;
using Android.Content;
using Android.Stub;
using Plugin.Settings;
using TelviRen.Android;
using TelviRen.Android.Messaging;
using TelviRen.Interface;
using TelviRen.Objects.Authentication;
using TelviRen.Service;
using TelviRen.Services;
using TelviRen.Util;
using TelviRen.Views;
using Xamarin.Forms;
using Xunit;
using Zalmelix.Shared;
using CookieManager = Android.Webkit.CookieManager;

namespace TelviRen.Tests
{
    /// <summary>
    /// Closing the app, the notification, the push token, sleep and resume, the settings
    /// and utilities, and the reports.
    /// </summary>
    public class AppServicesTests
    {
        /// <summary>
        /// Reads the static field IsOpen by reflection, hence GetValue(null); if the type or field
        /// cannot be found, the lookup gives null and the property throws.
        /// </summary>
        static bool DatabaseOpen => (bool)typeof(App).Assembly.GetType("TelviRen.Services.ZalmelixDBHelper").GetField("IsOpen").GetValue(null);

        [Fact]
        public void BackOnTheProductPageClosesTheAppAndTheLoadingPageClosesItWhenReopened()
        {
            using var run = new AppRun();
            Phone.Back();
            Assert.True(App.CloseAppRequested);
            Assert.True(run.Activity.IsFinishing);

            // CloseAppRequested is still true from the Back above, and only AppRun's constructor
            // resets it, so the new activity is expected to finish as soon as it settles.
            var reopened = Phone.Launch<MainActivity>();
            run.Settle();
            Assert.True(reopened.IsFinishing);
        }

        [Fact]
        public void ANotificationOnTheAppsChannelOpensMainActivityWithTheMessage()
        {
            using var run = new AppRun();
            DependencyService.Get<INotification>().CreateNotification("Title", "Message");

            var manager = (NotificationManager)run.Activity.GetSystemService(Context.NotificationService);
            Notification posted = manager.Posted[0];
            // Compares channel, title and text in one tuple, so a failure shows all three values.
            Assert.Equal((Statics.NotificationId, "Title", "Message"), (posted.ChannelId, posted.Title, posted.Text));
            Assert.Equal(typeof(MainActivity), posted.ContentIntent.Intent.ActivityType);
            // The message is expected under the extra key "Title", not under a key named for the
            // message.
            Assert.Equal("Message", posted.ContentIntent.Intent.GetStringExtra("Title"));
            Assert.Contains(Statics.NotificationId, manager.Channels.Keys);
        }

        [Fact]
        public void ANewPushTokenIsStored()
        {
            new MyFirebaseIIDService().OnNewToken("push-token");
            Assert.Equal("push-token", Settings.FCMToken);
        }

        [Fact]
        public void PauseClosesTheDatabaseAndSavesTheSignInSettingsAndResumeReopensIt()
        {
            using var run = new AppRun();
            AppRun.SaveProject("Kept");
            int saved = AppRun.SavedProjects;
            // The session token is read before Pause, and the stored value is then nulled so the
            // Contains after Pause can only pass if pausing wrote it again.
            string session = Settings.GetZalmelixAuthenticationSettings().SessionToken;
            Settings.Set("tokenappsettingskey", null);

            Phone.Pause();
            run.Settle();
            Assert.False(DatabaseOpen);
            // Contains rather than Equal: the stored value only has to include the token.
            Assert.Contains(session, Settings.Get("tokenappsettingskey"));

            Phone.Resume();
            run.Settle();
            Assert.True(DatabaseOpen);
            // An unchanged count shows that the reopened database still holds the earlier rows.
            // The save after it shows that writes work again.
            Assert.Equal(saved, AppRun.SavedProjects);
            AppRun.SaveProject("New");
            Assert.Equal(saved + 1, AppRun.SavedProjects);
            Assert.Equal(session, Settings.GetZalmelixAuthenticationSettings().SessionToken);
        }

        [Fact]
        public void CookiesCountsAndReviewTimeAreStoredAndReadBack()
        {
            var jar = new CustomListContainer();
            jar.Cookies.Add(new CustomContainer { Name = "ZalmelixSession", Value = "s1", Domain = "127.0.0.1" });
            Settings.SaveAuthenticationCookies(jar);
            UserInfo.CookieJar = null;
            Settings.LoadAuthenticationCookies();
            Assert.Equal("s1", Assert.Single(UserInfo.CookieJar.Cookies).Value);

            // Saving an empty jar is expected to leave the stored cookies as they were, so loading
            // still yields the single s1 cookie.
            Settings.SaveAuthenticationCookies(new CustomListContainer());
            Settings.LoadAuthenticationCookies();
            Assert.Equal("s1", Assert.Single(UserInfo.CookieJar.Cookies).Value);

            CrossSettings.Current.Clear();
            Assert.Equal(DateTime.MinValue, Settings.LastRequestReviewTime);
            Settings.AddedToCartCount = 3;
            Settings.LastRequestReviewTime = new DateTime(2026, 5, 17, 15, 30, 0);
            Assert.Equal(3, Settings.AddedToCartCount);
            // The time of day is dropped: a value set at 15:30 reads back as midnight of the same
            // day.
            Assert.Equal(new DateTime(2026, 5, 17), Settings.LastRequestReviewTime);
        }

        [Fact]
        public void ClearAllSettingsEmptiesTheStoreTheCartTheJarAndTheWebViewsCookies()
        {
            // Adding to the cart before launch creates this device's session on the site. Opening
            // the cart web view then puts its cookie into the CookieManager, which the next assert
            // checks.
            using var run = new AppRun(before: r => r.AddToCart(1));
            Phone.Run(() => App.MainDetailPage.NavigateToPage(CustomWebViewPage.PageIndex, "/shopping-cart"));
            run.Settle();
            Assert.NotNull(CookieManager.Instance.GetCookie(run.BaseUrl));
            Settings.AddedToCartCount = 1;

            Phone.Run(Settings.ClearAllSettings);
            Assert.Null(Settings.Get("added-to-cart"));
            Assert.Null(Settings.Get("device-token"));
            Assert.Null(Settings.GetZalmelixAuthenticationSettings());
            Assert.Null(UserInfo.CartInfo);
            // The jar is expected to be left empty, not null.
            Assert.Empty(UserInfo.CookieJar.Cookies);
            Assert.Null(CookieManager.Instance.GetCookie(run.BaseUrl));
        }

        [Fact]
        public void Base64GoesBothWaysThroughUtf8()
        {
            // "é" is UTF-8 C3 A9; its 16 bits split into 6-bit groups 110000 111010 1001(00),
            // which give w, 6, k, plus one = pad.
            Assert.Equal("w6k=", UtilCommand.Base64Encode("é"));
            Assert.Equal("Fotobuch für Jürgen ✓", UtilCommand.Base64Decode(UtilCommand.Base64Encode("Fotobuch für Jürgen ✓")));
        }

        [Fact]
        public void ReportsReachAppCenterAndErrorsAlwaysCarryTheUser()
        {
            // Signing in before launch makes the session user "ada" (Ada Lovelace), which the
            // error reports are expected to carry.
            using var run = new AppRun(before: r => r.SignIn("ada"));
            var console = new StringWriter();
            TextWriter was = Console.Out;
            Console.SetOut(console);
            try
            {
                CrashService.Log("click", new Dictionary<string, string> { ["action"] = "show: cart webview" });
                CrashService.Error(new Exception("upload failed"), new Dictionary<string, string> { ["asset"] = "7" });
                CrashService.Error(new Exception("no answer"));
            }
            finally
            {
                Console.SetOut(was);
            }

            // Only the part before the error time is matched, since that time changes between
            // runs. The error with no properties must carry it too.
            string user = "Guest User=False, Username=ada, First and Last=Ada Lovelace, Time Of Error=";
            Assert.Contains("[analytics] click action=show: cart webview" + Environment.NewLine, console.ToString());
            Assert.Contains("[crashes] upload failed asset=7, " + user, console.ToString());
            Assert.Contains("[crashes] no answer " + user, console.ToString());
        }
    }
}
