/*
 * Keeps the comic list's groups, blocks and cloud-synced state together for the UI: it builds the
 * shared group table and the four block infos, answers lookups against them, and runs the cloud
 * sync for favorites, read history and new episodes. Construction has an order: Init creates the
 * block manager, and then a director drives a builder, whose visitor writes the built groups into
 * the static table, the block infos into the manager and the comic list into the controller. Most
 * getters read `_dict` or the manager after that build. Network and rebuild work runs on
 * thread-pool threads and reports back through callbacks, some marshalled with UICall, or through
 * the two events.
 */
using IxbeVo.Api.Thrift.Cloud;
using IxbeVo.Cloud.Communication.Thrift;
using WelreZa.Configuration;
using WelreZa.Configuration.Enum;
using WelreZa.Configuration.Property;
using WelreZa.Controller;
using WelreZa.Controller.Manager;
using WelreZa.Core.Extension;
using WelreZa.Core.Model;
using WelreZa.SSO;
using WelreZa.UI.Controller;
using WelreZa.UI.Models.NET;
using WelreZa.UI.NewControl;
using WelreZa.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Comic = WelreZa.Core.Model.Comic;

namespace WelreZa.UI.New
{
    public sealed class ComicGroupController
    {
        /// <summary>
        /// Holds the four block infos; the visitor's setters fill it during Construct, so it must
        /// exist before Construct runs.
        /// </summary>
        private ComicGroupController.ComicBlockManager _blockManager;
        /// <summary>
        /// Snapshot of the comic list, copied with ToList by the visitor's ComicsSetter on every
        /// Construct; the Comics property and all favorite and history queries read it.
        /// </summary>
        private List<Comic> _comics;
        /// <summary>
        /// Only toggled through SetResetState; ResetComics sets it to true and nothing shown here
        /// clears it.
        /// </summary>
        private bool _isReset;
        /// <summary>
        /// Group table keyed by group index and shared by every instance because it is static; each
        /// Construct replaces it, and SortedList keeps the keys in ascending order, so group-index
        /// queries return ascending indexes.
        /// </summary>
        private static SortedList<int, ComicGroupInfoBase> _dict;
        /// <summary>
        /// Backing delegate for OnFavoriteComicHasUpdate, raised with the ids of favorites that
        /// have new episodes.
        /// </summary>
        private Action<List<int>> _onFavoriteComicHasUpdate;

        /// <summary>
        /// Backing delegate for OnBlockDataChanged, raised after background fills change a block's
        /// data, with the type of the block that needs redrawing.
        /// </summary>
        private Action<ComicBlockType> _onBlockDataChanged;

        public event Action<List<int>> OnFavoriteComicHasUpdate
        {
            add
            {
                // Lock-free subscribe: it combines against a snapshot and retries whenever another
                // thread replaced the delegate between the read and the CompareExchange, so
                // concurrent subscriptions are not lost.
                Action<List<int>> current = this._onFavoriteComicHasUpdate;
                Action<List<int>> previous;
                do
                {
                    previous = current;
                    Action<List<int>> combined = (Action<List<int>>)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange<Action<List<int>>>(ref this._onFavoriteComicHasUpdate, combined, previous);
                }
                while (current != previous);
            }
            remove
            {
                Action<List<int>> current = this._onFavoriteComicHasUpdate;
                Action<List<int>> previous;
                do
                {
                    previous = current;
                    Action<List<int>> remaining = (Action<List<int>>)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange<Action<List<int>>>(ref this._onFavoriteComicHasUpdate, remaining, previous);
                }
                while (current != previous);
            }
        }

        public event Action<ComicBlockType> OnBlockDataChanged
        {
            add
            {
                Action<ComicBlockType> current = this._onBlockDataChanged;
                Action<ComicBlockType> previous;
                do
                {
                    previous = current;
                    Action<ComicBlockType> combined = (Action<ComicBlockType>)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange<Action<ComicBlockType>>(ref this._onBlockDataChanged, combined, previous);
                }
                while (current != previous);
            }
            remove
            {
                Action<ComicBlockType> current = this._onBlockDataChanged;
                Action<ComicBlockType> previous;
                do
                {
                    previous = current;
                    Action<ComicBlockType> remaining = (Action<ComicBlockType>)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange<Action<ComicBlockType>>(ref this._onBlockDataChanged, remaining, previous);
                }
                while (current != previous);
            }
        }
        /// <summary>
        /// Each access builds a new builder, a new visitor and a new director, so every Construct
        /// call starts from fresh objects and writes its results through the visitor's setters.
        /// </summary>
        private ComicGroupControllerDirector Director
        {
            get
            {
                ComicGroupControllerBuilder builder = Builder;
                builder.AccessVisitor(Visitor);
                return new ComicGroupControllerDirector(builder);
            }
        }

        private ComicGroupControllerBuilder Builder
        {
            get
            {
                return new ComicGroupControllerBuilder(this);
            }
        }

        /// <summary>
        /// The visitor is how built results reach this controller: each setter writes one result
        /// into `_dict`, the block manager or `_comics`. The category getter fetches a comic's
        /// category from the thrift client, one call for each comic index.
        /// </summary>
        private ComicGroupControllerVisitor Visitor
        {
            get
            {
                return new ComicGroupControllerVisitor
                {
                    ComicGroupDictSetter = delegate (SortedList<int, ComicGroupInfoBase> groups)
                    {
                        // This assigns the static field, so rebuilding in one instance replaces
                        // the group table that every instance sees.
                        ComicGroupController._dict = groups;
                    },
                    AllListInfoSetter = delegate (ComicBlockInfo info)
                    {
                        _blockManager.AllListInfo = info;
                    },
                    DownloadListInfoSetter = delegate (DownloadBlockInfo info)
                    {
                        _blockManager.DownloadListBlockInfo = info;
                    },
                    FavoriteListInfoSetter = delegate (FavoriteBlockInfo info)
                    {
                        _blockManager.FavoriteListBlockInfo = info;
                    },
                    ReaderListInfoSetter = delegate (ReaderBlockInfo info)
                    {
                        _blockManager.ReaderListBlockInfo = info;
                    },
                    ComicsSetter = delegate (IEnumerable<Comic> comics)
                    {
                        // ToList copies the sequence, so later changes to the builder's source do
                        // not reach `_comics`.
                        _comics = comics.ToList<Comic>();
                    },
                    SearchedComicCatagroryGetter = (int comicIndex) => ThriftClientManager.QxCommonThriftClient.GetCategory(comicIndex)
                };
            }
        }

        public ComicBlockInfo AllListInfo
        {
            get
            {
                return _blockManager.AllListInfo;
            }
        }

        public DownloadBlockInfo DownloadListBlockInfo
        {
            get
            {
                return _blockManager.DownloadListBlockInfo;
            }
        }

        public FavoriteBlockInfo FavoriteListBlockInfo
        {
            get
            {
                return _blockManager.FavoriteListBlockInfo;
            }
        }

        public ReaderBlockInfo ReaderListBlockInfo
        {
            get
            {
                return _blockManager.ReaderListBlockInfo;
            }
        }

        /// <summary>
        /// Exposes the snapshot from the last Construct, which is null until the visitor's
        /// ComicsSetter has run.
        /// </summary>
        public IEnumerable<Comic> Comics
        {
            get
            {
                return _comics;
            }
        }

        /// <summary>
        /// Init must come first, because Construct writes block infos into `_blockManager` through
        /// the visitor.
        /// </summary>
        public ComicGroupController()
        {
            this.Init();
            this.Director.Construct();
        }

        /// <summary>
        /// Runs the full rebuild on the calling thread: it marks the reset, rebuilds groups and
        /// blocks, drops each site's cached groups, refills cloud favorites and history when a user
        /// is logged in, and can reload comic properties.
        /// </summary>
        public void ResetComics(bool reloadProperties)
        {
            SetResetState(true);
            this.Director.Construct();
            // Clearing ComicGroups on every site discards group data cached from before the
            // rebuild; a null site list skips this step.
            IEnumerable<Site> allSites = SiteManager.Instance.GetAllSites();
            if (allSites != null)
            {
                foreach (Site site in allSites)
                {
                    site.ComicGroups = null;
                }
            }
            // Both fills queue work on the thread pool, so they finish after this method has
            // returned.
            if (AccountManager.Instance.IsCurrentUserLogin)
            {
                this.FillCloudHistoriesAsync(null);
                this.FillFavoriteComicsAsync();
            }
            if (reloadProperties)
            {
                // This reads the new `_comics` snapshot, so it has to run after Construct.
                this.Comics.LoadProperties();
            }
            // Forces a collection after the rebuild so the previous group table and block infos
            // can be reclaimed.
            GC.Collect();
        }

        public void SetResetState(bool isReset)
        {
            this._isReset = isReset;
        }

        public bool GetResetState()
        {
            return _isReset;
        }

        /// <summary>
        /// Runs ResetComics on a pool thread, then posts `done` to the UI thread through UICall.
        /// </summary>
        public void ReSetComicsAsync(bool reload, Action done)
        {
            ThreadPool.QueueUserWorkItem(
                delegate (object o)
                {
                    ResetComics(reload);
                    done.UICall();
                    return;
                }
                );
        }

        /// <summary>
        /// Looks the group up on a pool thread; when `groupIndex` is not in `_dict` it returns
        /// without invoking the callback.
        /// </summary>
        public void GetComicCatagory(Comic comic, int groupIndex, Action<string> callback)
        {
            ThreadPool.QueueUserWorkItem(
                delegate (object o)
                {
                    if (!_dict.ContainsKey(groupIndex))
                    {
                        return;
                    }
                    // The group resolves the category from the comic's UUID, and the result is
                    // posted back to the UI thread.
                    string category = _dict[groupIndex].GetComicCatagory(comic.UUID);
                    callback.UICall(category);
                    return;
                }
                );
        }

        /// <summary>
        /// Rebuilds the autocomplete source of the selected block from the names of the comics that
        /// belong to it; the all-list block and unknown types leave their completer unchanged.
        /// </summary>
        public void SetCurrentBlockType(string blockType)
        {
            switch (blockType.ToComicListRadioType())
            {
                case ComicBlockType.AllList:
                    break;
                case ComicBlockType.FavoriteList:
                    // Clear runs before Build, so the completer holds only the current favorites'
                    // names and none from an earlier call.
                    FavoriteListBlockInfo.AutoCompletor.Clear().Build(Comics.Where(c => c.IsFavorite()).Select(c => c.Name.Name).ToList());
                    break;
                case ComicBlockType.DownloadList:
                    DownloadListBlockInfo.AutoCompletor.Clear().Build(Comics.Where(c => c.HasEpisodeStarted()).Select(c => c.Name.Name).ToList());
                    break;
                case ComicBlockType.ReaderList:
                    // The reader block includes a comic that was read locally or in the cloud, so
                    // a comic read in both places appears once.
                    ReaderListBlockInfo.AutoCompletor.Clear().Build(Comics.Where(c => c.IsLocalRead() || c.IsCloudRead()).Select(c => c.Name.Name).ToList());
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Returns a lazy query over the static table, so it is evaluated on enumeration and
        /// reflects whichever `_dict` is current at that moment; keys come out in ascending order.
        /// </summary>
        public IEnumerable<int> GetComicGroupIndexs(string filteType)
        {
            ComicBlockType comicGroupType = filteType.ToComicListRadioType();
            return _dict
                .Where(p => p.Value.Type == comicGroupType)
                .Select(p => p.Key);
        }

        /// <summary>
        /// The SortedList indexer throws KeyNotFoundException for an index that is not in the
        /// table; the group accessors below behave the same way.
        /// </summary>
        public IEnumerable<int> GetComicIndexsByGroup(int groupIndex)
        {
            return _dict[groupIndex].ComicIndexs;
        }

        /// <summary>
        /// The returned UUIDs serve as comic indexes elsewhere, for example in GetComicByIndex; the
        /// newest favorite comes first.
        /// </summary>
        public IEnumerable<int> GetCloudFavoriteComicIndexs()
        {
            return (
                from c in Comics
                where c.IsCloudFavorite()
                orderby c.GetFavoriteTime() descending
                select c).Select(c => c.UUID);
        }

        /// <summary>
        /// Local favorites are only offered for upload when the NeedUploadFavorite setting is on;
        /// otherwise an empty list is returned, and UploadFavoriteComics then does nothing.
        /// </summary>
        public IEnumerable<int> GetLocalFavoriteComicIndexs()
        {
            if (Config.NeedUploadFavorite)
            {
                return (
                    from c in Comics
                    where c.IsLocalFavorite()
                    orderby c.GetFavoriteTime() descending
                    select c).Select(c => c.UUID);
            }
            return new List<int>();
        }

        public int GetDownloadingGroupIndex()
        {
            return DownloadListBlockInfo.DownloadingGroupIndex;
        }

        public int GetDownloadedGroupIndex()
        {
            return DownloadListBlockInfo.DownloadedGroupIndex;
        }

        public int GetDiscardedGroupIndex()
        {
            return DownloadListBlockInfo.DiscardedGroupIndex;
        }

        /// <summary>
        /// Maps the filter string to a block type and asks that block for the index of its
        /// search-results group.
        /// </summary>
        public int GetSearchGroupIndex(string filteType)
        {
            ComicBlockType comicBlockType = filteType.ToComicListRadioType();
            BlockInfo blockInfo = this._blockManager.GetBlockByType(comicBlockType);
            return blockInfo.SearchGroupIndex;
        }

        public int GetTodayGroupIndex()
        {
            return ReaderListBlockInfo.TodyGroupIndex;
        }

        public int GetYesterdayGroupIndex()
        {
            return ReaderListBlockInfo.YesterdayGroupIndex;
        }

        public int GetEarlierThisWeekGroupIndex()
        {
            return ReaderListBlockInfo.EarlierThisWeekGroupIndex;
        }

        public int GetLastWeekGroupIndex()
        {
            return ReaderListBlockInfo.LastWeekGroupIndex;
        }

        public int GetHistroyGroupIndex()
        {
            return ReaderListBlockInfo.HistoryGroupIndex;
        }

        public bool GetGomicGroupExpand(int groupIndex)
        {
            return _dict[groupIndex].Expand;
        }

        public bool GetComicGroupShowBackground(int groupIndex)
        {
            return _dict[groupIndex].ShowBackground;
        }

        public bool GetComicGroupCanSelect(int groupIndex)
        {
            return _dict[groupIndex].CanSelect;
        }

        /// <summary>
        /// Writes the expand state into the shared group entry, so every instance reads the new
        /// value.
        /// </summary>
        public void SetGomicGroupExpand(int groupIndex, bool expand)
        {
            _dict[groupIndex].Expand = expand;
        }

        public string GetComicGroupName(int groupIndex)
        {
            return _dict[groupIndex].Name;
        }

        /// <summary>
        /// Passes the key and callback to the completer of the matching block; how and when the
        /// callback is invoked is up to that block.
        /// </summary>
        public void AutoComplete(string key, string blockType, Action<List<string>> callback)
        {
            ComicBlockType type = blockType.ToComicListRadioType();
            _blockManager.GetBlockByType(type)
                .AutoComplete(key, callback);
        }

        /// <summary>
        /// Runs the search on a pool thread; the callback is invoked directly on that thread, not
        /// marshalled to the UI.
        /// </summary>
        public void Search(string filteType, string searchText, Action<List<int>> callback)
        {
            ThreadPool.QueueUserWorkItem(
                delegate (object o)
                {
                    ComicBlockType type = filteType.ToComicListRadioType();
                    List<int> comicIndexs = _blockManager.Search(type, searchText);
                    callback.Invoke(comicIndexs);
                    // Logs after the callback, with the search text and the number of hits.
                    WelreZa.UI.Controller.SystemData.UserActivitiesLogger.Search(searchText, comicIndexs.Count);
                    return;
                }
                );
        }

        /// <summary>
        /// A null callback returns before any network request is made.
        /// </summary>
        public void FetchTipFormComicInfosAsync(List<int> comicIndexs, Action<FavoriteComicUpdateTipsForm> callback)
        {
            if (callback == null)
            {
                return;
            }
            // Builds one tip entry for each fetched cloud comic, with its id, name and cover URL,
            // in the order the service returned them.
            CloudClient.Instance.FetchComicsAsync(comicIndexs, delegate (List<IxbeVo.Api.Thrift.Cloud.Comic> comics)
            {
                FavoriteComicUpdateTipsForm favoriteComicUpdateTipsForm = new FavoriteComicUpdateTipsForm();
                foreach (var comic in comics)
                {
                    SiteManager.Instance.GetComicByIndex(comic.Id);
                    favoriteComicUpdateTipsForm.Add(new TipFormComicInfo(comic.Id, comic.Name, comic.CoverImageUrl));
                }
                callback.Invoke(favoriteComicUpdateTipsForm);
            });
        }

        public bool HasLocalFavoriteComics()
        {
            IEnumerable<Comic> local = from c in Comics
                                       where c.IsLocalFavorite()
                                       select c;
            return local.Any();
        }

        /// <summary>
        /// Uploads local favorites to the cloud account as two requests. When the upload list is
        /// empty it returns without invoking the callback; when no account is signed in the
        /// callback gets false.
        /// </summary>
        public void UploadFavoriteComics(Action<bool> callback)
        {
            List<int> comicIndexs = this.GetLocalFavoriteComicIndexs().ToList();
            if (comicIndexs.Count == 0)
            {
                return;
            }
            AccountData currentAccount = AccountManager.Instance.CurrentAccount;
            if (currentAccount == null)
            {
                callback.Call(false);
                return;
            }
            IEnumerable<Comic> favoriteComics = SiteManager.Instance.GetComicsByIndexs(comicIndexs);
            // Favorite times are stored as ticks and converted to Unix seconds; ToDictionary
            // throws if two comics share a UUID.
            Dictionary<int, int> favoriteTimes = favoriteComics.ToDictionary((Comic c) => c.UUID, (Comic c) => new DateTime(c.GetFavoriteTime()).ToUnixTimeStamp());
            List<ComicSubscription> subscriptions = new List<ComicSubscription>();
            // Each subscription has Id and EpisodeCount at 0, and its update time is the same
            // favorite timestamp sent in the first request.
            foreach (Comic comic in favoriteComics)
            {
                int favoriteTime = new DateTime(comic.GetFavoriteTime()).ToUnixTimeStamp();
                subscriptions.Add(new ComicSubscription
                {
                    Id = 0,
                    UserId = currentAccount.UserID,
                    ComicId = comic.UUID,
                    EpisodeCount = 0,
                    UpdateTime = favoriteTime
                });
            }
            // The local flag is cleared only when this request succeeds, so failed uploads stay
            // local and can be retried; the callback runs before the flags change.
            CloudClient.Instance.SendFavoriteComicIdsWithTimestampAsync(favoriteTimes, delegate (bool successed)
            {
                callback.Invoke(successed);
                if (successed)
                {
                    foreach (Comic comic in favoriteComics)
                    {
                        comic.SetLocalFavorite(false);
                    }
                }
            });
            // The subscription request runs independently, and its result is ignored.
            CloudClient.Instance.SendComicSubscriptionsAsyncWithTimestampAsync(subscriptions, delegate (bool success)
            {
            });
        }

        /// <summary>
        /// Despite the name, this runs synchronously on the caller's thread. OrderBy buffers the
        /// filtered comics before yielding, so clearing the flag while iterating does not change
        /// the set being iterated.
        /// </summary>
        public void ClearCloudFavoriteComicsAsync()
        {
            foreach (int comicIndex in this.GetCloudFavoriteComicIndexs())
            {
                Comic comic = SiteManager.Instance.GetComicByIndex(comicIndex);
                comic.SetCloudFavorite(false);
            }
        }

        /// <summary>
        /// Fetches the cloud favorite ids on a pool thread and marks the matching comics. Comics
        /// not in the cloud list keep their current flag.
        /// </summary>
        public void FillFavoriteComicsAsync()
        {
            ThreadPool.QueueUserWorkItem(
                delegate (object o)
                {
                    List<int> cloudFavoriteComicIndexs = CloudClient.Instance.FetchFavoriteComicIds();
                    IEnumerable<Comic> cloudFavoriteComics = from cfc in this.Comics
                                                    where cloudFavoriteComicIndexs.Contains(cfc.UUID)
                                                    select cfc;
                    // The order follows `_comics`, not the server list: with comics [A, B, C] and
                    // cloud ids {C, A}, A gets order 0 and C gets 1.
                    int order = 0;
                    foreach (Comic comic in cloudFavoriteComics)
                    {
                        comic.SetCloudFavorite(true);
                        comic.SetCloudFavoriteOrder(order++);
                    }
                    // Raised on the pool thread so subscribers can refresh the favorites block.
                    this._onBlockDataChanged.Call(ComicBlockType.FavoriteList);
                }
                );
        }

        /// <summary>
        /// A comic index with no matching comic counts as not checked.
        /// </summary>
        public bool HasCheckNewEpisodes(int comicIndex)
        {
            Comic comic = SiteManager.Instance.GetComicByIndex(comicIndex);
            return comic != null && comic.HasCheckNewEpisode();
        }

        /// <summary>
        /// Asks the cloud which comics in the favorites group have updates; an empty group answers
        /// false at once on the calling thread.
        /// </summary>
        public void FetchUpdatedFavoriteComicsAsync(Action<bool> callback)
        {
            List<int> comicIndexs = this.GetComicIndexsByGroup(FavoriteListBlockInfo.FavoriteGroupIndex).ToList<int>();
            if (comicIndexs.IsNullOrEmpty<int>())
            {
                callback.Invoke(false);
                return;
            }
            // The service returns comic id mapped to a timestamp; ids with no local comic are
            // dropped, and each kept comic is flagged as having new episodes.
            CloudClient.Instance.FetchUpdatedComicIdsAsync(comicIndexs, delegate (Dictionary<int, int> updateComicInfos)
            {
                Dictionary<int, int> updateComics = new Dictionary<int, int>();
                foreach (KeyValuePair<int, int> pair in updateComicInfos)
                {
                    Comic comic = SiteManager.Instance.GetComicByIndex(pair.Key);
                    if (comic != null)
                    {
                        updateComics.Add(pair.Key, pair.Value);
                        comic.SetHasNewEpisodes(true);
                    }
                }
                // The callback is posted to the UI thread before the table is saved. Even an empty
                // result is saved, which replaces the previously stored table.
                callback.UICall(updateComics.Any<KeyValuePair<int, int>>());
                ConfigManager.Instance.SetFavoriteUpdateComicDict(updateComics);
                if (!updateComics.Any<KeyValuePair<int, int>>())
                {
                    return;
                }
                // Raised only when at least one comic was updated: if the service returns {5: t1,
                // 9: t2} and only comic 5 exists locally, subscribers receive [5].
                this._onFavoriteComicHasUpdate.UICall<List<int>>((
                    from c in updateComics
                    select c.Key).ToList<int>());
            });
        }

        /// <summary>
        /// Marks the episodes of a cloud favorite that are newer than the stored update time. Any
        /// failed precondition answers false through the callback at once.
        /// </summary>
        public void FetchUpdatedEpisodesAsync(int comicIndex, Action<bool> callback)
        {
            Comic comic = SiteManager.Instance.GetComicByIndex(comicIndex);
            if (comic == null || !comic.IsCloudFavorite() || !comic.IsEpisodeFilled())
            {
                callback.Call(false);
                return;
            }
            // The stored table is the one FetchUpdatedFavoriteComicsAsync saved, so a comic
            // missing from it has no pending update.
            Dictionary<int, int> updateComicsDict = ConfigManager.Instance.GetFavoriteUpdateComicDict();
            if (!updateComicsDict.ContainsKey(comicIndex))
            {
                callback.Call(false);
                return;
            }
            CloudClient.Instance.FetchEpisodesByComicIdAsync(comicIndex, delegate (List<IxbeVo.Api.Thrift.Cloud.Episode> svcEpisodes)
            {
                List<string> newPageUrls = new List<string>();
                foreach (IxbeVo.Api.Thrift.Cloud.Episode svcEpisode in svcEpisodes)
                {
                    // An episode counts as new when its server update time is later than the
                    // stored value; for example, with stored 1000 an episode at 1200 qualifies and
                    // one at 1000 does not.
                    if (svcEpisode.UpdateTime > updateComicsDict[comicIndex])
                    {
                        // Server episodes are matched to local ones by page URL, and ones with no
                        // local match are skipped.
                        WelreZa.Core.Model.Episode episode = comic.GetEpisodeByPageUrl(svcEpisode.PageUrl);
                        if (episode != null)
                        {
                            episode.SetIsNew(true);
                            newPageUrls.Add(svcEpisode.PageUrl);
                        }
                    }
                }
                // The callback gets true only when some episode was marked; when none was, the
                // callback is not invoked from this branch.
                if (newPageUrls.Count<string>() > 0)
                {
                    callback.Call(true);
                    comic.SetNewEpisodePageurls(newPageUrls);
                    // Sends a subscription entry for this comic set to true, and passes no
                    // completion callback.
                    CloudClient.Instance.SendComicSubscriptionsAsync(new Dictionary<int, bool>
                    {
                        {
                            comicIndex,
                            true
                        }
                    }, null);
                }
            });
        }

        /// <summary>
        /// Returns the five reader groups in a fixed order (today, yesterday, earlier this week,
        /// last week, history), with a names array parallel to the index array.
        /// </summary>
        public Tuple<int[], string[]> GetAllReaderGroupInfos()
        {
            int[] groupIndexs = new int[]
            {
                this.GetTodayGroupIndex(),
                this.GetYesterdayGroupIndex(),
                this.GetEarlierThisWeekGroupIndex(),
                this.GetLastWeekGroupIndex(),
                this.GetHistroyGroupIndex()
            };
            string[] groupNames = (
                from i in groupIndexs
                select this.GetComicGroupName(i)).ToArray<string>();
            return Tuple.Create<int[], string[]>(groupIndexs, groupNames);
        }

        /// <summary>
        /// Does nothing unless a user is logged in, and in that case the callback is not invoked at
        /// all.
        /// </summary>
        public void FillCloudHistoriesAsync(Action<bool> callback = null)
        {
            if (AccountManager.Instance.IsCurrentUserLogin)
            {
                WaitCallback fillHistories =
                    delegate (object o)
                    {
                        // Both fetches are blocking calls made on the pool thread, first the
                        // history ids and then the records for those ids.
                        List<int> historyIds = CloudClient.Instance.FetchComicReadHistoryIds();
                        List<ComicReadHistory> histories = CloudClient.Instance.FetchComicReadHistories(historyIds);
                        foreach (ComicReadHistory history in histories)
                        {
                            Comic comic = SiteManager.Instance.GetComicByIndex(history.ComicId);
                            if (comic != null)
                            {
                                // The Unix update time is converted to ticks to match locally
                                // stored read times, and histories for comics with no local match
                                // are skipped.
                                comic.SetCloudReadProperty(history.EpisodeId, history.EpisodeIndex, history.EpisodeName, history.CurrPage, DateTimeExtension.UnixTimeStampToDateTime(history.UpdateTime).Ticks, true);
                                ComicReadProperty cloudReadProperty = comic.GetCloudReadProperty();
                                // The history id is set after SetCloudReadProperty, on the
                                // property object that the comic returns.
                                cloudReadProperty.HistoryId = history.Id;
                            }
                        }
                        // The reader block is told to refresh once the whole batch has been
                        // applied, and then the callback gets true.
                        this._onBlockDataChanged.Call(ComicBlockType.ReaderList);
                        callback.Call(true);
                    };
                ThreadPool.QueueUserWorkItem(fillHistories);
            }
        }

        /// <summary>
        /// Removes cloud read properties through ComicPropertyExtension, which sign-out triggers
        /// through the handler registered in Init.
        /// </summary>
        public void ClearCloudHistories()
        {
            ComicPropertyExtension.RemoveAllCloudReadProperties();
        }

        /// <summary>
        /// Lets callers force a redraw of the reader block after changing read data themselves.
        /// </summary>
        public void FireReadBlockDataChange()
        {
            this._onBlockDataChanged.Call(ComicBlockType.ReaderList);
        }

        /// <summary>
        /// Resumes the downloads still in the downloading group, based on the saved preference.
        /// When the preference is Ask, it shows a modal prompt with a "don't remind" checkbox.
        /// </summary>
        public void CheckLastUnCompletDownloadeComics()
        {
            int downloadingGroupIndex = this.GetDownloadingGroupIndex();
            IEnumerable<int> downloadingComicIndexs = this.GetComicIndexsByGroup(downloadingGroupIndex);
            // No unfinished downloads means no prompt and no work.
            if (!downloadingComicIndexs.Any<int>())
            {
                return;
            }
            DownloadUnCompleteOpType unCompleteOpt = WelreZa.UI.Controller.SystemData.ConfigManager.GetUnCompleteOpt();
            // Downloads run on a pool thread. The index sequence is enumerated there, so it reads
            // the group as it is at that time.
            Action startDownload = delegate
            {
                ThreadPool.QueueUserWorkItem(
                    delegate (object o)
                    {
                        WelreZa.UI.Controller.SystemData.ComicManager.ComicController.DownloadComicRange(downloadingComicIndexs);
                    }
                    );
            };
            // The prompt has four outcomes. Yes with the box checked saves DownloadAll and starts.
            // No with the box checked saves DownloadNone. With the box unchecked, Ask is kept, and
            // the download starts only on Yes.
            if (unCompleteOpt.Equals(DownloadUnCompleteOpType.Ask))
            {
                Tuple<DialogResult, bool> answer = BoltMessageBox.Show("您有漫画未下载完成，是否继续下载", "千寻漫画盒提示", BoltMessageBoxButtons.YesNo, BoltMessageBoxIcon.Question, true, "不再提醒");
                if (answer.Item1.IsYes() && answer.Item2)
                {
                    ConfigManager.Instance.SetUnCompleteOpt(DownloadUnCompleteOpType.DownloadAll);
                    startDownload();
                }
                if (!answer.Item1.IsYes() && answer.Item2)
                {
                    ConfigManager.Instance.SetUnCompleteOpt(DownloadUnCompleteOpType.DownloadNone);
                }
                if (answer.Item1.IsYes() && !answer.Item2)
                {
                    ConfigManager.Instance.SetUnCompleteOpt(DownloadUnCompleteOpType.Ask);
                    startDownload();
                }
                if (!answer.Item1.IsYes() && !answer.Item2)
                {
                    ConfigManager.Instance.SetUnCompleteOpt(DownloadUnCompleteOpType.Ask);
                }
                return;
            }
            else
            {
                // The preference is not Ask here; only DownloadAll starts the download, and any
                // other value does nothing.
                if (unCompleteOpt.Equals(DownloadUnCompleteOpType.DownloadAll))
                {
                    startDownload();
                }
                return;
            }
        }

        /// <summary>
        /// Creates the block manager and wires account events so cloud favorites and history are
        /// refilled on sign-in and cloud history is removed on sign-out.
        /// </summary>
        private void Init()
        {
            this._blockManager = new ComicGroupController.ComicBlockManager();
            AccountManager.Instance.OnPreSign += delegate (bool success, string userName)
            {
                this.FillFavoriteComicsAsync();
                this.FillCloudHistoriesAsync(null);
            };
            AccountManager.Instance.OnSignout += delegate (bool success, string userName)
            {
                this.ClearCloudHistories();
            };
        }

        /// <summary>
        /// Keeps each block info in a typed field and in a dictionary keyed by block type, so
        /// callers can use either the named property or a lookup by type.
        /// </summary>
        private class ComicBlockManager
        {
            private readonly Dictionary<ComicBlockType, BlockInfo> _listInfoDict;

            private ComicBlockInfo _allListInfo;

            private DownloadBlockInfo _downloadListBlockInfo;

            private FavoriteBlockInfo _favoriteListBlockInfo;

            private ReaderBlockInfo _readerListBolckInfo;

            internal ComicBlockInfo AllListInfo
            {
                get
                {
                    return _allListInfo;
                }
                // Each setter writes both the field and the dictionary entry, so the two views of
                // a block stay in step.
                set
                {
                    _allListInfo = value;
                    _listInfoDict[ComicBlockType.AllList] = value;
                }
            }

            internal DownloadBlockInfo DownloadListBlockInfo
            {
                get
                {
                    return this._downloadListBlockInfo;
                }
                set
                {
                    this._downloadListBlockInfo = value;
                    this._listInfoDict[ComicBlockType.DownloadList] = value;
                }
            }

            internal FavoriteBlockInfo FavoriteListBlockInfo
            {
                get
                {
                    return this._favoriteListBlockInfo;
                }
                set
                {
                    this._favoriteListBlockInfo = value;
                    this._listInfoDict[ComicBlockType.FavoriteList] = value;
                }
            }

            internal ReaderBlockInfo ReaderListBlockInfo
            {
                get
                {
                    return this._readerListBolckInfo;
                }
                set
                {
                    this._readerListBolckInfo = value;
                    this._listInfoDict[ComicBlockType.ReaderList] = value;
                }
            }

            internal ComicBlockManager()
            {
                // The fields are still null here, so each type starts mapped to null and
                // GetBlockByType returns null until the builder assigns that block through its
                // setter.
                this._listInfoDict = new Dictionary<ComicBlockType, BlockInfo>(3)
                {

                    {
                        ComicBlockType.AllList,
                        this._allListInfo
                    },

                    {
                        ComicBlockType.DownloadList,
                        this._downloadListBlockInfo
                    },

                    {
                        ComicBlockType.FavoriteList,
                        this._favoriteListBlockInfo
                    },

                    {
                        ComicBlockType.ReaderList,
                        this._readerListBolckInfo
                    }
                };
            }

            /// <summary>
            /// The dictionary indexer throws KeyNotFoundException for a type not among the four
            /// seeded keys.
            /// </summary>
            internal BlockInfo GetBlockByType(ComicBlockType type)
            {
                return this._listInfoDict[type];
            }

            /// <summary>
            /// Materializes the block's search results into a list, so the caller's count and
            /// callback work on a fixed result.
            /// </summary>
            internal List<int> Search(ComicBlockType type, string searchText)
            {
                BlockInfo blockInfo = this._listInfoDict[type];
                return blockInfo.Search(searchText).ToList<int>();
            }
        }

    }
}
