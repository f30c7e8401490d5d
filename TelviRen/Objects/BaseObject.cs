using Newtonsoft.Json;

namespace TelviRen.Objects
{
    /// <summary>
    /// Base of the objects that travel as JSON.
    /// </summary>
    public class BaseObject
    {
        public string ToJsonString()
        {
            return JsonConvert.SerializeObject(this);
        }

        public static T FromJsonString<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
