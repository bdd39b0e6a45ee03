/*
 * Creates a Page holding the URI and encoding, and calls DownloadString on it before handing it
 * back.
 */
using System;
using System.Text;

namespace WelreZa.Core.Extension {
    public static class UriExtension {
        public static Core.Page GetPage(this Uri uri, Encoding encoding) {
            Core.Page result = new Core.Page() { Encoding = encoding, Url = uri };
            result.DownloadString();
            return result;
        }
    }
}
