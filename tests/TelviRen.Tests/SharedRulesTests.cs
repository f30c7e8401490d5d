/*
 * Checks the shared rules directly, without the Android head: settings storage and the device
 * token, permission answers, typed payload reads, the project row round trip, the cart request,
 * file hashing and platform detection. The tests share static state, including CrossSettings,
 * App.PermissionHelper, UserInfo.CookieJar, the base URL environment variable and
 * DeviceDetails.AppTypeLoaded, so each one sets the parts it reads before acting.
 * AnswerPermissions is how a test decides whether sign-in settings are kept in memory or written
 * to settings. The cart test runs a local site on a free port and then calls the same request
 * again after that site is gone.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Plugin.Settings;
using TelviRen;
using TelviRen.Objects.Authentication;
using TelviRen.Objects.Custom;
using TelviRen.Service;
using TelviRen.Services;
using TelviRen.Util;
using Xunit;
using Zalmelix.Services;
using Zalmelix.Shared;
using Zalmelix.Shared.Project;
using Zalmelix.Shared.Web;

namespace TelviRen.Tests
{
    /// <summary>
    /// The rules under the jobs that run without the Android head.
    /// </summary>
    public class SharedRulesTests
    {
        static void AnswerPermissions(params int[] answers)
        {
            // Makes one name per answer, "permission0", "permission1" and so on, and passes them
            // with request code 8050.
            App.PermissionHelper.SetList(8050, answers.Select((a, i) => "permission" + i).ToArray(), answers);
        }

        [Fact]
        public void SignInSettingsStayInMemoryUntilPermissionsAreApproved()
        {
            // Removing the key first means the Null check below depends only on this call.
            CrossSettings.Current.Remove("tokenappsettingskey");
            // The second answer, -1, is a denial, so not every permission is approved and the
            // token stays in memory only.
            AnswerPermissions(0, -1);
            Settings.SetTelviRenSettings("{\"sessionToken\":\"memory\"}");
            Assert.Null(Settings.Get("tokenappsettingskey"));
            Assert.Equal("memory", Settings.GetZalmelixAuthenticationSettings().SessionToken);

            // With every answer 0, the next sign-in settings are written under the key.
            AnswerPermissions(0, 0);
            Settings.SetTelviRenSettings("{\"sessionToken\":\"stored\"}");
            Assert.Contains("stored", Settings.Get("tokenappsettingskey"));
        }

        [Fact]
        public void DeviceTokenIsMadeOnceAndAnEmptyValueRemovesItsKey()
        {
            // An empty stored value is treated as no token, so a new 32-digit lowercase hex token
            // is made. Both argument values then return that same stored token.
            Settings.Set("device-token", "");
            var token = Settings.GetDeviceToken(false);
            Assert.Matches("^[0-9a-f]{32}$", token);
            Assert.Equal(token, Settings.GetDeviceToken(true));

            // Setting null removes the key, so the next call makes a different token.
            Settings.Set("device-token", null);
            Assert.Null(Settings.Get("device-token"));
            Assert.NotEqual(token, Settings.GetDeviceToken(false));
        }

        [Fact]
        public void PermissionAnswersCountOnlyWhenTheyMatchTheRequest()
        {
            var helper = new PermissionHelper();
            // One answer for two names does not match the request, so nothing is recorded and
            // IsAllApproved is true.
            helper.SetList(1, new[] { "read", "write" }, new[] { -1 });
            Assert.Empty(helper.PermissionApprovelList);
            Assert.True(helper.IsAllApproved());

            helper.SetList(1, new[] { "read", "write" }, new[] { 0, 0 });
            Assert.True(helper.IsAllApproved());

            // 0 approves and -1 denies, name by name. A name that was never requested, "camera",
            // counts as not approved.
            helper.SetList(1, new[] { "read", "write" }, new[] { 0, -1 });
            Assert.False(helper.IsAllApproved());
            Assert.True(helper.IsApproved("read"));
            Assert.False(helper.IsApproved("write"));
            Assert.False(helper.IsApproved("camera"));
        }

        [Fact]
        public void GetTurnsParsedJsonIntoTheAskedType()
        {
            // Newtonsoft gives long for whole numbers, double for fractions, and JObject or JArray
            // for nested values. Get converts each of these to the asked type.
            var payload = JsonConvert.DeserializeObject<ZalmelixDictionary<string, object>>(
                "{\"maxSize\":200,\"ratio\":1.5,\"highQuality\":true,\"id\":\"7\",\"project\":{\"projectName\":\"Book\"},\"ids\":[\"a\",\"b\"]}");

            Assert.Equal(200L, payload.Get<long>("maxSize"));
            Assert.Equal(1.5, payload.Get<double>("ratio"));
            Assert.True(payload.Get<bool>("highQuality"));
            // The string "7" is converted to the int? 7.
            Assert.Equal(7, payload.Get<int?>("id"));
            Assert.Equal("Book", payload.Get<ZalmelixDictionary<string, object>>("project").Get<string>("projectName"));
            Assert.Equal(new[] { "a", "b" }, payload.Get<List<string>>("ids"));
            // A missing key gives the type's default: null for string, false for bool.
            Assert.Null(payload.Get<string>("absent"));
            Assert.False(payload.Get<bool>("absent"));
        }

        [Fact]
        public void ProjectKeepsItsIdThroughTheDatabaseRow()
        {
            var project = new ProjectInfo();
            project.Project.AddAsNew("projectName", "Album").AddAsNew("projectDescription", "Twelve pages");

            // The row is given id 42; converting it back must keep that id, the name and the
            // description.
            var row = project.ConvertProjectInfoToProjectData(42);
            var back = row.ConvertFromProjectDataToProjectInfo();

            Assert.Equal(42, back.ProjectId);
            Assert.Equal("Album", back.ProjectName);
            Assert.Equal("Twelve pages", back.ProjectDescription);
        }

        [Fact]
        public async Task CartInfoGivesANewDeviceAGuestSessionAndItsCookie()
        {
            int port = FreePort();
            using (var site = new ZalmelixServer.Site(port))
            {
                site.Start();
                // The base URL points at the local site on the chosen port.
                Environment.SetEnvironmentVariable(Statics.BaseUrlSettingName, $"http://127.0.0.1:{port}");
                Settings.Set("device-token", null);
                // Clearing the device token and the cookie jar makes the run look like a new
                // device.
                UserInfo.CookieJar = null;
                // A single approved answer lets the guest session be stored in settings.
                AnswerPermissions(0);
                CartInfo cart = null;
                string failure = null;

                await new WebUrl(new Logger(new CustomWebViewClient()), new LoadingPageDelegate()).GetCartInfoAsync(c => cart = c, m => failure = m);

                Assert.Null(failure);
                Assert.Equal(0, cart.TotalQty);
                Assert.True(App.IsGuestUser);
                Assert.NotNull(Settings.GetZalmelixAuthenticationSettings().SessionToken);
                var cookie = Assert.Single(UserInfo.CookieJar.Cookies);
                // The cookie's domain is the host of the base URL.
                Assert.Equal(("ZalmelixSession", "127.0.0.1"), (cookie.Name, cookie.Domain));
                Assert.Equal(Settings.GetZalmelixAuthenticationSettings().SessionToken, cookie.Value);
            }

            string message = null;
            // The site has been disposed, so the same request reports the failure message instead
            // of success.
            await new WebUrl(new Logger(new CustomWebViewClient()), new LoadingPageDelegate()).GetCartInfoAsync(c => message = "success", m => message = m);
            Assert.Equal("No answer from the site", message);
        }

        [Fact]
        public void HashIsTheFilesSha256InUpperCase()
        {
            var path = Path.GetTempFileName();
            // The file holds 5000 bytes counting 0 to 255 and repeating.
            var bytes = Enumerable.Range(0, 5000).Select(i => (byte)i).ToArray();
            File.WriteAllBytes(path, bytes);

            // Convert.ToHexString produces uppercase hex, so the helper's result must be uppercase
            // too.
            Assert.Equal(Convert.ToHexString(SHA256.HashData(bytes)), HashUtil.GetSha256HashOfFile(path));
        }

        [Fact]
        public void EachPlatformIsToldApart()
        {
            // The platform setting is static, so it is saved here and restored in finally for the
            // other tests.
            var loaded = DeviceDetails.AppTypeLoaded;
            try
            {
                var platforms = new[] { DeviceDetails.AppTypeOption.Android, DeviceDetails.AppTypeOption.UWP, DeviceDetails.AppTypeOption.iOS };
                for (int i = 0; i < platforms.Length; i++)
                {
                    DeviceDetails.AppTypeLoaded = platforms[i];
                    // For index i, only the i-th check returns true.
                    Assert.Equal(new[] { i == 0, i == 1, i == 2 }, new[] { DeviceDetails.IsAndroid(), DeviceDetails.IsUWP(), DeviceDetails.IsIOS() });
                }
            }
            finally
            {
                DeviceDetails.AppTypeLoaded = loaded;
            }
        }

        internal static int FreePort()
        {
            // Binding to port 0 lets the system pick a free port; stopping the listener releases
            // it for the site.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        class LoadingPageDelegate : Zalmelix.Interface.ISSOInfoDelegate
        {
            /// <summary>
            /// Returns an empty dictionary, so the request carries no SSO information.
            /// </summary>
            public Dictionary<string, string> SSOInfoGetSSOAuthInfo() => new Dictionary<string, string>();
        }
    }
}
