// Stands in for Firebase Cloud Messaging's service: Firebase hands it each new registration token.
using Android.App;

namespace Firebase.Messaging
{
    public class FirebaseMessagingService : Service
    {
        public virtual void OnNewToken(string token)
        {
        }
    }
}
