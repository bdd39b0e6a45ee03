/*
 * Downloads URLs to files through WebClient instances that send a fixed User-Agent and an optional
 * Referer. The plain overloads call WebClient.DownloadFile. The throttled paths read 1 KB chunks
 * and sleep between them to cap the rate. DownloadInLimitSpeed also reports progress and lets the
 * caller stop the download by disposing the client.
 */
using System;
using System.Net;
using System.IO;
using System.Net.NetworkInformation;
using System.Threading;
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
        public static WebClient GetWebClient(Uri targetUrl,Uri referUrl)
        {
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
            // Here limit is in KB/s. ReadInLimitSpeed takes bytes per second, so a limit of 100
            // becomes 102,400.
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
            // This path is not throttled, and DownloadFile blocks until the whole file is written.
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

        /// <summary>
        /// 限速下载：每读1KB报告一次进度(已接收字节, 总字节, 百分比)；client被Dispose时中止下载
        /// </summary>
        /// <param name="speed">限速B/s</param>
        public static void DownloadInLimitSpeed(WebClient client, Uri url, string savePath, long speed, Action<long, long, double> progress)
        {
            using (Stream stream = client.OpenRead(url))
            using (FileStream fs = File.Create(savePath))
            {
                bool canceled = false;
                // Closing the stream from the Disposed handler ends the blocked read loop. The
                // flag then makes the method throw after the loop instead of returning normally,
                // and the part of the file already written stays on disk.
                client.Disposed += (o, e) => { canceled = true; stream.Close(); };
                // When the response has no Content-Length, total is -1 and every progress call
                // reports 0 percent.
                long total = Convert.ToInt64(client.ResponseHeaders[HttpResponseHeader.ContentLength] ?? "-1");
                long received = 0;
                // This is the wait in milliseconds per 1 KB chunk: 102,400 B/s gives 10 ms. Read
                // and write time is not subtracted, so the real speed stays below the cap. Any
                // speed above 1,024,000 B/s gives 0, which means no wait.
                int sleep = (int)Math.Floor(1024 * 1000f / speed);
                byte[] buffer = new byte[1024];
                int n = 0;
                while (!canceled && (n = stream.Read(buffer, 0, 1024)) > 0)
                {
                    fs.Write(buffer, 0, n);
                    received += n;
                    if (progress != null)
                    {
                        progress(received, total, total > 0 ? received * 100.0 / total : 0);
                    }
                    if (sleep > 0)
                    {
                        Thread.Sleep(sleep);
                    }
                }
                if (canceled)
                {
                    throw new WebException("Download canceled", WebExceptionStatus.RequestCanceled);
                }
            }
        }

        /// <summary>
        /// 网络是否可用
        /// </summary>
        public static bool IsInternetConnetionAvailable()
        {
            // This only reports whether some network interface is up. It does not check that any
            // outside host can be reached.
            return NetworkInterface.GetIsNetworkAvailable();
        }
    }
}
