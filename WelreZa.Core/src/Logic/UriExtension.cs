/*
 * Builds a Page for the URI and encoding, downloads its content, then returns it.
 */
using System;
using System.Text;

namespace WelreZa.Core.Logic
{
    public static class UriExtension
    {
        public static Page GetPage(this Uri uri, Encoding encoding)
        {
            var page = new Page() { Encoding = encoding, Url = uri };
            page.DownloadString();
            return page;
        }
    }
}
