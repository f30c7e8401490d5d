/*
 * Renders the shared HybridWebView as an Android WebView that shows the site's pages and passes
 * messages both ways. The first OnElementChanged that brings an element builds the control once,
 * installs the app's cookies, gives page scripts the CreateInterop bridge, and hooks a client that
 * runs the element's script and forwards sign-in results. Shared code reaches the page through
 * CallMethod, which evaluates a call on a page object, and reloads it by setting Uri or by calling
 * OnLoadUrlRequest. Dispose sets a flag so that script calls already queued are dropped, and
 * removes the bridge.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Net.Http;
using Android.OS;
using Android.Runtime;
using Android.Webkit;
using Java.Interop;
using TelviRen.Android.Renderer.Helpers;
using TelviRen.CustomRenderer;
using TelviRen.Module;
using TelviRen.Objects.Authentication;
using TelviRen.Objects.Custom;
using TelviRen.Service;
using Plugin.CurrentActivity;
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(HybridWebView), typeof(TelviRen.Android.Renderer.Driod.HybridWebViewRenderer))]
namespace TelviRen.Android.Renderer.Driod
{
    public class HybridWebViewRenderer : ViewRenderer<HybridWebView, global::Android.Webkit.WebView>
    {
        global::Android.Webkit.WebView _WebView;
        CreateInterop _CreateInterop;
        JavascriptInterop _XamarinInterop;

        public IValueCallback ValueCallback { get; private set; }
        /// <summary>
        /// Set in Dispose and checked before each script call, including calls already posted to
        /// the main thread.
        /// </summary>
        bool _isDisposed { get; set; }
        private HybridWebView _hybridWebView => Element;
        private readonly Context _Context;
        private string _currentUrl = string.Empty;
        public HybridWebViewRenderer(Context context) :
           base(context)
        {
            _Context = context;
        }

        /// <summary>
        /// Makes the WebView with the page's bridge ("createInterop" in, CallMethod out) and the app's
        /// cookies, then loads the element's Uri.
        /// </summary>
        protected override void OnElementChanged(ElementChangedEventArgs<HybridWebView> e)
        {
            base.OnElementChanged(e);
            // Control is null only until the native view exists, so a later element change keeps
            // the first element's hooks and WebView.
            if (Control == null && e.NewElement != null)
            {
                _WebView = new global::Android.Webkit.WebView(_Context);
                SetNativeControl(_WebView);
                _WebView.Settings.JavaScriptEnabled = true;
                // Cookies are installed before the first load so that the initial request carries
                // them.
                BuildCookieObject();
                _CreateInterop = new CreateInterop(this);
                _WebView.AddJavascriptInterface(_CreateInterop, "createInterop");
                // The client runs JavascriptFunction on each page commit and sends sign-in
                // payloads to AuthenticationCallBack.
                _WebView.SetWebViewClient(new JavascriptWebViewClient(Element.JavascriptFunction, AuthenticationCallBack));
                // Points the interop's requests at CallMethod, then hands its controller to the
                // element so shared code can call into the page.
                _XamarinInterop = new JavascriptInterop() { CallMethodActionRequest = CallMethod };
                Element.RegisterAction(_XamarinInterop.UserContentController);
                Element.OnLoadUrlRequest = LoadUri;
                LoadUri(Element.Uri);
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == HybridWebView.UriProperty.PropertyName)
            {
                LoadUri(Element.Uri);
            }
        }

        /// <summary>
        /// Loads the site's page of uri: a path ("/...") or a route of the designer ("#/...").
        /// </summary>
        void LoadUri(string uri)
        {
            if (!string.IsNullOrEmpty(uri) && _WebView != null)
            {
                // BaseUrl and uri are joined with no separator, so uri must bring its own leading
                // "/" or "#".
                _currentUrl = Zalmelix.Shared.Statics.BaseUrl + uri;
                _WebView.LoadUrl(_currentUrl);
            }
        }

        protected void AuthenticationCallBack(string payload)
        {
            // The payload goes in as a script expression, not as a quoted string, so it must be
            // valid JSON; the target origin comes from the frame's src, so only a frame at that
            // origin receives the message.
            string javascript = string.Format("(function(){{var frame=document.getElementById('create-designer');frame.contentWindow.postMessage({0}, new URL(frame.src, document.baseURI).origin);}})();", payload);
            _WebView?.EvaluateJavascript(javascript, null);
        }

        protected void CallMethod(string methodName, string jsonPayload, string description, Action<string> error = null)
        {
            string scriptString;
            try
            {
                if (!string.IsNullOrEmpty(jsonPayload))
                {
                    // For example, methodName "add" with payload "[1]" runs
                    // "ZalmelixCreate_ApplePhotosInterop.add([1])"; an empty payload sends
                    // nothing.
                    scriptString = "ZalmelixCreate_ApplePhotosInterop" + "." + methodName + "(" + jsonPayload + ")";
                    if (_WebView != null)
                    {
                        // On KitKat and later the call is posted to the main thread, since a
                        // WebView must be driven from the UI thread; older versions load a
                        // javascript: URL on the current thread instead.
                        if (Build.VERSION.SdkInt >= BuildVersionCodes.Kitkat)
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                if (!_isDisposed)
                                {
                                    _WebView?.EvaluateJavascript(scriptString, null);
                                }
                            });
                        }
                        else
                        {
                            if (!_isDisposed)
                            {
                                _WebView?.LoadUrl("javascript:" + scriptString);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                error(e.Message);
            }
        }

        public void ProgressUpdate(int newProgress)
        {
            System.Console.WriteLine($"Progress: {newProgress}");
        }

        void LogoutAction(bool obj)
        {
            if (obj)
            {
                Settings.ClearAllSettings();
                _hybridWebView.CloseWebViewActionRequest();
            }
        }

        void BuildCookieObject()
        {
            CookieManager cookieManager = CookieManager.Instance;
            cookieManager.SetAcceptCookie(true);
            // Stored cookies are cleared first, so only those from UserInfo.CookieJar are sent.
            if (cookieManager.HasCookies)
            {
                cookieManager.RemoveAllCookies(ValueCallback);
            }
            foreach (CustomContainer cookie in UserInfo.CookieJar.Cookies)
            {
                // Each cookie is keyed by its Domain and set as a bare "name=value", without path
                // or expiry.
                cookieManager.SetCookie(cookie.Domain, cookie.Name + "=" + cookie.Value, null);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The flag is set first, so any main-thread call already queued sees it and skips the
            // WebView.
            _isDisposed = true;
            if (Control != null)
            {
                // Removes the bridge, so page scripts can no longer call postMessage after
                // disposal.
                Control.RemoveJavascriptInterface("createInterop");
            }
            if (_hybridWebView != null)
            {
                _hybridWebView.Cleanup();
            }
            if (_CreateInterop != null && _XamarinInterop != null)
            {
                _CreateInterop = null;
                _XamarinInterop = null;
            }
            base.Dispose(disposing);
        }
    }
}
