using System.Collections.Generic;
using TelviRen.Objects.Custom;

namespace TelviRen.Objects
{
    /// <summary>
    /// Answers to the page's image requests.
    /// </summary>
    public class AlbumPage
    {
        /// <summary>
        /// One answer to request-images: the group asked for, with its albums or its images, as the
        /// JSON that receiveImages gets.
        /// </summary>
        public class ImagePage
        {
            public ImagePage(string groupId)
            {
                Dict = new ZalmelixDictionary<string, object>().AddAsNew("groupId", groupId);
            }

            public ZalmelixDictionary<string, object> Dict { get; }

            public void AddAlbums(List<ZalmelixDictionary<string, object>> albums)
            {
                Dict["groups"] = albums;
            }

            public void AddImages(List<ZalmelixDictionary<string, object>> images)
            {
                Dict["images"] = images;
            }
        }
    }
}
