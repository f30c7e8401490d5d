using System;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using Newtonsoft.Json.Linq;
using TelviRen;
using TelviRen.Objects.Authentication;
using TelviRen.Service;
using Zalmelix.Interface;
using Zalmelix.Services;

namespace Zalmelix.Shared.Web
{
    /// <summary>
    /// Asks the site for this device's session. GET {BaseUrl}/api/app/cart-info?deviceToken=T
    /// (plus the SSO delegate's values as query values) answers:
    /// {"success":true,"settings":{"sessionToken":"S","deviceToken":"T"},
    ///  "user":{"isGuest":true,"username":null,"firstname":null,"lastname":null},"cart":{"totalQty":0}}
    /// and sets the session cookie, which HttpService keeps in UserInfo's cookie jar.
    /// </summary>
    public class WebUrl
    {
        private readonly ILogger _logger;
        private readonly ISSOInfoDelegate _ssoInfoDelegate;

        public WebUrl(ILogger logger, ISSOInfoDelegate ssoInfoDelegate)
        {
            _logger = logger;
            _ssoInfoDelegate = ssoInfoDelegate;
        }

        /// <summary>
        /// Stores the answer's sign-in settings and user, then hands its cart to onSuccess. No
        /// answer, or one that can't be read, goes to onFailure with the reason.
        /// </summary>
        public async Task GetCartInfoAsync(Action<CartInfo> onSuccess, Action<string> onFailure)
        {
            var query = _ssoInfoDelegate.SSOInfoGetSSOAuthInfo()
                .Aggregate($"?deviceToken={Settings.GetDeviceToken(true)}", (q, p) => $"{q}&{HttpUtility.UrlEncode(p.Key)}={HttpUtility.UrlEncode(p.Value)}");
            var answer = await HttpService.GetRequestAsync($"{Statics.BaseUrl}/api/app/cart-info{query}", _logger);

            try
            {
                var json = JObject.Parse(answer ?? throw new Exception("No answer from the site"));

                if (!json.Value<bool>("success"))
                {
                    throw new Exception("The site refused the cart request");
                }

                Settings.SetTelviRenSettings(json["settings"].ToString());

                var user = json["user"];
                App.IsGuestUser = user.Value<bool>("isGuest");
                App.Username = App.IsGuestUser ? Statics.GuestText : user.Value<string>("username");
                App.Firstname = user.Value<string>("firstname");
                App.Lastname = user.Value<string>("lastname");

                onSuccess(json["cart"].ToObject<CartInfo>());
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message);
                onFailure(ex.Message);
            }
        }
    }
}
