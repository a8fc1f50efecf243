using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;
using TimelineNet.Library;
using TimelineNet.Library.Enums;

namespace TimelineNet
{
    /// <summary>
    /// Renders a SIMILE Timeline widget of hot-zone bands, with its events loaded inline.
    /// Its settings, the bands included, are kept in view state.
    /// </summary>
    public class Timeline : WebControl
    {
        /// <summary>
        /// The events to show; read from the RSS feed at DataUrl when one is set.
        /// </summary>
        public TimelineData TimelineData;

        public Timeline() : base(HtmlTextWriterTag.Div)
        {
        }

        /// <summary>
        /// The bands, top to bottom, in the order added.
        /// </summary>
        public List<HotZoneBand> Bands
        {
            get
            {
                if (ViewState["Bands"] == null)
                    ViewState["Bands"] = new List<HotZoneBand>();
                return (List<HotZoneBand>)ViewState["Bands"];
            }
        }

        public int LabelWidth
        {
            get { return (int)(ViewState["LabelWidth"] ?? 0); }
            set { ViewState["LabelWidth"] = value; }
        }

        public int BubbleWidth
        {
            get { return (int)(ViewState["BubbleWidth"] ?? 0); }
            set { ViewState["BubbleWidth"] = value; }
        }

        public int BubbleHeight
        {
            get { return (int)(ViewState["BubbleHeight"] ?? 0); }
            set { ViewState["BubbleHeight"] = value; }
        }

        public string DataUrl
        {
            get { return (string)ViewState["DataUrl"]; }
            set { ViewState["DataUrl"] = value; }
        }

        public DataSourceTypes DataSourceType
        {
            get { return (DataSourceTypes)(ViewState["DataSourceType"] ?? DataSourceTypes.Rss); }
            set { ViewState["DataSourceType"] = value; }
        }

        /// <summary>
        /// Writes the timeline's div, then the script that builds the widget in it.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            base.Render(writer);
            StringBuilder sb = new StringBuilder();
            sb.Append("<script src=\"http://api.simile-widgets.org/timeline/2.3.1/timeline-api.js?bundle=true\" type=\"text/javascript\"></script>\n");
            sb.Append("<script type=\"text/javascript\">\nwindow.addEventListener(\"load\", function () {\n");
            sb.Append("var theme = Timeline.ClassicTheme.create();\n");
            // Sizes, track gaps and heights left at zero keep the widget's defaults.
            if (LabelWidth > 0)
                sb.Append(string.Format("theme.event.label.width = {0};\n", LabelWidth));
            if (BubbleWidth > 0)
                sb.Append(string.Format("theme.event.bubble.width = {0};\n", BubbleWidth));
            if (BubbleHeight > 0)
                sb.Append(string.Format("theme.event.bubble.height = {0};\n", BubbleHeight));
            sb.Append("var es = new Timeline.DefaultEventSource();\nvar bands = [];\n");
            for (int i = 0; i < Bands.Count; i++)
            {
                HotZoneBand band = Bands[i];
                sb.Append(string.Format("bands.push(Timeline.createHotZoneBandInfo({{ zones: [], eventSource: es, theme: theme, width: \"{0}%\", intervalUnit: Timeline.DateTime.{1}, intervalPixels: {2}, overview: {3}",
                    band.Width, band.IntervalUnit.ToString().ToUpper().TrimEnd('S'), band.IntervalPixels, band.Overview ? "true" : "false"));
                if (band.TrackGap != 0)
                    sb.Append(string.Format(CultureInfo.InvariantCulture, ", trackGap: {0}", band.TrackGap));
                if (band.TrackHeight != 0)
                    sb.Append(string.Format(CultureInfo.InvariantCulture, ", trackHeight: {0}", band.TrackHeight));
                sb.Append(" }));\n");
                if (band.SynchWith >= 0)
                    sb.Append(string.Format("bands[{0}].syncWith = {1};\n", i, band.SynchWith));
                sb.Append(string.Format("bands[{0}].highlight = {1};\n", i, band.Highlight ? "true" : "false"));
            }
            sb.Append(string.Format("Timeline.create(document.getElementById(\"{0}\"), bands);\n", ClientID));
            sb.Append(string.Format("es.loadXML(new DOMParser().parseFromString(\"{0}\", \"text/xml\"), document.location.href);\n", HttpUtility.JavaScriptStringEncode(EventsXml())));
            sb.Append("});\n</script>\n");
            writer.Write(sb.ToString());
        }

        /// <summary>
        /// The events in the widget's XML event format: the title escaped, the rest as given.
        /// </summary>
        string EventsXml()
        {
            TimelineData data = TimelineData;
            if (DataSourceType == DataSourceTypes.Rss && !string.IsNullOrEmpty(DataUrl))
                data = ReadRss(DataUrl);
            StringBuilder sb = new StringBuilder("<data date-time-format=\"iso8601\">");
            foreach (Event ev in data ?? new TimelineData())
            {
                sb.Append(string.Format("<event start=\"{0:s}\" end=\"{1:s}\" isDuration=\"{2}\" title=\"{3}\"{4}{5}>{6}</event>",
                    ev.Start, ev.End, ev.IsDuration ? "true" : "false", SecurityElement.Escape(ev.Title), Attribute("image", ev.Image), Attribute("link", ev.Link), ev.Description));
            }
            return sb.Append("</data>").ToString();
        }

        /// <summary>
        /// Each item of the feed as a point event at its pubDate; none when the feed can't be read.
        /// </summary>
        static TimelineData ReadRss(string url)
        {
            TimelineData data = new TimelineData();
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(url);
                foreach (XmlNode item in doc.SelectNodes("/rss/channel/item"))
                {
                    DateTime dt = DateTime.Parse(item.SelectSingleNode("pubDate").InnerText, CultureInfo.InvariantCulture);
                    data.Add(new Event(dt, dt, false, Text(item, "title"), null, SecurityElement.Escape(Text(item, "description")), SecurityElement.Escape(Text(item, "link"))));
                }
            }
            catch (Exception)
            {
                data.Clear();
            }
            return data;
        }

        // An image or link that is null is left out, so the widget shows none.
        static string Attribute(string name, string value)
        {
            return value == null ? "" : string.Format(" {0}=\"{1}\"", name, value);
        }

        static string Text(XmlNode item, string name)
        {
            XmlNode node = item.SelectSingleNode(name);
            return node == null ? "" : node.InnerText;
        }
    }
}
