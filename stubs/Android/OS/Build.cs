// Stands in for android.os.Build: the stand-in phone runs Android 10 (API 29).
namespace Android.OS
{
    public static class Build
    {
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Q;
        }
    }

    public enum BuildVersionCodes
    {
        Kitkat = 19,
        O = 26,
        Q = 29
    }
}
