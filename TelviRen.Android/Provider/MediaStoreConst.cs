/*
 * Holds the column-name strings used by Android's MediaStore and its base columns ("_id",
 * "_count"), plus one integer request code, so that queries and results can refer to columns by
 * name instead of by literal. Because these are const, their values are compiled into each caller,
 * and changing one means rebuilding every assembly that uses it.
 */
namespace TelviRen.Android.Provider
{
    public class MediaStoreConst
    {
        /// <summary>
        /// An integer request code, not a column name; the code that starts a request and the code
        /// that checks its result must both use this same number.
        /// </summary>
        public const int _Main_Request_Update = 2121;

        public const string Album = "album";

        public const string AlbumArtist = "album_artist";

        public const string Artist = "artist";

        public const string Author = "author";

        public const string BucketDisplayName = "bucket_display_name";

        public const string BucketId = "bucket_id";

        public const string Bitrate = "bitrate";

        public const string CaptureFramerate = "capture_framerate";

        public const string CdTrackNumber = "cd_track_number";

        public const string Compilation = "compilation";

        public const string Composer = "composer";

        /// <summary>
        /// Holds the item's file path; Android 10 and later deprecate reading files through this
        /// path.
        /// </summary>
        public const string Data = "_data";

        public const string DateAdded = "date_added";

        public const string DateModified = "date_modified";

        /// <summary>
        /// Spelled without an underscore, matching the platform's column name.
        /// </summary>
        public const string DateTaken = "datetaken";

        public const string Description = "description";

        public const string DiscNumber = "disc_number";

        /// <summary>
        /// Starts with an underscore, unlike most names here, so each string must be copied exactly
        /// as written.
        /// </summary>
        public const string DisplayName = "_display_name";

        public const string DocumentId = "document_id";

        public const string Duration = "duration";

        public const string ExposureTime = "exposure_time";

        public const string FNumber = "f_number";

        public const string GenerationAdded = "generation_added";

        public const string GenerationModified = "generation_modified";

        public const string Genre = "genre";

        public const string Height = "height";

        public const string InstanceId = "instance_id";

        public const string IsDownload = "is_download";

        public const string IsDrm = "is_drm";

        public const string IsFavorite = "is_favorite";

        /// <summary>
        /// While set to 1, the platform hides the item from other apps until the writer clears it.
        /// </summary>
        public const string IsPending = "is_pending";

        /// <summary>
        /// Also spelled without an underscore, matching the platform's own spelling.
        /// </summary>
        public const string IsPrivate = "isprivate";

        public const string IsTrashed = "is_trashed";

        public const string Iso = "iso";

        public const string MimeType = "mime_type";

        public const string MiniThumbMagic = "mini_thumb_magic";

        public const string NumTracks = "num_tracks";

        public const string OriginalDocumentId = "original_document_id";

        public const string OwnerPackageName = "owner_package_name";

        public const string Orientation = "orientation";

        /// <summary>
        /// A path relative to the storage volume, available on Android 10 and later.
        /// </summary>
        public const string RelativePath = "relative_path";

        public const string Resolution = "resolution";

        public const string SceneCaptureType = "scene_capture_type";

        public const string Size = "_size";

        public const string Title = "title";

        public const string VolumeName = "volume_name";

        public const string Width = "width";

        public const string Writer = "writer";

        public const string Xmp = "xmp";

        public const string Year = "year";

        /// <summary>
        /// The row count returned by count queries.
        /// </summary>
        public const string Count = "_count";

        /// <summary>
        /// The row key that identifies each media item.
        /// </summary>
        public const string Id = "_id";
    }
}
