using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TelviRen.Objects.Custom
{
    /// <summary>
    /// Dictionary for the web page's JSON payloads and for report values.
    /// </summary>
    public class ZalmelixDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
        /// <summary>
        /// Sets the value and returns this dictionary, so that calls can be chained.
        /// </summary>
        public ZalmelixDictionary<TKey, TValue> AddAsNew(TKey key, TValue value)
        {
            this[key] = value;
            return this;
        }

        /// <summary>
        /// Converts the value Json.NET parsed (long, double, bool, string, JObject, JArray) to T;
        /// default when the key is absent or its value is null.
        /// </summary>
        public T Get<T>(TKey key)
        {
            if (!TryGetValue(key, out TValue value) || value == null)
            {
                return default(T);
            }

            if (value is T typed)
            {
                return typed;
            }

            return JToken.FromObject(value).ToObject<T>();
        }

        /// <summary>
        /// Each value as text: strings as they are, anything else as its JSON.
        /// </summary>
        public Dictionary<string, string> ToStringStringDictionary()
        {
            var result = new Dictionary<string, string>();

            foreach (var pair in this)
            {
                result[pair.Key.ToString()] = pair.Value is string text ? text : JsonConvert.SerializeObject(pair.Value);
            }

            return result;
        }

        public string ToJsonString()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
