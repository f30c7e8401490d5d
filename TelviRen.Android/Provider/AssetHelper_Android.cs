using Android.Database;
using Android.Graphics;
using Android.Provider;
using TelviRen.Android.Provider;
using TelviRen.Interface;
using TelviRen.Objects;
using TelviRen.Objects.Collection;
using TelviRen.Objects.Custom;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

[assembly: Dependency(typeof(AssetHelper_Android))]
namespace TelviRen.Android.Provider
{
    /// <summary>
    /// The device's photos for the designer page, read from MediaStore: each bucket is an album,
    /// and All Photos holds them all.
    /// </summary>
    public class AssetHelper_Android : IAssetHelper
    {
        static readonly string[] ImageColumns = { MediaStoreConst.Id, MediaStoreConst.DisplayName, MediaStoreConst.Width, MediaStoreConst.Height, MediaStoreConst.Orientation };

        /// <summary>
        /// The MediaStore images, all of them or those whose column holds value.
        /// </summary>
        static ICursor Query(string[] projection, string column = null, string value = null) =>
            global::Android.App.Application.Context.ContentResolver.Query(MediaStore.Images.Media.ExternalContentUri, projection,
                column == null ? null : column + " = ?", column == null ? null : new[] { value }, MediaStoreConst.DateTaken + " DESC");

        /// <summary>
        /// All Photos with the number of images, then each bucket with its name and number.
        /// </summary>
        public Task<AlbumCollection> GetAlbums(string albumId, int limit, int offset) => Task.Run(() =>
        {
            try
            {
                var albums = new List<ZalmelixDictionary<string, object>>();
                int total = 0;
                using (var cursor = Query(new[] { MediaStoreConst.BucketId, MediaStoreConst.BucketDisplayName }))
                {
                    for (; cursor.MoveToNext(); total++)
                    {
                        var album = albums.Find(a => (string)a["id"] == cursor.GetString(0));
                        if (album == null)
                        {
                            albums.Add(album = new ZalmelixDictionary<string, object>().AddAsNew("id", cursor.GetString(0)).AddAsNew("name", cursor.GetString(1)).AddAsNew("count", 0));
                        }
                        album["count"] = (int)album["count"] + 1;
                    }
                }
                albums.Insert(0, new ZalmelixDictionary<string, object>().AddAsNew("id", AssetHelperStatics.AllPhotosImageGroupId).AddAsNew("name", "All Photos").AddAsNew("count", total));
                return new AlbumCollection { Success = true, AlbumAssets = albums.Skip(offset).Take(limit).ToList() };
            }
            catch (Exception ex)
            {
                return new AlbumCollection { ErrorMessage = ex.Message, Exception = ex };
            }
        });

        /// <summary>
        /// The images of a bucket, or of All Photos, from offset on, at most limit of them; width and
        /// height are those of the upright photo.
        /// </summary>
        public Task<ImageCollection> GetAlbum(string albumId, int limit, int offset) => Task.Run(() =>
        {
            try
            {
                var images = new List<ZalmelixDictionary<string, object>>();
                bool all = albumId == AssetHelperStatics.AllPhotosImageGroupId;
                using (var cursor = Query(ImageColumns, all ? null : MediaStoreConst.BucketId, albumId))
                {
                    for (bool row = cursor.MoveToPosition(offset); row && images.Count < limit; row = cursor.MoveToNext())
                    {
                        bool turned = cursor.GetInt(4) % 180 != 0;
                        images.Add(new ZalmelixDictionary<string, object>().AddAsNew("id", cursor.GetString(0)).AddAsNew("name", cursor.GetString(1))
                            .AddAsNew("width", cursor.GetInt(turned ? 3 : 2)).AddAsNew("height", cursor.GetInt(turned ? 2 : 3)));
                    }
                }
                return new ImageCollection { Success = true, ImageList = images };
            }
            catch (Exception ex)
            {
                return new ImageCollection { ErrorMessage = ex.Message, Exception = ex };
            }
        });

        /// <summary>
        /// Hands the upright photo, scaled to fit maxSize (not scaled when maxSize is not above 0),
        /// to the callback as JPEG in base64; false when there is no such image.
        /// </summary>
        public Task<bool> GetJpedBase64(string imageId, float maxSize, bool highQuality, bool forUpload, Action<object, string, float, bool> callback) => Task.Run(() =>
        {
            var (path, orientation) = Find(MediaStoreConst.Id, imageId);
            if (path == null)
            {
                return false;
            }
            using (var bitmap = Upright(path, orientation))
            {
                float scale = maxSize > 0 ? Math.Min(1, maxSize / Math.Max(bitmap.Width, bitmap.Height)) : 1;
                using (var scaled = Bitmap.CreateScaledBitmap(bitmap, Math.Max(1, (int)(bitmap.Width * scale)), Math.Max(1, (int)(bitmap.Height * scale)), true))
                using (var stream = new MemoryStream())
                {
                    scaled.Compress(Bitmap.CompressFormat.Jpeg, highQuality ? 90 : 70, stream);
                    callback(Convert.ToBase64String(stream.ToArray()), imageId, maxSize, highQuality);
                }
            }
            return true;
        });

        /// <summary>
        /// The image's id and file; null when there is no such image.
        /// </summary>
        public Task<UploadImage> GetImageDetails(string imageId) => Task.Run(() =>
        {
            string path = Find(MediaStoreConst.Id, imageId).Path;
            return path == null ? null : new UploadImage(imageId, path);
        });

        /// <summary>
        /// The photo turned upright by its orientation, as JPEG without the EXIF data.
        /// </summary>
        public Task<MemoryStream> GetImageWithCorrectRotationAndNoExitData(string imageLocation) => Task.Run(() =>
        {
            var stream = new MemoryStream();
            using (var bitmap = Upright(imageLocation, Find(MediaStoreConst.Data, imageLocation).Orientation))
            {
                bitmap.Compress(Bitmap.CompressFormat.Jpeg, 100, stream);
            }
            stream.Position = 0;
            return stream;
        });

        /// <summary>
        /// The file and orientation (degrees) of the first image whose column holds value.
        /// </summary>
        static (string Path, int Orientation) Find(string column, string value)
        {
            using (var cursor = Query(new[] { MediaStoreConst.Data, MediaStoreConst.Orientation }, column, value))
            {
                return cursor.MoveToFirst() ? (cursor.GetString(0), cursor.GetInt(1)) : (null, 0);
            }
        }

        static Bitmap Upright(string path, int orientation)
        {
            var bitmap = BitmapFactory.DecodeFile(path);
            if (orientation == 0)
            {
                return bitmap;
            }
            var matrix = new Matrix();
            matrix.PostRotate(orientation);
            using (bitmap)
            {
                return Bitmap.CreateBitmap(bitmap, 0, 0, bitmap.Width, bitmap.Height, matrix, true);
            }
        }
    }
}
