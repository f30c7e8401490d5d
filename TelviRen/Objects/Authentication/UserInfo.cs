using System;
using System.Net;

namespace TelviRen.Objects.Authentication
{
    /// <summary>
    /// The signed-in user's cached cart and the site's cookies, shared by the whole app.
    /// </summary>
    public static class UserInfo
    {
        private static CustomListContainer _cookieJar;

        public static CartInfo CartInfo { get; set; }

        /// <summary>
        /// Never null: an empty jar stands in until cookies are stored or loaded.
        /// </summary>
        public static CustomListContainer CookieJar
        {
            get => _cookieJar ?? (_cookieJar = new CustomListContainer());
            set => _cookieJar = value;
        }

        /// <summary>
        /// Copies the cookies that the container holds for the uri's host into the jar; a cookie
        /// with a name already in the jar for that host replaces it.
        /// </summary>
        public static void AddItemsToCookieJar(Uri uri, CookieContainer container)
        {
            foreach (Cookie cookie in container.GetCookies(uri))
            {
                CookieJar.Cookies.RemoveAll(c => c.Name == cookie.Name && c.Domain == uri.Host);
                CookieJar.Cookies.Add(new CustomContainer() { Name = cookie.Name, Value = cookie.Value, Domain = uri.Host });
            }
        }

        public static CookieContainer GetAsCookieCollection()
        {
            var container = new CookieContainer();

            foreach (var cookie in CookieJar.Cookies)
            {
                container.Add(new Cookie(cookie.Name, cookie.Value, "/", cookie.Domain));
            }

            return container;
        }
    }
}
