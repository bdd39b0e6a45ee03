/*
 * Keeps per-episode download status and downloaded image count in the shared EpisodeProperties
 * list. Records are keyed by the hash codes of the comic's and the episode's PageUrl. Getters
 * return NotStarted or 0 when no record matches. Each setter reads the record or creates one,
 * changes one field, and then SetEpisodeProperty replaces the old entry. The display helpers and
 * RefreshDownloadStatus build on those getters and setters.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace WelreZa.UI.Property
{
    public static class EpisodePropertyExtension
    {
        public delegate bool EpisodePropertyCompare(EpisodeProperty cp);

        /// <summary>
        /// Reads through PropertiesManager.Properties on every access; nothing is cached here.
        /// </summary>
        public static List<EpisodeProperty> EpisodeProperties
        {
            get
            {
                return PropertiesManager.Properties.EpisodeProperties;
            }
        }

        public static Enum.DownloadStatus GetDownloadStatus(this Core.Model.Episode episode)
        {
            var ep = GetEpisodeProperty(episode);
            if(ep == null)
            {
                return Enum.DownloadStatus.NotStarted;
            }
            return ep.DownloadStatus;
        }

        public static void SetDownloadStatus(this Core.Model.Episode episode, Enum.DownloadStatus value)
        {
            var ep = GetEpisodeProperty(episode);
            if(ep == null)
            {
                ep = new EpisodeProperty();
            }
            ep.DownloadStatus = value;

            SetEpisodeProperty(episode, ep);
        }

        public static int GetDownloadedImageCount(this Core.Model.Episode episode)
        {
            var ep = GetEpisodeProperty(episode);
            if (ep == null)
            {
                return 0;
            }
            return ep.DownloadedImageCount;
        }

        public static void SetDownloadedImageCount(this Core.Model.Episode episode, int value)
        {
            var ep = GetEpisodeProperty(episode);
            if (ep == null)
            {
                ep = new EpisodeProperty();
            }
            ep.DownloadedImageCount = value;

            SetEpisodeProperty(episode, ep);
        }

        static EpisodeProperty GetEpisodeProperty(Core.Model.Episode episode)
        {
            // Both hashes must match; when several records match, the first in list order wins.
            var ep = EpisodeProperties.FirstOrDefault
                        (o => o.ComicHash == episode.Comic.PageUrl.GetHashCode()
                        &&
                        o.EpisodeHash == episode.PageUrl.GetHashCode());

            return ep;
        }

        static void SetEpisodeProperty(Core.Model.Episode episode, EpisodeProperty nep)
        {
            // Removing the matched record before adding keeps one record per key pair as long as
            // records are added only through this method, and it moves the record to the end of
            // the list.
            var ep = GetEpisodeProperty(episode);
            if (ep != null)
            {
                EpisodeProperties.Remove(ep);
            }

            // New records from the setters get their key here.
            nep.ComicHash = episode.Comic.PageUrl.GetHashCode();
            nep.EpisodeHash = episode.PageUrl.GetHashCode();

            EpisodeProperties.Add(nep);
        }

        public static IEnumerable<Core.Model.Episode> FindEpisodeWithProperty
            (this IEnumerable<Core.Model.Episode> episodes, EpisodePropertyCompare compare)
        {
            // The list is read lazily, only when the result is enumerated, and results follow the
            // list's order rather than the input order. Each record yields at most one episode,
            // namely the first in episodes with matching hashes.
            if (EpisodeProperties != null && EpisodeProperties.Count > 0)
            {
                foreach (var ep in EpisodeProperties)
                {
                    if (compare(ep))
                    {
                        var s = episodes.FirstOrDefault(
                               o => o.Comic.PageUrl.GetHashCode() == ep.ComicHash
                               && o.PageUrl.GetHashCode() == ep.EpisodeHash);
                        if (s != null)
                        {
                            yield return s;
                        }
                    }
                }
            }
        }

        public static string GetEpisodeListViewName(this Core.Model.Episode o)
        {
            // The two-character prefix keeps names aligned: an episode named "Ch1" shows as "#
            // Ch1" when done, "* Ch1" while downloading, and "  Ch1" otherwise. Each
            // GetDownloadStatus call searches the list again.
            string comName = "  " + o.Name;
            if (o.GetDownloadStatus() == Enum.DownloadStatus.Done)
            {
                comName = "# " + o.Name;
            }
            else if (o.GetDownloadStatus() == Enum.DownloadStatus.Downloading)
            {
                comName = "* " + o.Name;
            }
            return comName;
        }

        public static string GetEpisodeToolTipName(this Core.Model.Episode o)
        {
            string comName = o.Name;
            // A Done episode with zero downloaded images shows its bare name.
            if (o.GetDownloadStatus() == Enum.DownloadStatus.Done
                && o.GetDownloadedImageCount() > 0)
            {
                comName = o.Name + "（下载完成）";
            }
            else if (o.GetDownloadStatus() == Enum.DownloadStatus.Downloading)
            {
                comName = o.Name + "（下载中）";
            }
            return comName;
        }

        /// <summary>
        /// 刷新一下下载状态，由于之前保存的下载状态有可能因为删除下载的文件夹而不一样。
        /// 就需要刷新一下
        /// </summary>
        /// <param name="episode"></param>
        public static void RefreshDownloadStatus(this Core.Model.Episode episode)
        {
            if(episode.GetDownloadStatus() == Enum.DownloadStatus.NotStarted)
            {
                return;
            }

            // With CreateFolderPerEpisode off, this path is the comic's folder, so the reset
            // happens only when that whole folder is gone.
            if (episode.IsPathExists() == false)
            {
                episode.SetDownloadStatus(Enum.DownloadStatus.NotStarted);
                // This second setter finds the record the first one stored, so both changes are
                // kept.
                episode.SetDownloadedImageCount(0);
            }
        }
    }
}
