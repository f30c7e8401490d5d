// Stands in for Android.Webkit.CookieManager: the WebViews' cookie store, kept in memory by the
// url (or domain) each cookie was set for.
using System.Collections.Generic;
using System.Linq;

namespace Android.Webkit
{
    public class CookieManager
    {
        private readonly Dictionary<string, Dictionary<string, string>> cookies = new Dictionary<string, Dictionary<string, string>>();

        public static CookieManager Instance { get; } = new CookieManager();

        public bool HasCookies => cookies.Count > 0;

        /// <summary>
        /// Cookies are always accepted here.
        /// </summary>
        public void SetAcceptCookie(bool accept)
        {
        }

        public void RemoveAllCookies(IValueCallback callback) => cookies.Clear();

        /// <summary>
        /// value is "name=value"; a cookie of the same name for the same url is replaced.
        /// </summary>
        public void SetCookie(string url, string value, IValueCallback callback)
        {
            if (!cookies.TryGetValue(url, out var jar))
            {
                cookies[url] = jar = new Dictionary<string, string>();
            }
            int split = value.IndexOf('=');
            jar[value.Substring(0, split)] = value.Substring(split + 1);
        }

        /// <summary>
        /// The cookies a page of url gets, as "a=1; b=2" (those set for the url itself or for its host); null when none.
        /// </summary>
        public string GetCookie(string url)
        {
            var host = System.Uri.TryCreate(url, System.UriKind.Absolute, out var uri) ? uri.Host : url;
            var found = cookies.Where(c => c.Key == url || c.Key == host).SelectMany(c => c.Value).Select(c => c.Key + "=" + c.Value).ToList();
            return found.Count == 0 ? null : string.Join("; ", found);
        }
    }
}
