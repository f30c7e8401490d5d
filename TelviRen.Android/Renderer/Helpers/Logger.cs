/*
 * Error and Log both write the message to the console first, then pass it to WebLog with the level
 * name "error" or "log" respectively.
 */
using Android.Webkit;
using Zalmelix.Interface;
using System;

namespace TelviRen.Android.Renderer.Helpers
{
	/// <summary>
	/// Logs to the console. The web-console call does nothing.
	/// </summary>
	class Logger : ILogger
	{
		private WebView _webView;

		public Logger(WebView webView)
		{
			_webView = webView;
		}

		public void Error(string message)
		{
			System.Console.WriteLine(message);
			WebLog(message, "error");
		}

		public void Log(string message)
		{
			System.Console.WriteLine(message);
			WebLog(message, "log");
		}

		private void WebLog(string message, string consoleMethod)
		{
		}
	}
}
