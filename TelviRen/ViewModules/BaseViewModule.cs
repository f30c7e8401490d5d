using System.ComponentModel;
using System.Windows.Input;
using TelviRen.Interface;

namespace TelviRen.ViewModules
{
    /// <summary>
    /// Base of the screen models. Properties raise no change events by themselves; controllers call
    /// OnPropertyChanged by name after they change one.
    /// </summary>
    public class BaseViewModule : IViewModel, INotifyPropertyChanged
    {
        public ICommand CloseCommand { get; set; }
        public bool IsBusy { get; set; }
        /// <summary>
        /// Set once the page's controller has asked the platform to close.
        /// </summary>
        public bool IsClosed { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
