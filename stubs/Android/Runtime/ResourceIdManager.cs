// Stands in for Xamarin.Android's ResourceIdManager: resource ids are found by name here, so there is
// nothing to update.
namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
        }
    }
}
