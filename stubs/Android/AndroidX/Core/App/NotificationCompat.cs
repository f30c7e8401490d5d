// Stands in for AndroidX's NotificationCompat: its builder makes a notification holding the channel,
// title, text, large icon and the intent it opens.
using Android.App;
using Android.Content;
using Android.Graphics;

namespace AndroidX.Core.App
{
    public static class NotificationCompat
    {
        public const int PriorityHigh = 1;
        public const int VisibilityPublic = 1;

        public class Builder : Java.Lang.Object
        {
            readonly Notification notification = new Notification();

            public Builder(Context context, string channelId)
            {
                notification.ChannelId = channelId;
            }

            public Builder SetContentTitle(string title)
            {
                notification.Title = title;
                return this;
            }

            public Builder SetContentText(string text)
            {
                notification.Text = text;
                return this;
            }

            public Builder SetContentIntent(PendingIntent intent)
            {
                notification.ContentIntent = intent;
                return this;
            }

            public Builder SetLargeIcon(Bitmap icon)
            {
                notification.LargeIcon = icon;
                return this;
            }

            public Builder SetChannelId(string channelId)
            {
                notification.ChannelId = channelId;
                return this;
            }

            /// <summary>
            /// These five setters ignore their arguments and just return the builder, unlike
            /// AndroidX, where auto-cancel, priority, vibration, defaults and visibility are stored
            /// on the notification that Build makes.
            /// </summary>
            public Builder SetAutoCancel(bool autoCancel) => this;

            public Builder SetPriority(int priority) => this;

            public Builder SetVibrate(long[] pattern) => this;

            public Builder SetDefaults(int defaults) => this;

            public Builder SetVisibility(int visibility) => this;

            public Notification Build() => notification;
        }
    }
}
