// Stands in for Android.Provider.MediaStore: the content address of the device's pictures.
namespace Android.Provider
{
    public sealed class MediaStore
    {
        public sealed class Images
        {
            public sealed class Media
            {
                public static global::Android.Net.Uri ExternalContentUri { get; } = global::Android.Net.Uri.Parse("content://media/external/images/media");
            }
        }
    }
}
