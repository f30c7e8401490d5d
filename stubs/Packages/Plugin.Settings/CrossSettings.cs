// Stand-in for Plugin.Settings (not served by any registry here): the app's key/value store, kept in
// memory for the life of the process.
using System.Collections.Concurrent;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue);
        bool AddOrUpdateValue(string key, string value);
        void Remove(string key);
        void Clear();
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        public static ISettings Current { get; } = new MemorySettings();
    }

    class MemorySettings : ISettings
    {
        readonly ConcurrentDictionary<string, string> values = new ConcurrentDictionary<string, string>();

        public string GetValueOrDefault(string key, string defaultValue)
        {
            return values.TryGetValue(key, out var value) ? value : defaultValue;
        }

        public bool AddOrUpdateValue(string key, string value)
        {
            values[key] = value;
            return true;
        }

        public void Remove(string key)
        {
            values.TryRemove(key, out _);
        }

        public void Clear()
        {
            values.Clear();
        }
    }
}
