/*
 * Plays the web page inside the WebView that the renderer creates when a product is opened.
 * Messages go in through the createInterop JavaScript interface, and answers come back as the
 * scripts the app evaluates on that WebView. OpenProduct and Post are also used by the photo
 * tests. Post counts the scripts before posting, so it returns only what that message produced.
 * The other tests cover the confirmation on Back, the photo-service sign-in dialog, and the
 * callback that accepts only an answer carrying a token.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Stub;
using TelviRen.Android;
using TelviRen.Android.Renderer.Helpers;
using TelviRen.CustomRenderer;
using TelviRen.Module;
using TelviRen.Objects.Authentication;
using TelviRen.ViewModules;
using TelviRen.Views;
using Xunit;
using CookieManager = Android.Webkit.CookieManager;
using DialogFragment = Android.App.DialogFragment;
using WebView = Android.Webkit.WebView;

namespace TelviRen.Tests
{
    /// <summary>
    /// The web page bridge, with this test playing the page on the WebView that the
    /// renderer made for a product opened from the product page.
    /// </summary>
    public class WebBridgeTests
    {
        /// <summary>
        /// Opens the first product and gives the WebView its page loaded in.
        /// </summary>
        internal static WebView OpenProduct(AppRun run)
        {
            // Takes the first product in the collection; the test below expects it to open the
            // prints page.
            var page = run.Page;
            var product = Phone.Find<ZalmelixCollectionView>(page).Single().ItemsSource.Cast<ProductDetail>().First();
            // Runs the view model's selection command directly, the same path a tap on the product
            // takes.
            Phone.Run(() => ((ProductPageViewModule)page.BindingContext).ItemSelectedCommand.Execute(product));
            run.Settle();
            Assert.IsType<CustomWebViewPage>(run.Page);
            // WebView.Created lists every WebView made so far; the last one is the web view just
            // rendered.
            return WebView.Created.Last();
        }

        /// <summary>
        /// The page posts json (from its own thread, as a WebView's bridge does); the scripts the app
        /// evaluated on the page since, once settled (and until holds).
        /// </summary>
        internal static string Post(AppRun run, WebView web, string json, Func<string, bool> until = null)
        {
            // The count is taken before posting, so scripts from earlier messages are left out.
            int seen = web.Scripts.Count;
            ((CreateInterop)web.JavascriptInterfaces["createInterop"]).PostMessage(json);
            // Joins the new scripts with newlines; the result is an empty string when there are
            // none.
            string Since() => string.Join("\n", web.Scripts.Skip(seen));
            // Without until, Settle gets null. With it, Settle keeps going until the predicate
            // holds for the new scripts.
            run.Settle(until == null ? null : () => until(Since()));
            return Since();
        }

        [Fact]
        public void AProductOpensItsSitePageWithTheBridgeAndTheSessionCookie()
        {
            using var run = new AppRun();
            var web = OpenProduct(run);

            Assert.Equal(run.BaseUrl + "/applephotos-prints", web.Url);
            Assert.True(web.Settings.JavaScriptEnabled);
            Assert.IsType<CreateInterop>(web.JavascriptInterfaces["createInterop"]);
            Assert.StartsWith("ZalmelixSession=", CookieManager.Instance.GetCookie(web.Url));
            // On load, the only script evaluated is the HybridWebView's JavascriptFunction.
            Assert.Equal(new[] { Phone.Find<HybridWebView>(run.Page).Single().JavascriptFunction }, web.Scripts);
        }

        [Fact]
        public void ThePagesMessagesAreAnswered()
        {
            using var run = new AppRun();
            var web = OpenProduct(run);
            const string api = "ZalmelixCreate_ApplePhotosInterop.";

            // notify-ready with no payload, or with projectId "new", answers with empty project
            // info.
            Assert.Equal(api + "receiveProjectInfo({})", Post(run, web, "{\"command\":\"notify-ready\"}"));
            Assert.Equal(api + "receiveProjectInfo({})", Post(run, web, "{\"command\":\"notify-ready\",\"payload\":{\"projectId\":\"new\"}}"));
            string saved = Post(run, web, "{\"command\":\"save-project-info\",\"payload\":{\"projectName\":\"Our Book\"}}");
            // The saved project's id is read from the answer's JSON, which starts at the first
            // '{'.
            var id = Newtonsoft.Json.Linq.JObject.Parse(saved.Substring(saved.IndexOf('{')).TrimEnd(')'))["projectId"].ToString();
            Assert.StartsWith(api + "receiveProjectInfoSaved({\"projectId\":\"" + id + "\",\"errorMessage\":\"\"}", saved);
            // notify-ready with the saved id returns the stored project.
            Assert.Contains("\"projectName\":\"Our Book\"", Post(run, web, "{\"command\":\"notify-ready\",\"payload\":{\"projectId\":\"" + id + "\"}}"));
            int qty = UserInfo.CartInfo.TotalQty;
            // added-to-cart gets no answer script but raises the cart total by one.
            Assert.Equal("", Post(run, web, "{\"command\":\"added-to-cart\",\"payload\":{\"cartId\":\"1\"}}"));
            Assert.Equal(qty + 1, UserInfo.CartInfo.TotalQty);
            Post(run, web, "{\"command\":\"can-navigate-away\",\"payload\":{\"canNavigateAway\":false}}");
            Assert.False(App.CanNavigateAway);
            Assert.Equal(api + "receiveCloseApp({\"url\":\"/x\"})", Post(run, web, "{\"command\":\"request-close\",\"payload\":{\"url\":\"/x\"}}"));
            Assert.StartsWith(api + "receiveCheckMethodsCalled({\"methods\":[", Post(run, web, "{\"command\":\"check-receive-requests\"}"));
            // An unknown command produces no script.
            Assert.Equal("", Post(run, web, "{\"command\":\"no-such-command\"}"));
        }

        [Fact]
        public void InTestModeACommandIsOnlyAcknowledged()
        {
            using var run = new AppRun();
            var web = OpenProduct(run);
            int qty = UserInfo.CartInfo.TotalQty;

            // With isTestMode set, the command is only acknowledged by name and the cart is left
            // as it was.
            Assert.Equal("ZalmelixCreate_ApplePhotosInterop.receiveDidHandleCommand({\"commandName\":\"added-to-cart\"})",
                Post(run, web, "{\"command\":\"added-to-cart\",\"payload\":{\"isTestMode\":true}}"));
            Assert.Equal(qty, UserInfo.CartInfo.TotalQty);
        }

        [Fact]
        public void AnEmptyPayloadSendsNothing()
        {
            using var run = new AppRun();
            var web = OpenProduct(run);
            int seen = web.Scripts.Count;

            // An empty payload string leads to no evaluated script.
            Phone.Run(() => JavascriptInterop.Instance.CallMethodActionRequest("receiveImages", "", "nothing", null));
            run.Settle();
            Assert.Equal(seen, web.Scripts.Count);
        }

        [Fact]
        public void BackAsksBeforeLeavingTheWebPage()
        {
            using var run = new AppRun();
            OpenProduct(run);

            Phone.Back();
            run.Settle();
            Assert.Equal("Are you sure you want to leave?", run.Confirms.Single().Title);
            // Answering false keeps the web page open; answering true afterwards goes back to the
            // product page.
            Phone.Run(() => run.Confirms[0].OnAction(false));
            run.Settle();
            Assert.IsType<CustomWebViewPage>(run.Page);
            Phone.Run(() => run.Confirms[0].OnAction(true));
            run.Settle();
            Assert.IsType<ProductPage>(run.Page);
        }

        [Fact]
        public void APhotoServiceSignInPostsItsTokenIntoTheDesigner()
        {
            using var run = new AppRun();
            var web = OpenProduct(run);

            // The photo-service address leaves the designer where it is and opens a sign-in dialog
            // with its own WebView.
            Phone.Run(() => web.Navigate("https://imagehostapi.test/connect?service=google"));
            run.Settle();
            Assert.Equal(run.BaseUrl + "/applephotos-prints", web.Url);
            var dialog = (DialogFragment)run.Activity.FragmentManager.FindFragmentByTag(Zalmelix.Shared.Statics.AuthFragmentName);
            var signIn = WebView.Created.Last();
            Assert.True(dialog.Dialog.IsShowing);
            Assert.Equal(Resource.Id.webView1, signIn.Id);
            Assert.Equal("https://imagehostapi.test/connect?service=google", signIn.Url);
            // The sign-in WebView's user agent contains "Firefox".
            Assert.Contains("Firefox", signIn.Settings.UserAgentString);

            // Scripts that contain "gapiresponse" get the token JSON as their result; all other
            // scripts get null.
            signIn.PageAnswer = script => script.Contains("gapiresponse") ? "{\"token\":\"t1\"}" : null;
            int seen = web.Scripts.Count;
            // The getToken address closes the dialog and posts the token into the designer element
            // with exactly one script.
            Phone.Run(() => signIn.Navigate("https://imagehostapi.test/getToken.php?code=42"));
            run.Settle();
            Assert.False(dialog.IsAdded);
            Assert.Contains("getElementById('create-designer')", web.Scripts.Skip(seen).Single());
            Assert.Contains("postMessage({\"token\":\"t1\"}, ", web.Scripts.Skip(seen).Single());
        }

        [Fact]
        public void OnlyAnAnswerWithATokenSignsIn()
        {
            var calls = new List<string>();
            var callBack = new CustomAuthCallBack(calls.Add, ok => calls.Add("success " + ok));

            // A null answer and an answer without a token both lead to no calls.
            callBack.OnReceiveValue(null);
            callBack.OnReceiveValue(new Java.Lang.String("{\"error\":\"denied\"}"));
            Assert.Empty(calls);
            callBack.OnReceiveValue(new Java.Lang.String("{\"token\":\"t1\"}"));
            // The success callback runs first with True, then the raw answer is passed on.
            Assert.Equal(new[] { "success True", "{\"token\":\"t1\"}" }, calls);
        }
    }
}
