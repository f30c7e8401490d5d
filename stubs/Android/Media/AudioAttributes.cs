// Stands in for android.media.AudioAttributes: how a sound is used (nothing sounds here).
namespace Android.Media
{
    public class AudioAttributes : Java.Lang.Object
    {
        public class Builder : Java.Lang.Object
        {
            public Builder SetContentType(AudioContentType contentType) => this;

            public Builder SetUsage(AudioUsageKind usage) => this;

            public AudioAttributes Build() => new AudioAttributes();
        }
    }

    public enum AudioContentType
    {
        Sonification = 4
    }

    public enum AudioUsageKind
    {
        Notification = 5
    }
}
