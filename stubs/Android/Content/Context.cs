// Stands in for android.content.Context: the app's resources, its content (MediaStore), its own files
// folder and its system services (the notification manager).
using System;
using System.IO;
using Android.App;
using Android.Content.Res;

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public const string NotificationService = "notification";

        static readonly NotificationManager notificationManager = new NotificationManager();
        static readonly Lazy<Java.IO.File> filesDir = new Lazy<Java.IO.File>(() => new Java.IO.File(Directory.CreateDirectory(
            Environment.GetEnvironmentVariable("TELVIREN_APP_DIR") ?? Path.Combine(Path.GetTempPath(), "telviren-" + Guid.NewGuid().ToString("N"))).FullName));

        public Resources Resources { get; } = new Resources();

        public ContentResolver ContentResolver { get; } = new ContentResolver();

        /// <summary>
        /// The app's own folder: TELVIREN_APP_DIR, or a new temporary folder for this process.
        /// </summary>
        public Java.IO.File FilesDir => filesDir.Value;

        public int GetColor(int id) => Resources.GetColor(id);

        public Java.Lang.Object GetSystemService(string name) => name == NotificationService ? notificationManager : null;
    }
}
