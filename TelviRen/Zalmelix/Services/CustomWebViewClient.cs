namespace Zalmelix.Services
{
    /// <summary>
    /// The shared side of a web view client: what a Logger logs for when no native web view is
    /// at hand.
    /// </summary>
    public class CustomWebViewClient
    {
    }
}
