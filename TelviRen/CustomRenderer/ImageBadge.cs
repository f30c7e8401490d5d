/*
 * Extends the Forms Image with five bindable properties that describe a numeric badge: a count,
 * whether to show it, whether to hide it at zero, and its fill and text colors. Each is registered
 * with BindableProperty.Create in one-way mode with no change callback, so this class only stores
 * the values, and drawing the badge from them happens outside it.
 */
using Xamarin.Forms;

namespace TelviRen.CustomRenderer
{
    public class ImageBadge : Image
    {
        /// <summary>
        /// Defaults to 0. The name passed to Create matches the Count property, so bindings and
        /// change notifications resolve to it.
        /// </summary>
        public static readonly BindableProperty CountProperty =
           BindableProperty.Create("Count", typeof(int), typeof(ImageBadge), 0, BindingMode.OneWay);

        public int Count
        {
            get { return (int)GetValue(CountProperty); }
            set { SetValue(CountProperty, value); }
        }

        /// <summary>
        /// Defaults to true, so the badge stays requested unless a binding or setter turns it off.
        /// </summary>
        public static readonly BindableProperty ShowBadgeProperty =
           BindableProperty.Create("ShowBadge", typeof(bool), typeof(ImageBadge), true, BindingMode.OneWay);

        public bool ShowBadge
        {
            get { return (bool)GetValue(ShowBadgeProperty); }
            set { SetValue(ShowBadgeProperty, value); }
        }

        public static readonly BindableProperty HideIfZeroProperty =
           BindableProperty.Create("HideIfZero", typeof(bool), typeof(ImageBadge), true, BindingMode.OneWay);

        public bool HideIfZero
        {
            get { return (bool)GetValue(HideIfZeroProperty); }
            set { SetValue(HideIfZeroProperty, value); }
        }

        public static readonly BindableProperty BadgeColorProperty =
           BindableProperty.Create("BadgeColor", typeof(Color), typeof(ImageBadge), null, BindingMode.OneWay);

        public Color BadgeColor
        {
            get { return (Color)GetValue(BadgeColorProperty); }
            set { SetValue(BadgeColorProperty, value); }
        }

        public static readonly BindableProperty TextColorProperty =
           BindableProperty.Create("TextColor", typeof(Color), typeof(ImageBadge), null, BindingMode.OneWay);

        public Color TextColor
        {
            get { return (Color)GetValue(TextColorProperty); }
            set { SetValue(TextColorProperty, value); }
        }
    }
}
