using System.ComponentModel;
using System.Windows.Input;

namespace TelviRen.Interface
{
    /// <summary>
    /// Really basic view model
    /// </summary>
    public interface IViewModel
    {
        /// <summary>
        /// Controllers assign this in ActionLinks, and a later assignment replaces an earlier one.
        /// </summary>
        ICommand CloseCommand { get; set; }
        bool IsBusy { get; set; }
        /// <summary>
        /// Fires when a property has changed.
        /// </summary>
        event PropertyChangedEventHandler PropertyChanged;
    }
}
