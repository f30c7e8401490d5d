// Stands in for Android.Webkit.WebView, the browser view: it records what it loads and evaluates,
// raises its client's events, and keeps the objects given to AddJavascriptInterface, so that a run
// can play the page's part.
using Android.Content;
using Android.Views;
using System;
using System.Collections.Generic;

namespace Android.Webkit
{
    public class WebView : View
    {
        /// <summary>
        /// Every WebView made in this process, oldest first, so a run can find the one it plays.
        /// </summary>
        public static readonly List<WebView> Created = new List<WebView>();

        private WebViewClient client = new WebViewClient();

        public WebView(Context context) : base(context)
        {
            Created.Add(this);
        }

        public WebSettings Settings { get; } = new WebSettings();
        public WebChromeClient ChromeClient { get; private set; }
        public string Url { get; private set; }
        public List<string> LoadedUrls { get; } = new List<string>();
        public List<string> Scripts { get; } = new List<string>();
        public Dictionary<string, Java.Lang.Object> JavascriptInterfaces { get; } = new Dictionary<string, Java.Lang.Object>();

        /// <summary>
        /// The page's part: what a script evaluated on it gives back (its JSON), or null.
        /// </summary>
        public Func<string, string> PageAnswer { get; set; }

        public void SetWebViewClient(WebViewClient webViewClient) => client = webViewClient;
        public void SetWebChromeClient(WebChromeClient webChromeClient) => ChromeClient = webChromeClient;
        public void AddJavascriptInterface(Java.Lang.Object obj, string name) => JavascriptInterfaces[name] = obj;
        public void RemoveJavascriptInterface(string name) => JavascriptInterfaces.Remove(name);

        /// <summary>
        /// Shows the page of url: the client hears it start, enter the history, become visible and finish.
        /// </summary>
        public void LoadUrl(string url)
        {
            Url = url;
            LoadedUrls.Add(url);
            client.OnPageStarted(this, url, null);
            client.DoUpdateVisitedHistory(this, url, false);
            client.OnPageCommitVisible(this, url);
            client.OnPageFinished(this, url);
        }

        /// <summary>
        /// A navigation the page makes (a link, a redirect): loads url unless the client takes it over.
        /// </summary>
        public void Navigate(string url)
        {
            if (!client.ShouldOverrideUrlLoading(this, new Request(url)))
            {
                LoadUrl(url);
            }
        }

        public void EvaluateJavascript(string script, IValueCallback resultCallback)
        {
            Scripts.Add(script);
            string answer = PageAnswer?.Invoke(script);
            resultCallback?.OnReceiveValue(answer == null ? null : new Java.Lang.String(answer));
        }

        private class Request : IWebResourceRequest
        {
            public Request(string url) => Url = global::Android.Net.Uri.Parse(url);
            public global::Android.Net.Uri Url { get; }
            public void Dispose() { }
        }
    }
}
