/*
 * Extension methods on Comic that load its metadata and episodes, ask its downloader for its
 * status, and work out where its files live on disk. GetData chooses between a cheap
 * episode-status refresh and a full Refresh. Refresh and GetCoverPath hand their network work to
 * MultiThreadPool's conflicted group and report back through callbacks rather than return values.
 * The status checks ask WelreZaloadClient.Instance for the comic's status through a callback and
 * compare it with a single DownloadStatus value. Paths for covers and comic folders are built from
 * configured folders plus the comic name, and are rejected if they resolve outside those folders.
 */
using WelreZa.Core;
using WelreZa.Core.Helpers;
using WelreZa.Core.Model;
using WelreZa.Core.Thread;
using WelreZa.Download.Exceptions;
using System;
using System.IO;
using System.Net;

namespace WelreZa.Download.Extension
{
    public static class ComicExtension
    {
        /// <summary>
        /// Created on the first read of WorkGroup and kept for later reads.
        /// </summary>
        private static WorkItemsGroup _workGroup = null;

        private static WorkItemsGroup WorkGroup
        {
            get
            {
                if (_workGroup == null)
                {
                    _workGroup = MultiThreadPool.Instance.CreateWorkItemsConflictedGroup();
                }

                return _workGroup;
            }
        }

        /// <summary>
        ///     判断漫画是否已经填充章节信息
        /// </summary>
        /// <param name="comic">漫画对象</param>
        /// <returns>true：已填充章节信息；false：未填充</returns>
        public static bool IsEpisodeFilled(this Comic comic)
        {
            // A non-null but empty list counts as not filled, so GetData takes the full Refresh
            // path for it.
            return comic.Episodes != null && comic.Episodes.Count > 0;
        }

        public static bool IsDownloading(this Comic comic)
        {
            // The result is only as current as the callback: if QueryWelreZaloaderStatus does not
            // invoke it before returning, false is returned.
            bool isDownloading = false;

            WelreZaloadClient.Instance.QueryWelreZaloaderStatus(comic, status => isDownloading = (status == DownloadStatus.Downloading));

            return isDownloading;
        }

        public static bool IsDownloadDone(this Comic comic)
        {
            // Same pattern as IsDownloading but matching Downloaded only, so Stopped or Error also
            // give false.
            bool isDownloadDone = false;

            WelreZaloadClient.Instance.QueryWelreZaloaderStatus(comic, status => isDownloadDone = (status == DownloadStatus.Downloaded));

            return isDownloadDone;

        }

        public static bool IsStopped(this Comic comic)
        {
            // True only for Stopped; Stopping, the state before it, still gives false.
            bool isStopped = false;

            WelreZaloadClient.Instance.QueryWelreZaloaderStatus(comic, status =>
            {
                isStopped = (status == DownloadStatus.Stopped);
            });

            return isStopped;
        }

        /// <summary>
        /// 获取漫画信息，获取方式为，当章节信息没有填充时获取漫画所有信息，否则刷新章节状态信息
        /// </summary>
        /// <param name="comic">漫画</param>
        /// <param name="cancel">取消标志方法，当为True时停止下载</param>
        /// <param name="action">获取漫画信息后执行的方法</param>
        /// <param name="idle">资源释放时执行的方法</param>
        public static void GetData(this Comic comic, Func<Comic, bool> cancel, Action<Comic> action = null, Action<Comic> idle = null)
        {
            // Records that Refresh took over. Refresh runs idle itself when its queued work ends,
            // and without this flag the finally block below would run idle a second time.
            bool isComicRefresh = false;

            try
            {
                if (comic.IsEpisodeFilled())
                {
                    // Cancellation is checked once before the status refresh. On cancel, action is
                    // skipped but idle still runs from the finally block.
                    if (cancel != null && cancel(comic))
                    {
                        return;
                    }

                    comic.RefreshEpisodeStatus();

                    if (action != null)
                    {
                        action(comic);
                    }
                }
                else
                {
                    isComicRefresh = true;
                    // Returns once the work is queued, so action may run after GetData has
                    // returned, on a pool thread.
                    comic.Refresh(cancel, action, idle);
                }
            }
            catch (Exception e)
            {
                Core.Log.Logger.LogException("ComicExtension.GetData异常:", e);
                // Any failure, including one thrown by cancel or action, is logged and rethrown
                // wrapped with the comic. On this path the finally block still runs idle as the
                // exception leaves.
                throw new LoadComicException(comic, e);
            }
            finally
            {
                if (idle != null && !isComicRefresh)
                {
                    idle(comic);
                }
            }
        }

        /// <summary>
        /// 重新抓取漫画
        /// </summary>
        /// <param name="comic">漫画</param>
        /// <param name="cancel">取消标志方法，当为True时停止下载</param>
        /// <param name="action">获取漫画信息后执行的方法</param>
        /// <param name="idle">资源释放时执行的方法</param>
        public static void Refresh(this Comic comic, Func<Comic, bool> cancel, Action<Comic> action = null, Action<Comic> idle = null)
        {
           // The fetching and parsing below run inside the queued work item, so their exceptions
           // are raised there and not in Refresh itself.
           MultiThreadPool.ConfllictedGroup.QueueWorkItem(() =>
           {
               try
               {
                   // Cancel is checked before each page fetch. Returning skips action, but the
                   // finally block still runs idle.
                   if (cancel != null && cancel(comic))
                   {
                       return;
                   }

                   Page page = comic.PageUrl.GetPage(comic.Site.Encoding);
                   // FillComic's result replaces the captured comic variable. The later steps, the
                   // callbacks and the last delegate below all see the returned object.
                   comic = comic.Site.Analyzer.FillComic(page, comic);

                   if (cancel != null && cancel(comic))
                   {
                       return;
                   }

                   // The page is fetched again from PageUrl for episode parsing instead of reusing
                   // page.
                   comic.Episodes = comic.Site.Analyzer.GetEpisodes(comic.PageUrl.GetPage(comic.Site.Encoding), comic);
                   comic.RefreshEpisodeStatus();

                   if (action != null)
                   {
                       action(comic);
                   }
               }
               catch (Exception e)
               {
                   Core.Log.Logger.LogException("ComicExtension.Refresh异常:", e);
                   throw new LoadComicException(comic, e);
               }
               finally
               {

                   // idle runs whether the work succeeded, was cancelled or failed.
                   if (idle != null)
                   {
                       idle(comic);
                   }
               }
           }, null, () => { },
           () => 
           {
               // This last delegate passed to QueueWorkItem also invokes idle with the same
               // captured comic.
               if (idle != null) 
               {
                   idle(comic);
               }
           }
            );
        }

        public static void RefreshEpisodeStatus(this Comic comic)
        {
            // A null comic or a missing or empty episode list is a no-op, so this can be called
            // before episodes are filled.
            if (comic == null || comic.Episodes == null || comic.Episodes.Count == 0)
            {
                return ;
            }

            foreach (Episode item in comic.Episodes)
            {
                // Each episode updates its own download status.
                item.RefreshDownloadStatus();
            }
        }

        public static string GetShowName(this Comic comic)
        {
            if (comic == null)
            {
                return string.Empty;
            }

            // Example: a comic named X from site S shows as "X[S]". A non-null comic whose Site is
            // null throws here.
            return string.Format("{0}[{1}]", comic.Name, comic.Site.Name);
        }

        /// <summary>
        /// 获取当前漫画的封面图片路径，当封面文件不存在时从网络上抓取
        /// </summary>
        /// <param name="comic">漫画</param>
        /// <param name="action">获取文件路径后执行的方法</param>
        /// <param name="error">获取文件时发生错误执行的方法</param>
        public static void GetCoverPath(this Comic comic, Action<Comic, string> action, Action<Comic> error = null)
        {
            if (comic == null || comic.CoverImageUrl == null)
            {
                return;
            }

            // AbsolutePath excludes the query string, so .../img/cover.jpg?x=1 gives cover.jpg,
            // and the cover is stored as Name_cover.jpg.
            string file = Path.GetFileName(comic.CoverImageUrl.AbsolutePath);

            file = string.Format("{0}_{1}", comic.Name, file);
            string path = Path.Combine(Configuration.Config.CoversFolder, file);

            // The file name comes from the comic name and the URL, so ".." or separators in them
            // could point outside CoversFolder. Such a path goes to error and nothing is
            // downloaded.
            if (!IsInsideFolder(Configuration.Config.CoversFolder, path))
            {
                if (error != null)
                {
                    error(comic);
                }
                return;
            }

            FileInfo targetFile = new FileInfo(path);
            // An existing zero-length file counts as missing and is downloaded again.
            if (!targetFile.Exists || targetFile.Length <= 0)
            {
                //使用线程池下载封面图片
                MultiThreadPool.ConfllictedGroup.QueueWorkItem(() =>
                {
                    WebClient client = new WebClient();
                    try
                    {
                        // This runs on a pool thread, so action and error are called from there.
                        // Any exception, including one thrown by action, is routed to error.
                        client.DownloadFile(comic.CoverImageUrl, path);

                        if (action != null)
                        {
                            action.Invoke(comic, path);
                        }
                    }
                    catch
                    {
                        if (error != null)
                        {
                            error(comic);
                        }
                    }
                });
            }
            else if (action != null)
            {
                // The file already exists, so action runs on the caller's thread before
                // GetCoverPath returns.
                action.Invoke(comic, path);
            }
        }

        /// <summary>
        ///  获取漫画的路径
        /// </summary>
        /// <param name="comic">漫画</param>
        /// <returns>漫画的存放路径字符串</returns>
        public static string GetPath(this Comic comic)
        {
            //获取完成即明确下载路径
            string path = "";
            // In the format string below {1} is the name and {0} the site. Example: comic X from
            // site S under base B gives B/X[S] with FolderWithSiteName, otherwise B/X.
            if (Configuration.Config.FolderWithSiteName)
            {
                string comicPath = string.Format("{1}[{0}]", comic.Site.Name, comic.Name);
                path = Path.Combine(Configuration.Config.BasePath, comicPath);
            }
            else
            {
                path = Path.Combine(Configuration.Config.BasePath, comic.Name);
            }

            // Throws instead of returning a path that escapes BasePath, and DirectoryExists passes
            // this exception on.
            if (!IsInsideFolder(Configuration.Config.BasePath, path))
            {
                throw new ArgumentException(string.Format("漫画名称无效：{0}", comic.Name));
            }

            return path;
        }

        private static bool IsInsideFolder(string baseFolder, string path)
        {
            // A null or empty base falls back to the current directory.
            string root = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder);
            // The trailing separator stops C:\Comics from matching C:\ComicsOld\x as a prefix.
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                root += Path.DirectorySeparatorChar;
            }

            string full = Path.GetFullPath(path);
            // The length must exceed the root's, so the base folder itself is rejected. The prefix
            // comparison ignores case.
            return full.Length > root.Length && full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 漫画下载文件夹是否存在
        /// </summary>
        /// <param name="comic">漫画</param>
        /// <returns>true:存在，fals:不存在</returns>
        public static bool DirectoryExists(this Comic comic)
        {
            // Can throw ArgumentException from GetPath instead of returning false.
            string path = GetPath(comic);
            return Directory.Exists(path);
        }
    }
}
