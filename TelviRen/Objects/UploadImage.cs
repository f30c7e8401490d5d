/*
 * Holds an asset id and its file location as settable properties on a BaseObject, with an optional
 * constructor that sets both.
 */
namespace TelviRen.Objects
{
    public class UploadImage : BaseObject
    {
        public UploadImage() { }
        public UploadImage(string id, string location)
        {
            Id = id;
            Location = location;
        }

        public string Id { get; set; }
        public string Location { get; set; }
    }
}
