namespace TelviRen
{
    /// <summary>
    /// Texts shown as page titles.
    /// </summary>
    public static class ProjectRes
    {
        public const string WebViewTitle = "Zalmelix";
    }
}
