/*
 * Lets shared code close the app: it finishes the current activity and every activity below it in
 * its task, doing nothing when no activity is tracked.
 */
using TelviRen.Interface;
using Plugin.CurrentActivity;

[assembly: Xamarin.Forms.Dependency(typeof(TelviRen.Android.Abstraction.ApplicationControls_Android))]
namespace TelviRen.Android.Abstraction
{
	public class ApplicationControls_Android : IApplicationControls
	{
		public void CloseApplication() =>
			CrossCurrentActivity.Current?.Activity?.FinishAffinity();
	}
}
