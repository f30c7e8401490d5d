/*
 * Watches a sign-in WebView and pulls the token response out of the page once the sign-in flow
 * finishes. When a page whose URL contains "getToken.php?code=" finishes loading,
 * AuthWebViewClient runs script that parses the element "gapiresponse". CustomAuthCallBack
 * receives the result, and if its text contains "token" it reports success and then passes that
 * text on.
 */
using Android.Webkit;
using TelviRen.Service;
using System;

namespace TelviRen.Android
{
    public class AuthWebViewClient : WebViewClient
    {
        private Action<string> AuthenticationCallBack;
        private Action<bool> LogginSuccess;
        public AuthWebViewClient(Action<string> authenticationCallBack, Action<bool> loggingSuccess)
        {
            AuthenticationCallBack = authenticationCallBack;
            LogginSuccess = loggingSuccess;
        }
        public override void OnPageFinished(WebView view, string url)
        {
            base.OnPageFinished(view, url);
            // Only pages on this path are read, so every other page in the flow loads without any
            // script being run.
            if (url.Contains("getToken.php?code="))
            {
                // EvaluateJavascript returns the value of the expression serialized as JSON, so
                // the parsed object comes back to OnReceiveValue as a JSON string.
                view.EvaluateJavascript("JSON.parse(document.getElementById('gapiresponse').innerHTML);", new CustomAuthCallBack(AuthenticationCallBack, LogginSuccess));
            }

        }
    }

    public class CustomAuthCallBack : Java.Lang.Object, IValueCallback
    {
        internal Action<string> AuthenticationCallBack;
        internal Action<bool> LogginSuccess;
        public CustomAuthCallBack(Action<string> authenticationCallBack, Action<bool> loggingSuccess)
        {
            AuthenticationCallBack = authenticationCallBack;
            LogginSuccess = loggingSuccess;
        }

        public void OnReceiveValue(Java.Lang.Object value)
        {
            if (value != null)
            {
                var json = value.ToString();
                if (!string.IsNullOrEmpty(json))
                {
                    // A result without "token" is dropped silently, so neither callback fires for
                    // it.
                    if (json.Contains("token"))
                    {
                        // Success is reported before the payload is passed on.
                        LogginSuccess(true);
                        AuthenticationCallBack(json);
                    }
                }
            }
        }
    }
}
