// Stands in for Android's permission answer values (PackageManager.PERMISSION_GRANTED / DENIED).
namespace Android.Content.PM
{
    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }
}
