// Stands in for android.util.DisplayMetrics: the stand-in phone's screen (1080 x 2220 px, density 3).
namespace Android.Util
{
    public class DisplayMetrics
    {
        public float Density => 3f;

        public int WidthPixels => 1080;

        public int HeightPixels => 2220;
    }
}
