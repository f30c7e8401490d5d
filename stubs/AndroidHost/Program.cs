// Does Android's part for TelviRen on this machine: launches MainActivity on the stand-in phone, answers
// its storage permission request (granted; --deny denies it) and prints what the screen shows once the
// app has settled. Toasts and dialogs print as they come.
using System;
using System.Linq;
using Android.Stub;
using TelviRen.Android;
using TelviRen.CustomRenderer;
using Xamarin.Forms;

namespace AndroidHost
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Phone.GrantPermissions = !args.Contains("--deny");
            MainActivity activity = Phone.Launch<MainActivity>();
            Phone.Settle();
            if (activity.IsFinishing)
            {
                Console.WriteLine("MainActivity finished: the app has closed.");
                return;
            }
            Page page = Phone.Page;
            Console.WriteLine("Screen: " + page.GetType().Name);
            foreach (string text in Phone.Texts(page))
            {
                Console.WriteLine("  " + text);
            }
            foreach (ImageBadge badge in Phone.Find<ImageBadge>(page))
            {
                Console.WriteLine("  Cart badge: " + badge.Count);
            }
        }
    }
}
