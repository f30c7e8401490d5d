/*
 * Holds the loading page's icon, which defaults to loadingIcon.png, its busy flag, and its two
 * commands.
 */
using System.Windows.Input;
namespace TelviRen.ViewModules
{
    public class LoadingPageViewModule : BaseViewModule
    {
        public string IconLocation { get; set; } = "loadingIcon.png";
        public bool IsLoading { get; set; }

        public ICommand PermissionSettingsLoadedCommand { get; set; }
        public ICommand UpdateCartInfoCommand { get; set; }
    }
}
