/*
 * Describes one web page to fetch: its URL, an optional referrer and a text encoding.
 * DownloadString fetches the page synchronously, parses the body with HtmlAgilityPack into
 * HtmlDocument, and keeps the response cookies.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using HtmlAgilityPack;

namespace WelreZa.Core
{
    public class Page
    {
        public Uri Url { get; set; }
        public Uri ReferUrl { get; set; }
        public Encoding Encoding { get; set; }
        public HtmlDocument HtmlDocument { get; set; }
        public CookieCollection Cookies { get; set; }

        /// <summary>
        /// 同步下载Url(经过WebRequest.DefaultWebProxy), 按Encoding解码后填充HtmlDocument与Cookies
        /// </summary>
        public void DownloadString()
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url);
            // A new, empty container on each call: no cookies are sent, and the container is what
            // lets response.Cookies be filled.
            request.CookieContainer = new CookieContainer();
            request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
            if (ReferUrl != null) request.Referer = ReferUrl.ToString();
            // GetResponse throws on a failed request, leaving HtmlDocument and Cookies as they
            // were. The body is decoded with Encoding, or Encoding.Default when Encoding is null.
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding ?? Encoding.Default))
            {
                HtmlDocument document = new HtmlDocument();
                document.LoadHtml(reader.ReadToEnd());
                HtmlDocument = document;
                // Assigned only after parsing succeeds, so the two properties are updated
                // together.
                Cookies = response.Cookies;
            }
        }
    }
}
