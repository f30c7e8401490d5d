// Stands in for android.app.Activity: its life (create, resume, pause, finish) as the stand-in phone
// drives it, Back, the permission request answered by the phone, its fragments and its content view.
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Stub;
using Android.Views;

namespace Android.App
{
    public class Activity : Context
    {
        public Activity()
        {
            FragmentManager = new FragmentManager(this);
        }

        public FragmentManager FragmentManager { get; }

        public LayoutInflater LayoutInflater => LayoutInflater.From(this);

        public bool IsFinishing { get; private set; }

        internal View ContentView { get; private set; }

        public void SetContentView(View view)
        {
            ContentView = view;
        }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        internal void Create() => OnCreate(null);

        internal void Resume() => OnResume();

        internal void Pause() => OnPause();

        public virtual void OnBackPressed() => Finish();

        public void Finish()
        {
            IsFinishing = true;
        }

        public void FinishAffinity() => Finish();

        /// <summary>
        /// The phone answers on the main thread: granted unless Phone.GrantPermissions is false.
        /// </summary>
        public void RequestPermissions(string[] permissions, int requestCode)
        {
            Permission answer = Phone.GrantPermissions ? Permission.Granted : Permission.Denied;
            Phone.Post(() => OnRequestPermissionsResult(requestCode, permissions, permissions.Select(p => answer).ToArray()));
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }
    }
}
