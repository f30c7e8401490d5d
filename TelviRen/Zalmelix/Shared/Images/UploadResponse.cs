using Newtonsoft.Json;
using TelviRen.Objects;

namespace Zalmelix.Shared.Images
{
    /// <summary>
    /// The uploader's answer to a photo upload.
    /// </summary>
    public class UploadResponse : BaseObject
    {
        [JsonProperty("success")]
        public bool Success { get; set; }

        [JsonProperty("imageid")]
        public string Imageid { get; set; }

        [JsonProperty("autoOrientRotation")]
        public int AutoOrientRotation { get; set; }
    }
}
