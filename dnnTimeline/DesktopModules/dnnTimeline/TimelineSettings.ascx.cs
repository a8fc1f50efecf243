/*
 * Settings control for the timeline module: on first load it copies the stored Height and RSS
 * values into text boxes, and on save it writes back only valid entries before redirecting to the
 * module's page. A second button returns without saving.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using DotNetNuke;
using DotNetNuke.Common;

namespace dnnTimeline.DesktopModules.dnnTimeline
{
    public class TimelineSettings : DotNetNuke.Entities.Modules.ModuleSettingsBase
    {
        protected System.Web.UI.WebControls.TextBox HeightTextbox;
        protected System.Web.UI.WebControls.TextBox RSSTextBox;
        protected System.Web.UI.WebControls.Button Button1;
        protected System.Web.UI.WebControls.Button Button2;

        #region Event Handlers
        /// <summary>
        /// Page_Load runs when the control is loaded
        /// </summary>
        protected void Page_Load(System.Object sender, System.EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                if (ModuleSettings.ContainsKey("Height"))
                {
                    // Height is written only as a double by the save handler below, and this cast
                    // relies on that.
                    double d = (double)ModuleSettings["Height"];
                    HeightTextbox.Text = d.ToString();
                }
                if (ModuleSettings.ContainsKey("RSS"))
                {
                    RSSTextBox.Text = (string)ModuleSettings["RSS"];
                }
            }
        }

        protected void Button1_Click(object sender, EventArgs e)
        {
            // An empty, non-numeric or non-positive height leaves the stored Height unchanged;
            // "250" stores 250.0, while "-5" or "abc" stores nothing.
            if (HeightTextbox.Text != "")
            {
                // Attempt to convert the number
                double d = 0;
                if (double.TryParse(HeightTextbox.Text, out d) && d > 0)
                {
                    ModuleSettings["Height"] = d;
                }
            }
            // An empty box does not clear the stored feed; the timeline control itself falls back
            // to its default feed for blank values.
            if (RSSTextBox.Text != "")
            {
                ModuleSettings["RSS"] = RSSTextBox.Text;
            }
            // Redirect back to the page
            Response.Redirect(Globals.NavigateURL(), true);
        }
        #endregion

        protected void Button2_Click(object sender, EventArgs e)
        {
            // Redirect back to the page
            Response.Redirect(Globals.NavigateURL(), true);
        }
    }
}
