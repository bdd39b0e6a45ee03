/*
 * Derives a comic's user-visible state from per-episode and comic-level download statuses, its
 * task status, favourite flags, read records and files on disk, all through extension methods on
 * Comic. When a comic has no episodes, each status query falls back to the comic's own download
 * status. Otherwise it folds the episode statuses, and most parameterless queries hand them to an
 * overload of the same name that takes a status sequence. Two static collections keyed by comic
 * UUID record, for the whole process, which comics were checked for new episodes and which have
 * new ones.
 */
namespace WelreZa.Core.Extension
{
    using IxbeVo.IO;

    using WelreZa.Configuration.Enum;
    using WelreZa.Configuration.Property;
    using WelreZa.Core.Model;
    using WelreZa.Utilities;

    using System.Linq;
    using System.IO;
    using System.Collections.Generic;

    public static class ComicDeduceExtension
    {
        /// <summary>
        /// UUIDs of comics already checked for new episodes. The list is static, so every caller
        /// shares it for the life of the process. Each SetHasCheckNewEpisode call appends, so a
        /// UUID may appear more than once; HasCheckNewEpisode only asks whether it is present.
        /// </summary>
        private static readonly List<int> hasCheckNewEpisodeDict = new List<int>();

        public static bool HasCheckNewEpisode(this Comic comic)
        {
            // List.Contains scans linearly, so the cost grows with the number of recorded comics.
            return hasCheckNewEpisodeDict.Contains(comic.UUID);
        }

        public static void SetHasCheckNewEpisode(this Comic comic)
        {
            hasCheckNewEpisodeDict.Add(comic.UUID);
        }

        /// <summary>
        /// Only true values are stored here. The presence of a key is the flag, and
        /// SetHasNewEpisodes(false) removes the key instead of storing false.
        /// </summary>
        private static readonly Dictionary<int, bool> hasNewEpisodeComics = new Dictionary<int, bool>();

        public static bool HasNewEpisodes(this Comic comic)
        {
            // Reads key presence only, which matches the rule that only true is ever stored.
            return hasNewEpisodeComics.ContainsKey(comic.UUID);
        }

        public static void SetHasNewEpisodes(this Comic comic, bool value)
        {
            if (value)
            {
                // Indexer assignment is used rather than Add, so setting true twice for the same
                // UUID does not throw.
                hasNewEpisodeComics[comic.UUID] = true;
            }
            else
            {
                // Remove on an absent key just returns false, so clearing a comic that was never
                // set has no effect.
                hasNewEpisodeComics.Remove(comic.UUID);
            }
        }

        public static bool HasEpisodeStarted(this Comic comic)
        {
            // Started means any status other than Unknow. Without episodes the comic-level status
            // stands in; with episodes, a single started episode is enough.
            if (comic.Episodes.IsNullOrEmpty())
            {
                var downloadStatus = comic.GetDownloadStatus();
                return downloadStatus != DownloadStatus.Unknow;
            }
            return comic.Episodes.Any(e => e.GetDownloadStatus().IsNot(DownloadStatus.Unknow));
        }

        public static bool HasImages(this Comic comic)
        {
            var comicDir = comic.GetPath();
            // A missing comic directory gives false before any per-episode file lookup.
            if (!Directory.Exists(comicDir))
            {
                return false;
            }
            // Without episode records, the subdirectories of the comic folder are treated as
            // episodes and searched for images. With records, each episode's ImageFilePaths is
            // asked instead, and the search stops at the first hit.
            return comic.Episodes.IsNullOrEmpty()
                ? new DirectoryInfo(comicDir).GetDirectories().Any(subDir => subDir.FullName.ImageCount() > 0)
                : comic.Episodes.Any(episode => episode.ImageFilePaths().Any());
        }

        public static bool IsDirectoryExists(this Comic comic)
        {
            return Directory.Exists(comic.GetPath());
        }

        public static bool IsEpisodeFilled(this Comic comic)
        {
            // A null list and an empty list both give false.
            return comic.Episodes != null && comic.Episodes.Count > 0;
        }

        ///<summary>
        /// 是否是一部运行中的漫画。在用户的角度来看，这就相当于一个正在等待下载或者正在下载中的漫画。
        ///</summary>
        public static bool IsWorking(this Comic comic, bool checkDir = false)
        {
            // A discarded task never counts as working, whatever its download statuses say;
            // IsFinish uses the same guard.
            if (comic.IsDiscarded())
            {
                return false;
            }
            if (comic.Episodes.IsNullOrEmpty())
            {
                var downloadStatus = comic.GetDownloadStatus();
                // At comic level, any status except Unknow, Finish and Deleted counts as working,
                // so Paused or Exception comics also show as running.
                return downloadStatus.IsNot(DownloadStatus.Unknow, DownloadStatus.Finish, DownloadStatus.Deleted);
            }
            // With episodes, one active or interrupted episode is enough. For example, [Finish,
            // Paused] is working, while [Finish, Deleted, Unknow] is not.
            return comic.Episodes.Any(e => e.GetDownloadStatus().IsAny(
                DownloadStatus.Waiting,
                DownloadStatus.Downloading,
                DownloadStatus.Paused,
                DownloadStatus.Exception,
                DownloadStatus.Stopping));
        }

        public static bool IsFinish(this Comic comic)
        {
            if (comic.IsDiscarded())
            {
                return false;
            }
            if (comic.Episodes.IsNullOrEmpty())
            {
                var downloadStatus = comic.GetDownloadStatus();
                return downloadStatus == DownloadStatus.Finish || downloadStatus == DownloadStatus.Deleted;
            }
            IEnumerable<DownloadStatus> statuses = comic.Episodes.Select(e => e.GetDownloadStatus());
            // The Select is lazy and calls GetDownloadStatus for each item on every pass;
            // materialising it once lets both checks below share one snapshot.
            var statusesArr = statuses as DownloadStatus[] ?? statuses.ToArray();
            // Every episode must be settled (Unknow, BFE, Deleted or Finish), and at least one
            // must be Finish or Deleted. For example, [Finish, BFE] gives true, [Unknow, Unknow]
            // gives false because nothing finished, and [Finish, Waiting] gives false. Here
            // Deleted counts toward finishing, unlike the IsFinish overload that takes statuses.
            bool containsAll = statusesArr.All(s => s.IsAny(DownloadStatus.Unknow, DownloadStatus.BFE, DownloadStatus.Deleted, DownloadStatus.Finish));
            bool containsWeakFinsh = statusesArr.ContainsAny(DownloadStatus.Finish, DownloadStatus.Deleted);
            return containsAll && containsWeakFinsh;
        }

        public static bool IsDiscarded(this Comic comic)
        {
            return comic.GetTaskStatus() == TaskStatus.Discarded;
        }

        public static bool IsIdle(this Comic comic)
        {
            // A comic without episodes is reported idle without looking at its own download
            // status.
            if (comic.Episodes.IsNullOrEmpty())
            {
                return true;
            }
            // Idle means no episode is Downloading or Waiting, so Paused, Exception and Stopping
            // episodes still leave the comic idle.
            return comic.Episodes.All(e => e.GetDownloadStatus().IsNot(DownloadStatus.Downloading, DownloadStatus.Waiting));
        }

        public static bool IsDeleted(this Comic comic)
        {
            // Same shape as the four queries below. With no episodes the comic-level status must
            // match exactly; otherwise the episode statuses go to the overload of the same name.
            if (comic.Episodes.IsNullOrEmpty())
            {
                return comic.GetDownloadStatus() == DownloadStatus.Deleted;
            }
            IEnumerable<DownloadStatus> statuses = comic.Episodes.Select(e => e.GetDownloadStatus());
            return comic.IsDeleted(statuses);
        }

        public static bool IsDownloading(this Comic comic)
        {
            if (comic.Episodes.IsNullOrEmpty())
            {
                return comic.GetDownloadStatus() == DownloadStatus.Downloading;
            }
            IEnumerable<DownloadStatus> statuses = comic.Episodes.Select(e => e.GetDownloadStatus());
            return comic.IsDownloading(statuses);
        }

        public static bool IsStopped(this Comic comic)
        {
            if (comic.Episodes.IsNullOrEmpty())
            {
                // At comic level only Paused matches, while the episode overload also accepts
                // Stopping.
                return comic.GetDownloadStatus() == DownloadStatus.Paused;
            }
            IEnumerable<DownloadStatus> statuses = comic.Episodes.Select(e => e.GetDownloadStatus());
            return comic.IsStopped(statuses);
        }

        public static bool IsWaitting(this Comic comic)
        {
            if (comic.Episodes.IsNullOrEmpty())
            {
                return comic.GetDownloadStatus() == DownloadStatus.Waiting;
            }
            IEnumerable<DownloadStatus> statuses = comic.Episodes.Select(e => e.GetDownloadStatus());
            return comic.IsWaitting(statuses);
        }

        public static bool IsError(this Comic comic)
        {
            if (comic.Episodes.IsNullOrEmpty())
            {
                return comic.GetDownloadStatus() == DownloadStatus.Exception;
            }
            IEnumerable<DownloadStatus> statuses = comic.Episodes.Select(e => e.GetDownloadStatus());
            return comic.IsError(statuses);
        }

        public static bool IsDownloading(this Comic comic, IEnumerable<DownloadStatus> statuses)
        {
            var statusesArr = statuses as DownloadStatus[] ?? statuses.ToArray();
            // One downloading episode is enough, whatever the others are doing.
            return statusesArr.Contains(DownloadStatus.Downloading);
        }

        public static bool IsStopped(this Comic comic, IEnumerable<DownloadStatus> statuses)
        {
            var statusesArr = statuses as DownloadStatus[] ?? statuses.ToArray();
            bool anyDownloading = statusesArr.Contains(DownloadStatus.Downloading);
            int stoppedCount = statusesArr.Count(status => status == DownloadStatus.Paused || status == DownloadStatus.Stopping);
            // Stopped needs no episode downloading and at least one Paused or Stopping. For
            // example, [Finish, Paused, Waiting] gives true and [Paused, Downloading] gives false.
            return (!anyDownloading && stoppedCount >= 1);
        }

        public static bool IsWaitting(this Comic comic, IEnumerable<DownloadStatus> statuses)
        {
            // Downloading and BFE are not in this set, so a single such episode makes the result
            // false. Waiting also needs at least one Waiting episode. For example, [Finish,
            // Waiting, Paused] gives true, and IsStopped is also true for that same list, so the
            // two are not exclusive.
            var containsAll = statuses.All(status => status.IsAny(
                DownloadStatus.Finish,
                DownloadStatus.Unknow,
                DownloadStatus.Waiting,
                DownloadStatus.Deleted,
                DownloadStatus.Exception,
                DownloadStatus.Stopping,
                DownloadStatus.Paused));

            var containsWeak = statuses.Contains(DownloadStatus.Waiting);
            return containsAll && containsWeak;
        }

        public static bool IsError(this Comic comic, IEnumerable<DownloadStatus> statuses)
        {
            // 如果没有下载中动作，而有错误任务执行，则为“网络错误”
            return !IsDownloading(comic, statuses) && !IsStopped(comic, statuses) && !IsWaitting(comic, statuses) && statuses.Contains(DownloadStatus.Exception);
        }

        public static bool IsFinish(this Comic comic, IEnumerable<DownloadStatus> statuses)
        {
            var statusesArr = statuses as DownloadStatus[] ?? statuses.ToArray();
            bool containsAll = statusesArr.All(s => s.IsAny(DownloadStatus.Unknow, DownloadStatus.BFE, DownloadStatus.Deleted, DownloadStatus.Finish));
            // Uses the same settled-set test as the parameterless IsFinish, but only Finish
            // satisfies the second condition, so [Deleted, Unknow] is not finished here.
            bool containsWeakFinsh = statusesArr.ContainsAny(DownloadStatus.Finish);
            return containsAll && containsWeakFinsh;
        }

        public static bool IsDeleted(this Comic comic, IEnumerable<DownloadStatus> statuses)
        {
            var statusesArr = statuses as DownloadStatus[] ?? statuses.ToArray();
            bool containsAll = statusesArr.All(s => s.IsAny(DownloadStatus.Unknow, DownloadStatus.BFE, DownloadStatus.Deleted, DownloadStatus.Finish));
            bool containsFinish = statusesArr.Contains(DownloadStatus.Finish);
            bool containsDeleted = statusesArr.ContainsAny(DownloadStatus.Deleted);
            // Deleted needs every episode settled, at least one Deleted, and none Finish. For
            // example, [Deleted, Unknow] gives true and [Deleted, Finish] gives false.
            return containsAll && !containsFinish && containsDeleted;
        }

        public static void SetLocalFavorite(this Comic comic, bool favorite)
        {
            // The bool is mapped onto ComicFavoriteStatus and passed to the overload that takes
            // the enum; the cloud setter below does the same.
            comic.SetLocalFavorite(favorite ? ComicFavoriteStatus.Yes : ComicFavoriteStatus.No);
        }

        public static void SetCloudFavorite(this Comic comic, bool favorite)
        {
            comic.SetCloudFavorite(favorite ? ComicFavoriteStatus.Yes : ComicFavoriteStatus.No);
        }

        public static bool IsLocalFavorite(this Comic comic)
        {
            // Only Yes counts, so any other stored status reads as not favourite.
            return comic.GetLocalFavorite() == ComicFavoriteStatus.Yes;
        }

        public static bool IsCloudFavorite(this Comic comic)
        {
            return comic.GetCloudFavorite() == ComicFavoriteStatus.Yes;
        }

        /// <summary>
        /// A favourite of this machine or of the signed-in user's cloud.
        /// </summary>
        public static bool IsFavorite(this Comic comic)
        {
            return comic.IsLocalFavorite() || comic.IsCloudFavorite();
        }

        public static bool IsLocalRead(this Comic comic)
        {
            // Read means a read record exists, no matter when it was made.
            return comic.GetLocalReadProperty() != null;
        }

        public static bool IsCloudRead(this Comic comic)
        {
            return comic.GetCloudReadProperty() != null;
        }

        public static bool IsLocalReadedToday(this Comic comic)
        {
            var readProperty = comic.GetLocalReadProperty();
            // Without a read record, each time-bucket query returns false instead of touching
            // ReadTime; the local queries below follow the same pattern.
            if (readProperty == null)
            {
                return false;
            }
            return readProperty.ReadTime.IsToday();
        }

        public static bool IsLocalReadedEarlierThisWeek(this Comic comic)
        {
            var readProperty = comic.GetLocalReadProperty();
            if (readProperty == null)
            {
                return false;
            }
            return readProperty.ReadTime.IsEarlierThisWeek();
        }

        public static bool IsLocalReadedYesterday(this Comic comic)
        {
            var readProperty = comic.GetLocalReadProperty();
            if (readProperty == null)
            {
                return false;
            }
            return readProperty.ReadTime.IsYesterday();
        }

        public static bool IsLocalReadedLastWeek(this Comic comic)
        {
            var readProperty = comic.GetLocalReadProperty();
            if (readProperty == null)
            {
                return false;
            }
            return readProperty.ReadTime.IsLastWeek();
        }

        public static bool IsLocalReadedHistory(this Comic comic)
        {
            var readProperty = comic.GetLocalReadProperty();
            if (readProperty == null)
            {
                return false;
            }
            return readProperty.ReadTime.IsHistroy();
        }

        public static bool IsCloudReadedToday(this Comic comic)
        {
            // The cloud queries mirror the local ones but consult the cloud read record. A comic
            // can therefore count as read today locally and not in the cloud.
            var readProperty = comic.GetCloudReadProperty();
            if (readProperty == null)
            {
                return false;
            }
            return readProperty.ReadTime.IsToday();
        }

        public static bool IsCloudReadedEarlierThisWeek(this Comic comic)
        {
            var readProperty = comic.GetCloudReadProperty();
            if (readProperty == null)
            {
                return false;
            }
            return readProperty.ReadTime.IsEarlierThisWeek();
        }

        public static bool IsCloudReadedYesterday(this Comic comic)
        {
            var readProperty = comic.GetCloudReadProperty();
            if (readProperty == null)
            {
                return false;
            }
            return readProperty.ReadTime.IsYesterday();
        }

        public static bool IsCloudReadedLastWeek(this Comic comic)
        {
            var readProperty = comic.GetCloudReadProperty();
            if (readProperty == null)
            {
                return false;
            }
            return readProperty.ReadTime.IsLastWeek();
        }

        public static bool IsCloudReadedHistory(this Comic comic)
        {
            var readProperty = comic.GetCloudReadProperty();
            if (readProperty == null)
            {
                return false;
            }
            return readProperty.ReadTime.IsHistroy();
        }

        public static void Reset()
        {
        }
    }
}
