/*
 * ListView that runs ItemClickCommand with the tapped item on every ItemTapped event, then clears
 * the selection.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace TelviRen.CustomRenderer
{
    public class ZalmelixListView : ListView
    {
        public static BindableProperty ItemClickCommandProperty = BindableProperty.Create(propertyName: "ItemClickCommand",
                                                                                           returnType: typeof(ICommand),
                                                                                           declaringType: typeof(ZalmelixListView));
        public ICommand ItemClickCommand
        {
            get
            {
                return (ICommand)GetValue(ItemClickCommandProperty);
            }
            set
            {
                SetValue(ItemClickCommandProperty, value);
            }
        }
        public ZalmelixListView()
        {
            base.ItemTapped += OnItemTaped;
        }

        private void OnItemTaped(object sender, ItemTappedEventArgs e)
        {
            if(e.Item != null)
            {
                ItemClickCommand?.Execute(e.Item);
                // Clearing the selection keeps the row from staying selected. ItemTapped fires on
                // every tap, so the same row can be tapped again.
                SelectedItem = null;
            }
        }
    }
}
