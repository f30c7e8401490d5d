/*
 * Abstracts photo-library access. It pages through albums and album images by limit and offset,
 * looks up one image's upload details, returns encoded image data through a callback, and loads an
 * image from its location into a memory stream.
 */
using TelviRen.Objects;
using TelviRen.Objects.Collection;
using System;
using System.IO;
using System.Threading.Tasks;

namespace TelviRen.Interface
{
    public interface IAssetHelper
    {
        Task<ImageCollection> GetAlbum(string albumId, int limit, int offset);
        Task<AlbumCollection> GetAlbums(string albumId, int limit, int offset);
        Task<bool> GetJpedBase64(string imageId, float maxSize, bool highQuality, bool forUpload, Action<object, string, float, bool> callback);
        Task<UploadImage> GetImageDetails(string imageId);
        Task<MemoryStream> GetImageWithCorrectRotationAndNoExitData(string imageLocation);
    }
}
