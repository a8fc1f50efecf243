// Stand-in for the DotNetNuke host (a CMS, not rebuilt here): only the types and members that
// the dnnTimeline module calls, one in-memory settings table, and one page that hosts the module.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Modules.Actions;

namespace DotNetNuke.Entities.Modules
{
    /// <summary>
    /// Base of a module's view control.
    /// </summary>
    public class PortalModuleBase : UserControl
    {
        static Hashtable settings = Hashtable.Synchronized (new Hashtable ());
        int actionId;

        /// <summary>
        /// The module's settings, kept in memory as stored.
        /// </summary>
        public Hashtable Settings { get { return settings; } }

        public int GetNextActionID() { return ++actionId; }

        /// <summary>
        /// The host page with the module's settings control in place of its view.
        /// </summary>
        public string EditUrl() { return Request.Path + "?ctl=Edit"; }
    }

    /// <summary>
    /// Base of a module's settings control.
    /// </summary>
    public class ModuleSettingsBase : PortalModuleBase
    {
        public Hashtable ModuleSettings { get { return Settings; } }
    }

    public interface IActionable
    {
        ModuleActionCollection ModuleActions { get; }
    }
}

namespace DotNetNuke.Entities.Modules.Actions
{
    public class ModuleAction
    {
        public string Title;
        public string Url;
    }

    public class ModuleActionCollection : List<ModuleAction>
    {
        public void Add(int id, string title, string cmdName, string cmdArg, string icon, string url, bool useActionEvent, DotNetNuke.Security.SecurityAccessLevel secure, bool visible, bool newWindow)
        {
            Add (new ModuleAction { Title = title, Url = url });
        }
    }

    public class ModuleActionType
    {
        public const string AddContent = "AddContent.Action";
    }
}

namespace DotNetNuke.Security
{
    public enum SecurityAccessLevel
    {
        Edit
    }
}

namespace DotNetNuke.Common
{
    public class Globals
    {
        /// <summary>
        /// The host page with the module's view.
        /// </summary>
        public static string NavigateURL() { return HttpContext.Current.Request.Path; }
    }
}

namespace DotNetNuke.Framework
{
    /// <summary>
    /// The host's page: the module's view with its actions as links above it, or its settings
    /// control when the query asks for ctl=Edit. Every visitor counts as an editor.
    /// </summary>
    public class TabPage : Page
    {
        protected override void OnInit(EventArgs e)
        {
            HtmlForm form = new HtmlForm ();
            Controls.Add (new LiteralControl ("<!DOCTYPE html>\n<html><body>\n"));
            Controls.Add (form);
            Controls.Add (new LiteralControl ("\n</body></html>"));
            Control module = LoadControl (Request.QueryString["ctl"] == "Edit" ? "~/DesktopModules/dnnTimeline/TimelineSettings.ascx" : "~/DesktopModules/Timeline.ascx");
            form.Controls.Add (module);
            IActionable actionable = module as IActionable;
            if (actionable != null)
            {
                foreach (ModuleAction action in actionable.ModuleActions)
                    form.Controls.AddAt (0, new HyperLink { Text = action.Title, NavigateUrl = action.Url });
            }
            base.OnInit (e);
        }
    }
}
