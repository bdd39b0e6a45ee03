/*
 * Carries out what the views do to episodes, named by comic index and episode index. Each public
 * method resolves the comic through SiteManager, and the work goes to an internal method.
 * Download, Pause and Cancel filter the episodes by download status, tell the observer and drive
 * the download client. Cancel, package and clear run their file work on the thread pool and report
 * through their progress window, and some calls take a callback for when they finish. Episode
 * status changes from the properties are queued on a group one item wide, so views get them in the
 * order they happened.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Ionic.Zip;
using WelreZa.Configuration.Enum;
using WelreZa.Configuration.Property;
using WelreZa.Core.Extension;
using WelreZa.Core.Model;
using WelreZa.Core.Thread;
using WelreZa.Download;
using WelreZa.Utilities;
using DownloadStatus = WelreZa.Configuration.Enum.DownloadStatus;
using ThreadPool = System.Threading.ThreadPool;

namespace WelreZa.UI.Controller
{
    /// <summary>
    /// What the views do to episodes, by comic index and episode index (its place in the comic).
    /// </summary>
    public sealed class EpisodeController
    {
        /// <summary>
        /// Told before and after episodes are downloaded, paused, cancelled or cleared;
        /// ComicManager passes the episode visitor.
        /// </summary>
        private readonly IEpisodeControllerObserver _observer;

        /// <summary>
        /// Status changes are told in order, away from the lock the properties report them under.
        /// </summary>
        private readonly WorkItemsGroup _statusChanges = MultiThreadPool.Instance.CreateWorkItemsGroup(1);

        public event Action<int, int, string, string> EpisodeDownloadStatusChange;

        public PackageForm PackageForm { get; private set; }

        public ClearForm ClearForm { get; private set; }

        public ProgressForm ProgressForm { get; private set; }

        public EpisodeController(IEpisodeControllerObserver observer)
        {
            _observer = observer;
            PackageForm = new PackageForm();
            ClearForm = new ClearForm();
            ProgressForm = new ProgressForm();
            // The handler sends the comic's UUID in the comic-index place, as Cancel and Package
            // do with their windows. An episode missing from its comic's list is sent as index -1.
            EpisodePropertyExtension.EpisodeDownloadStatusChange += (episode, status) => _statusChanges.QueueWorkItem(() =>
                EpisodeDownloadStatusChange.Call(episode.Comic.UUID, episode.Comic.Episodes.IndexOf(episode), episode.Name, status.ToString()));
        }

        /// <summary>
        /// Read anew at each use from the download manager.
        /// </summary>
        private static IWelreZaloadClient Client
        {
            get { return DownloadManager.Instance.DownloadClient; }
        }

        private static Comic GetComic(int comicIndex)
        {
            return SiteManager.Instance.GetComicByIndex(comicIndex);
        }

        /// <summary>
        /// Everything else here addresses episodes through this lookup by place in the comic.
        /// </summary>
        public Episode GetEpisode(int comicIndex, int episodeIndex)
        {
            return GetComic(comicIndex).GetEpisodeByIndex(episodeIndex);
        }

        #region Query

        public bool IsEpisodeHasNew(int comicIndex, int episodeIndex)
        {
            return GetEpisode(comicIndex, episodeIndex).IsNew();
        }

        public void SetEpisodeNotNew(int comicIndex, int episodeIndex)
        {
            GetEpisode(comicIndex, episodeIndex).SetIsNew(false);
        }

        public string GetEpisodeName(int comicIndex, int episodeIndex)
        {
            return GetEpisode(comicIndex, episodeIndex).Name;
        }

        public DownloadStatus GetEpisodeStatus(int comicIndex, int episodeIndex)
        {
            return GetEpisode(comicIndex, episodeIndex).GetDownloadStatus();
        }

        public Tuple<int, string> GetEpisodeProgressInfo(int comicIndex, int episodeIndex)
        {
            var episode = GetEpisode(comicIndex, episodeIndex);
            // The pair is the numeric progress and the "done/all" image text.
            return Tuple.Create(episode.GetDownloadProgress(), episode.GetDownloadPercentage());
        }

        public int GetDownloadedImageCount(int comicIndex, int episodeIndex)
        {
            return GetEpisode(comicIndex, episodeIndex).GetDownloadedImageCount();
        }

        /// <summary>
        /// The status read again from the episode's files, unless it is being downloaded; null when
        /// there is no such episode.
        /// </summary>
        public string RefreshAndGetDownloadStatus(int comicIndex, int episodeIndex)
        {
            var episode = GetEpisode(comicIndex, episodeIndex);
            if (episode == null)
            {
                return null;
            }
            // While the episode is waiting, downloading or stopping, the status is returned as it
            // stands, not read again from disk.
            if (episode.GetDownloadStatus().IsNot(DownloadStatus.Waiting, DownloadStatus.Downloading, DownloadStatus.Stopping))
            {
                episode.RefreshDownloadStatus();
            }
            return episode.GetDownloadStatus().ToString();
        }

        /// <summary>
        /// callback(comic index, episode index, name, images done/all, status)
        /// </summary>
        public void QueryEpisodeInfoAsync(int comicIndex, int episodeIndex, Action<int, int, string, string, string> callback)
        {
            // The lookup and the callback both run on a thread-pool thread, not the caller's.
            ThreadPool.QueueUserWorkItem(o =>
            {
                var episode = GetEpisode(comicIndex, episodeIndex);
                callback.Call(comicIndex, episodeIndex, episode.Name, episode.GetDownloadPercentage(), episode.GetDownloadStatus().ToString());
            });
        }

        /// <summary>
        /// callback({episode index: (name, images done/all, status, percent)})
        /// </summary>
        public void QueryEpisodesInfoAsync(int comicIndex, IEnumerable<int> episodeIndexs, Action<Dictionary<int, Tuple<string, string, string, int>>> callback)
        {
            ThreadPool.QueueUserWorkItem(o =>
            {
                var comic = GetComic(comicIndex);
                // ToDictionary throws when the same episode index is given twice.
                callback.Call(episodeIndexs.ToDictionary(i => i, i =>
                {
                    var episode = comic.GetEpisodeByIndex(i);
                    return Tuple.Create(episode.Name, episode.GetDownloadPercentage(), episode.GetDownloadStatus().ToString(), episode.GetDownloadProgress());
                }));
            });
        }

        #endregion

        #region Download

        public void DownloadEpisode(int comicIndex, int episodeIndex)
        {
            DownloadEpisodeRange(comicIndex, new List<int> { episodeIndex });
        }

        public void DownloadEpisodeByName(int comicIndex, string episodeName)
        {
            var comic = GetComic(comicIndex);
            // Every episode bearing that exact name is passed on.
            Download(comic, comic.Episodes.Where(e => e.Name == episodeName));
        }

        /// <summary>
        /// The reader asks for an episode it shows: downloaded only if not done or under way.
        /// </summary>
        public void DownloadEpisodeIfIdle(int comicIndex, int episodeIndex)
        {
            // An episode already done, waiting or downloading is left alone.
            if (GetEpisodeStatus(comicIndex, episodeIndex).IsNot(DownloadStatus.Done, DownloadStatus.Waiting, DownloadStatus.Downloading))
            {
                DownloadEpisode(comicIndex, episodeIndex);
            }
        }

        public void DownloadEpisodeRange(int comicIndex, List<int> episodeIndexs)
        {
            var comic = GetComic(comicIndex);
            Download(comic, comic.GetEpisodesByIndex(episodeIndexs));
        }

        /// <summary>
        /// The client runs one download a comic: a running one is stopped, then started again with
        /// its episodes and these.
        /// </summary>
        internal void Download(Comic comic, IEnumerable<Episode> episodes)
        {
            // Episodes already waiting or downloading, and repeats, are dropped; when none is left
            // nothing happens and the observer is not told.
            var list = episodes.Where(e => e.GetDownloadStatus().IsNot(DownloadStatus.Waiting, DownloadStatus.Downloading)).Distinct().ToList();
            if (list.Count == 0)
            {
                return;
            }
            // Example: episodes 3 and 4 are downloading and 7 is asked for. The list becomes [7,
            // 3, 4], the comic's download is stopped with it, and then it is started with all
            // three.
            if (Client.Monitor.GetDownloadingComics().Contains(comic))
            {
                list.AddRange(comic.Episodes.Where(e => e.GetDownloadStatus().IsAny(DownloadStatus.Waiting, DownloadStatus.Downloading)));
                Client.Stop(comic, list);
            }
            // The observer hears of the whole merged list before the client starts.
            _observer.OnBeforeDownloadEpisodes(list);
            Client.Start(comic, list);
        }

        #endregion

        #region Pause

        public void PauseEpisode(int comicIndex, int episodeIndex)
        {
            var comic = GetComic(comicIndex);
            Pause(comic, comic.GetEpisodesByIndex(new[] { episodeIndex }));
        }

        public void PauseEpisodeRangeAsync(int comicIndex, List<int> episodeIndexs, Action callback)
        {
            var comic = GetComic(comicIndex);
            // The comic is resolved on the caller's thread; the pause and then the callback run on
            // the pool.
            ThreadPool.QueueUserWorkItem(o =>
            {
                Pause(comic, comic.GetEpisodesByIndex(episodeIndexs));
                callback.Call();
            });
        }

        /// <summary>
        /// The client stops a comic's download as a whole.
        /// </summary>
        internal void Pause(Comic comic, IEnumerable<Episode> episodes)
        {
            // Only waiting or downloading episodes can be paused; with none, neither the observer
            // nor the client is called.
            var list = episodes.Where(e => e.GetDownloadStatus().IsAny(DownloadStatus.Waiting, DownloadStatus.Downloading)).ToList();
            if (list.Count == 0)
            {
                return;
            }
            _observer.OnBeforePauseEpisodes(list);
            Client.Pause(comic, list);
            _observer.OnAfterPauseEpisodes(list);
        }

        #endregion

        #region Cancel

        public void CancelEpisode(int comicIndex, int episodeIndex)
        {
            CancelEpisodeRange(comicIndex, new List<int> { episodeIndex });
        }

        public void CancelEpisodeRange(int comicIndex, List<int> episodeIndexs)
        {
            var comic = GetComic(comicIndex);
            // No completion action is wanted from this path.
            Cancel(comic, comic.GetEpisodesByIndex(episodeIndexs), null);
        }

        /// <summary>
        /// Stops the episodes' download and deletes their folders, with the cancel progress window.
        /// </summary>
        internal void Cancel(Comic comic, IEnumerable<Episode> episodes, Action done)
        {
            // An episode is cancelled if it has any status other than NoneDown or if its folder
            // exists. An empty list is not turned back, so the window still shows and closes.
            var list = episodes.Where(e => e.GetDownloadStatus() != DownloadStatus.NoneDown || e.IsDirectoryExists()).Distinct().ToList();
            // The observer hears of the cancel on the caller's thread, before any file work
            // starts.
            _observer.OnBeforeCancelEpisodes(list);
            ThreadPool.QueueUserWorkItem(o =>
            {
                ProgressForm.Show(comic.UUID, string.Format("正在取消下载《{0}》", comic.Name.Name));
                if (Client.Monitor.GetDownloadingComics().Contains(comic))
                {
                    Client.Stop(comic, list);
                }
                // The deletions hold the comic's own lock, so other code locking the same comic
                // waits until the folders are gone.
                lock (comic)
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        // The percent is sent before each deletion, so three episodes show 0, 33
                        // and 66 and never 100 before the window closes.
                        ProgressForm.Progress(comic.UUID, comic.Name.Name, list[i].Name, i * 100 / list.Count);
                        if (list[i].IsDirectoryExists())
                        {
                            // The folder goes recursively with everything in it.
                            Directory.Delete(list[i].GetPath(), true);
                        }
                    }
                }
                // The observer, the window and then the caller's completion action are told, in
                // that order, on the pool thread.
                _observer.OnAfterCancelEpisodes(list);
                ProgressForm.Close(comic.UUID);
                done.Call();
            });
        }

        #endregion

        #region Read and open

        /// <summary>
        /// The reader opens the comic at this episode and image.
        /// </summary>
        public void ReadEpisode(int comicIndex, int episodeIndex, int imageIndex)
        {
            var comic = GetComic(comicIndex);
            var episode = comic.GetEpisodeByIndex(episodeIndex);
            // The read position is stored as this episode and image with the current time in
            // ticks; then the comic controller is asked to re-read the comic.
            comic.SetLocalReadProperty(episode.CloudId, episode.Index, episode.Name, imageIndex, DateTime.Now.Ticks);
            SystemData.ComicManager.ComicController.LocalReRead(comicIndex);
        }

        /// <summary>
        /// Shows the episode's folder.
        /// </summary>
        public void OpenEpisode(int comicIndex, int episodeIndex)
        {
            DirectoryHelper.OpenDirectory(GetEpisode(comicIndex, episodeIndex).GetPath());
        }

        public void OpenEpisodeRange(int comicIndex, List<int> episodeIndexs)
        {
            foreach (var episodeIndex in episodeIndexs)
            {
                OpenEpisode(comicIndex, episodeIndex);
            }
        }

        #endregion

        #region Package

        public void PackageEpisode(int comicIndex, int episodeIndex)
        {
            PackageEpisodeRange(comicIndex, new List<int> { episodeIndex });
        }

        public void PackageEpisodeRange(int comicIndex, List<int> episodeIndexs)
        {
            var comic = GetComic(comicIndex);
            Package(comic, comic.GetEpisodesByIndex(episodeIndexs));
        }

        /// <summary>
        /// Zips the episodes' images, a folder an episode, into "&lt;comic folder&gt;.zip" beside the
        /// comic's folder, with the package window; a cancelled package leaves no file.
        /// </summary>
        internal void Package(Comic comic, IEnumerable<Episode> episodes)
        {
            // The episodes are fixed on the caller's thread before the work is queued.
            var list = episodes.ToList();
            ThreadPool.QueueUserWorkItem(o =>
            {
                PackageForm.Show(comic.UUID, string.Format("正在打包《{0}》", comic.Name.Name));
                using (var zip = new ZipFile(Encoding.UTF8))
                {
                    foreach (var episode in list)
                    {
                        // Each episode's images go into a zip folder named after the episode's own
                        // folder.
                        zip.AddFiles(episode.ImageFilePaths(), Path.GetFileName(episode.GetPath()));
                    }
                    zip.SaveProgress += (s, e) =>
                    {
                        if (e.EventType == ZipProgressEventType.Saving_AfterWriteEntry)
                        {
                            // Example: after the 50th of 200 entries is written the window shows
                            // 25.
                            PackageForm.Progress(comic.UUID, e.CurrentEntry.FileName, e.EntriesSaved * 100 / e.EntriesTotal);
                        }
                        // The window's cancel flag is copied on every save event, so a cancel from
                        // the user stops the save at its next event.
                        e.Cancel = PackageForm.IsCanceled;
                    };
                    // The archive sits beside the comic's folder, its path plus ".zip".
                    zip.Save(comic.GetPath() + ".zip");
                }
                // The window closes only after the archive has been written and disposed.
                PackageForm.Close(comic.UUID);
            });
        }

        #endregion

        #region Clear

        public void ClearEpisode(int comicIndex, int episodeIndex)
        {
            ClearEpisodeRange(comicIndex, new List<int> { episodeIndex });
        }

        /// <summary>
        /// Deletes the images of the episodes not being downloaded, with the clear window.
        /// </summary>
        public void ClearEpisodeRange(int comicIndex, List<int> episodeIndexs)
        {
            var comic = GetComic(comicIndex);
            // Episodes waiting or downloading are left out, and the list is fixed on the caller's
            // thread.
            var list = comic.GetEpisodesByIndex(episodeIndexs).Where(e => e.GetDownloadStatus().IsNot(DownloadStatus.Waiting, DownloadStatus.Downloading)).ToList();
            ThreadPool.QueueUserWorkItem(o =>
            {
                // Unlike Cancel and Package, this window is keyed by the comic index, not the
                // UUID.
                ClearForm.Show(comicIndex, string.Format("正在清除《{0}》", comic.Name.Name));
                foreach (var episode in list)
                {
                    var files = episode.ImageAndCdlFiles();
                    for (int i = 0; i < files.Length; i++)
                    {
                        File.Delete(files[i].Path);
                        // The percent runs per episode and starts again for each. Example: four
                        // files show 25, 50, 75 and 100. An episode with no files skips the loop,
                        // so nothing is divided by zero.
                        ClearForm.Progress(comicIndex, episode.Name, Path.GetFileName(files[i].Path), (i + 1) * 100 / files.Length);
                    }
                }
                // The observer hears only after every file has been deleted.
                _observer.OnAfterClearEpisodes(list);
                ClearForm.Close(comicIndex);
            });
        }

        #endregion
    }
}
