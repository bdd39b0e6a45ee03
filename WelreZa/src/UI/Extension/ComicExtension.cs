/*
 * Extension methods on Comic for download state, loading details and episodes, cover images and
 * the save folder. GetData answers at once when episodes are present and otherwise defers to
 * Refresh, which parses the comic page on a lazily created shared work group before calling back.
 * Cover and folder paths both pass through IsInsideFolder, so a name resolving outside the
 * configured folder skips the cover or throws.
 */
using WelreZa.Core.Interfaces;
using WelreZa.Core.Model;
using WelreZa.Core.Thread;
using WelreZa.Core.Thread.Delegates;
using WelreZa.UI.Configuration;
using WelreZa.UI.Controllers;
using WelreZa.UI.Exceptions;
using WelreZa.UI.Property;
using WelreZa.Core.Helpers;

using System;
using System.IO;
using System.Net;

namespace WelreZa.UI.Extension {

    public static class ComicExtension {

        private static WorkItemsGroup _workGroup;
        private static MultiThreadPool ThreadPool { get { return SystemData.ThreadPool; } }

        private static WorkItemsGroup WorkGroup {
            get {
                if (_workGroup == null) {
                    _workGroup = MultiThreadPool.Instance.CreateWorkItemsConflictedGroup();
                }
                return _workGroup;
            }
        }

        /// <summary>
        /// A comic counts as filled once it has at least one episode; a null or empty list means it
        /// must be fetched.
        /// </summary>
        public static bool IsFilled(this Comic comic) {
            return comic.Episodes != null && comic.Episodes.Count > 0;
        }

        public static bool IsDownloading(this Comic comic) {
            var status = SystemData.DownloadManager.GetWelreZaloadingStatus(comic);
            return status == DownloadStatus.Downloading;
        }

        public static bool IsDownloadDone(this Comic comic) {
            var status = SystemData.DownloadManager.GetWelreZaloadingStatus(comic);
            return status == DownloadStatus.Done;
        }

        public static bool IsStopped(this Comic comic) {
            var status = SystemData.DownloadManager.GetWelreZaloadingStatus(comic);
            return status == DownloadStatus.Stopped;
        }

        /// <summary>
        /// A filled comic is answered synchronously: episode states are refreshed, action runs on
        /// the caller's thread and onIdle follows; otherwise both are handed to Refresh.
        /// </summary>
        public static void GetData(this Comic comic, Action<Comic> action, Delegates.Action onIdle) {
            try {
                if (IsFilled(comic)) {
                    RefreshEpisodeStatus(comic);
                    action(comic);
                    if (onIdle != null) {
                        onIdle();
                    }
                } else {
                    Refresh(comic, action, onIdle);
                }
            } catch (Exception ex) {
                throw new LoadComicException(comic, ex);
            }
        }

        public static void Refresh(this Comic comic, Action<Comic> action, Delegates.Action onIdle) {
            WorkGroup.QueueWorkItem(() => {
                try {
                    // The page is downloaded with the site's encoding and parsed for details, then
                    // downloaded again and parsed for episodes; FillComic's result replaces the
                    // comic reference used below.
                    comic = comic.Site.Analyzer.FillComic(comic.PageUrl.GetPage(comic.Site.Encoding), comic);
                    comic.Episodes = comic.Site.Analyzer.GetEpisodes(comic.PageUrl.GetPage(comic.Site.Encoding), comic);
                    RefreshEpisodeStatus(comic);
                    action(comic);
                } catch (Exception ex) {
                    throw new LoadComicException(comic, ex);
                }
            }, onIdle);
        }

        public static void RefreshEpisodeStatus(this Comic comic) {
            if (comic == null || comic.Episodes == null || comic.Episodes.Count == 0) {
                return;
            }
            foreach (var episode in comic.Episodes) {
                episode.RefreshDownloadStatus();
            }
        }

        public static string GetShowName(this Comic comic) {
            if (comic == null) {
                return string.Empty;
            }
            return string.Format("{0}[{1}]", comic.Name, comic.Site.Name);
        }

        public static void GetCoverPath(this Comic comic, Action<string> action) {
            if (comic == null || comic.CoverImageUrl == null) {
                return;
            }
            // The cover file name is the comic name plus the last segment of the URL path, e.g.
            // "Foo" and /img/cover.jpg give Foo_cover.jpg.
            var fileName = Path.GetFileName(comic.CoverImageUrl.AbsolutePath);
            fileName = comic.Name + "_" + fileName;
            var path = Path.Combine(Config.CoversFolder, fileName);
            // A name that leads outside the covers folder ends the call silently and action is
            // never invoked.
            if (!IsInsideFolder(Config.CoversFolder, path)) {
                return;
            }
            var fi = new FileInfo(path);
            // A missing or zero-length file is downloaded on the thread pool and action then runs
            // on that worker; an existing cover is reported synchronously.
            if (!fi.Exists || fi.Length <= 0) {
                ThreadPool.QueueWorkItem(() => {
                    var client = new WebClient();
                    client.DownloadFile(comic.CoverImageUrl, path);
                    action(path);
                });
            } else {
                action(path);
            }

        }

        /// <summary>
        /// 获取相应漫画的保存文件夹
        /// </summary>
        /// <param name="comic"></param>
        /// <returns></returns>
        public static string GetPath(this Comic comic) {
            var path = "";
            if (Config.FolderWithSiteName) {
                // With site names on, the folder is "Name[Site]", the same form as GetShowName.
                var comicName = string.Format("{1}[{0}]", comic.Site.Name, comic.Name);
                path = Path.Combine(Config.BasePath, comicName);
            } else {
                path = Path.Combine(Config.BasePath, comic.Name);
            }
            // Rejects names such as ".." that resolve outside BasePath, reported as IOException.
            if (!IsInsideFolder(Config.BasePath, path)) {
                throw new IOException(string.Format("漫画《{0}》的保存路径不在下载文件夹内", comic.Name));
            }
            return path;
        }

        private static bool IsInsideFolder(string baseFolder, string path) {
            // An empty base means the current directory; one trailing separator is forced so
            // C:\Comics does not match C:\ComicsOld\x, and the base itself is rejected.
            var basePath = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            var fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 判断漫画下载目录是否已经存在
        /// </summary>
        /// <param name="comic"></param>
        /// <returns></returns>
        public static bool DirectoryExists(this Comic comic) {
            // Throws IOException through GetPath when the folder would lie outside BasePath.
            var path = comic.GetPath();
            var exists = Directory.Exists(path);
            return exists;
        }
    }

}
