using System;
using System.IO;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Tests
{
    /// <summary>
    /// Talks to the sites that run.sh started.
    /// </summary>
    static class Site
    {
        public static readonly string Root = Path.GetFullPath (Path.Combine (AppDomain.CurrentDomain.BaseDirectory, "../../../.."));
        public static readonly HttpClient Client = new HttpClient (new HttpClientHandler { AllowAutoRedirect = false });

        public static string Get(string url)
        {
            return Client.GetStringAsync (url).Result;
        }

        /// <summary>
        /// The events that a page hands to the widget, as XML.
        /// </summary>
        public static XElement Events(string html)
        {
            return XElement.Parse (Regex.Unescape (Regex.Match (html, "parseFromString\\(\"(.*?)\", \"text/xml\"\\)").Groups[1].Value));
        }
    }
}
