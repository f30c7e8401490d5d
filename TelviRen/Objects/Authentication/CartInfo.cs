using Newtonsoft.Json;

namespace TelviRen.Objects.Authentication
{
    /// <summary>
    /// The shopping cart as the site reports it.
    /// </summary>
    public class CartInfo : BaseObject
    {
        [JsonProperty("totalQty")]
        public int TotalQty { get; set; }
    }
}
