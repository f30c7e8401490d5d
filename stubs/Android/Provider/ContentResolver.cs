// Stands in for Android.Content.ContentResolver's answer to MediaStore image queries: the picture
// files in the folder that TELVIREN_PHOTOS_DIR names, each subfolder one bucket (album).
using Android.Database;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Android.Content
{
    public class ContentResolver
    {
        public const string PhotosDirSettingName = "TELVIREN_PHOTOS_DIR";

        private static readonly string[] AllColumns = { "_id", "_data", "_display_name", "bucket_id", "bucket_display_name", "orientation", "width", "height" };

        /// <summary>
        /// One row a picture, by folder and file name (sortOrder is not applied). selection is null
        /// or "column = ?" with the value in selectionArgs[0]. _id and bucket_id count from 1 in that
        /// order; orientation is the EXIF turn in degrees; width and height are as stored.
        /// </summary>
        public ICursor Query(global::Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            projection = projection ?? AllColumns;
            var cursor = new MatrixCursor(projection);
            string dir = Environment.GetEnvironmentVariable(PhotosDirSettingName);
            if (string.IsNullOrEmpty(dir) || !Directory.Exists(dir))
            {
                return cursor;
            }
            string column = selection?.Split('=')[0].Trim();
            long id = 0;
            string[] buckets = Directory.GetDirectories(dir).OrderBy(d => d, StringComparer.Ordinal).ToArray();
            for (int bucket = 0; bucket < buckets.Length; bucket++)
            {
                foreach (string file in Directory.GetFiles(buckets[bucket]).OrderBy(f => f, StringComparer.Ordinal))
                {
                    using (var codec = SKCodec.Create(file))
                    {
                        if (codec == null)
                        {
                            continue;
                        }
                        var row = new Dictionary<string, object>
                        {
                            ["_id"] = ++id,
                            ["_data"] = file,
                            ["_display_name"] = Path.GetFileName(file),
                            ["bucket_id"] = bucket + 1,
                            ["bucket_display_name"] = Path.GetFileName(buckets[bucket]),
                            ["orientation"] = codec.EncodedOrigin == SKEncodedOrigin.RightTop ? 90 : codec.EncodedOrigin == SKEncodedOrigin.BottomRight ? 180 : codec.EncodedOrigin == SKEncodedOrigin.LeftBottom ? 270 : 0,
                            ["width"] = codec.Info.Width,
                            ["height"] = codec.Info.Height
                        };
                        if (column == null || Convert.ToString(row[column]) == selectionArgs[0])
                        {
                            cursor.AddRow(projection.Select(c => row[c]).ToArray());
                        }
                    }
                }
            }
            return cursor;
        }
    }
}
