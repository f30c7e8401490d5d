// Stands in for AndroidX's GravityCompat: the start edge (left on a left-to-right screen).
namespace AndroidX.Core.View
{
    public static class GravityCompat
    {
        public const int Start = 8388611;
    }
}
