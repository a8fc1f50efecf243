/*
 * DotNetNuke module control that, on its first load, builds a three-band timeline (days, months,
 * years) and points it at an RSS feed read from module settings, with a fixed fallback feed. An
 * optional Height setting sizes the control. ModuleActions exposes one edit-level menu entry that
 * leads to the module's edit page.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using DotNetNuke;
using TimelineNet;
using TimelineNet.Library;
using TimelineNet.Library.Enums;

namespace dnnTimeline.DesktopModules
{
    public class Timeline : DotNetNuke.Entities.Modules.PortalModuleBase, DotNetNuke.Entities.Modules.IActionable
    {
        protected TimelineNet.Timeline Timeline1;

        #region Event Handlers

        override protected void OnInit(EventArgs e)
        {
            base.OnInit(e);
        }


        /// <summary>
        ///		Sets up the timeline bands and points the timeline at the configured RSS feed.
        /// </summary>
        protected void Page_Load(System.Object sender, System.EventArgs e)
        {
            if ( !Page.IsPostBack )
            {
                if (Settings.ContainsKey("Height"))
                {
                    // The setting is cast directly, so it must hold a double, as the settings
                    // control stores it; for example 250 becomes a 250-pixel Unit.
                    double d = (double)Settings["Height"];
                    this.Timeline1.Height = new System.Web.UI.WebControls.Unit(d);
                }
                string rss = "http://blog.example/rss.aspx";
                if (Settings.Contains("RSS"))
                {
                    rss = (string)Settings["RSS"];
                    // An RSS setting that is null, empty or only whitespace falls back to the same
                    // default feed used when the setting is absent.
                    if (rss == null || rss.Trim() == "")
                        rss = "http://blog.example/rss.aspx";
                }

                var yearBand = new HotZoneBand(10, TimelineDateTime.Years, 100);
                var monthBand = new HotZoneBand(10, TimelineDateTime.Months, 100);
                var dayBand = new HotZoneBand(80, TimelineDateTime.Days, 100);

                // Adding the day band first puts it at index 0 of Bands, which is the index the
                // month and year bands name in SynchWith below.
                Timeline1.Bands.Add(dayBand);
                Timeline1.Bands.Add(monthBand);
                Timeline1.Bands.Add(yearBand);

                // Only the month and year bands get the overview, track and highlight settings;
                // the day band keeps its defaults.
                yearBand.Overview = true;
                monthBand.Overview = true;
                
                yearBand.TrackGap = 0.5M;
                monthBand.TrackGap = 0.5M;

                yearBand.TrackHeight = 1M;
                monthBand.TrackHeight = 1M;

                yearBand.Highlight = true;
                monthBand.Highlight = true;

                Timeline1.LabelWidth = 300;
                Timeline1.BubbleHeight = 300;
                Timeline1.BubbleWidth = 300;

                monthBand.SynchWith = 0;
                yearBand.SynchWith = 0;

                Timeline1.DataUrl = rss;
                Timeline1.DataSourceType = DataSourceTypes.Rss;
            }
        }
        #endregion

        /// <summary>
        /// Each read builds a new collection with one entry: an AddContent action that opens
        /// EditUrl() and requires edit-level access.
        /// </summary>
        public DotNetNuke.Entities.Modules.Actions.ModuleActionCollection ModuleActions
        {
            get
            {
                var Actions = new DotNetNuke.Entities.Modules.Actions.ModuleActionCollection();
                Actions.Add(GetNextActionID(), "Timeline Settings", DotNetNuke.Entities.Modules.Actions.ModuleActionType.AddContent, "", "", EditUrl(), false, DotNetNuke.Security.SecurityAccessLevel.Edit, true, false);
                return Actions;
            }
        }
    }
}
