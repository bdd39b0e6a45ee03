/*
 * Provides comic-level helpers: a display name, a cached cover image path, checks for downloaded
 * folders and images, and filling a comic's episode list from its site page. FillData is the entry
 * point for loading. When episodes already exist it reports them and recomputes their status from
 * disk, and otherwise it hands the work to Refresh on MultiThreadPool.ConfllictedGroup. Both paths
 * end in the idle callback. Downloads and page fetches run on pool threads, so callbacks from
 * those paths arrive off the caller's thread.
 */
using System;
using System.Linq;
using System.Text;
using System.Net;
using System.IO;
using System.Threading;
using WelreZa.Configuration;
using WelreZa.Configuration.Enum;
using WelreZa.Configuration.Property;
using WelreZa.Configuration.Setting;
using WelreZa.Configuration.Setting.Extension;
using WelreZa.Core;
using WelreZa.Core.Model;
using WelreZa.Core.Thread;
using WelreZa.Utilities;

namespace WelreZa.Core.Extension
{
    public static class ComicExtension
    {
        public static readonly string ShowNameFormat = "{0}[{1}]";
        public static readonly string CoverNameFormat = "{0}_{1}";

        static WorkItemsGroup _workGroup;

        /// <summary>
        /// Creates the conflicted group from MultiThreadPool on first read and caches it in
        /// _workGroup.
        /// </summary>
        static WorkItemsGroup WorkGroup
        {
            get
            {
                return _workGroup ?? (_workGroup = MultiThreadPool.Instance.CreateWorkItemsConflictedGroup());
            }
        }

        public static string GetShowName(this Comic comic)
        {
            if (comic != null)
            {
                // Produces "Name[SiteName]" from ShowNameFormat. A null comic gives an empty
                // string.
                return string.Format(ShowNameFormat, comic.Name, comic.Site.Name);
            }

            return string.Empty;
        }

        /// <summary>
        /// Calls action with the local cover path, downloading the cover first if needed. The name
        /// is the cleaned comic name, an underscore, then the URL's file name, so a cleaned name
        /// "X" with cover URL path "/img/a.jpg" gives "X_a.jpg" in Config.CoversFolder. A missing
        /// or zero-length file is downloaded on a pool thread and action runs there. An existing
        /// file calls action at once on the caller's thread.
        /// </summary>
        public static void GetCoverPath(this Comic comic, Action<Comic, string> action, Action<Comic> error = null)
        {
            if (comic == null || comic.CoverImageUrl == null) { return; }

            var coverName = Path.GetFileName(comic.CoverImageUrl.AbsolutePath);
            var comicName = comic.Name.Name.ClearFileName();
            var fileName = string.Format(CoverNameFormat, comicName, coverName);
            var localPath = Path.Combine(Config.CoversFolder, fileName);

            var fileInfo = new FileInfo(localPath);
            if (!fileInfo.Exists || fileInfo.Length <= 0)
            {
                MultiThreadPool.ConfllictedGroup.QueueWorkItem(() =>
                {
                    // Locking on the cover Uri object makes work items that share that instance
                    // download one at a time. If the lock is not taken within 500 ms, the item
                    // ends without downloading or calling either callback.
                    var lockGot = Monitor.TryEnter(comic.CoverImageUrl, 500);
                    try
                    {
                        if (lockGot)
                        {
                            using (var client = new WebClient())
                            {
                                client.DownloadFile(comic.CoverImageUrl, localPath);
                                if (action != null) { action(comic, localPath); }
                            }
                        }
                    }
                    catch
                    {
                        // Runs when either the download or action throws.
                        if (error != null) { error(comic); }
                    }
                    finally
                    {
                        if (lockGot)
                        {
                            Monitor.Exit(comic.CoverImageUrl);
                        }
                    }
                });
            }
            else
            {
                if (action != null) { action(comic, localPath); }
            }
        }

        public static bool DirectoryExists(this Comic comic)
        {
            var fileName = comic.GetPath();
            var directoryExits = Directory.Exists(fileName);

            return directoryExits;
        }

        /// <summary>
        /// Returns false when the comic folder is missing. With no episode list, it counts images
        /// in each subfolder of the comic folder. Otherwise it asks each episode for its image
        /// files, which leaves out .cdl temp files and includes failed-download markers.
        /// </summary>
        public static bool HasImages(this Comic comic)
        {
            var comicPath = comic.GetPath();
            var directoryExits = Directory.Exists(comicPath);
            if (!directoryExits)
            {
                return false;
            }

            bool hasImages;

            if (comic.Episodes.IsNullOrEmpty())
            {
                var comicDirectory = new DirectoryInfo(comicPath);
                var episodeDirs = comicDirectory.GetDirectories();
                hasImages = episodeDirs.Any(subDir => subDir.FullName.ImageCount() > 0);
            }
            else
            {
                hasImages = comic.Episodes.Any(episode => episode.ImageFilePaths().Any());
            }

            return hasImages;
        }

        public static bool IsEpisodeFilled(this Comic comic)
        {
            return comic.Episodes != null && comic.Episodes.Count > 0;
        }

        /// <summary>
        /// When episodes are already present, it checks cancel, calls action, then recomputes
        /// status. Otherwise it sets isIdle so the finally block skips idle, because Refresh
        /// reports idle itself. A cancel return still reaches finally, so idle runs. Any exception
        /// is wrapped in LoadComicException after idle has run.
        /// </summary>
        public static void FillData(this Comic comic, Func<Comic, bool> cancel, Action<Comic> action, Action<Comic> idle)
        {
            var isIdle = false;
            try
            {
                if (IsEpisodeFilled(comic))
                {
                    if (cancel != null && cancel(comic))
                    {
                        return;
                    }

                    if (action != null) { action(comic); }

                    comic.RefreshEpisodeStatus();
                }
                else
                {
                    isIdle = true;
                    comic.Refresh(cancel, action, idle);
                }
            }
            catch (Exception e)
            {
                throw new LoadComicException(comic, e);
            }
            finally
            {
                if (idle != null && !isIdle) { idle(comic); }
            }
        }

        /// <summary>
        /// Queues one work item that fetches the comic page and lets the site analyzer fill the
        /// comic. It then reads the episodes from the same page, loads their properties and
        /// statuses, and calls action. Cancel is checked before the fetch and again after
        /// FillComic. The lambda captures the comic variable, so later callbacks see the comic that
        /// FillComic returned.
        /// </summary>
        private static void Refresh(this Comic comic, Func<Comic, bool> cancel, Action<Comic> action = null, Action<Comic> idle = null)
        {
            var isIdleProcessed = false;
            var locker = new object();

            MultiThreadPool.ConfllictedGroup.QueueWorkItem(() =>
            {
                try
                {
                    if (cancel != null && cancel(comic))
                    {
                        return;
                    }

                    var comicPage = comic.PageUrl.GetPage(comic.Site.Encoding);
                    comic = comic.Site.Analyzer.FillComic(comicPage, comic);

                    if (cancel != null && cancel(comic))
                    {
                        return;
                    }

                    comic.Episodes = comic.Site.Analyzer.GetEpisodes(comicPage, comic);
                    comic.RefreshEpisodeStatusWithLoadProperty();

                    if (action != null) { action(comic); }
                }
                catch
                {
                }
            }, () =>
            {
                // Both this delegate and the last one may call idle. The shared locker and
                // isIdleProcessed make idle run at most once per Refresh.
                lock (locker)
                {
                    if (!isIdleProcessed)
                    {
                        isIdleProcessed = true;
                        if (idle != null) { idle(comic); }
                    }
                }
            }, null, () =>
            {
                lock (locker)
                {
                    if (!isIdleProcessed)
                    {
                        isIdleProcessed = true;
                        if (idle != null) { idle(comic); }
                    }
                }
            });
        }

        /// <summary>
        /// For each episode, LoadProperty runs before its download status is recomputed from the
        /// files on disk. It does nothing when there are no episodes.
        /// </summary>
        private static void RefreshEpisodeStatusWithLoadProperty(this Comic comic)
        {
            if (comic.Episodes.IsNullOrEmpty())
            {
                return;
            }

            foreach (var episode in comic.Episodes)
            {
                episode.LoadProperty();
                episode.RefreshDownloadStatus();
            }
        }

        public static void RefreshEpisodeStatus(this Comic comic)
        {
            if (comic.Episodes.IsNullOrEmpty())
            {
                return;
            }

            foreach (var episode in comic.Episodes)
            {
                var status = episode.GetDownloadStatus();
                // Episodes that are paused, downloading, analyzing or waiting keep their current
                // status. This means a disk scan does not overwrite an episode that is still in
                // progress.
                if (status != DownloadStatus.Pause && status != DownloadStatus.Downloading
                    && status != DownloadStatus.Analyzing && status != DownloadStatus.Waiting)
                {
                    episode.RefreshDownloadStatus();
                }
            }
        }
    }
}
