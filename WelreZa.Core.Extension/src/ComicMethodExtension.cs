/*
 * Extension methods on Comic that search a comic list, fetch cover images, fill a comic's details
 * and episodes from the web or from offline storage, and work out download status and session
 * progress. Public entry points check NetworkHelper.IsAvailable first: when the network is down
 * they fall back to offline data or to episode folders and property files on disk. Online work
 * runs on MultiThreadPool groups or the .NET ThreadPool and reports back through action, error and
 * idle callbacks. Status and session methods read episodes already in memory when there are any,
 * and otherwise read the episode property files saved beside the comic and in its backup folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using WelreZa.Configuration.Communication.Thrift;
using WelreZa.Configuration.Enum;
using WelreZa.Configuration.Property;
using WelreZa.Core.Algorithms;
using WelreZa.Core.Logic;
using WelreZa.Core.Model;
using System.Threading;
using System.Net;
using WelreZa.Core.Thread;
using IxbeVo.IO;
using WelreZa.Utilities;
using System.Text;
using System.Text.RegularExpressions;
using System.Runtime.CompilerServices;
using ThreadPool = System.Threading.ThreadPool;

namespace WelreZa.Core.Extension
{
    /// <summary>
    /// Stateless helper class; all shared state lives on the Comic and Episode objects and in the
    /// files they point to.
    /// </summary>
    public static class ComicMethodExtension
    {
        #region Search
        #region IEnumerable<Comic> Search(string text)
        /// <summary>
        /// Returns an empty list for a null or empty query or an empty source, never null;
        /// otherwise returns the KMP matches, best ranked first.
        /// </summary>
        public static List<Comic> Search(this IEnumerable<Comic> comics, string text)
        {
            // Materialises the sequence once so it can be checked for emptiness and then searched
            // without enumerating the source twice.
            var arr = comics as Comic[] ?? comics.ToArray();
            if (text.IsNullOrEmpty() || arr.IsNullOrEmpty())
                return new List<Comic>();

            // Lower-cases and trims the query; a query of only spaces passes the first check and
            // becomes empty here.
            text = text.ToLower().Trim();
            // A whitespace-only query returns every comic unfiltered rather than none.
            if (string.IsNullOrEmpty(text))
                return arr.ToList();

            // Builds the KMP failure table once for the query so SearchKmp can reuse it for every
            // comic name.
            var kmpNextArray = Kmp.KmpNextArray(text);
            // Ranks shorter names and earlier hits first, with the hit position weighted ten
            // times. Query "b": "abc" scores 3 + 1*10 = 13 and "bxxxx" scores 5 + 0*10 = 5, so
            // "bxxxx" comes first.
            var result = arr.SearchKmp(text, kmpNextArray)
                .OrderBy(o => o.Name.Name.Length + o.Name.Name.IndexOf(text, StringComparison.Ordinal)*10);

            return result.ToList();
        }
        #endregion
        #endregion

        #region CoverPath
        #region void FetchCoverPathAsync(this Comic comic, Action<Comic, string> action, Action<Comic> error = null)
        /// <summary>
        /// Reports the local cover path through action, or the comic through error. Offline, it
        /// answers from stored offline data; online, it downloads from the comic's CoverImageUrl
        /// unless a non-empty file is already cached.
        /// </summary>
        public static void FetchCoverPathAsync(this Comic comic, Action<Comic, string> action, Action<Comic> error = null)
        {
            // Without a network the stored offline record is the only source of a cover path, so a
            // missing record goes straight to error.
            if (!NetworkHelper.IsAvailable)
            {
                var offlineData = comic.GetOfflineData();
                if (offlineData == null)
                    error.Call(comic);
                else action.Call(comic, offlineData.CoverPath);
                return;
            }
            if (comic == null || comic.CoverImageUrl == null)
                return;

            // GetCoverPath gives the cache location; a FileInfo for it lets DownloadCoverPathAsync
            // skip the download when the file already has content.
            var path = comic.GetCoverPath();
            var fileInfo = new FileInfo(path);
            // May call action synchronously on this thread when the file is cached, or later on a
            // pool thread after downloading.
            comic.DownloadCoverPathAsync(fileInfo, path, action, error);
        }
        #endregion

        #region void FetchCoverPathAsync(this Comic comic, string coverUrl, Action<Comic, string> action, Action<Comic> error = null)
        /// <summary>
        /// Like the other overload but takes the cover URL explicitly, and runs all its work,
        /// including the offline check and the cache check, on a ThreadPool thread. Callbacks
        /// therefore always arrive off the calling thread.
        /// </summary>
        public static void FetchCoverPathAsync(this Comic comic, string coverUrl,
            Action<Comic, string> action, Action<Comic> error = null)
        {
            // Everything inside the work item runs asynchronously, so this method returns at once
            // and any exception not caught below stays on the pool thread.
            ThreadPool.QueueUserWorkItem( o =>
            {
                if (!NetworkHelper.IsAvailable)
                {
                    var offlineData = comic.GetOfflineData();
                    if (offlineData == null)
                        error.Call(comic);
                    else
                        action.Call(comic, offlineData.CoverPath);
                    return;
                }
                if(comic == null)
                    return;                       
                // The cache path is derived from the supplied URL, so different URLs for one comic
                // map to their own files.
                var path = comic.GetCoverPath(coverUrl);
                var fileInfo = new FileInfo(path);
                // A zero-length file counts as not cached, so an empty file left from an earlier
                // attempt is downloaded again.
                if (fileInfo.Exists && fileInfo.Length > 0)
                {
                    action.Call(comic, path);
                    return;
                }
                try
                {
                    // DownloadFile blocks this pool thread until the file is written; action runs
                    // only after a full download, and any failure, network or file, is reported
                    // through error.
                    using (WebClient client = new WebClient())
                    {
                        client.DownloadFile(coverUrl, path);
                        action.Call(comic, path);
                    }
                }
                catch { error.Call(comic); }
             });
        }
        #endregion

        #region void DownloadCoverPathAsync(this Comic comic, FileInfo fileInfo, string path, Action<Comic, string> action, Action<Comic> error)
        /// <summary>
        /// Shared download step for the URL-less overload: answers immediately from a non-empty
        /// cached file, otherwise queues the download on the conflicted group of MultiThreadPool.
        /// </summary>
        static void DownloadCoverPathAsync(this Comic comic, FileInfo fileInfo, string path, Action<Comic, string> action, Action<Comic> error)
        {
            // This check runs on the caller's thread, before any work is queued.
            if (fileInfo.Exists && fileInfo.Length > 0)
            {
                action.Call(comic, path);
                return;
            }
            // Queued on ConfllictedGroup; the download shares that group's threads with conflicted
            // FillDataAsync work.
            MultiThreadPool.ConfllictedGroup.QueueWorkItem(() =>
                {
                    try
                    {
                        // Locks on the URL string for at most 500 ms to keep concurrent downloads
                        // of one cover from overlapping; if the lock is not obtained in that time
                        // the download still goes ahead, and lockTaken records which case
                        // happened.
                        bool lockTaken = Monitor.TryEnter(comic.CoverImageUrl, 500);
                        try
                        {
                            using (WebClient client = new WebClient())
                            {
                                client.DownloadFile(comic.CoverImageUrl, path);
                                action.Call(comic, path);
                            }
                        }
                        catch { error.Call(comic); }
                        finally
                        {
                            // Only releases the monitor when TryEnter succeeded, since exiting a
                            // lock this thread does not hold throws SynchronizationLockException.
                            if(lockTaken)
                                Monitor.Exit(comic.CoverImageUrl);
                        }
                    }
                    catch (SynchronizationLockException) { }
                });
        }
        #endregion
        #endregion
        
        #region Fill Data
        #region void FillDataUnConflictedAsync(this Comic comic, Action<Comic> action)
        /// <summary>
        /// Fills the comic without blocking, using the fast work group instead of the conflicted
        /// one; no idle callback is passed, so only action is reported.
        /// </summary>
        public static void FillDataUnConflictedAsync(this Comic comic, Action<Comic> action)
        {
            if (!NetworkHelper.IsAvailable)
            {
                comic.FillByOfflineData(action);
                return;
            }
            // A cancel predicate that always returns false means the fill is never abandoned part
            // way.
            comic.FillDataAsync(c => false, action, null, conflicted: false);
        }
        #endregion

        #region void FillDataUnConflicted(this Comic comic)
        /// <summary>
        /// Blocking version of the unconflicted fill: returns once the comic is filled or the
        /// attempt has ended.
        /// </summary>
        public static void FillDataUnConflicted(this Comic comic)
        {
            if (!NetworkHelper.IsAvailable)
            {
                comic.FillByOfflineData();
                return;
            }
            // The event starts unsignalled; whichever of action or idle fires first releases
            // WaitOne below.
            AutoResetEvent waitor = new AutoResetEvent(false);
            // Passing the waiter's Set as both action and idle means success and failure both
            // unblock the caller; on failure the online path still reaches idle, so WaitOne does
            // not wait forever for a callback that never comes.
            comic.FillDataAsync(c => false, c => waitor.Set(), c => waitor.Set(), conflicted: false);
            waitor.WaitOne();
        }
        #endregion

        #region void FillData(this Comic comic)
        /// <summary>
        /// Same blocking pattern as FillDataUnConflicted, but the online fetch is queued on the
        /// conflicted group.
        /// </summary>
        public static void FillData(this Comic comic)
        {
            if (!NetworkHelper.IsAvailable)
            {
                comic.FillByOfflineData();
                return;
            }
            AutoResetEvent waitor = new AutoResetEvent(false);
            // The positional true is the conflicted flag, choosing ConfllictedGroup for the page
            // fetch.
            comic.FillDataAsync(c => false, c => waitor.Set(), c => waitor.Set(), true);
            waitor.WaitOne();
        }
        #endregion

        #region void FillDataAsync(this Comic comic, Action<Comic> action)
        /// <summary>
        /// Non-blocking fill on the conflicted group with no idle callback; offline it fills from
        /// stored data and calls action.
        /// </summary>
        public static void FillDataAsync(this Comic comic, Action<Comic> action)
        {
            if (!NetworkHelper.IsAvailable)
            {
                comic.FillByOfflineData(action);
                return;
            }
            comic.FillDataAsync(c => false, action, null, conflicted: true);
        }
        #endregion

        #region void FillDataAsync(this Comic comic, Func<Comic, bool> cancel, Action<Comic> action, Action<Comic> idle, bool conflicted = true)
        /// <summary>
        /// Core fill routine. When episodes are already loaded from an online fill it only
        /// refreshes their statuses and calls action; otherwise it hands off to an asynchronous
        /// page fetch. idle is the "finished, whatever happened" signal and is called exactly once
        /// on each path through this method.
        /// </summary>
        public static void FillDataAsync(this Comic comic, Func<Comic, bool> cancel, Action<Comic> action,
            Action<Comic> idle, bool conflicted = true
        )
        {
            if (!NetworkHelper.IsAvailable)
            {
                comic.FillByOfflineData(action, idle);
                return;
            }
            // Tracks whether idle has become the online worker's job, so the finally block does
            // not call it a second time.
            var hasInvokedId = false;
            try
            {
                // A comic filled offline is fetched again once the network is back, even though it
                // already has episodes.
                if (comic.IsEpisodeFilled() && !comic.IsOffline)
                {
                    comic.RefreshEpisodeStatus();
                    // A cancel here skips action, but the finally block still runs idle.
                    if (cancel != null && cancel(comic))
                        return;
                    action.Call(comic);
                }
                else
                {
                    // Set before the call so that if FillByOnlineDataAsync throws while queuing,
                    // idle is still not called here; after this point idle is reported only by the
                    // queued work.
                    hasInvokedId = true;
                    comic.FillByOnlineDataAsync(cancel, action, idle, conflicted);
                }
            }
            catch (Exception) { }
            finally
            {
                // Runs on the cached path, after a cancel, and when an exception was swallowed, so
                // callers waiting on idle are always released on those paths.
                if(!hasInvokedId)
                    idle.Call(comic);
            }
        }
        #endregion

        #region void FillByOnlineDataAsync(this Comic comic, Func<Comic, bool> cancel, Action<Comic> action = null, Action<Comic> idle = null, bool conflicted = true)
        /// <summary>
        /// Downloads the comic page, lets the site analyzer fill the comic and its episodes, then
        /// runs the first-online-fill steps and calls action. Cancel is checked before the download
        /// and again after the comic is filled, so a cancel stops the episode parse.
        /// </summary>
        static void FillByOnlineDataAsync(this Comic comic, Func<Comic, bool> cancel,
            Action<Comic> action = null, Action<Comic> idle = null, bool conflicted = true
           )
        {
            var isIdleProcessed = false;
            var locker = new object();
            // The conflicted flag only selects the MultiThreadPool group; the work queued is the
            // same for both.
            var workItems = conflicted
                ? MultiThreadPool.ConfllictedGroup
                : MultiThreadPool.FastWorkItemGroup;
            // The work item swallows every exception, so a failed fetch reports nothing through
            // action and is seen only as idle.
            workItems.QueueWorkItem(() =>
            {
                try
                {
                    if (cancel != null && cancel(comic))
                        return;
                    // Fetches the raw page with the site's own text encoding before it is parsed.
                    var page = comic.PageUrl.GetPage(comic.Site.Encoding);
                    // FillComic may return a different instance; because the lambdas capture the
                    // comic variable itself, the later calls and the idle callbacks all see the
                    // reassigned value.
                    comic = comic.Site.Analyzer.FillComic(page, comic);
                    // The second cancel check avoids the episode parse and the offline store when
                    // the caller has lost interest after the comic details were filled.
                    if (cancel != null && cancel(comic))
                        return;
                    comic.Episodes = comic.Site.Analyzer.GetEpisodes(page, comic);
                    comic.OnComicFirstOnlineFill();
                    comic.IsOffline = false;
                    action.Call(comic);
                }
                catch (Exception) {}
            }, () =>
            {
                // Both of the trailing delegates route to idle; the shared flag, checked and set
                // under the lock, makes idle run at most once even if both fire.
                lock (locker)
                {
                    if (!isIdleProcessed)
                    {
                        isIdleProcessed = true;
                        idle.Call(comic);
                    }
                }
            }, null, () =>
            {
                lock (locker)
                {
                    if (!isIdleProcessed)
                    {
                        isIdleProcessed = true;
                        idle.Call(comic);
                    }
                }
            });
        }
        #endregion

        #region void FillByOfflineData(this Comic comic, Action<Comic> action)
        /// <summary>
        /// Fills the comic from local data when offline. If episodes are already loaded it only
        /// signals idle, not action. Otherwise it reads the stored offline record or, lacking one,
        /// rebuilds the episode list from episode folder names; then it marks the comic offline and
        /// calls action followed by idle.
        /// </summary>
        static void FillByOfflineData(this Comic comic,
            Action<Comic> action = null, Action<Comic> idle = null)
        {
            // Already-filled episodes are left alone, so offline use never overwrites an online
            // fill.
            if (comic.IsEpisodeFilled())
            {
                idle.Call(comic);
                return;
            }
            // The offline record is preferred over scanning folders because it restores the
            // comic's details as well as its episodes.
            var comicData = comic.GetOfflineData();
            if (comicData == null)
            {
                // Without a record, episode folders under the comic's path are parsed; if that
                // directory is missing the episode list is left as it was.
                var path = comic.GetPath();
                var directory = new DirectoryInfo(path);
                if (directory.Exists)
                {
                    var episodes = new List<Episode>();
                    foreach (var dir in directory.GetDirectories())
                    {
                        var name = Path.GetFileName(dir.FullName);
                        var result = ExtractEpisodeInfoFromFolderName(name);
                        if (result != null)
                            episodes.Add(new Episode()
                            {
                                Comic = comic,
                                Type = result.Item1,
                                Index = result.Item2, 
                                Name = result.Item3
                            });
                    }
                    // Folders whose names do not parse are skipped, so the list may be shorter
                    // than the number of subfolders.
                    comic.Episodes = episodes;
                }
            }
            else
            {
                comicData.FillComic(comic);
                comicData.FillEpisodes(comic);
            }
            // Runs even when neither a record nor a folder was found, so the comic is still marked
            // offline and action is called.
            comic.OnComicFirstOfflineFill();
            comic.IsOffline = true;
            action.Call(comic);
            idle.Call(comic);
        }
        #endregion

        #region void OnComicFirstOnlineFill(this Comic comic)
        /// <summary>
        /// Steps after a successful online fill: reload each episode's saved properties and status,
        /// request cloud ids in the background, then store the result for offline use.
        /// </summary>
        static void OnComicFirstOnlineFill(this Comic comic)
        {
            comic.RefreshEpisodeStatusWithLoadProperty();
            // Returns straight after queuing a ThreadPool item, so StoreOfflineData runs before
            // the cloud ids arrive; FetchEpisodeCloudIds writes them to the offline record itself
            // when they do.
            comic.FetchEpisodeCloudIds();
            comic.StoreOfflineData();
        }
        #endregion

        #region void OnComicFirstOfflineFill(this Comic comic)
        /// <summary>
        /// Offline fills only reload episode properties and statuses; nothing is fetched or stored.
        /// </summary>
        static void OnComicFirstOfflineFill(this Comic comic)
        {
            comic.RefreshEpisodeStatusWithLoadProperty();
        }
        #endregion

        #region void RefreshEpisodeStatus(this Comic comic)
        /// <summary>
        /// Refreshes the download status of idle episodes, skipping any that are finishing,
        /// downloading, waiting or pausing.
        /// </summary>
        static void RefreshEpisodeStatus(this Comic comic)
        {
            if (comic.Episodes.IsNullOrEmpty())
                return;
            foreach (var episode in comic.Episodes)
            {
                var status = episode.GetDownloadStatus();
                // Episodes in an active or queued state are not refreshed here.
                if (status != DownloadStatus.Finishing 
                    && status != DownloadStatus.Downloading
                    && status != DownloadStatus.Waitting
                    && status != DownloadStatus.Pausing)
                {
                    episode.RefreshDownloadStatus();
                }
            }
        }
        #endregion

        #region void RefreshEpisodeStatusWithLoadProperty(this Comic comic)
        /// <summary>
        /// Reloads each episode's saved properties before refreshing its status, so the status
        /// reflects what is on disk.
        /// </summary>
        static void RefreshEpisodeStatusWithLoadProperty(this Comic comic)
        {
            if (comic.Episodes.IsNullOrEmpty())
                return;
            foreach (var episode in comic.Episodes)
            {
                episode.LoadProperty();
                episode.RefreshDownloadStatus();
            }
        }
        #endregion

        #region ExtractEpisodeInfoFromFolderName
        /// <summary>
        /// Parses an episode folder name into type, three-digit index and title; returns null when
        /// the name does not match.
        /// </summary>
        static Tuple<EpisodeType, int, string> ExtractEpisodeInfoFromFolderName(string foler)
        {
            var type = EpisodeType.SerialStory;
            // Any folder name starting with "A" is an annex, for example "A012_Extra" gives Annex,
            // index 12, name "Extra"; "007_Title" gives SerialStory, 7, "Title".
            if (foler.StartsWith("A"))
                type = EpisodeType.Annex;
            // The pattern is not anchored, so the three digits and underscore may sit anywhere in
            // the name, and group 2 takes everything after the underscore.
            Regex regex = new Regex(@"(\d{3})_(.*)");
            Match match = regex.Match(foler);
            // A failed match has no captures, so the folder is skipped.
            if (match.Captures.Count == 0)
                return null;
            var index = Convert.ToInt32(match.Groups[1].Value);
            var name = match.Groups[2].Value;
            return Tuple.Create(type, index, name);
        }
        #endregion
        #endregion
        
        #region FetchEpisodeCloudIds
        /// <summary>
        /// Looks up cloud ids for all episodes in one background request and stores each one
        /// returned on its episode and in the offline record. Does nothing if episodes are not
        /// filled.
        /// </summary>
        public static void FetchEpisodeCloudIds(this Comic comic)
        {
            if (!comic.IsEpisodeFilled())
                return;
            // Count and keys are captured before queuing, so the request describes the episode
            // list as it was at call time.
            var count = comic.Episodes.Count;
            // Keys are episode positions, each mapped to the comic's UUID and the episode's name;
            // the service's reply is matched back by the same position.
            var keys = new Dictionary<int, Tuple<int, string>>();
            for (int i = 0; i < count; i++)
            {
                keys[i] = Tuple.Create(comic.UUID, comic.Episodes[i].Name);
            }
            // Runs on the .NET ThreadPool; every exception, including a failed request, is
            // swallowed and leaves cloud ids unchanged.
            ThreadPool.QueueUserWorkItem(o =>
            {
                try
                {
                    var dict = SINClient.Instance.FetchEpisodeCloudIds(keys);
                    // 将网络获取的数据进行本地化存储
                    for (int i = 0; i < count; i++)
                    {
                        // Only positions present in the reply are updated; other episodes keep
                        // their current CloudId.
                        if (dict.ContainsKey(i))
                        {
                            var episode = comic.Episodes[i];
                            episode.CloudId = dict[i];
                            comic.UpdateOfflineEpisodeCloudId(episode, episode.CloudId);
                        }
                    }
                }
                catch (Exception) { }
            });
        }
        #endregion

        #region Status
        #region RefreshDownloadStatus
        /// <summary>
        /// Sets the comic's aggregate download status. The first call builds it from property files
        /// on disk and records that a refresh has happened; later calls build it from the in-memory
        /// episode statuses.
        /// </summary>
        public static void RefreshDownloadStatus(this Comic comic)
        {
            // Once refreshed, a comic with no episodes in memory keeps its current status because
            // there is nothing to aggregate.
            if (comic.GetHasStatusRefresh())
            {
                if (comic.Episodes.IsNullOrEmpty())
                    return;
                var status = comic.ResolveDownloadStatus();
                comic.SetDownloadStatus(status, comic.IsDirectoryExists());
            }
            else
            {
                // First call: statuses come from episodes if loaded, otherwise from property files
                // in episode folders and the backup folder.
                var status = comic.ResolveDownloadStatusWithLoadProperty();
                if (comic.IsWorking(false))
                {
                    // While the comic is working, a disk-derived Deleted or Finish does not
                    // replace its live status; the refresh is still marked done so the disk is not
                    // read again.
                    if (status.IsAny(DownloadStatus.Deleted, DownloadStatus.Finish))
                    {
                        comic.SetHasStatusRefresh(true);
                        return;
                    }
                }
                comic.SetDownloadStatus(status, comic.IsDirectoryExists());
                comic.SetHasStatusRefresh(true);
            }
        }
        #endregion

        #region ResolveDownloadStatus
        /// <summary>
        /// Aggregates the current in-memory episode statuses into one comic status.
        /// </summary>
        static DownloadStatus ResolveDownloadStatus(this Comic comic)
        {
            var statusList = comic.Episodes.Select(e => e.GetDownloadStatus());
            return comic.ResolveDownloadStatus(statusList);
        }
        #endregion

        #region ResolveDownloadStatusWithLoadProperty
        /// <summary>
        /// Aggregates per-episode statuses into one comic status, reading property files when no
        /// episodes are in memory. Entries are keyed by episode id, and a later source overwrites
        /// an earlier one for the same id.
        /// </summary>
        static DownloadStatus ResolveDownloadStatusWithLoadProperty(this Comic comic)
        {
            var propBackupFolder = comic.GetEpisodePropertyBackupFolder();
            var statusDict = new Dictionary<int, DownloadStatus>();
            // Upsert helper: the last status written for an episode id wins.
            Action<int, DownloadStatus> fillStatusDict = (episodeId, status) =>
            {
                if (statusDict.ContainsKey(episodeId))
                    statusDict[episodeId] = status;
                else statusDict.Add(episodeId, status);
            };
            // With no episodes loaded, property files inside each episode folder are read first,
            // then backup copies, which override them.
            if (comic.Episodes.IsNullOrEmpty())
            {
                var path = comic.GetPath();
                var dir = new DirectoryInfo(path);
                if (dir.Exists)
                {
                    foreach (var d in dir.GetDirectories())
                    {
                        var propName = string.Format("{0}{1}", d.Name, EpisodePropertyLoader.EpisodePropertyFileExt);
                        var propPath = Path.Combine(d.FullName, propName);
                        if (File.Exists(propPath))
                        {
                            var ep = EpisodePropertyLoader.LoadEpisodePropertyFromFile(propPath);
                            if(ep != null)
                            { 
                                fillStatusDict(ep.EpisodeID, ep.DownloadStatus);
                            }
                        }
                    }
                }
                // A backup file is named after its episode folder, so the file name without
                // extension locates that folder under the comic's path.
                if (Directory.Exists(propBackupFolder))
                {
                    var files = DirectoryEx.EnumerateFiles(propBackupFolder, EpisodePropertyLoader.EpisodePropertyFileFuzzyExt);
                    foreach (var file in files)
                    {
                        var ep = EpisodePropertyLoader.LoadEpisodePropertyFromFile(file.Path);
                        if (ep != null)
                        {
                            var downloadStatus = ep.DownloadStatus;
                            fillStatusDict(ep.EpisodeID, downloadStatus);
                            var folder = Path.GetFileNameWithoutExtension(file.Path);
                            var episodeFolderPath = Path.Combine(path, folder);
                            // A backup whose episode folder is gone marks the episode Deleted,
                            // replacing the status just stored from the backup.
                            if (!Directory.Exists(episodeFolderPath))
                            {
                                fillStatusDict(ep.EpisodeID, DownloadStatus.Deleted);
                                continue;
                            }
                            var propFileName = Path.GetFileName(file.Path);
                            var propFilePath = Path.Combine(episodeFolderPath, propFileName);
                            // When a directory exists at the property path inside the episode
                            // folder, the status is resolved from the folder alone; otherwise the
                            // loaded property is passed in as well.
                            if (Directory.Exists(propFilePath))
                            {
                                downloadStatus = EpisodeMethodExtension.ResolveEpisodeDownloadStatus(episodeFolderPath);
                                fillStatusDict(ep.EpisodeID, downloadStatus);
                            }
                            else
                            {
                                downloadStatus = EpisodeMethodExtension.ResolveEpisodeDownloadStatus(episodeFolderPath, ep);
                                fillStatusDict(ep.EpisodeID, downloadStatus);
                            }
                        }
                    }
                }
            }
            else
            {
                // With episodes in memory they are keyed by Index rather than by episode id, and
                // no files are read.
                foreach (var episode in comic.Episodes)
                {
                    fillStatusDict(episode.Index, episode.GetDownloadStatus());
                }
            }
            // Only the values matter to the aggregate; one entry per episode key keeps duplicates
            // from counting twice.
            return comic.ResolveDownloadStatus(statusDict.Select(p => p.Value));
        }
        #endregion

        #region ResolveDownloadStatus
        /// <summary>
        /// Picks one comic status from the episode statuses by fixed priority: Downloading, then
        /// Waitting, Stopped, Unexceptional for errors, Finish, Deleted. The first helper that
        /// reports true wins.
        /// </summary>
        static DownloadStatus ResolveDownloadStatus(this Comic comic, IEnumerable<DownloadStatus> statusList)
        {
            // None is returned when no helper matches, including for an empty list.
            var status = DownloadStatus.None;
            if (comic.IsDownloading(statusList))
                status = DownloadStatus.Downloading;
            else if (comic.IsWaitting(statusList))
                status = DownloadStatus.Waitting;
            else if (comic.IsStopped(statusList))
                status = DownloadStatus.Stopped;
            else if (comic.IsError(statusList))
                status = DownloadStatus.Unexceptional;
            else if (comic.IsFinish(statusList))
                status = DownloadStatus.Finish;
            else if (comic.IsDeleted(statusList))
                status = DownloadStatus.Deleted;
            return status;
        }
        #endregion
        #endregion

        #region Session Data
        #region void RefreshSessionData(this Comic comic)
        /// <summary>
        /// Rebuilds the session's episode list and download percentage once; later calls return at
        /// once while the session flag is set.
        /// </summary>
        public static void RefreshSessionData(this Comic comic)
        {
            if (comic.GetHasSessionStatusRefresh())
                return;
            comic.RefreshEpisodeIndexsInSession();
            comic.RefreshDownloadPercentageInSession();
            comic.SetHasSessionStatusRefresh(true, comic.IsDirectoryExists());//刷新成功进入IO操作，应该设置为true
        }
        #endregion

        #region void RefreshSessionData4Download(this Comic comic)
        /// <summary>
        /// Used during downloads: always runs, with no once-only guard, and merges the session list
        /// rather than rebuilding it.
        /// </summary>
        public static void RefreshSessionData4Download(this Comic comic)
        {
            comic.RefreshEpisodeIndexsInSession4Download();
            comic.RefreshDownloadPercentageInSession();
        }
        #endregion

        #region void RefreshEpisodeIndexsInSession(this Comic comic)
        /// <summary>
        /// Chooses the source of session episode ids: property files when no episodes are loaded,
        /// in-memory statuses otherwise.
        /// </summary>
        static void RefreshEpisodeIndexsInSession(this Comic comic)
        {
            if (comic.Episodes.IsNullOrEmpty())
            {
                comic.SetSessionEpisodeIndexs(comic.ResolveSessionEpisodeIndexsWithLoadProperty(), true);
                return;
            }

            var indexs = comic.ResolveSessionEpisodeIndexs();
            comic.SetSessionEpisodeIndexs(indexs, true);
        }
        #endregion
        
        #region void RefreshEpisodeIndexsInSession4Download(this Comic comic)
        /// <summary>
        /// Updates the session list from the current one: adds episodes that should be in the
        /// session and removes those that should not; with no episodes loaded the list is stored
        /// unchanged.
        /// </summary>
        static void RefreshEpisodeIndexsInSession4Download(this Comic comic)
        {
            var sessionList = new List<int>();
            sessionList.AddRange(comic.GetSessionEpisodeIndexs());
            if (!comic.Episodes.IsNullOrEmpty())
            {
                var shouldInSession = comic.Episodes.Where(ep => ep.ShouldInSession())
                                       .Select(ep => ep.GetEpisodeID())
                                       .ToArray();
                var shouldNotInSession = comic.Episodes.Where(ep => ep.ShouldNotInSession())
                                              .Select(ep => ep.GetEpisodeID());
                // Union also removes duplicates. Example: session {1, 2}, should-in {3},
                // should-not {2} gives {1, 3}.
                sessionList = sessionList.Union(shouldInSession).Except(shouldNotInSession).ToList();
            }
            comic.SetSessionEpisodeIndexs(sessionList, true);
        }
        #endregion

        #region void RefreshDownloadPercentageInSession(this Comic comic)
        /// <summary>
        /// Stores the session's average download percentage, from property files when no episodes
        /// are loaded.
        /// </summary>
        static void RefreshDownloadPercentageInSession(this Comic comic)
        {
            if (comic.Episodes.IsNullOrEmpty())
            {
                var percent = ResolveDownloadPercentageWithLoadProperty(comic);
                comic.SetSessionDownloadPercent(percent, true);
                return;
            }
            comic.SetSessionDownloadPercent(ResolveDownloadPercentage(comic), true);
        }
        #endregion

        #region double ResolveDownloadPercentage(Comic comic)
        /// <summary>
        /// Averages per-episode percentages over the episodes whose ids are in the session list; 0
        /// when none are.
        /// </summary>
        static double ResolveDownloadPercentage(Comic comic)
        {
            var sessionEpisodeIndexs = comic.GetSessionEpisodeIndexs();
            var episodes = comic.Episodes.Where(e => 
                sessionEpisodeIndexs.Contains(e.GetEpisodeID()));
            // Each episode counts equally whatever its size, and one with no known image total
            // counts as 0. Example: 50 of 100 images and an episode with total 0 give (50 + 0) / 2
            // = 25.
            if (episodes.Any())
                return episodes.Average(episode => 
                    episode.GetTotalImageCount() > 0 
                        ? episode.GetDownloadedImageCount() * 100.0 / episode.GetTotalImageCount()
                        : 0.0);
            return 0;
        }
        #endregion

        #region double ResolveDownloadPercentageWithLoadProperty(Comic comic)
        /// <summary>
        /// Same average as ResolveDownloadPercentage, but taken over saved episode properties that
        /// are not Finish, Deleted or None.
        /// </summary>
        static double ResolveDownloadPercentageWithLoadProperty(Comic comic)
        {
            var episodeProperties = comic.LoadEpisodePropertiesFromFiles();
            if (!episodeProperties.Any())
                return 0;
            // Because the source is a lazy iterator, each Any and Average call reads the property
            // files from disk again.
            var inSessionEpisodes = episodeProperties
                .Where(ep => ep.DownloadStatus.IsNot(DownloadStatus.Finish, DownloadStatus.Deleted, DownloadStatus.None));
            if (inSessionEpisodes.Any())
                return inSessionEpisodes.Average(ep => 
                    ep.TotalImageCount > 0 
                        ? ep.DownloadedImageCount * 100.0 / ep.TotalImageCount
                        : 0.0);
            return 0;
        }
        #endregion

        #region ResolveSessionEpisodeIndexs
        /// <summary>
        /// Session episodes in memory are those Stopped, Unexceptional or Waitting.
        /// </summary>
        static List<int> ResolveSessionEpisodeIndexs(this Comic comic)
        {
            return comic.Episodes.Where(e => e.GetDownloadStatus().IsAny(
                DownloadStatus.Stopped, DownloadStatus.Unexceptional, DownloadStatus.Waitting))
                              .Select(se => se.GetEpisodeID()).ToList();
        }
        #endregion

        #region List<int> ResolveSessionEpisodeIndexsWithLoadProperty(this Comic comic)
        /// <summary>
        /// The file-based session list takes only Stopped and Unexceptional; Waitting is not
        /// included, unlike the in-memory version.
        /// </summary>
        static List<int> ResolveSessionEpisodeIndexsWithLoadProperty(this Comic comic)
        {
            var episodeProperties = comic.LoadEpisodePropertiesFromFiles();
            if(!episodeProperties.Any())
                return new List<int>();
            return episodeProperties.Where(ep => ep.DownloadStatus.IsAny(
                DownloadStatus.Stopped, DownloadStatus.Unexceptional))
                              .Select(sep => sep.EpisodeID).ToList();
        }
        #endregion

        #region IEnumerable<EpisodeProperty> LoadEpisodePropertiesFromFiles(this Comic comic)
        /// <summary>
        /// Lazily yields one EpisodeProperty per episode id from the comic's episode folders and
        /// backup folder. Nothing is read until the result is enumerated, and each enumeration
        /// reads the files again.
        /// </summary>
        static IEnumerable<EpisodeProperty> LoadEpisodePropertiesFromFiles(this Comic comic)
        {
            var propBackupFolder = comic.GetEpisodePropertyBackupFolder();
            var episodeProperties = new Dictionary<int, EpisodeProperty>();
            // Upsert by episode id, so a backup copy replaces the property read from the episode
            // folder.
            Action<EpisodeProperty> fillDict = ep =>
            {
                if (episodeProperties.ContainsKey(ep.EpisodeID))
                    episodeProperties[ep.EpisodeID] = ep;
                else episodeProperties.Add(ep.EpisodeID, ep);
            };
            var path = comic.GetPath();
            var dir = new DirectoryInfo(path);
            // When the comic directory is missing nothing is yielded, and the backup folder is not
            // consulted either.
            if (dir.Exists)
            {
                foreach (var d in dir.GetDirectories())
                {
                    var propName = string.Format("{0}{1}", d.Name, EpisodePropertyLoader.EpisodePropertyFileExt);
                    var propPath = Path.Combine(d.FullName, propName);
                    if (File.Exists(propPath))
                    {
                        var ep = EpisodePropertyLoader.LoadEpisodePropertyFromFile(propPath);
                        if (ep != null)
                            fillDict(ep);
                    }
                }
                // Backup status is corrected against the disk: Deleted when the episode folder is
                // missing, otherwise resolved from the folder.
                if (Directory.Exists(propBackupFolder))
                {
                    var files = DirectoryEx.EnumerateFiles(propBackupFolder, EpisodePropertyLoader.EpisodePropertyFileFuzzyExt);
                    foreach (var file in files)
                    {
                        var ep = EpisodePropertyLoader.LoadEpisodePropertyFromFile(file.Path);
                        if (ep != null)
                        {
                            var downloadStatus = ep.DownloadStatus;
                            var folder = Path.GetFileNameWithoutExtension(file.Path);
                            var episodeFolderPath = Path.Combine(path, folder);
                            // The backup file name without extension is the episode folder name.
                            if (!Directory.Exists(episodeFolderPath))
                            {
                                downloadStatus = DownloadStatus.Deleted;
                            }
                            else
                            {
                                var propFileName = Path.GetFileName(file.Path);
                                var propFilePath = Path.Combine(episodeFolderPath, propFileName);
                                // A directory at the property path means the status is resolved
                                // from the folder alone; otherwise the loaded property is passed
                                // in as well.
                                if (Directory.Exists(propFilePath))
                                {
                                    downloadStatus = EpisodeMethodExtension.ResolveEpisodeDownloadStatus(episodeFolderPath);
                                }
                                else
                                {
                                    downloadStatus = EpisodeMethodExtension.ResolveEpisodeDownloadStatus(episodeFolderPath, ep);
                                }
                            }
                            // Overwrites the status on the loaded property object before storing
                            // it, so callers see the disk-corrected status, not the saved one.
                            ep.DownloadStatus = downloadStatus;
                            fillDict(ep);
                        }
                    }
                }
                // Values come out in the dictionary's own order, with one property per episode id.
                foreach (var kv in episodeProperties)
                {
                    yield return kv.Value;
                }
            }
        }
        #endregion
        #endregion
    }
}
