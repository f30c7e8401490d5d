// Stands in for android.app's notifications: the notification manager keeps the channels made and the
// notifications posted (by id) so that they can be seen; a pending intent holds the intent it starts.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;

namespace Android.App
{
    public class NotificationManager : Java.Lang.Object
    {
        public Dictionary<string, NotificationChannel> Channels { get; } = new Dictionary<string, NotificationChannel>();

        public Dictionary<int, Notification> Posted { get; } = new Dictionary<int, Notification>();

        public void CreateNotificationChannel(NotificationChannel channel)
        {
            // A channel whose id already exists is replaced whole here, whereas Android keeps the
            // existing channel and updates only some of its settings.
            Channels[channel.Id] = channel;
        }

        public void Notify(int id, Notification notification)
        {
            Posted[id] = notification;
            Console.WriteLine($"[notification] {notification.Title}: {notification.Text}");
        }
    }

    public class Notification : Java.Lang.Object
    {
        public string ChannelId { get; internal set; }

        public string Title { get; internal set; }

        public string Text { get; internal set; }

        public PendingIntent ContentIntent { get; internal set; }

        public Bitmap LargeIcon { get; internal set; }
    }

    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
            Name = name;
            Importance = importance;
        }

        public string Id { get; }

        public string Name { get; }

        public NotificationImportance Importance { get; set; }

        /// <summary>
        /// Lights, vibration, badge and pattern settings are dropped in this stub, whereas Android
        /// keeps them on the channel.
        /// </summary>
        public void EnableLights(bool lights)
        {
        }

        public void EnableVibration(bool vibration)
        {
        }

        public void SetShowBadge(bool showBadge)
        {
        }

        public void SetVibrationPattern(long[] pattern)
        {
        }
    }

    public class PendingIntent : Java.Lang.Object
    {
        /// <summary>
        /// The intent it starts.
        /// </summary>
        public Intent Intent { get; private set; }

        /// <summary>
        /// requestCode and flags are ignored here, whereas Android uses them to match and reuse
        /// pending intents.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) =>
            new PendingIntent { Intent = intent };
    }

    [Flags]
    public enum PendingIntentFlags
    {
        OneShot = 0x40000000
    }

    public enum NotificationImportance
    {
        High = 4
    }

    [Flags]
    public enum NotificationDefaults
    {
        Sound = 1,
        Vibrate = 2
    }
}
