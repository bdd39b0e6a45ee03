using System;
using System.Net;
using System.IO;
namespace WelreZa.Utilities
{
    /// <summary>
    /// 下载帮助类
    /// </summary>
    public class DownloadHelper
    {
        /// <summary>
        /// 构建get浏览器
        /// </summary>
        /// <param name="targetUrl">目标url</param>
        /// <param name="referUrl">引用来源url</param>
        /// <returns></returns>
        protected static WebClient GetWebClient(Uri targetUrl,Uri referUrl)
        {
            // Every client sends this fixed browser User-Agent, and a Referer only when one is
            // given, for sites that check these headers.
            WebClient client = new WebClient();
            client.Headers["User-Agent"] = "Mozilla/4.0 (Compatible; Windows NT 5.1; MSIE 6.0) (compatible; MSIE 6.0; Windows NT 5.1; .NET CLR 1.1.4322; .NET CLR 2.0.50727)";
            if (referUrl != null)
            {
                client.Headers["Referer"] = referUrl.ToString();
            }
            return client;
        }

        /// <summary>
        /// 下载
        /// </summary>
        /// <param name="url">要下载的url</param>
        /// <param name="savePath">保存的地址</param>
        /// <param name="referUrl">引用来源url</param>
        public static void Download(Uri url, string savePath,Uri referUrl,int limit)
        {
            WebClient client = GetWebClient(url, referUrl);
            Stream stream = client.OpenRead(url);
            // limit is in KB/s and is turned into bytes per second; the response stream is not
            // disposed here.
            StreamHelper.ReadInLimitSpeed(stream, Convert.ToInt64(limit) * 1024, savePath);
        }
        
        /// <summary>
        /// 下载
        /// </summary>
        /// <param name="url">要下载的url</param>
        /// <param name="savePath">保存的地址</param>
        /// <param name="referUrl">引用来源url</param>
        public static void Download(Uri url, string savePath,Uri referUrl)
        {
            WebClient client = GetWebClient(url, referUrl);
            // No speed cap on this path; WebClient writes the whole response to savePath.
            client.DownloadFile(url, savePath);
        }

        /// <summary>
        /// 下载
        /// </summary>
        /// <param name="url">要下载的url</param>
        /// <param name="savePath">保存的地址</param>
        public static void Download(Uri url, string savePath)
        {
            Download(url, savePath, null);
        }
    }
}
