using TelviRen.Interface;

[assembly: Xamarin.Forms.Dependency(typeof(TelviRen.Android.Abstraction.ClearCookies_Android))]
namespace TelviRen.Android.Abstraction
{
    /// <summary>
    /// Clears the web view's cookie store.
    /// </summary>
    public class ClearCookies_Android : IClearCookies
    {
        public void ClearAllCookies() => global::Android.Webkit.CookieManager.Instance.RemoveAllCookies(null);
    }
}
