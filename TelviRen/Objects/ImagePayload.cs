/*
 * Carries image data as a JSON object with four properties mapped to camel-case keys: a size
 * limit, an id, a quality flag and a base64 URL string.
 */
namespace TelviRen.Objects
{
    using Newtonsoft.Json;

    public class ImagePayload : BaseObject
    {
        [JsonProperty("maxSize")]
        public long MaxSize { get; set; }

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("highQuality")]
        public bool HighQuality { get; set; }

        [JsonProperty("base64Url")]
        public string Base64Url { get; set; }
    }
}
