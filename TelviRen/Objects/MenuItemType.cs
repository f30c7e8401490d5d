using System.Linq;

namespace TelviRen.Objects
{
    /// <summary>
    /// Items avalable in the left menu of the zalmelix application
    /// </summary>
    public enum MenuItemType
    {
        ErrorPage = -1,
        ProductPage = 0,
        ProjectsPage = 1,
        // Web Page Used to display windows from zalmelix using zalmelix.shared.js
        WebPage = 3,
        /// <summary>
        /// Values after WebPage continue from 3, so LoadingPage is 4, MenuPage 5, Browse 6,
        /// CloseMenu 7 and UserLoginLable 8.
        /// </summary>
        LoadingPage,
        MenuPage,
        Browse,
        CloseMenu,
        UserLoginLable,
    }
}
