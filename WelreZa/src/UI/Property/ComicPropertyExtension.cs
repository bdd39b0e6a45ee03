/*
 * Extension methods that read and write per-comic state in
 * PropertiesManager.Properties.ComicProperties, plus display helpers. A comic is matched to its
 * ComicProperty by the hash codes of its site's PageUrl and its own PageUrl. Getters return a
 * default when no entry exists. Setters fetch or create an entry, change one field and pass it to
 * SetComicProperty, which removes the old entry, stamps the hashes and appends.
 * PropertiesManager.Load must have run first, since ComicProperties is read through Properties.
 */
using WelreZa.Core.Data;
using WelreZa.Core.Model;
using WelreZa.UI.Enum;
using System;
using System.Collections.Generic;
using System.Linq;

namespace WelreZa.UI.Property
{
    /// <summary>
    /// 漫画属性操作类
    /// </summary>
    public static class ComicPropertyExtension
    {

        /// <summary>
        /// 所有漫画的下载等信息。
        /// </summary>
        public static List<ComicProperty> ComicProperties
        {
            // Read through Properties on every call, so a later Load that replaces Properties is
            // seen at once.
            get { return PropertiesManager.Properties.ComicProperties; }
        }

        /// <summary>
        /// 是否收藏
        /// </summary>
        public static ComicFavoriteStatus GetFavorite(this Comic comic)
        {
            var cp = GetComicProperty(comic);
            // No stored entry reads as ComicFavoriteStatus.Normal.
            return
                cp == null ?
                    ComicFavoriteStatus.Normal : cp.Favorite;
        }
        /// <summary>
        /// 是否收藏
        /// </summary>
        public static void SetFavorite(this Comic comic, ComicFavoriteStatus favorite)
        {
            var cp = GetComicProperty(comic);
            if (cp == null)
                cp = new ComicProperty();
            cp.Favorite = favorite;
            SetComicProperty(comic, cp);
        }

        /// <summary>
        /// 是否被通知过已更新
        /// </summary>
        public static bool GetInformed(this Comic comic)
        {
            var cp = GetComicProperty(comic);
            // No stored entry reads as false.
            return cp == null ? false : cp.IsInformed;
        }
        /// <summary>
        /// 是否被通知过已更新
        /// </summary>
        public static void SetInformed(this Comic comic, bool informed)
        {
            var cp = GetComicProperty(comic);
            if (cp == null)
                cp = new ComicProperty();
            cp.IsInformed = informed;
            SetComicProperty(comic, cp);
        }

        /// <summary>
        /// 下载状态
        /// </summary>
        public static DownloadStatus GetDownloadStatus(this Comic comic)
        {
            var cp = GetComicProperty(comic);
            // No stored entry reads as DownloadStatus.NotStarted.
            return cp == null ? DownloadStatus.NotStarted : cp.DownloadStatus;
        }
        /// <summary>
        /// 下载状态
        /// </summary>
        public static void SetDownloadStatus(this Comic comic, DownloadStatus value)
        {
            var cp = GetComicProperty(comic);
            if (cp == null)
                cp = new ComicProperty();
            cp.DownloadStatus = value;
            SetComicProperty(comic, cp);
        }

        /// <summary>
        /// 最后下载的章节名
        /// </summary>
        public static string GetLastDownloadEpisodeName(this Comic comic)
        {
            var cp = GetComicProperty(comic);
            // A missing entry and an empty stored name both read as the same fixed placeholder
            // string.
            return
                cp == null || string.IsNullOrEmpty(cp.LastDownloadEpisodeName) ?
                    "无" : cp.LastDownloadEpisodeName;
        }
        /// <summary>
        /// 最后下载的章节名
        /// </summary>
        public static void SetLastDownloadEpisodeName(this Comic comic, string value)
        {
            var cp = GetComicProperty(comic);
            if (cp == null)
                cp = new ComicProperty();
            cp.LastDownloadEpisodeName = value;
            SetComicProperty(comic, cp);
        }

        /// <summary>
        /// 最后下载的章节Index
        /// </summary>
        public static int GetLastDownloadEpisodeIndex(this Comic comic)
        {
            var cp = GetComicProperty(comic);
            // Returns 0 both when there is no entry and when the stored index is 0.
            return cp == null ? 0 : cp.LastDownloadEpisodeIndex;
        }
        /// <summary>
        /// 最后下载的章节Index
        /// </summary>
        public static void SetLastDownloadEpisodeIndex(this Comic comic, int value)
        {
            var cp = GetComicProperty(comic);
            if (cp == null)
                cp = new ComicProperty();
            cp.LastDownloadEpisodeIndex = value;
            SetComicProperty(comic, cp);
        }

        /// <summary>
        /// 最后下载的时间
        /// </summary>
        public static DateTime GetLastDownloadTime(this Comic comic)
        {
            var cp = GetComicProperty(comic);
            // DateTime.MinValue stands for a comic with no stored entry.
            return cp == null ? DateTime.MinValue : cp.LastDownloadTime;
        }
        /// <summary>
        /// 最后下载的时间
        /// </summary>
        public static void SetLastDownloadTime(this Comic comic, DateTime value)
        {
            var cp = GetComicProperty(comic);
            if (cp == null)
                cp = new ComicProperty();
            cp.LastDownloadTime = value;
            SetComicProperty(comic, cp);
        }

        private static ComicProperty GetComicProperty(Comic comic)
        {
            // Compares the stored hashes with the GetHashCode of the comic's site PageUrl and page
            // PageUrl. The first match in list order wins.
            var cp = ComicProperties.FirstOrDefault(o => o.SiteHash == comic.Site.PageUrl.GetHashCode()
                && o.ComicHash == comic.PageUrl.GetHashCode());
            return cp;
        }
        private static void SetComicProperty(Comic comic, ComicProperty ncp)
        {
            // The old entry is removed and the updated one appended, so each set moves the comic's
            // entry to the end of the list. In the setters above cp and ncp are the same object,
            // so this re-adds one object.
            var cp = GetComicProperty(comic);
            if (cp != null)
                ComicProperties.Remove(cp);

            // Stamping the hashes here makes a newly created entry findable by GetComicProperty.
            ncp.ComicHash = comic.PageUrl.GetHashCode();
            ncp.SiteHash = comic.Site.PageUrl.GetHashCode();

            ComicProperties.Add(ncp);
        }

        /// <summary>
        /// 用ComicProperty比较漫画对象
        /// </summary>
        public delegate bool ComicPropertyCompare(ComicProperty cp);
        /// <summary>
        /// 查找是否在ComicProperties存有特定属性的漫画对象
        /// </summary>
        public static IEnumerable<Comic> FindComicWithProperty(this IEnumerable<Comic> comics, ComicPropertyCompare compare)
        {
            // A lazy iterator: nothing runs until enumeration. It walks ComicProperties rather
            // than comics, so results follow property order. The comics sequence is scanned once
            // per matching entry, and entries with no matching comic are skipped.
            if (ComicProperties == null || ComicProperties.Count == 0)
                yield break;
            foreach (var p in ComicProperties)
            {
                if (!compare(p))
                    continue;
                var comic = comics.FirstOrDefault(o => o.Site.PageUrl.GetHashCode() == p.SiteHash
                    && o.PageUrl.GetHashCode() == p.ComicHash);
                if (comic == null)
                    continue;
                yield return comic;
            }
        }

        /// <summary>
        /// 获取漫画的状态
        /// </summary>
        public static string GetStatus(this Comic comic)
        {
            // Any status other than Finished or Serializing maps to the unknown label.
            switch (comic.Status)
            {
                case ComicStatus.Finished:
                    return "完结";
                case ComicStatus.Serializing:
                    return "连载";
                default:
                    return "未知";
            }
        }

        /// <summary>
        /// 获取漫画的更新量
        /// </summary>
        public static string GetNewest(this Comic comic)
        {
            if (comic.Episodes == null || comic.Episodes.Count == 0)
                return "";
            // Picks the episode with the highest Index regardless of list order. For example,
            // indices 3, 1, 2 give the episode with Index 3; on ties the first in list order wins.
            var max = comic.Episodes.Max(o => o.Index);
            var ep = comic.Episodes.FirstOrDefault(o => o.Index == max);
            return ep == null ? "" : ep.Name;
        }
    }
}
