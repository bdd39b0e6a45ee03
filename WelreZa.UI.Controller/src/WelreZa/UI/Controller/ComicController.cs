/*
 * Controller the views call for comic operations, keyed by comic index. Most calls look the comic
 * up through the site manager, act on it or on the episode controller, and report back through the
 * observer's before and after hooks or through the public events. Votes, scores and error reports
 * go to the Thrift clients, reading history and favorites go to local properties and the cloud
 * client, and the reader process is reached through the WCF manager's reader client. The selected
 * comic index and the section the reader was last opened from are the mutable state kept between
 * calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using IxbeVo.Api.Thrift.Logger;
using IxbeVo.Cloud.Communication.Thrift;
using WelreZa.Configuration;
using WelreZa.Configuration.Enum;
using WelreZa.Configuration.Property;
using WelreZa.Controller.Manager;
using WelreZa.Core.Extension;
using WelreZa.Core.Model;
using WelreZa.SSO;
using WelreZa.Utilities;

namespace WelreZa.UI.Controller
{
    /// <summary>
    /// What the views do to comics, by comic index (the comic's UUID).
    /// </summary>
    public sealed class ComicController
    {
        /// <summary>
        /// Receives the before and after hooks around downloads, pauses, cancels and dustbin moves;
        /// it is fixed at construction.
        /// </summary>
        private readonly IComicControllerObserver _observer;
        /// <summary>
        /// -1 until SetSelectedComic or ResetSelectedComic runs; IsSelectedComicSiteInvalid looks
        /// up whatever index is stored here.
        /// </summary>
        private int _selectedComicIndex = -1;
        /// <summary>
        /// The section (local or cloud reading history) the reader was last opened from.
        /// </summary>
        private int _readingSectionId = SectionId.Local;

        public event Action<int, bool> SelectedComicChange;
        public event Action<int> DetailPageBindComicChange;
        public event Action<int> BeforeComicFilled;
        public event Action<int> ComicFilled;
        /// <summary>
        /// Arguments are the comic index and its episode count, 0 when the episodes are null.
        /// </summary>
        public event Action<int, int> AfterComicFilled;
        public event Action<bool, string> ComicCoverVisibleChange;
        public event Action<IntPtr> ComicCoverMouseEnter;
        /// <summary>
        /// The flag is false when some file or folder could not be deleted; the list is the indexes
        /// as passed, including any that did not resolve to a comic.
        /// </summary>
        public event Action<bool, List<int>> ComicsBeDeleteFromDustbin;
        /// <summary>
        /// Raised once with the indexes as given, after each resolvable comic has been moved.
        /// </summary>
        public event Action<List<int>> ComicsBeMoveToDustbin;
        /// <summary>
        /// Arguments are section id, comic index, episode name and image index, raised by
        /// SetComicReadProperty.
        /// </summary>
        public event Action<int, int, string, int> ComicReadPropertyChange;
        /// <summary>
        /// Arguments are reading section, comic index and star count; raised only for stars set
        /// from the reader.
        /// </summary>
        public event Action<int, int, int> ComicReaderScoreChange;
        /// <summary>
        /// Raised after the favorite is stored, whether in the cloud or locally.
        /// </summary>
        public event Action<int, bool> ComicFavoriteChange;

        public ComicController(IComicControllerObserver observer)
        {
            _observer = observer;
        }

        /// <summary>
        /// Comics are resolved afresh on each use; nothing is cached between calls.
        /// </summary>
        private static Comic GetComic(int comicIndex)
        {
            return SiteManager.Instance.GetComicByIndex(comicIndex);
        }

        /// <summary>
        /// Read on each use, so it follows the comic manager's current episode controller.
        /// </summary>
        private static EpisodeController EpisodeController
        {
            get { return SystemData.ComicManager.EpisodeController; }
        }

        #region Selected comic and its detail

        public void SetSelectedComic(string siteName, int comicIndex)
        {
            // The index is stored before the lookup, so the selection changes even when the comic
            // cannot be found.
            _selectedComicIndex = comicIndex;
            var comic = GetComic(comicIndex);
            // The flag is true when the comic is missing or idle; selecting an index that no
            // loaded site knows still raises the event, with true.
            SelectedComicChange.Call(comicIndex, comic == null || comic.IsIdle());
        }

        public int GetSelectedComicIndex()
        {
            return _selectedComicIndex;
        }

        /// <summary>
        /// Changes the selection silently: unlike SetSelectedComic it raises no event.
        /// </summary>
        public void ResetSelectedComic(int comicIndex)
        {
            _selectedComicIndex = comicIndex;
        }

        /// <summary>
        /// The selected comic's site is not among the loaded ones.
        /// </summary>
        public bool IsSelectedComicSiteInvalid()
        {
            return GetComic(_selectedComicIndex) == null;
        }

        public string GetComicName(int comicIndex)
        {
            return GetComic(comicIndex).Name.Name;
        }

        public List<int> GetComicEpisodeIndexs(int comicIndex)
        {
            var comic = GetComic(comicIndex);
            // null tells a comic whose episodes are not loaded apart from one with an empty
            // episode list.
            return comic.Episodes == null ? null : comic.GetEpisodeIndexs().ToList();
        }

        public bool IsComicFolderExist(int comicIndex)
        {
            return GetComic(comicIndex).IsDirectoryExists();
        }

        public Order GetComicOrder(int comicIndex)
        {
            return GetComic(comicIndex).GetOrder();
        }

        public void SetComicOrder(int comicIndex, Order order)
        {
            GetComic(comicIndex).SetOrder(order);
        }

        /// <summary>
        /// Only raises the event; binding the detail page is left to the listeners.
        /// </summary>
        public void FireDetailPageBindComicChange(int comicIndex)
        {
            DetailPageBindComicChange.Call(comicIndex);
        }

        /// <summary>
        /// Fills the comic from its page (or its offline data): BeforeComicFilled, ComicFilled when
        /// it is filled, AfterComicFilled with its episode count in any case.
        /// </summary>
        public void FillComicDataUnConflictedAsync(int comicIndex)
        {
            var comic = GetComic(comicIndex);
            BeforeComicFilled.Call(comicIndex);
            // The first predicate is the constant false and the last argument false; the callbacks
            // only raise events, so listeners receive them on whatever thread FillDataAsync calls
            // back on.
            comic.FillDataAsync(c => false, c => ComicFilled.Call(comicIndex),
                c => AfterComicFilled.Call(comicIndex, c.Episodes == null ? 0 : c.Episodes.Count), false);
        }

        /// <summary>
        /// Fills the comic, then runs action on it; waits for both.
        /// </summary>
        public void FillComicDataUnConflicted(int comicIndex, Action<Comic> action)
        {
            var comic = GetComic(comicIndex);
            // A missing comic returns at once, without running action.
            if (comic == null)
            {
                return;
            }
            // Only the completion callback sets this event, so the caller stays blocked until
            // FillDataAsync invokes it; called on the interface thread, it holds the interface for
            // the whole fetch.
            var idle = new ManualResetEvent(false);
            comic.FillDataAsync(c => false, action, c => idle.Set(), false);
            idle.WaitOne();
        }

        /// <summary>
        /// Fetches the cover: ComicCoverVisibleChange(true, its file) or (false, null).
        /// </summary>
        public void SetComicCover(int comicIndex)
        {
            // The two callbacks are told apart by the flag: success carries the cover path,
            // failure carries null.
            GetComic(comicIndex).FetchCoverPathAsync((c, path) => ComicCoverVisibleChange.Call(true, path),
                c => ComicCoverVisibleChange.Call(false, null));
        }

        /// <summary>
        /// The box showing the cover of a downloaded comic, on the interface thread.
        /// </summary>
        public IntPtr GetComicDoneCoverBox(int comicIndex)
        {
            // The box gets no parent here, so its handle is the only way back to it;
            // ReleaseDoneCoverBox finds it by that handle and disposes it.
            var box = new PictureBox { ImageLocation = GetComic(comicIndex).GetCoverPath(), SizeMode = PictureBoxSizeMode.Zoom };
            // The lambda captures box, so the event reports the same handle this method returned.
            box.MouseEnter += (s, e) => ComicCoverMouseEnter.Call(box.Handle);
            return box.Handle;
        }

        public void ReleaseDoneCoverBox(IntPtr box)
        {
            // FromHandle gives null for a handle no control in this process owns, such as one
            // already released, so a second release does nothing.
            var control = Control.FromHandle(box);
            if (control != null)
            {
                control.Dispose();
            }
        }

        public void OpenFolder(int comicIndex)
        {
            DirectoryHelper.OpenDirectory(GetComic(comicIndex).GetPath());
        }

        public void GoToSite(int comicIndex)
        {
            UriHelper.GoTo(GetComic(comicIndex).PageUrl.ToString());
        }

        #endregion

        #region Score and vote

        public void SetComicScore(int comicIndex, int starCount)
        {
            // The vote goes out without waiting, carrying the signed-in user's id, the program
            // version and the published site, with the star count as the score; the comic's own
            // star count is not changed here.
            ThriftClientManager.ComicVoteThriftClient.SendComicVoteLog(new ComicVoteLog
            {
                UserID = Config.User.UserId,
                Version = Config.Version.ToString(),
                Origin = Resource.PublishedSite,
                ComicID = comicIndex,
                Scores = starCount
            });
        }

        public void QueryComicScoreAsync(int comicIndex, Action<int, string> callback)
        {
            // callback runs on a pool thread, with an empty string when the score could not be
            // read.
            ThriftClientManager.ComicVoteThriftClient.GetComicAvgScores(comicIndex, callback);
        }

        public string GetComicScore(int comicIndex)
        {
            // Blocks the caller for the round trip; an empty string means no score was read.
            return ThriftClientManager.ComicVoteThriftClient.SynGetComicAvgScores(comicIndex);
        }

        public int GetComicStarCount(int comicIndex)
        {
            return GetComic(comicIndex).GetStarCount();
        }

        /// <summary>
        /// Stars given in the main window; the reader showing the comic is told.
        /// </summary>
        public void SetComicStarCountFromDownloader(int comicIndex, int starCount)
        {
            GetComic(comicIndex).SetStarCount(starCount);
            // Only the comic the reader has open is pushed to it; stars for any other comic are
            // not sent anywhere from here.
            if (comicIndex == WCFCommunicationManager.ReaderChannelClient.CurrentReadComicIndex)
            {
                WCFCommunicationManager.ReaderChannelClient.ResetComicStarCountAsync(comicIndex, starCount);
            }
        }

        /// <summary>
        /// Stars given in the reader; the main window is told.
        /// </summary>
        public void SetComicStarCount(int comicIndex, int starCount)
        {
            GetComic(comicIndex).SetStarCount(starCount);
            // Tagged with the section set by the last LocalReRead or CloudReRead.
            ComicReaderScoreChange.Call(_readingSectionId, comicIndex, starCount);
        }

        public bool GetHasVote(int comicIndex)
        {
            return GetComic(comicIndex).GetHasVote();
        }

        public void SetHasVote(int comicIndex, bool hasVote)
        {
            GetComic(comicIndex).SetHasVote(hasVote);
        }

        public void ReportError(int comicIndex)
        {
            // Sent without waiting, with the signed-in user's id.
            ThriftClientManager.QxCommonThriftClient.ReportComicError(Config.User.UserId, comicIndex);
        }

        #endregion

        #region Download

        /// <summary>
        /// The comics' download statuses, read again from their episodes.
        /// </summary>
        public List<DownloadStatus> GetComicsStatus(List<int> comicIndexs)
        {
            return comicIndexs.Select(GetComic).GetBehaviorStatusesWithRefresh().Select(s => s.DownloadStatus).ToList();
        }

        /// <summary>
        /// callback(comic index, percent of the images of its unfinished episodes on disk)
        /// </summary>
        public void QueryWelreZaloadPercentAsync(int comicIndex, Action<int, double> callback)
        {
            // The comic is looked up on the caller's thread; the refresh, the percent and the
            // callback all run later on a pool thread.
            var comic = GetComic(comicIndex);
            ThreadPool.QueueUserWorkItem(o =>
            {
                comic.RefreshSessionData();
                callback.Call(comicIndex, comic.GetSessionDownloadPercent());
            });
        }

        /// <summary>
        /// callback(comic index, episodes done, episodes), kept for when the comic is not filled.
        /// </summary>
        public void QueryComicFinishPercentAsync(int comicIndex, Action<int, int, int> callback)
        {
            var comic = GetComic(comicIndex);
            ThreadPool.QueueUserWorkItem(o =>
            {
                // Counts are recomputed only when episodes are filled; otherwise stored counts are
                // returned, so 3 done of 10 stays 3 and 10 until the comic is filled again.
                if (comic.IsEpisodeFilled())
                {
                    comic.SetFinishedEpisodeCount(comic.Episodes.Count(e => e.GetDownloadStatus() == DownloadStatus.Done));
                    comic.SetTotalEpisodeCount(comic.Episodes.Count);
                }
                callback.Call(comicIndex, comic.GetFinishedEpisodeCount(), comic.GetTotalEpisodeCount());
            });
        }

        /// <summary>
        /// Downloads the episodes not done yet, once the comic is filled.
        /// </summary>
        public void DownloadComic(int comicIndex)
        {
            var comic = GetComic(comicIndex);
            // The before hook runs at once, the after hook only inside the fill callback, once
            // Download has been called.
            _observer.OnBeforeDownloadComic(comic);
            comic.FillDataAsync(c => false, c =>
            {
                // Episodes already Done are skipped, so with 8 of 10 done only the other 2 are
                // queued; statuses are read when the fill completes, not when DownloadComic was
                // called.
                EpisodeController.Download(c, c.Episodes.Where(e => e.GetDownloadStatus() != DownloadStatus.Done));
                _observer.OnAfterDownloadComic(c);
            }, null);
        }

        public void PauseComic(int comicIndex)
        {
            var comic = GetComic(comicIndex);
            // Returns without filling the comic and without either observer hook; unlike download
            // and cancel, pausing never triggers a fill.
            if (!comic.IsEpisodeFilled())
            {
                return;
            }
            _observer.OnBeforePauseComic(comic);
            // Every episode is passed, whatever its status.
            EpisodeController.Pause(comic, comic.Episodes);
            _observer.OnAfterPauseComic(comic);
        }

        /// <summary>
        /// Stops the comic's download and deletes its episodes' files.
        /// </summary>
        public void CancelComic(int comicIndex)
        {
            var comic = GetComic(comicIndex);
            _observer.OnBeforeCancelComic(comic);
            // OnAfterCancelComic is handed to Cancel as its completion, so it runs when the
            // episode controller finishes, not when this method returns.
            comic.FillDataAsync(c => false, c => EpisodeController.Cancel(c, c.Episodes, () => _observer.OnAfterCancelComic(c)), null);
        }

        public void PackageComic(int comicIndex)
        {
            // No observer hooks surround packaging.
            GetComic(comicIndex).FillDataAsync(c => false, c => EpisodeController.Package(c, c.Episodes), null);
        }

        public void DownloadComicRange(IEnumerable<int> comicIndexs)
        {
            // Each index goes through the single-comic method in turn, so the hooks fire once per
            // comic.
            foreach (var comicIndex in comicIndexs)
            {
                DownloadComic(comicIndex);
            }
        }

        public void PauseComicRange(IEnumerable<int> comicIndexs)
        {
            foreach (var comicIndex in comicIndexs)
            {
                PauseComic(comicIndex);
            }
        }

        public void CancelComicRange(IEnumerable<int> comicIndexs)
        {
            foreach (var comicIndex in comicIndexs)
            {
                CancelComic(comicIndex);
            }
        }

        #endregion

        #region Dustbin

        public void MoveComicsToDustbin(List<int> comicIndexs)
        {
            // Indexes that no longer resolve are skipped, yet the event below still reports the
            // full list passed in.
            foreach (var comic in comicIndexs.Select(GetComic).Where(c => c != null))
            {
                _observer.OnBeforeMoveComicToDustbin(comic);
                // Pausing comes before the Discarded mark; for a comic whose episodes are not
                // filled the pause does nothing (see PauseComic).
                PauseComic(comic.UUID);
                comic.SetTaskStatus(TaskStatus.Discarded);
                _observer.OnAfterMoveComicToDustbin(comic);
            }
            ComicsBeMoveToDustbin.Call(comicIndexs);
        }

        public void RestoreComicsFromDustbin(List<int> comicIndexs)
        {
            // The hooks are called once with the whole list, not per comic as in
            // MoveComicsToDustbin.
            var comics = comicIndexs.Select(GetComic).Where(c => c != null).ToList();
            _observer.OnBeforeRestoreComicsFromDustbin(comics);
            comics.ForEach(c => c.SetTaskStatus(TaskStatus.Normal));
            _observer.OnAfterRestoreComicsFromDustbin(comics);
        }

        /// <summary>
        /// Forgets the comics' downloads, and deletes their folders too when containDownloadExplorer;
        /// isAll tells whether every one went.
        /// </summary>
        public void DeleteComicsFromDustbin(List<int> comicIndexs, bool containDownloadExplorer)
        {
            var comics = comicIndexs.Select(GetComic).Where(c => c != null).ToList();
            var isAll = true;
            _observer.OnBeforeDeleteComicsFromDustbin(comics);
            foreach (var comic in comics)
            {
                // Properties are removed before the file deletes, so a comic whose folder cannot
                // be deleted is still forgotten.
                comic.RemoveEpisodeProperties();
                comic.RemoveDownloadProperty();
                try
                {
                    if (containDownloadExplorer && comic.IsDirectoryExists())
                    {
                        // Recursive delete, skipped when the folder is already gone.
                        Directory.Delete(comic.GetPath(), true);
                    }
                    // File.Delete raises no error for a missing file; an IOException from either
                    // delete, such as a file held open, clears isAll and the loop moves on to the
                    // next comic.
                    File.Delete(comic.GerDownloadPropertyFileName());
                }
                catch (IOException)
                {
                    isAll = false;
                }
            }
            _observer.OnAfterDeleteComicsFromDustbin(comics);
            ComicsBeDeleteFromDustbin.Call(isAll, comicIndexs);
        }

        #endregion

        #region Reading history

        public int GetReadingEpisodeIndex(int comicIndex)
        {
            var comic = GetComic(comicIndex);
            var readProperty = comic.GetLocalReadProperty();
            // -1 means no local history, no loaded episodes, or no episode with the saved name;
            // matching is by name, so an episode renamed on the site is not found.
            return readProperty == null || comic.Episodes == null ? -1 : comic.Episodes.FindIndex(e => e.Name == readProperty.EpisodeName);
        }

        /// <summary>
        /// (episode name, image index, whether that image is on disk), or null.
        /// </summary>
        public Tuple<string, int, bool> GetComicLocalReadInfo(int comicIndex)
        {
            var comic = GetComic(comicIndex);
            return ToReadInfo(comic, comic.GetLocalReadProperty());
        }

        public Tuple<string, int, bool> GetComicCloudReadInfo(int comicIndex)
        {
            var comic = GetComic(comicIndex);
            return ToReadInfo(comic, comic.GetCloudReadProperty());
        }

        private static Tuple<string, int, bool> ToReadInfo(Comic comic, ComicReadProperty readProperty)
        {
            // The third item checks the saved image on disk: a place saved at image 12 of an
            // episode that was never downloaded gives false.
            return readProperty == null ? null
                : Tuple.Create(readProperty.EpisodeName, readProperty.ImageID, comic.IsImageExist(readProperty.EpisodeName, readProperty.EpisodeIndex, readProperty.ImageID));
        }

        public bool IsCloudReadNew(int comicIndex)
        {
            var comic = GetComic(comicIndex);
            var cloud = comic.GetCloudReadProperty();
            var local = comic.GetLocalReadProperty();
            // The cloud place wins only when it exists and is strictly newer; equal times keep the
            // local one, and with no cloud history the result is false.
            return cloud != null && (local == null || cloud.ReadTime > local.ReadTime);
        }

        /// <summary>
        /// The reader's place in the comic (episode index, image index): kept as its local reading
        /// history and sent to the cloud.
        /// </summary>
        public void SetComicReadProperty(int comicIndex, int sectionId, int episodeIndex, int imageIndex, Action callback)
        {
            var comic = GetComic(comicIndex);
            // The index is resolved to the episode so that its cloud id and name are saved with
            // it.
            var episode = comic.GetEpisodeByIndex(episodeIndex);
            // Local history is stamped with DateTime.Now ticks, the cloud record below with a Unix
            // timestamp of the same moment.
            comic.SetLocalReadProperty(episode.CloudId, episode.Index, episode.Name, imageIndex, DateTime.Now.Ticks);
            // Sent without a completion callback, so the local change, the event and callback do
            // not wait for the cloud.
            CloudClient.Instance.SendComicReadHistoryAsync(new IxbeVo.Api.Thrift.Cloud.ComicReadHistory
            {
                ComicId = comicIndex,
                EpisodeId = episode.CloudId,
                EpisodeIndex = episode.Index,
                EpisodeName = episode.Name,
                CurrPage = imageIndex,
                UpdateTime = DateTime.Now.ToUnixTimeStamp()
            }, null);
            // The caller's sectionId only tags the event; it is not stored, unlike
            // _readingSectionId set by Read.
            ComicReadPropertyChange.Call(sectionId, comicIndex, episode.Name, imageIndex);
            callback.Call();
        }

        public void LocalReRead(int comicIndex)
        {
            Read(comicIndex, SectionId.Local);
        }

        public void CloudReRead(int comicIndex)
        {
            Read(comicIndex, SectionId.Cloud);
        }

        /// <summary>
        /// Starts the reader at the comic's place in the section's reading history.
        /// </summary>
        private void Read(int comicIndex, int sectionId)
        {
            // Stored before the reader is asked, so stars set from the reader afterwards carry
            // this section.
            _readingSectionId = sectionId;
            WCFCommunicationManager.ReaderChannelClient.ResetComicIndexAsync(comicIndex, sectionId, GetComicName(comicIndex));
        }

        public void RemoveLocalReadPropertyAsync(int comicIndex)
        {
            RemoveLocalReadPropertiesAsync(new List<int> { comicIndex });
        }

        public void RemoveCloudReadPropertyAsync(int comicIndex)
        {
            RemoveCloudReadPropertiesAsync(new List<int> { comicIndex });
        }

        public void RemoveLocalReadPropertiesAsync(List<int> comicIndexs)
        {
            // Returns immediately; callers get no completion signal.
            ThreadPool.QueueUserWorkItem(o => ComicPropertyExtension.RemoveLocalReadProperties(comicIndexs));
        }

        public void RemoveCloudReadPropertiesAsync(List<int> comicIndexs)
        {
            ThreadPool.QueueUserWorkItem(o =>
            {
                // The cloud history ids are read from the local properties before those are
                // removed; comics with no cloud history are skipped.
                CloudClient.Instance.RemoveComicReadHistoriesAsync(comicIndexs.Select(GetComic)
                    .Where(c => c != null && c.GetCloudReadProperty() != null).Select(c => c.GetCloudReadProperty().HistoryId).ToList());
                ComicPropertyExtension.RemoveCloudReadProperties(comicIndexs);
            });
        }

        #endregion

        #region Favorite and new episodes

        /// <summary>
        /// A signed-in user's favorites are in the cloud, the others' on this machine.
        /// </summary>
        public bool GetComicFavorite(int comicIndex)
        {
            var comic = GetComic(comicIndex);
            // The login state is read at each call, so one comic can show different favorite
            // values before and after signing in.
            return AccountManager.Instance.IsCurrentUserLogin ? comic.IsCloudFavorite() : comic.IsLocalFavorite();
        }

        public void SetComicFavorite(int comicIndex, bool favorite)
        {
            var comic = GetComic(comicIndex);
            if (AccountManager.Instance.IsCurrentUserLogin)
            {
                comic.SetCloudFavorite(favorite);
                // The cloud flag is set locally first, then sent without waiting.
                CloudClient.Instance.SendFavoriteComicIdAsync(comicIndex, favorite, null);
            }
            else
            {
                comic.SetLocalFavorite(favorite);
            }
            ComicFavoriteChange.Call(comicIndex, favorite);
        }

        public bool ComicHasNewEpisode(int comicIndex)
        {
            return GetComic(comicIndex).HasNewEpisodes();
        }

        public void SetComicHasNewEpisode(int comicIndex, bool hasNew)
        {
            GetComic(comicIndex).SetHasNewEpisodes(hasNew);
            // Clearing the flag also drops the comic from the favorite update list; setting it
            // adds nothing there.
            if (!hasNew)
            {
                ConfigManager.Instance.RemoveFavoriteUpdateComicByIndex(comicIndex);
            }
        }

        public void ClearUpdateComics()
        {
            // No comic is looked up and no new-episode flag is changed by this method itself.
            ConfigManager.Instance.ClearFavoriteUpdateComicInfos();
        }

        #endregion
    }
}
