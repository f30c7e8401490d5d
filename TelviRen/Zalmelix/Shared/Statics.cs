using System;
using TelviRen.Objects.Custom;

namespace Zalmelix.Shared
{
    /// <summary>
    /// Texts, icon names and addresses shared by the pages, and the JSON the web page gets back
    /// from an upload.
    /// </summary>
    public static class Statics
    {
        /// <summary>
        /// Environment variable that points the app at another copy of the site, such as a local
        /// one for runs and tests. When it is not set, the production address is used.
        /// </summary>
        public const string BaseUrlSettingName = "ZALMELIX_BASE_URL";
        public const string ProductionBaseUrl = "https://www.zalmelix.com";

        public static string BaseUrl => (Environment.GetEnvironmentVariable(BaseUrlSettingName) ?? ProductionBaseUrl).TrimEnd('/');

        public const string ApplicationProjectType = "applephotos";
        public const string NotificationId = "zalmelix-notifications";
        public const string AuthFragmentName = "social-media-auth";

        public const string GuestText = "Guest";
        public const string LoginText = "Log in";
        public const string LoginOutText = "Log out";
        public const string LoggedInAsText = "Logged in as {0}";
        public const string GoToCartText = "Go to cart";
        public const string ZalmelixHomeText = "Home";
        public const string CloseMenuText = "Close menu";
        public const string SavedProjectPageTitle = "Saved Projects";
        public const string UploadYourPhotos = "Upload Your Photos";
        public const string FilterTemplatesText = "Filter Templates";

        public const string ChevronGrayIcon = "ChevronGrayIcon.png";
        public const string ToolbarIconSource = "ZalmelixLogo.png";
        public const string UploadIconSource = "UploadIcon.png";
        public const string UploadButtonIconPath = "UploadIcon.png";
        public const string SavedProjectIconSource = "SavedProjectIcon.png";
        public const string SavedProjectIconPath = "SavedProjectIcon.png";

        public static Guid GetGuid => Guid.NewGuid();

        /// <summary>
        /// Turns a route such as "existing-project/" into "/existing-project", so that callers can
        /// add "/{id}" after it.
        /// </summary>
        public static string GetUrl(string path)
        {
            return "/" + path.Trim('/');
        }

        public static string UploadCompleteObject(string assetId, string imageId, int autoOrientRotation)
        {
            return new ZalmelixDictionary<string, object>().AddAsNew("id", assetId).AddAsNew("status", "complete")
                .AddAsNew("imageId", imageId).AddAsNew("autoOrientRotation", autoOrientRotation).ToJsonString();
        }

        public static string UploadErrorObject(string assetId, string message)
        {
            return new ZalmelixDictionary<string, object>().AddAsNew("id", assetId).AddAsNew("status", "error")
                .AddAsNew("message", message).ToJsonString();
        }
    }
}
