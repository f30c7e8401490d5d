// Stands in for android.os.Bundle: the saved state handed to OnCreate (none on this stand-in).
namespace Android.OS
{
    public sealed class Bundle : Java.Lang.Object
    {
    }
}
