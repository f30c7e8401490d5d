// Stands in for android.app.Service: a component that runs without a screen.
using Android.Content;

namespace Android.App
{
    public class Service : Context
    {
    }
}
