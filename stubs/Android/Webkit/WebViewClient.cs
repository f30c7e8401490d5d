// Stands in for Android.Webkit.WebViewClient and WebChromeClient: the events a WebView raises on
// its clients, doing nothing unless overridden.
using Android.Graphics;

namespace Android.Webkit
{
    public class WebViewClient
    {
        public virtual void OnPageStarted(WebView view, string url, Bitmap favicon) { }
        public virtual void DoUpdateVisitedHistory(WebView view, string url, bool isReload) { }
        public virtual void OnPageCommitVisible(WebView view, string url) { }
        public virtual void OnPageFinished(WebView view, string url) { }
        public virtual bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request) => false;
        public virtual void OnReceivedHttpError(WebView view, IWebResourceRequest request, WebResourceResponse errorResponse) { }
        public virtual void OnReceivedSslError(WebView view, SslErrorHandler handler, global::Android.Net.Http.SslError error) { }
    }

    public class WebChromeClient
    {
    }

    public interface IWebResourceRequest : System.IDisposable
    {
        global::Android.Net.Uri Url { get; }
    }

    public interface IValueCallback
    {
        void OnReceiveValue(Java.Lang.Object value);
    }

    public class WebResourceResponse
    {
    }

    public class SslErrorHandler
    {
    }

    /// <summary>
    /// Marks the members of an object given to AddJavascriptInterface that the page may call.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Method)]
    public class JavascriptInterfaceAttribute : System.Attribute
    {
    }

    public class WebSettings
    {
        public bool JavaScriptEnabled { get; set; }
        public string UserAgentString { get; set; } = "Mozilla/5.0 (Linux; Android 13; wv) AppleWebKit/537.36 (KHTML, like Gecko) Version/4.0 Chrome/120.0 Mobile Safari/537.36";
    }
}
