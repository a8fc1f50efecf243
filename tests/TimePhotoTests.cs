/*
 * Exercises the photo site on port 8080. It copies the sample photos into a folder, then checks
 * the timeline events on Default.aspx and what TimePhoto.ashx returns for thumbnails, whole files
 * and other paths.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml.Linq;
using Xunit;

namespace Tests
{
    public class TimePhotoTests
    {
        /// <summary>
        /// Where "c:\photos\" is rooted, Path.Combine returns it unchanged. Where it is not rooted,
        /// it becomes a folder of that name under Site.Root.
        /// </summary>
        static readonly string Photos = Path.Combine (Site.Root, "c:\\photos\\");

        /// <summary>
        /// Runs before each test; only missing files are copied, and plain.jpg goes into a
        /// subfolder.
        /// </summary>
        public TimePhotoTests()
        {
            Directory.CreateDirectory (Path.Combine (Photos, "sub"));
            foreach (string name in new[] { "photo.jpg", "intel.jpg", "sub/plain.jpg" })
                if (!File.Exists (Path.Combine (Photos, name)))
                    File.Copy (Path.Combine (Site.Root, "tests/photos", Path.GetFileName (name)), Path.Combine (Photos, name));
        }

        static XElement Event(string title)
        {
            // Single throws unless exactly one event has this title.
            return Site.Events (Site.Get ("http://127.0.0.1:8080/Default.aspx")).Elements ().Single (e => (string)e.Attribute ("title") == title);
        }

        [Fact]
        public void Page_shows_each_photo_on_three_bands()
        {
            string html = Site.Get ("http://127.0.0.1:8080/Default.aspx");
            Assert.Equal (3, Regex.Matches (html, "createHotZoneBandInfo").Count);
            Assert.Contains ("width: \"10%\", intervalUnit: Timeline.DateTime.YEAR", html);
            XElement photo = Event ("photo.jpg");
            Assert.Equal ("2020-05-06T07:08:09", (string)photo.Attribute ("start"));
            // intel.jpg has a capture date and no last-modified date.
            Assert.Equal ("2020-05-06T07:08:09", (string)Event ("intel.jpg").Attribute ("start"));
            Assert.Contains ("Copyright : Jane &lt;Doe&gt;<br />", photo.Value);
            Assert.StartsWith ("TimePhoto.ashx?img=", (string)photo.Attribute ("image"));
            XElement plain = Event ("plain.jpg");
            // plain.jpg has no EXIF date, so its start is the file's creation time in the same "s"
            // format.
            Assert.Equal (new FileInfo (Path.Combine (Photos, "sub/plain.jpg")).CreationTime.ToString ("s"), (string)plain.Attribute ("start"));
        }

        [Fact]
        public void Handler_sends_scaled_thumbnail_whole_file_or_nothing()
        {
            string thumb = (string)Event ("photo.jpg").Attribute ("image");
            using (Image img = Image.FromStream (Site.Client.GetStreamAsync ("http://127.0.0.1:8080/" + thumb).Result))
                Assert.Equal (new Size (50, 37), img.Size);
            // Without &size=thumb the handler sends the photo's bytes unchanged.
            byte[] whole = Site.Client.GetByteArrayAsync ("http://127.0.0.1:8080/" + thumb.Replace ("&size=thumb", "")).Result;
            Assert.Equal (File.ReadAllBytes (Path.Combine (Site.Root, "tests/photos/photo.jpg")), whole);
            // Each of these paths yields an empty body.
            foreach (string path in new[] { "run.sh", "missing.jpg", "tests/photos/plain.jpg" })
                Assert.Empty (Site.Get ("http://127.0.0.1:8080/TimePhoto.ashx?img=" + HttpUtility.UrlEncode (Path.Combine (Site.Root, path))));
        }
    }
}
