/*
 * Builds one temporary photo folder with two album subfolders of generated JPEGs and points the
 * app at it through an environment variable. The bridge tests then post request-images,
 * request-thumb, request-hash, request-upload and request-cancel-upload messages as the page
 * would, and read the answers from the scripts the app evaluates back. Answer parses each answer
 * from the text between the first opening parenthesis and the trailing closing ones. Two tests
 * call AssetHelper_Android directly, to check turning and paging without the bridge. Start sets
 * the variable before building the AppRun, so the folder is always in place before the app starts.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using SkiaSharp;
using TelviRen.Android.Provider;
using TelviRen.Android.Renderer.Helpers;
using TelviRen.Interface;
using Xunit;
using Zalmelix.Services;
using static TelviRen.Tests.WebBridgeTests;

namespace TelviRen.Tests
{
    /// <summary>
    /// The device's photos (pictures made here, in two albums) for the designer page, from
    /// MainActivity with a product page open, and the upload to the site.
    /// </summary>
    public class DevicePhotosTests
    {
        /// <summary>
        /// The static initialiser runs MakePhotos once for the type, so every test shares the same
        /// folder and files. The tests shown only read from it.
        /// </summary>
        static readonly string Photos = MakePhotos();

        /// <summary>
        /// Holiday: turned.jpg (stored 40x20, its left half red, EXIF "rotate 90") and wide.jpg
        /// (800x400); Pets: big.jpg (3000x2000).
        /// </summary>
        static string MakePhotos()
        {
            // CreateTempSubdirectory makes a new, uniquely named folder, so separate test runs
            // never share files.
            string dir = Directory.CreateTempSubdirectory("telviren-photos").FullName;
            Directory.CreateDirectory(Path.Combine(dir, "Holiday"));
            Directory.CreateDirectory(Path.Combine(dir, "Pets"));
            // This block is spliced into turned.jpg below. It is 6 + 26 = 32 bytes long.
            byte[] exif = Encoding.ASCII.GetBytes("Exif\0\0").Concat(new byte[] { 0x4D, 0x4D, 0, 0x2A, 0, 0, 0, 8, 0, 1, 1, 0x12, 0, 3, 0, 0, 0, 1, 0, 6, 0, 0, 0, 0, 0, 0 }).ToArray();
            // The pixels of turned.jpg are stored landscape, 40x20; only its header is extended.
            byte[] turned = Jpeg(40, 20);
            // Take(2) keeps the JPEG start marker first, so the inserted segment comes before the
            // encoder's own segments. The length is written as exif.Length + 2 = 34 into the low
            // byte of a field whose high byte is 0, so the block must stay short enough to fit one
            // byte.
            File.WriteAllBytes(Path.Combine(dir, "Holiday", "turned.jpg"), turned.Take(2).Concat(new byte[] { 0xFF, 0xE1, 0, (byte)(exif.Length + 2) }).Concat(exif).Concat(turned.Skip(2)).ToArray());
            File.WriteAllBytes(Path.Combine(dir, "Holiday", "wide.jpg"), Jpeg(800, 400));
            File.WriteAllBytes(Path.Combine(dir, "Pets", "big.jpg"), Jpeg(3000, 2000));
            return dir;
        }

        /// <summary>
        /// Fills the whole image blue, then paints the left half red, so a test can tell the
        /// image's orientation by sampling pixels.
        /// </summary>
        static byte[] Jpeg(int width, int height)
        {
            using var bitmap = new SKBitmap(width, height);
            using (var canvas = new SKCanvas(bitmap))
            {
                canvas.Clear(SKColors.Blue);
                // width / 2 is integer division; it splits the image exactly because every size
                // used here is even.
                canvas.DrawRect(0, 0, width / 2, height, new SKPaint { Color = SKColors.Red });
            }
            // Encode returns SKData at JPEG quality 95; ToArray copies out the bytes before the
            // bitmap is disposed.
            return bitmap.Encode(SKEncodedImageFormat.Jpeg, 95).ToArray();
        }

        static string Path1 => Path.Combine(Photos, "Holiday", "turned.jpg");

        /// <summary>
        /// Each script has the form name(json). Everything after the first '(' is kept and all
        /// trailing ')' are trimmed, which is safe because the JSON ends in '}'.
        /// </summary>
        static JObject Answer(string script) => JObject.Parse(script.Substring(script.IndexOf('(') + 1).TrimEnd(')'));

        static AppRun Start()
        {
            // Set before the AppRun is constructed, so the run starts with this folder as its
            // photo source.
            Environment.SetEnvironmentVariable("TELVIREN_PHOTOS_DIR", Photos);
            return new AppRun();
        }

        [Fact]
        public void ThePageGetsTheAlbumsAndTheirImages()
        {
            using var run = Start();
            var web = OpenProduct(run);

            // The until predicate waits for any script. The root groups are All Photos, with a
            // count of 3 for every file, followed by the albums in order with ids "1" and "2".
            var groups = Answer(Post(run, web, "{\"command\":\"request-images\",\"payload\":{\"groupId\":\"root-groups\"}}", s => s != ""));
            Assert.Equal("[{\"id\":\"applephotos-all-photos\",\"name\":\"All Photos\",\"count\":3},{\"id\":\"1\",\"name\":\"Holiday\",\"count\":2},{\"id\":\"2\",\"name\":\"Pets\",\"count\":1}]",
                groups["groups"].ToString(Newtonsoft.Json.Formatting.None));
            var images = Answer(Post(run, web, "{\"command\":\"request-images\",\"payload\":{\"groupId\":\"1\"}}", s => s != ""));
            // turned.jpg reports 20x40, the reverse of its stored 40x20, because of its
            // orientation header. wide.jpg keeps 800x400.
            Assert.Equal("[{\"id\":\"1\",\"name\":\"turned.jpg\",\"width\":20,\"height\":40},{\"id\":\"2\",\"name\":\"wide.jpg\",\"width\":800,\"height\":400}]",
                images["images"].ToString(Newtonsoft.Json.Formatting.None));
        }

        [Fact]
        public void ThePageGetsAThumbnailAndTheFilesHash()
        {
            using var run = Start();
            var web = OpenProduct(run);

            // maxSize bounds the longer side: 800x400 scales by 200/800 = 0.25 to 200x100.
            var thumb = Answer(Post(run, web, "{\"command\":\"request-thumb\",\"payload\":{\"id\":\"2\",\"maxSize\":200}}", s => s != ""));
            using (var bitmap = SKBitmap.Decode(Convert.FromBase64String((string)thumb["base64Url"])))
            {
                Assert.Equal((200, 100), (bitmap.Width, bitmap.Height));
            }
            // No until predicate is given, so Post returns whatever arrived by the time the run
            // settled. The hash covers the file on disk, inserted header included, as uppercase
            // hex.
            var hash = Answer(Post(run, web, "{\"command\":\"request-hash\",\"payload\":{\"id\":\"1\"}}"));
            Assert.Equal(Convert.ToHexString(SHA256.HashData(File.ReadAllBytes(Path1))), (string)hash["hash"]);
        }

        [Fact]
        public void AnUploadArrivesUprightWithoutExif()
        {
            using var run = Start();
            var web = OpenProduct(run);

            var progress = Answer(Post(run, web, "{\"command\":\"request-upload\",\"payload\":{\"id\":\"1\",\"uploadUrl\":\"" + run.BaseUrl + "/api/upload?autoorient=true\"}}", s => s != ""));
            Assert.Equal("complete", (string)progress["status"]);
            // imageId is expected to be the first 16 hex digits, lowercased, of the SHA-256 of the
            // bytes the site received. It is therefore taken from the uploaded bytes, not from the
            // file on disk.
            Assert.Equal(Convert.ToHexString(SHA256.HashData(run.Site.LastUpload)).Substring(0, 16).ToLowerInvariant(), (string)progress["imageId"]);
            using var codec = SKCodec.Create(new MemoryStream(run.Site.LastUpload));
            // A TopLeft origin together with a stored size of 20x40 shows that the pixels
            // themselves were turned and no orientation header was carried over.
            Assert.Equal(SKEncodedOrigin.TopLeft, codec.EncodedOrigin);
            Assert.Equal((20, 40), (codec.Info.Width, codec.Info.Height));
        }

        [Fact]
        public void AnUnknownOrCancelledUploadGetsTheErrorAnswer()
        {
            using var run = Start();
            var web = OpenProduct(run);
            // The bridge is kept so a message can be posted without waiting, because Post settles
            // before it returns.
            var bridge = (CreateInterop)web.JavascriptInterfaces["createInterop"];

            // Id 99 matches none of the three images, so the answer is an error.
            var unknown = Answer(Post(run, web, "{\"command\":\"request-upload\",\"payload\":{\"id\":\"99\",\"uploadUrl\":\"" + run.BaseUrl + "/api/upload\"}}", s => s != ""));
            Assert.Equal("error", (string)unknown["status"]);
            // The count is taken after the first error answer, so the cancel's answer can be told
            // apart from it.
            int seen = web.Scripts.Count;
            var token = HttpService.CancelToken;
            bridge.PostMessage("{\"command\":\"request-upload\",\"payload\":{\"id\":\"3\",\"uploadUrl\":\"" + run.BaseUrl + "/api/upload\"}}");
            // Spins until HttpService.CancelToken differs from the saved value, which this test
            // takes as the upload having begun. Cancel is posted only after that point.
            SpinWait.SpinUntil(() => HttpService.CancelToken != token);
            bridge.PostMessage("{\"command\":\"request-cancel-upload\",\"payload\":{\"id\":\"3\"}}");
            run.Settle(() => web.Scripts.Count > seen);
            Assert.Equal("error", (string)Answer(web.Scripts.Last())["status"]);
            // LastUpload is still null, so neither the unknown id nor the cancelled upload
            // delivered any bytes to the site.
            Assert.Null(run.Site.LastUpload);
        }

        [Fact]
        public async Task APhotoIsTurnedUprightByItsOrientation()
        {
            Environment.SetEnvironmentVariable("TELVIREN_PHOTOS_DIR", Photos);
            using var stream = await new AssetHelper_Android().GetImageWithCorrectRotationAndNoExitData(Path1);
            using var bitmap = SKBitmap.Decode(stream);

            Assert.Equal((20, 40), (bitmap.Width, bitmap.Height));
            // A 90-degree turn moves the stored left half to the top of the 20x40 result, so
            // (10,5) must be red and (10,35) blue.
            Assert.True(bitmap.GetPixel(10, 5).Red > 200 && bitmap.GetPixel(10, 35).Blue > 200);
        }

        [Fact]
        public async Task ImagesArePagedByLimitAndOffset()
        {
            Environment.SetEnvironmentVariable("TELVIREN_PHOTOS_DIR", Photos);
            var helper = new AssetHelper_Android();

            // GetAlbum(group, limit, offset): All Photos with limit 2 and offset 1 skips "1" and
            // returns "2" and "3". Holiday holds ids "1" and "2", so offset 1 leaves "2" and
            // offset 2 leaves nothing.
            Assert.Equal(new[] { "2", "3" }, (await helper.GetAlbum(AssetHelperStatics.AllPhotosImageGroupId, 2, 1)).ImageList.Select(i => (string)i["id"]));
            Assert.Equal(new[] { "2" }, (await helper.GetAlbum("1", 5, 1)).ImageList.Select(i => (string)i["id"]));
            Assert.Empty((await helper.GetAlbum("1", 5, 2)).ImageList);
        }
    }
}
