/*
 * A chrome client with no overrides, so every callback keeps the base behavior.
 */
using Android.Webkit;

namespace TelviRen.Android
{
   public class AuthChromeClient : WebChromeClient
    {
        public AuthChromeClient()
        {
            
        }
    }
}
