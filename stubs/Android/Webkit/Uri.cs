// Stands in for Android.Net.Uri and Android.Net.Http.SslError: an address (the WebView's requests,
// MediaStore's content address) and the certificate error a client may be told of.
namespace Android.Net
{
    public class Uri
    {
        private readonly string text;

        private Uri(string text)
        {
            this.text = text;
        }

        public static Uri Parse(string uriString) => new Uri(uriString);

        public string Host => System.Uri.TryCreate(text, System.UriKind.Absolute, out var uri) ? uri.Host : null;

        public override string ToString() => text;
    }
}

namespace Android.Net.Http
{
    public class SslError
    {
    }
}
