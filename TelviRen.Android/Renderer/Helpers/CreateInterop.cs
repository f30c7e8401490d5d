/*
 * Acts as the script bridge that the renderer adds as "createInterop": a page call to
 * createInterop.postMessage(text) passes the text to the element's InvokeAction. The renderer is
 * held weakly, so once it is collected, calls do nothing.
 */
using Android.Webkit;
using Java.Interop;
using TelviRen.Android.Renderer.Driod;
using System;

namespace TelviRen.Android.Renderer.Helpers
{
	public class CreateInterop : Java.Lang.Object
	{
		readonly WeakReference<HybridWebViewRenderer> hybridWebViewRenderer;

		public CreateInterop(HybridWebViewRenderer hybridRenderer)
		{
			hybridWebViewRenderer = new WeakReference<HybridWebViewRenderer>(hybridRenderer);
		}

		[JavascriptInterface]
		[Export("postMessage")]
		public void PostMessage(string message)
		{
			if (hybridWebViewRenderer != null && hybridWebViewRenderer.TryGetTarget(out HybridWebViewRenderer hybridRenderer))
			{
				hybridRenderer.Element?.InvokeAction(message);
			}
		}
	}
}
