/*
 * Extension methods that derive display text, progress counts and behaviour statuses for a Comic
 * and its Episodes. They also hold a process-wide speed table keyed by comic UUID. Several methods
 * read comic.Episodes without loading it and return "NA/NA" or null when it is missing.
 * GetNewestEpisodeName loads the episodes itself first. The status queries are lazy, so any
 * refresh runs per comic only as the caller enumerates the results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using WelreZa.Configuration.Enum;
using WelreZa.Configuration.Property;
using WelreZa.Core.Logic;
using WelreZa.Core.Model;
using WelreZa.Utilities;
using IxbeVo.IO;

namespace WelreZa.Core.Extension
{
    public static class ComicPropertyEnhanceExtension
    {
        /// <summary>
        /// The first placeholder takes the comic name and the second takes the site name, giving
        /// for example "Title[SiteName]".
        /// </summary>
        public static readonly string ShowNameFormat = "{0}[{1}]";
        
        /// <summary>
        /// Static and shared by every Comic, keyed by UUID; SetSpeed overwrites the entry and
        /// GetSpeed only reads it.
        /// </summary>
        private static readonly Dictionary<int, double> Speeds = new Dictionary<int, double>();

        #region Spped
        public static void SetSpeed(this Comic comic, double speed)
        {
            Speeds[comic.UUID] = speed;
        }

        public static string GetSpeed(this Comic comic)
        {
            // A comic with no recorded speed shows "0.0 k/s". Otherwise the value gets one decimal
            // place, so 1234.56 becomes "1234.6 k/s".
            return !Speeds.ContainsKey(comic.UUID) ? "0.0 k/s" : string.Format("{0} k/s", Speeds[comic.UUID].ToString("###0.0"));
        }
        #endregion

        public static string GetIntroduction(this Comic comic)
        {
            // Trims trailing whitespace, then removes lines holding only whitespace along with
            // their line breaks in multiline mode, so "a\n   \nb" becomes "a\nb". A null
            // introduction yields an empty string.
            return comic.Introduction == null ? "" : Regex.Replace(comic.Introduction.TrimEnd(), "^\\s+$[\\r\\n]*", "", RegexOptions.Multiline);
        }

        public static string GetShowName(this Comic comic)
        {
            return comic == null ? string.Empty : string.Format(ShowNameFormat, comic.Name, comic.Site.Name);
        }

        public static string GetNewestEpisodeName(this Comic comic)
        {
            // Loads the episode list when it has not been filled yet.
            if (comic.Episodes == null) ComicMethodExtension.FillData(comic);

            if (!comic.Episodes.Any()) return "";

            // The newest episode is the one with the largest Index value, not the last one in list
            // order.
            int maxIndex = comic.Episodes.Max(o => o.Index);
            Episode episode = comic.Episodes.FirstOrDefault(o => o.Index == maxIndex);
            
            return episode == null ? "" : episode.Name;
        }

        public static string GetEpisodeProgress(this Comic comic)
        {
            if (comic.Episodes == null) return "NA/NA";

            // Finished counts only completed episodes that also pass HasStartedAfterRun. Total
            // counts episodes that are completed, waiting or running, so the result reads like
            // "3/10".
            var finishCount = comic.Episodes.Count(e => EpisodeDeduceExtension.HasStartedAfterRun(e) && e.GetDownloadStatus() == DownloadStatus.Completed);
            var totalCount = comic.Episodes.Count(e =>
            {
                var ds = e.GetDownloadStatus();
                return ds == DownloadStatus.Completed || ds == DownloadStatus.Waiting || ds == DownloadStatus.Running;
            });

            return string.Format("{0}/{1}", finishCount, totalCount);
        }


        public static string GetImageProgress(this Comic comic)
        {
            if (comic.Episodes == null) return "NA/NA";

            // Downloaded counts come only from episodes that have a non-empty image list. The
            // total sums image-list sizes over all episodes and counts a null list as zero.
            var validEpisodes = comic.Episodes.Where(e=> e.Images != null && e.Images.Count > 0);
            var episodes = validEpisodes as Episode[] ?? validEpisodes.ToArray();
            var finishCount = episodes.IsNullOrEmpty() ? 0 : episodes.Sum(o => o.GetDownloadedImageCount());
            var totalCount = comic.Episodes.Sum(o => o.Images == null ? 0 : o.Images.Count);

            return string.Format("{0}/{1}", finishCount, totalCount);
        }

        public static long GetReadedTime(this Comic comic)
        {
            ComicReadProperty readProperty = comic.GetLocalReadProperty();
            // Returns DateTime.MinValue.Ticks, which is zero, when no local read property exists.
            return readProperty == null ? DateTime.MinValue.Ticks : readProperty.ReadTime;
        }

        public static ComicBehaviorStatus GetBehaviorStatusWithRefresh(this Comic comic)
        {
            // The comic's download status is refreshed first, so the returned status reflects that
            // refresh rather than the last stored value.
            comic.RefreshDownloadStatus();
            return new ComicBehaviorStatus(comic.UUID, comic.GetDownloadStatus(), comic.GetTaskStatus());
        }

        private static ComicBehaviorStatus GetBehaviorStatus(this Comic comic)
        {            
            return new ComicBehaviorStatus(comic.UUID, comic.GetDownloadStatus(), comic.GetTaskStatus()); 
        }

        public static IEnumerable<ComicBehaviorStatus> GetBehaviorStatusesWithRefresh(this IEnumerable<Comic> comics)
        {
            return QueryComicBehaviorStatuses(comics, comic => comic.GetBehaviorStatusWithRefresh());
        }

        public static IEnumerable<ComicBehaviorStatus> GetBehaviorStatuses(this IEnumerable<Comic> comics)
        {
            return QueryComicBehaviorStatuses(comics, comic=>comic.GetBehaviorStatus());
        }

        /// <summary>
        /// An iterator: the selector runs once per non-null comic, and only while the caller
        /// enumerates. Null entries are skipped, not reported.
        /// </summary>
        private static IEnumerable<ComicBehaviorStatus> QueryComicBehaviorStatuses(IEnumerable<Comic> comics, Func<Comic, ComicBehaviorStatus> func)
        {
            foreach(var comic in comics)
            {
                if(comic != null){
                    yield return func(comic);
                }
            }
        } 

        public static Episode GetEpisodeByPageUrl(this Comic comic, string episodePageUrl)
        {
            if (comic.Episodes == null) return null;

            // Compares the string form of each episode's PageUrl for exact equality and returns
            // null when nothing matches.
            return comic.Episodes.FirstOrDefault(e => e.PageUrl.ToString() == episodePageUrl);
        }

        public static Episode GetEpisodeByIndex(this Comic comic, int episodeIndex)
        {
            int count = comic.Episodes.Count();
            // The index is a position in the Episodes list. Any position outside 0..Count-1
            // returns null instead of throwing.
            if (episodeIndex < 0 || episodeIndex >= count) return null;
            
            return comic.Episodes[episodeIndex];
        }

        public static IEnumerable<Episode> GetEpisodesByIndex(this Comic comic, IEnumerable<int> episodeIndexs)
        {
            // Lazy and with no range check: an out-of-range index throws only when the result is
            // enumerated.
            return episodeIndexs.Select(episodeIndex => comic.Episodes[episodeIndex]);
        }

        /// <summary>
        /// An iterator, so nothing runs until enumeration starts. On the first MoveNext it replaces
        /// comic.Episodes with an ascending-sorted copy, and the yielded positions then refer to
        /// that sorted order.
        /// </summary>
        public static IEnumerable<int> GetEpisodeIndexs(this Comic comic)
        {
            if (comic.Episodes == null) yield break;

            comic.Episodes = comic.Episodes.SortAscending().ToList();
            for (int i = 0; i < comic.Episodes.Count; i++) yield return i;
        }

        public static void RemoveEpisodeProperties(this Comic comic)
        {
            if (comic.Episodes.IsNullOrEmpty()) return;

            foreach (Episode episode in comic.Episodes)
            {
                episode.RemoveProperty();
            }
        }
    }
}
