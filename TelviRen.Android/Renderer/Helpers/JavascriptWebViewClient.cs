/*
 * Acts as the WebView client for the hybrid view. It runs the element's script each time a page
 * becomes visible. It hides the app toolbar on order pages and shows it again on the shopping cart
 * page. Links to an "imagehostapi" host open in a full-screen sign-in dialog instead of the main
 * view, whose results go to AuthenticationCallBack, and LoggedInSuccess closes that dialog.
 */
using Android.Graphics;
using Android.Webkit;
using TelviRen.Module;
using TelviRen.Objects.Authentication;
using TelviRen.Objects.Custom;
using System;
using System.Collections.Generic;
using Plugin.CurrentActivity;
using TelviRen.Services;

namespace TelviRen.Android.Renderer.Helpers
{
    public class JavascriptWebViewClient : WebViewClient
	{
		public Action<string> AuthenticationCallBack;
		[Obsolete]
		public SocialMediaAuthWebView WebDialog { get; set; }

		string _javascript { get; set; }
		bool _isToolbarHidden { get; set; }
		public JavascriptWebViewClient(string javascript, Action<string> authenticationCallBack)
		{
			AuthenticationCallBack = authenticationCallBack;
			_javascript = javascript;
		}

		public override void OnPageCommitVisible(global::Android.Webkit.WebView view, string url)
		{
			base.OnPageCommitVisible(view, url);
			// Fires for each navigation, so the script is run again on every page.
			view.EvaluateJavascript(_javascript, null);
		}
		public override void DoUpdateVisitedHistory(global::Android.Webkit.WebView view, string url, bool isReload)
		{
			// URLs are compared in lowercase; the cart page shows the toolbar only if this client
			// hid it, and any URL containing "order?" hides it.
			if (url != null &&	url.ToLower().EndsWith("shoppingcartmobile/shoppingcart.aspx"))
			{
					if (_isToolbarHidden)
					{
						App.HideShowToolBar(true);
						_isToolbarHidden = false;
					}
			}
			else if (url != null && url.ToLower().Contains("order?"))
			{
					App.HideShowToolBar(false);
					_isToolbarHidden = true;
			}
			base.DoUpdateVisitedHistory(view, url, isReload);
		}
		public override void OnPageStarted(global::Android.Webkit.WebView view, string url, Bitmap favicon)
		{
			base.OnPageStarted(view, url, favicon);
		}
		public override void OnReceivedHttpError(WebView view, IWebResourceRequest request, WebResourceResponse errorResponse)
		{
			base.OnReceivedHttpError(view, request, errorResponse);
		}
		public override void OnReceivedSslError(WebView view, SslErrorHandler handler, global::Android.Net.Http.SslError error)
		{
			base.OnReceivedSslError(view, handler, error);
		}

		[Obsolete]
		public override bool ShouldOverrideUrlLoading(global::Android.Webkit.WebView view, IWebResourceRequest request)
		{
			try
			{
				// The host is matched by substring, so any host containing "imagehostapi" opens
				// the dialog.
				if (request.Url.Host.Contains("imagehostapi"))
				{
					var url = request.Url.ToString();
					request.Dispose();
					WebDialog = SocialMediaAuthWebView.NewInstance(url, AuthenticationCallBack, LoggedInSuccess);
					var fragmentTransaction = CrossCurrentActivity.Current.Activity.FragmentManager.BeginTransaction();
					// An earlier dialog with the same tag is removed in the same transaction, so
					// at most one is shown.
					var prev = CrossCurrentActivity.Current.Activity.FragmentManager.FindFragmentByTag(Zalmelix.Shared.Statics.AuthFragmentName);
					if (prev != null)
					{
						fragmentTransaction.Remove(prev);
					}
					WebDialog.Show(fragmentTransaction, Zalmelix.Shared.Statics.AuthFragmentName);
					// Returning true stops the main WebView from loading this URL itself.
					return true;
				}
			}
			catch (Exception ex)
			{
				// After an error is reported, the base decision applies, so the main view may load
				// the URL.
				CrashService.Error(ex, new ZalmelixDictionary<string, object>().AddAsNew("ShouldOverrideUrlLoading", ex.Message).ToStringStringDictionary());
			}
			return base.ShouldOverrideUrlLoading(view, request);
		}

		[Obsolete]
		public void LoggedInSuccess(bool success)
		{
			// Checking IsAdded skips a dialog that has already left its activity.
			if (success && WebDialog != null && WebDialog.IsAdded)
			{
				// A back press cancels the dialog, which closes it.
				WebDialog.Dialog.OnBackPressed();
			}
		}
	}
}
