/*
 * Shows a full-screen dialog holding a sign-in WebView for a given URL. NewInstance keeps the URL
 * and both callbacks in fields rather than fragment arguments, so they are lost if the system
 * recreates the fragment. OnCreateView inflates the layout, turns on JavaScript, sets a custom
 * user agent when the URL contains "google" or "picasa", attaches AuthWebViewClient with the
 * callbacks, and then loads the URL.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Webkit;
using System;

namespace TelviRen.Android
{
    [Obsolete]
    public class SocialMediaAuthWebView : DialogFragment
    {
        public Action<string> AuthenticationCallBack;
        public Action<bool> LogginSuccess;
        private string Url { get; set; }
        [Obsolete]
        public static SocialMediaAuthWebView NewInstance(string url, Action<string> authenticationCallBack, Action<bool> logginCallBack)
        {
            return new SocialMediaAuthWebView()
            {
                Url = url,
                AuthenticationCallBack = authenticationCallBack,
                LogginSuccess = logginCallBack
            };
        }
        [Obsolete]
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // With attachToRoot false, the view is returned for the dialog to add itself.
            View view = inflater.Inflate(Resource.Layout.authdialoguewebview, container, false);
            WebView webView = view.FindViewById<WebView>(Resource.Id.webView1);
            webView.Settings.JavaScriptEnabled = true;
            if (Url != null)
            {
                if (Url.Contains("google") || Url.Contains("picasa"))
                {
                    // This user agent replaces the WebView default for those URLs only.
                    webView.Settings.UserAgentString = "Mozilla/5.0 (X12; U; Linux i686; en-US; rv:1.9.0.4) Gecko/20100101 Firefox/4.0 ";
                }
            }
            // The callbacks are read when the view is created, so setting the fields later doesn't
            // reach the client.
            webView.SetWebViewClient(new AuthWebViewClient(AuthenticationCallBack, LogginSuccess));
            webView.SetWebChromeClient(new AuthChromeClient());
            if (!string.IsNullOrEmpty(Url))
            {
                webView.LoadUrl(Url);
            }
            return view;
        }
        [Obsolete]
        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            return base.OnCreateDialog(savedInstanceState);
        }
        [Obsolete]
        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            // A window feature must be requested before content is set, which
            // base.OnActivityCreated does, so this call has to come first.
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            base.OnActivityCreated(savedInstanceState);
        }
        [Obsolete]
        public override void OnStart()
        {
            base.OnStart();
            // The window size can only be set once the dialog exists, so it's applied after
            // base.OnStart.
            Dialog.Window.SetLayout(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);    // Fullscreen
        }
        [Obsolete]
        public override void Dismiss()
        {
            base.Dismiss();
        }
        [Obsolete]
        public override void OnDetach()
        {
            base.OnDetach();
        }
    }
}
