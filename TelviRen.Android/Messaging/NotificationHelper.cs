/*
 * Shows a high-priority local notification for shared code, which finds this class through the
 * Xamarin.Forms dependency service. CreateNotification builds a tap intent that reopens
 * MainActivity and builds the notification with title, text, icon and public visibility. On
 * Android 8.0 and later it also creates the channel the notification must belong to, and then it
 * posts the notification. Any exception is passed to the crash service instead of reaching the
 * caller.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.OS;
using AndroidX.Core.App;
using Zalmelix.Shared;
using TelviRen.Interface;
using System;

[assembly: Xamarin.Forms.Dependency(typeof(TelviRen.Android.Messaging.NotificationHelper))]
namespace TelviRen.Android.Messaging
{
    class NotificationHelper : INotification
    {
        private Context mContext { get; set; }
        public NotificationHelper()
        {
            mContext = global::Android.App.Application.Context;
        }

        NotificationCompat.Builder mBuilder { get; set; }
        public void CreateNotification(string title, string message)
        {
            try
            {
                Intent intent = new Intent(mContext, typeof(MainActivity));
                // ClearTop brings an existing MainActivity forward and closes the activities above
                // it, instead of stacking a new one.
                intent.AddFlags(ActivityFlags.ClearTop);
                // The extra's key is the title and its value is the message, so code reading the
                // intent must already know the title to find the text.
                intent.PutExtra(title, message);
                // OneShot lets this pending intent be sent only once.
                PendingIntent pendingIntent = PendingIntent.GetActivity(mContext, 0, intent, PendingIntentFlags.OneShot);
                var alarmAttributes = new AudioAttributes.Builder()
                    .SetContentType(AudioContentType.Sonification)
                    .SetUsage(AudioUsageKind.Notification)
                    .Build();

                // On Android 8.0 and later the channel's settings decide sound and vibration, so
                // these builder values only matter on older versions.
                mBuilder = new NotificationCompat.Builder(mContext, Statics.NotificationId)
                    .SetContentTitle(title)
                    .SetAutoCancel(true)
                    .SetContentTitle(title)
                    .SetContentText(message)
                    .SetPriority(NotificationCompat.PriorityHigh)
                    .SetVibrate(new long[0])
                    .SetDefaults((int)NotificationDefaults.Sound | (int)NotificationDefaults.Vibrate)
                    .SetVisibility(NotificationCompat.VisibilityPublic)
                    .SetContentIntent(pendingIntent);
                mBuilder.SetLargeIcon(BitmapFactory.DecodeResource(mContext.Resources, TelviRen.Android.Resource.Drawable.AppIcon));
                var notificationManager = mContext.GetSystemService(Context.NotificationService) as NotificationManager;
                if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
                {
                    var importance = NotificationImportance.High;
                    // The channel name is the current title; re-creating a channel with an
                    // existing ID updates its name but not its importance.
                    var channel = new NotificationChannel(Statics.NotificationId, title, importance);
                    channel.EnableLights(true);
                    channel.EnableVibration(true);
                    channel.SetShowBadge(true);
                    channel.Importance = NotificationImportance.High;
                    channel.SetVibrationPattern(new long[] { 100, 200, 300, 400, 500, 400, 300, 200, 400 });
                    // When the manager is null the channel is skipped, and the Notify call below
                    // throws into the catch.
                    if (notificationManager != null)
                    {
                        mBuilder.SetChannelId(Statics.NotificationId);
                        notificationManager.CreateNotificationChannel(channel);
                    }
                }
                // Notification id 0 is always used, so each new notification replaces the previous
                // one. If the service lookup returned null this line throws, and the catch reports
                // the error.
                notificationManager.Notify(0, mBuilder.Build());
            }
            catch (Exception ex)
            {
                // Errors are reported rather than rethrown, so a caller can't tell whether the
                // notification was shown.
                TelviRen.Services.CrashService.Error(ex);
            }
        }

    }
}
