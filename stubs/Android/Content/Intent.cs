// Stands in for android.content.Intent: the activity it starts, its flags and its string extras.
using System;
using System.Collections.Generic;

namespace Android.Content
{
    public class Intent : Java.Lang.Object
    {
        readonly Dictionary<string, string> extras = new Dictionary<string, string>();

        public Intent(Context packageContext, Type type)
        {
            ActivityType = type;
        }

        /// <summary>
        /// The activity class the intent starts (a ComponentName on Android).
        /// </summary>
        public Type ActivityType { get; }

        public ActivityFlags Flags { get; private set; }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent PutExtra(string name, string value)
        {
            extras[name] = value;
            return this;
        }

        public string GetStringExtra(string name) => extras.TryGetValue(name, out string value) ? value : null;
    }

    [Flags]
    public enum ActivityFlags
    {
        ClearTop = 0x04000000
    }
}
