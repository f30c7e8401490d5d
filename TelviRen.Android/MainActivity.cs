using Android;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Plugin.CurrentActivity;
using System.Linq;
using Xamarin.Forms.Platform.Android;

namespace TelviRen.Android
{
    /// <summary>
    /// The activity Android starts: it sets Xamarin.Forms and the app going and asks for the storage
    /// permission, whose answer starts the loading page's cart refresh.
    /// </summary>
    [Activity(MainLauncher = true)]
    public class MainActivity : FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            CrossCurrentActivity.Current.Init(this, savedInstanceState);
            global::Xamarin.Forms.Forms.Init(this, savedInstanceState);
            DeviceDetails.AppTypeLoaded = DeviceDetails.AppTypeOption.Android;
            LoadApplication(new App());
            RequestPermissions(new[] { Manifest.Permission.ReadExternalStorage, Manifest.Permission.WriteExternalStorage }, App.PermissionHelper.RequestId);
        }

        /// <summary>
        /// Hands the answer to the app as Granted (0) / Denied (-1) values.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            App.OnRequestPermissionsResult(requestCode, permissions, grantResults.Select(g => (int)g).ToArray());
        }
    }
}
