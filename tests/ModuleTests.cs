/*
 * Drives the module over HTTP on port 8081: the view page, its settings link, and posts of the
 * settings form. A listener on port 8099 serves a fixed one-item RSS feed for the module to read.
 * Settings sit in PortalModuleBase's static table and persist between requests. The tests
 * therefore see each other's stored values, which is why the second test compares against whatever
 * was stored before it ran.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace Tests
{
    public class ModuleTests
    {
        const string View = "http://127.0.0.1:8081/Tab.aspx";
        const string Edit = View + "?ctl=Edit";
        const string Feed = "http://127.0.0.1:8099/rss.xml";

        /// <summary>
        /// Runs once per test process; the background thread answers every request with the same
        /// feed and doesn't keep the process alive.
        /// </summary>
        static ModuleTests()
        {
            HttpListener listener = new HttpListener ();
            listener.Prefixes.Add ("http://127.0.0.1:8099/");
            listener.Start ();
            // The title and link carry &amp;, and the description carries escaped markup, so the
            // rendered event shows which fields ReadRss escapes.
            byte[] rss = Encoding.UTF8.GetBytes ("<rss><channel><item><title>One &amp; two</title><link>http://127.0.0.1/a?b=1&amp;c=2</link><description>&lt;b&gt;Hi&lt;/b&gt;</description><pubDate>Wed, 06 May 2020 07:08:09 GMT</pubDate></item></channel></rss>");
            new Thread (() => { while (true) listener.GetContext ().Response.Close (rss, false); }) { IsBackground = true }.Start ();
        }

        // Posts the settings form as a browser does, with the page's hidden fields.
        static HttpResponseMessage Post(string height, string feed, string button)
        {
            // A fresh GET supplies the page's hidden __ fields, so the post is taken as a postback
            // of that page. The pattern expects the attributes in the order name, id, value.
            Dictionary<string, string> form = Regex.Matches (Site.Get (Edit), "name=\"(__\\w+)\" id=\"\\w+\" value=\"([^\"]*)\"").Cast<Match> ()
                .ToDictionary (m => m.Groups[1].Value, m => m.Groups[2].Value);
            form["ctl01$HeightTextbox"] = height;
            form["ctl01$RSSTextBox"] = feed;
            // A posted field named after a button, with any value, makes that button the one that
            // was pressed.
            form["ctl01$" + button] = "x";
            return Site.Client.PostAsync (Edit, new FormUrlEncodedContent (form)).Result;
        }

        static string Stored()
        {
            // Joins, in page order, the values of the inputs whose names start with ctl01: the
            // height first, then the feed, as the first test's assertion shows.
            return string.Join ("|", Regex.Matches (Site.Get (Edit), "value=\"([^\"]*)\" name=\"ctl01").Cast<Match> ().Select (m => m.Groups[1].Value));
        }

        [Fact]
        public void View_actions_and_settings_update()
        {
            Assert.Contains ("<form", Site.Get ("http://127.0.0.1:8081/Default.aspx"));
            string html = Site.Get (View);
            Assert.Equal (3, Regex.Matches (html, "createHotZoneBandInfo").Count);
            Assert.Empty (Site.Events (html).Elements ());
            // TabPage puts each ModuleAction as a link above the module.
            Assert.Contains ("<a href=\"/Tab.aspx?ctl=Edit\">Timeline Settings</a>", html);

            HttpResponseMessage response = Post ("250", Feed, "Button1");
            Assert.Equal (HttpStatusCode.Found, response.StatusCode);
            // Globals.NavigateURL returns the request path, so the redirect drops the ?ctl=Edit
            // query.
            Assert.Equal ("/Tab.aspx", response.Headers.Location.OriginalString);
            html = Site.Get (View);
            Assert.Contains ("style=\"height:250px;\"", html);
            // The title parsed from the feed is escaped once on output, while ReadRss escapes the
            // link and description itself, so they match the feed's own text.
            Assert.Equal ("<event start=\"2020-05-06T07:08:09\" end=\"2020-05-06T07:08:09\" isDuration=\"false\" title=\"One &amp; two\" link=\"http://127.0.0.1/a?b=1&amp;c=2\">&lt;b&gt;Hi&lt;/b&gt;</event>",
                Site.Events (html).Elements ().Single ().ToString ());
            Assert.Equal ("250|" + Feed, Stored ());
        }

        [Fact]
        public void Settings_ignore_bad_height_blank_feed_and_cancel()
        {
            string before = Stored ();
            Post ("abc", "", "Button1");
            Post ("-5", "", "Button1");
            // Button2 still redirects but stores nothing.
            Assert.Equal (HttpStatusCode.Found, Post ("99", "http://127.0.0.1:1/other.xml", "Button2").StatusCode);
            Assert.Equal (before, Stored ());
        }
    }
}
