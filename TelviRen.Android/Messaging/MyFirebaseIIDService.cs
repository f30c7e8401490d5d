/*
 * Stores each new Firebase Cloud Messaging registration token in Settings.FCMToken as the platform
 * issues it; nothing is sent over the network here.
 */
using Android.App;
using Firebase.Messaging;
using TelviRen.Service;

namespace TelviRen.Android.Messaging
{
	[Service]
    public class MyFirebaseIIDService : FirebaseMessagingService
    {
        private const string TAG = "MyFirebaseIIDService";
        public override void OnNewToken(string refreshedToken)
        {
            base.OnNewToken(refreshedToken);
            SendRegistrationToServer(refreshedToken);
        }
        void SendRegistrationToServer(string refreshedToken)
        {
            Settings.FCMToken = refreshedToken;
        }
    }
}
