/*
 * Platform checks compare a requested AppTypeOption with the static AppTypeLoaded value; until
 * that property is assigned it holds None (0), so IsIOS, IsAndroid and IsUWP all return false.
 */
using TelviRen.Views;
using Xamarin.Forms;

namespace TelviRen
{
    public static class DeviceDetails
    {
        public enum AppTypeOption
        {
            None = 0,
            Android = 1,
            UWP = 2,
            iOS = 3
        }
        public static AppTypeOption AppTypeLoaded {get;set;}

        public static bool IsIOS()
        {
            return IsDeviceType(AppTypeOption.iOS);
        }

        public static bool IsAndroid()
        {
            return IsDeviceType(AppTypeOption.Android);
        }

        public static bool IsUWP()
        {
            return IsDeviceType(AppTypeOption.UWP);
        }

        public static bool IsDeviceType(AppTypeOption passingType)
        {
            return passingType == AppTypeLoaded;
        }
    }
}
