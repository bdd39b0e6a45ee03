/*
 * Helpers for resolving, comparing, encoding, opening and downloading web addresses. Combine
 * resolves a link against a page address using GetHost and GetBase. Clear strips an href= or src=
 * prefix from extracted attribute text. EqualPages treats two addresses as one page when they
 * share a domain and differ only by a trailing index file. RedirectTo and ShortUrl pass addresses
 * through Encode before sending them to external endpoints.
 */
using System;
using System.Text;
using System.IO;
using System.Net;
using Newtonsoft.Json.Linq;

namespace WelreZa.Utilities
{
    /// <summary>
    /// Uri 读写帮助类
    /// </summary>
    public static class UriHelper
    {
        /// <summary>
        /// 获取 BaseUri。
        /// 所谓 Base Uri 就是将 『文件名称』、『文件扩展名』以及 『查询字符串』 都删除之后的 Path。
        /// 如： http://xxx/xxx/xxx.html?aaa=bbb 的 Base Uri 是 http://xxx/xxx
        /// </summary>
        /// <param name="uri"></param>
        /// <returns></returns>
        public static string GetBase(string uri)
        {
            return GetBase(new Uri(uri));
        }

        public static string GetBase(Uri uri)
        {
            // After GetDirectoryName trims the last segment, backslashes become slashes again. One
            // slash is then inserted after the first colon to restore the double slash after the
            // scheme.
            var path = Path.GetDirectoryName(uri.AbsoluteUri).Replace('\\', '/');
            var schemeEnd = path.IndexOf(':');
            return schemeEnd < 0 ? path : path.Insert(schemeEnd + 1, "/");
        }
        /// <summary>
        /// 获取主机地址
        /// 如： http://xxx/xxx/xxx.html 返回 http://xxx
        /// </summary>
        /// <returns></returns>
        public static string GetHost(string uri)
        {
            // The address must be absolute for GetLeftPart to work. The result is the scheme, host
            // and any port, with no trailing slash.
            return new Uri(uri, UriKind.RelativeOrAbsolute).GetLeftPart(UriPartial.Authority);
        }

        /// <summary>
        /// 将为URL添加至后面
        /// </summary>
        /// <param name="host">主机地址</param>
        /// <param name="combine">连接地址</param>
        /// <returns></returns>
        public static string Combine(string host, string combine)
        {
            if (combine.Contains("://"))
            {
                return combine;
            }
            if (combine.StartsWith("//"))
            {
                return new Uri(host).Scheme + ":" + combine;
            }
            if (combine.StartsWith("/"))
            {
                return GetHost (host)+combine;
            }
            host = GetBase(host);
            return host.EndsWith("/") ? host + combine : host + "/" + combine;
        }

        public static string Clear(string uri)
        {
            // Only the first matching prefix is removed, and the remainder is passed to
            // StringHelper.TakeOffQuote.
            var filters = new string[] { "href=", "src=" };
            foreach (var filter in filters)
            {
                if (uri.StartsWith(filter))
                {
                    uri = uri.Substring(filter.Length);
                    break;
                }
            }

            return StringHelper.TakeOffQuote(uri);
        }

        /// <summary>
        /// 转换特殊字符
        /// </summary>
        /// <param name="src"></param>
        /// <returns></returns>
        public static string Encode(string src)
        {
            // Percent-encodes the listed reserved and unsafe ASCII characters and copies
            // everything else unchanged, including letters, digits and non-ASCII text. Because '%'
            // is itself encoded, encoding twice changes the result: "a b" becomes "a%20b" and then
            // "a%2520b".
            StringBuilder stringBuilder = new StringBuilder();
            int count = src.Length;
            for (int i = 0; i < count; ++i)
            {
                switch (src[i])
                {
                    case '$':
                        stringBuilder.Append("%24");
                        break;
                    case '&':
                        stringBuilder.Append("%26");
                        break;
                    case '+':
                        stringBuilder.Append("%2B");
                        break;
                    case ',':
                        stringBuilder.Append("%2C");
                        break;
                    case '/':
                        stringBuilder.Append("%2F");
                        break;
                    case ':':
                        stringBuilder.Append("%3A");
                        break;
                    case ';':
                        stringBuilder.Append("%3B");
                        break;
                    case '=':
                        stringBuilder.Append("%3D");
                        break;
                    case '?':
                        stringBuilder.Append("%3F");
                        break;
                    case '@':
                        stringBuilder.Append("%40");
                        break;
                    case ' ':
                        stringBuilder.Append("%20");
                        break;
                    case '"':
                        stringBuilder.Append("%22");
                        break;
                    case '<':
                        stringBuilder.Append("%3C");
                        break;
                    case '>':
                        stringBuilder.Append("%3E");
                        break;
                    case '#':
                        stringBuilder.Append("%23");
                        break;
                    case '%':
                        stringBuilder.Append("%25");
                        break;
                    case '{':
                        stringBuilder.Append("%7B");
                        break;
                    case '}':
                        stringBuilder.Append("%7D");
                        break;
                    case '|':
                        stringBuilder.Append("%7C");
                        break;
                    case '\\':
                        stringBuilder.Append("%5C");
                        break;
                    case '^':
                        stringBuilder.Append("%5E");
                        break;
                    case '~':
                        stringBuilder.Append("%7E");
                        break;
                    case '[':
                        stringBuilder.Append("%5B");
                        break;
                    case ']':
                        stringBuilder.Append("%5D");
                        break;
                    case '`':
                        stringBuilder.Append("%60");
                        break;
                    default:
                        stringBuilder.Append(src[i]);
                        break;
                }
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// 判断两个地址是否是属于同一个地址
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool EqualPages(this Uri a, Uri b)
        {
            // Uri.Equals is tried first. Otherwise the two addresses must share a host or a
            // last-two-label domain.
            if (a.Equals(b))
            {
                return true;
            }

            if (!IsSameDomain(a, b))
            {
                return false;
            }

            // The longer address is moved into a, so the text left after b's length can be
            // checked.
            if (a.AbsoluteUri.Length<b.AbsoluteUri.Length){
                Uri tmp=a;
                a=b;
                b=tmp;
            }
            //a is longer then b
            //is the end of a just a 'index.'?
            String lastPart = a.AbsoluteUri.Substring(b.AbsoluteUri.Length);
            return a.AbsoluteUri.StartsWith(b.AbsoluteUri, StringComparison.Ordinal) && lastPart.Contains("?")==false && Path.GetFileNameWithoutExtension(lastPart)=="index";
        }

        public static bool IsSameDomain(Uri a, Uri b)
        {
            if (a.Host.Equals(b.Host))
            {
                return true;
            }
            var a_domain = GetDomain(a);
            var b_domain = GetDomain(b);
            if (!string.IsNullOrEmpty(a_domain) && !string.IsNullOrEmpty(b_domain) && a_domain.Equals(b_domain))
            {
                return true;
            }
            return false;
        }

        public static string GetDomain(Uri url)
        {
            // Keeps the last two dot-separated labels of the host. A host with no dot gives null,
            // which IsSameDomain treats as no match.
            var domains = url.Host.Split(".".ToCharArray());
            if (domains.Length < 2)
                return null;
            StringBuilder sb = new StringBuilder(domains[domains.Length - 2]);
            sb.Append(".");
            sb.Append(domains[domains.Length - 1]);
            return sb.ToString();
        }

        public static void GoTo(string url)
        {
            // Only well-formed absolute URLs reach Process.Start, and any other string does
            // nothing.
            if (Uri.IsWellFormedUriString(url, UriKind.Absolute))
            {
                System.Diagnostics.Process.Start(url);
            }
        }

        public static void RedirectTo(string url)
        {
            // The target is percent-encoded into the query of a fixed redirect endpoint and then
            // opened through GoTo.
            url = "http://comic.example/url.php?r=" + Encode(url);
            GoTo(url);
        }

        /// <summary>
        /// 下载地址的内容, 按encoding解码
        /// </summary>
        public static string GetContent(Uri url, Encoding encoding)
        {
            // The encoding set on the WebClient decides how the downloaded bytes are decoded into
            // the returned string.
            using (var wc = new WebClient() { Encoding = encoding })
            {
                return wc.DownloadString(url);
            }
        }

        public static string ShortUrl(string url)
        {
            var wc = new WebClient();
            // Returns the raw response text of an external service, with the address
            // percent-encoded as its url parameter.
            return wc.DownloadString("http://omocn.com/api.php?url=" + Encode(url));
        }
    }
}
