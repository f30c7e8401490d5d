/*
 * Constant identifiers for the four photo groups: all photos, albums, moments and favorites.
 */
namespace TelviRen.Interface
{
    public static class AssetHelperStatics
    {
        public const string AllPhotosImageGroupId = "applephotos-all-photos";
        public const string AlbumsImageGroupId = "applephotos-albums";
        public const string MomentsImageGroupId = "applephotos-moments";
        public const string FavoritesImageGroupId = "applephotos-favorites";
    }
}
