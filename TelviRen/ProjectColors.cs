using Xamarin.Forms;

namespace TelviRen
{
    /// <summary>
    /// Colours set from code; Primary is the same red as App.xaml's Primary resource.
    /// </summary>
    public static class ProjectColors
    {
        public static readonly Color Primary = Color.FromHex("#DA172F");
        public static readonly Color BarTextColor = Color.White;
    }
}
