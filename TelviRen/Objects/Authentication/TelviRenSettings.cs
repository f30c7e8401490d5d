using Newtonsoft.Json;

namespace TelviRen.Objects.Authentication
{
    /// <summary>
    /// The sign-in settings of the site's session for this device, as the cart-info answer gives them.
    /// </summary>
    public class TelviRenSettings : BaseObject
    {
        [JsonProperty("sessionToken")]
        public string SessionToken { get; set; }

        [JsonProperty("deviceToken")]
        public string DeviceToken { get; set; }
    }
}
