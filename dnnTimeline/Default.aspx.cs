/*
 * Bare ASP.NET page: it declares its server form field, and its load handler does nothing.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace dnnTimeline
{
	public class _Default : System.Web.UI.Page
	{
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        protected void Page_Load(object sender, System.EventArgs e)
        {
        }
	}
}
