/*
 * Tests the library types directly, without the running sites: Exif reads sample photos from
 * tests/photos, and a Timeline control is rendered to a string so that its inline event XML can be
 * parsed back through Site.Events.
 */
using System;
using System.IO;
using System.Linq;
using System.Web.UI;
using System.Xml.Linq;
using TimelineNet.Library;
using TimePhoto.Library;
using Xunit;

namespace Tests
{
    public class LibraryTests
    {
        [Fact]
        public void Exif_reads_dates_details_and_thumbnail_in_either_byte_order()
        {
            // Both files must give the same values, so every assertion below has to hold for
            // either byte order that ToUInt reads.
            foreach (string name in new[] { "photo.jpg", "intel.jpg" })
            {
                Exif exif = new Exif (Path.Combine (Site.Root, "tests/photos", name));
                Assert.Equal (new DateTime (2020, 5, 6, 7, 8, 9), exif.DateTimeOriginal);
                // GetDate returns DateTime.MinValue when the tag is missing or doesn't match
                // "yyyy:MM:dd HH:mm:ss".
                Assert.Equal (DateTime.MinValue, exif.DateTimeDigitized);
                Assert.Equal ("Cam1", exif.EquipmentModel);
                Assert.Null (exif.Description);
                Assert.Equal ("400", exif.ISO);
                // The value comes either from the tag or from decoding the ThumbnailData bytes as
                // an image.
                Assert.Equal (60, exif.GetPropertyInt16 (Exif.TagNames.ThumbnailHeight));
            }
            Exif plain = new Exif (Path.Combine (Site.Root, "tests/photos/plain.jpg"));
            Assert.Equal (DateTime.MinValue, plain.DateTimeLastModified);
            // With no height tag and no thumbnail data, GetPropertyInt16 falls back to 0.
            Assert.Equal (0, plain.GetPropertyInt16 (Exif.TagNames.ThumbnailHeight));
        }

        static XElement Render(TimelineNet.Timeline timeline)
        {
            StringWriter writer = new StringWriter ();
            timeline.RenderControl (new HtmlTextWriter (writer));
            return Site.Events (writer.ToString ());
        }

        [Fact]
        public void Timeline_escapes_titles_only_and_survives_an_unreadable_feed()
        {
            TimelineNet.Timeline timeline = new TimelineNet.Timeline ();
            timeline.TimelineData = new TimelineData ();
            // The title is raw, while the image and description are already XML-escaped, because
            // EventsXml escapes only the title.
            timeline.TimelineData.Add (new Event (DateTime.Now, DateTime.Now, false, "A & <B>", "i.ashx?a=1&amp;b=2", "x&lt;br /&gt;", null));
            XElement ev = Render (timeline).Elements ().Single ();
            Assert.Equal ("A & <B>", (string)ev.Attribute ("title"));
            Assert.Equal ("i.ashx?a=1&b=2", (string)ev.Attribute ("image"));
            Assert.Equal ("x<br />", ev.Value);

            // Nothing listens on port 1, so ReadRss catches the failure and returns no events;
            // these replace TimelineData because DataUrl is set.
            timeline.DataUrl = "http://127.0.0.1:1/feed.xml";
            Assert.Empty (Render (timeline).Elements ());
        }
    }
}
