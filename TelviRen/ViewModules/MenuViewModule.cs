/*
 * Holds the menu entries and the command run when a list item is clicked.
 */
using System.Windows.Input;
using System.Collections.Generic;
using TelviRen.Objects;

namespace TelviRen.ViewModules
{
    public class MenuViewModule : BaseViewModule
    {
        public List<MainPageMasterMenuItem> MenuItems { get; set; }
        public ICommand ListClicked { get; set; }
    }
}
