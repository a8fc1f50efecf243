/*
 * Builds a photo timeline when the page loads. Page_Load sets up one detailed band and two
 * overview bands on the Timeline control, then walks the image files found under a fixed folder.
 * For each image it picks a date from the EXIF capture and modification dates, falling back to the
 * file's creation time. It then adds one event holding the file name, a thumbnail URL served by
 * TimePhoto.ashx and an HTML-escaped list of EXIF details. EncodeDetail escapes free-text EXIF
 * values twice so they stay escaped inside that description.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using TimelineNet.Library;
using TimelineNet.Library.Enums;
using TimePhoto.Library;

namespace TimePhoto
{
    public class _Default : System.Web.UI.Page 
    {
        /// <summary>
        /// ASP.NET assigns these protected fields from the controls with matching IDs in the page
        /// markup, so they must keep those names.
        /// </summary>
        protected HtmlForm form1;
        protected TextBox SourceLocationTextbox;
        protected Button LoadImagesButton;
        protected TimelineNet.Timeline Timeline1;

        /// <summary>
        /// No IsPostBack check guards this method, so the bands and all events are built again on
        /// every load of the page.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            //create a buch of hot zones, just to test what happens.
            HotZoneBand overview1 = new HotZoneBand(10, TimelineDateTime.Years, 100);
            HotZoneBand overview2 = new HotZoneBand(10, TimelineDateTime.Months, 100);
            HotZoneBand mainBand = new HotZoneBand(80, TimelineDateTime.Days, 100);

            overview1.Overview = true;
            overview2.Overview = true;
            overview1.TrackGap = 0.5M;
            overview2.TrackGap = 0.5M;
            // Both overviews are given the value 0, which is the position mainBand takes in Bands
            // because it is added first below; changing the order of the Add calls changes which
            // band sits at that position.
            overview2.SynchWith = 0;
            overview1.SynchWith = 0;

            //add the hotzones to the Timeline
            Timeline1.Bands.Add(mainBand);

            Timeline1.Bands.Add(overview2);
            Timeline1.Bands.Add(overview1);

            Timeline1.LabelWidth = 100;

            var files = FileEnumerator.Files("c:\\photos\\", true);
            // A new TimelineData replaces whatever the control held, so events from an earlier
            // load are not kept.
            Timeline1.TimelineData = new TimelineData();
            foreach (EXIFImage item in files)
            {
                DateTime dt = item.Exif.DateTimeLastModified;
                // The earlier of the last-modified date and the capture date wins; a date of
                // MinValue means it was never recorded and is ignored.
                if ((dt == DateTime.MinValue || dt > item.Exif.DateTimeOriginal) && item.Exif.DateTimeOriginal != DateTime.MinValue)
                    dt = item.Exif.DateTimeOriginal;
                // Example: if both EXIF dates are MinValue, the condition above leaves dt at
                // MinValue, so this step falls back to the file's creation time.
                if (dt == DateTime.MinValue)
                    dt = item.FileInfo.CreationTime;

                // A photo that still has no date is skipped and gets no event.
                if (dt != DateTime.MinValue)
                {
                    System.Text.StringBuilder sb = new System.Text.StringBuilder();

                    // Each entry is "Name : value" followed by an escaped line break. Height,
                    // Width and the values turned into text with ToString go in as they are, while
                    // free-text values go through EncodeDetail.
                    sb.Append(string.Format("{0} : {1}&lt;br /&gt;", "Height", item.Exif.Height));
                    sb.Append(string.Format("{0} : {1}&lt;br /&gt;", "Width", item.Exif.Width));
                    sb.Append(string.Format("{0} : {1}&lt;br /&gt;", "Copyright", EncodeDetail(item.Exif.Copyright)));
                    sb.Append(string.Format("{0} : {1}&lt;br /&gt;", "DateTimeDigitized", item.Exif.DateTimeDigitized.ToString()));
                    sb.Append(string.Format("{0} : {1}&lt;br /&gt;", "DateTimeLastModified", item.Exif.DateTimeLastModified.ToString()));
                    sb.Append(string.Format("{0} : {1}&lt;br /&gt;", "DateTimeOriginal", item.Exif.DateTimeOriginal.ToString()));
                    sb.Append(string.Format("{0} : {1}&lt;br /&gt;", "FileCreationTime", item.FileInfo.CreationTime.ToString()));
                    sb.Append(string.Format("{0} : {1}&lt;br /&gt;", "Description", EncodeDetail(item.Exif.Description)));
                    sb.Append(string.Format("{0} : {1}&lt;br /&gt;", "EquipmentMaker", EncodeDetail(item.Exif.EquipmentMaker)));
                    sb.Append(string.Format("{0} : {1}&lt;br /&gt;", "EquipmentModel", EncodeDetail(item.Exif.EquipmentModel)));
                    sb.Append(string.Format("{0} : {1}&lt;br /&gt;", "ExposureMeteringMode", item.Exif.ExposureMeteringMode.ToString()));
                    sb.Append(string.Format("{0} : {1}&lt;br /&gt;", "ExposureProgram", item.Exif.ExposureProgram.ToString()));
                    sb.Append(string.Format("{0} : {1}&lt;br /&gt;", "ExposureTime", EncodeDetail(item.Exif.ExposureTime)));
                    sb.Append(string.Format("{0} : {1}&lt;br /&gt;", "FlashMode", item.Exif.FlashMode.ToString()));
                    sb.Append(string.Format("{0} : {1}&lt;br /&gt;", "FocalLength", EncodeDetail(item.Exif.FocalLength)));
                    sb.Append(string.Format("{0} : {1}&lt;br /&gt;", "Aperature", EncodeDetail(item.Exif.Aperture)));
                    sb.Append(string.Format("{0} : {1}&lt;br /&gt;", "ISO", EncodeDetail(item.Exif.ISO)));
                    sb.Append(string.Format("{0} : {1}&lt;br /&gt;", "LightSource", item.Exif.LightSource.ToString()));
                    sb.Append(string.Format("{0} : {1}&lt;br /&gt;", "Orientation", item.Exif.Orientation.ToString()));
                    sb.Append(string.Format("{0} : {1}&lt;br /&gt;", "ResolutionX", EncodeDetail(item.Exif.ResolutionX)));
                    sb.Append(string.Format("{0} : {1}&lt;br /&gt;", "ResolutionY", EncodeDetail(item.Exif.ResolutionY)));
                    sb.Append(string.Format("{0} : {1}&lt;br /&gt;", "Software", EncodeDetail(item.Exif.Software)));
                    sb.Append(string.Format("{0} : {1}&lt;br /&gt;", "SubjectDistance", EncodeDetail(item.Exif.SubjectDistance)));
                    sb.Append(string.Format("{0} : {1}&lt;br /&gt;", "Title", EncodeDetail(item.Exif.Title)));
                    sb.Append(string.Format("{0} : {1}&lt;br /&gt;", "UserComment", EncodeDetail(item.Exif.UserComment)));

                    // UrlEncode keeps the full path, with its backslashes and spaces, as one query
                    // value, and the ampersand between parameters is written as the entity &amp;.
                    string urlIcon = string.Format("TimePhoto.ashx?img={0}&amp;size=thumb", HttpContext.Current.Server.UrlEncode(item.FileInfo.FullName));

                    // The chosen date is passed as both date arguments, and the same thumbnail URL
                    // is passed in two positions, with the file name as the event's text.
                    Timeline1.TimelineData.Add(new Event(dt, dt, false, item.FileInfo.Name, urlIcon, sb.ToString(),urlIcon));
                }        
            }
        }

        // Detail values are plain text shown in the HTML description, which is escaped once more like the line breaks.
        private static string EncodeDetail(object value)
        {
            // Convert.ToString turns null into an empty string, so a missing value shows as an
            // empty field. The first HtmlEncode makes the text safe as HTML markup. The second
            // keeps it escaped once the description is unescaped, just as the literal "&lt;br
            // /&gt;" becomes a real line break.
            return HttpUtility.HtmlEncode(HttpUtility.HtmlEncode(Convert.ToString(value)));
        }
    }
}
