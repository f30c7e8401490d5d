/*
 * CollectionView that turns a selection into a command call. On each SelectionChanged it runs
 * ItemClickCommand with the first selected item, then clears the selection so the same item can be
 * chosen again.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace TelviRen.CustomRenderer
{
    public class ZalmelixCollectionView : CollectionView
    {
        public static BindableProperty ItemClickCommandProperty = BindableProperty.Create(propertyName: "ItemClickCommand",
                                                                                           returnType: typeof(ICommand),
                                                                                           declaringType: typeof(ZalmelixCollectionView));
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
        public ZalmelixCollectionView()
        {
            SelectionChanged += OnItemTapedChanged;
        }

        private void OnItemTapedChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing SelectedItem raises SelectionChanged again with an empty selection; this
            // check skips that second event. With several items selected, only the first is passed
            // on.
            if (e.CurrentSelection != null && e.CurrentSelection.Count > 0)
            {
                ItemClickCommand?.Execute(e.CurrentSelection[0]);
                // Cleared even when ItemClickCommand is null.
                SelectedItem = null;
            }
        }
    }
}
