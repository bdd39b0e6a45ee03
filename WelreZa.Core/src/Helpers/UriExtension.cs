/*
 * Adds a Uri extension that builds a Page with the given encoding and downloads its content before
 * returning it.
 */
using System;
using System.Text;

namespace WelreZa.Core.Helpers
{
    public static class UriExtension
    {
        public static Page GetPage(this Uri uri, Encoding encoding)
        {
            var page = new Page
            {
                Encoding = encoding,
                Url = uri,
            };
            page.DownloadString();
            return page;
        }
    }
}
