/*
 * Builds the list blocks and the index-to-group map for a ComicGroupController and hands each one
 * to a visitor. Each Build…ListInfo call creates groups with consecutive indices from one shared
 * counter, passes its block to the visitor and queues the groups. BuildComicGroupDict later drains
 * that queue and adds one group per comic group of the selected site. So AccessVisitor must come
 * before any build, and the list-info builds must come before BuildComicGroupDict. The group
 * delegates run lazily against the controller's current comics and search text.
 */
using System.Collections.Generic;
using System.Linq;
using WelreZa.Configuration.Enum;
using WelreZa.Configuration.Property;
using WelreZa.Core.Extension;
using WelreZa.Core.Model;
using WelreZa.SSO;
using WelreZa.UI.Controller;

namespace WelreZa.UI.New
{
    /// <summary>
    /// Fills its visitor with block infos, the group map and the comic list. The private Search…
    /// methods become the delegates that each group calls to get its ordered comic UUIDs.
    /// </summary>
    public sealed class ComicGroupControllerBuilder : IComicGroupControllerBuilder, IComicGroupControllerFriendly
    {
        /// <summary>
        /// The controller whose Comics, block infos and search text the search delegates read each
        /// time they run, not when the groups are built.
        /// </summary>
        private readonly ComicGroupController _collection;
        /// <summary>
        /// Stays null until AccessVisitor is called, and every Build… method dereferences it.
        /// </summary>
        private ComicGroupControllerVisitor _visitor;

        /// <summary>
        /// Holds the groups made by the list-info builds until GetComicGroupList drains them into
        /// the group map.
        /// </summary>
        private readonly Queue<ComicGroupInfoBase> _specialGroupInfoCollector;
        /// <summary>
        /// Next group index, shared by every build. It becomes the map key, so each index must be
        /// unique. Building All, Download, Favorite and Reader in that order gives 0, 1–4, 5–6 and
        /// 7–12, and the site groups then start at 13.
        /// </summary>
        private int _groupIndex;

        #region Initializer
        public ComicGroupControllerBuilder(ComicGroupController collection)
        {
            _collection = collection;
            _specialGroupInfoCollector = new Queue<ComicGroupInfoBase>();
            _groupIndex = 0;
        }

        public void AccessVisitor(ComicGroupControllerVisitor visitor)
        {
            _visitor = visitor;
        }

        /// <summary>
        /// Restarts numbering at zero and drops queued groups. Without it, a second round of builds
        /// keeps counting from where the last one ended.
        /// </summary>
        public void Reset()
        {
            _groupIndex = 0;
            _specialGroupInfoCollector.Clear();
        }

        #region Build ComicListBlockInfo
        public void BuildAllListInfo()
        {
            // Only the search group of a block is selectable. Here it searches every comic with
            // the All block's search text.
            var searchGroup = new SearchedComicGroupInfo(ComicBlockType.All, _groupIndex++, "搜索结果", _visitor.SearchedComicCatagroryGetter, SearchFromAllComic)
            {
                CanSelect = true
            };
            var blockInfo = new ComicBlockInfo(ComicBlockType.All, searchGroup);
            _visitor.AllListInfoSetter(blockInfo);
            // Queued so that BuildComicGroupDict later puts this group into the map under its
            // index.
            _specialGroupInfoCollector.Enqueue(searchGroup);
        }

        public void BuildDownloadListInfo()
        {
            // The four Download groups take four consecutive indices. The search group is
            // selectable, and the downloading, finished and discarded groups show a background
            // instead.
            var searchGroup = new SearchedComicGroupInfo(ComicBlockType.Download, _groupIndex++, "搜索结果", _visitor.SearchedComicCatagroryGetter, SearchFromDownloadComic){CanSelect = true};
            var downloadingGroup = new SearchedComicGroupInfo(ComicBlockType.Download, _groupIndex++, "下载中", _visitor.SearchedComicCatagroryGetter, SearchDownloadingComics) { ShowBackground = true };
            var downloadedGroup = new SearchedComicGroupInfo(ComicBlockType.Download, _groupIndex++, "已完成", _visitor.SearchedComicCatagroryGetter, SearchDownloadedComics) { ShowBackground = true };
            var discardedGroup = new SearchedComicGroupInfo(ComicBlockType.Download, _groupIndex++, "垃圾箱", _visitor.SearchedComicCatagroryGetter, SearchDiscardedComics) { ShowBackground = true };
            var blockInfo = new DownloadBlockInfo(ComicBlockType.Download, searchGroup, downloadingGroup, downloadedGroup, discardedGroup);
            _visitor.DownloadListInfoSetter(blockInfo);
            _specialGroupInfoCollector.Enqueue(searchGroup);
            _specialGroupInfoCollector.Enqueue(downloadingGroup);
            _specialGroupInfoCollector.Enqueue(downloadedGroup);
            _specialGroupInfoCollector.Enqueue(discardedGroup);
        }

        public void BuildFavoriteListInfo()
        {
            // The favorites search group and the favorites listing take two consecutive indices,
            // following the same pattern as the other blocks.
            var searchGroup = new SearchedComicGroupInfo(ComicBlockType.Favorite, _groupIndex++, "搜索结果", _visitor.SearchedComicCatagroryGetter, SearchFromFavoriteComic){CanSelect = true};
            var favoriteGroup = new SearchedComicGroupInfo(ComicBlockType.Favorite, _groupIndex++, "收藏", _visitor.SearchedComicCatagroryGetter, SearchFavoriteComics){ShowBackground = true};
            var blockInfo = new FavoriteBlockInfo(ComicBlockType.Favorite, searchGroup, favoriteGroup);
            _visitor.FavoriteListInfoSetter(blockInfo);
            _specialGroupInfoCollector.Enqueue(searchGroup);
            _specialGroupInfoCollector.Enqueue(favoriteGroup);
        }

        public void BuildReaderListInfo()
        {
            // The reader block makes six groups: one search group and five time buckets (today,
            // yesterday, earlier this week, last week, older). All five buckets go through
            // SearchReadComicGroup.
            var searchGroup = new SearchedComicGroupInfo(ComicBlockType.Reader, _groupIndex++, "搜索结果", _visitor.SearchedComicCatagroryGetter, SearchFromReaderComic){CanSelect = true};
            var todayGroup = new SearchedComicGroupInfo(ComicBlockType.Reader, _groupIndex++, "今天", _visitor.SearchedComicCatagroryGetter, SearchTodayReadComics){ShowBackground = true};
            var yesterdayGroup = new SearchedComicGroupInfo(ComicBlockType.Reader, _groupIndex++, "昨天", _visitor.SearchedComicCatagroryGetter, SearchYesterdayReadComics){ShowBackground = true};
            var earlierThisWeekGroup = new SearchedComicGroupInfo(ComicBlockType.Reader, _groupIndex++, "本周早些时候", _visitor.SearchedComicCatagroryGetter, SearchEarlierThisWeekReadComics){ShowBackground = true};
            var lastWeekGroup = new SearchedComicGroupInfo(ComicBlockType.Reader, _groupIndex++, "上周", _visitor.SearchedComicCatagroryGetter, SearchLastWeekReadComics){ShowBackground = true};
            var historyGroup = new SearchedComicGroupInfo(ComicBlockType.Reader, _groupIndex++, "更早", _visitor.SearchedComicCatagroryGetter, SearchHistoryReadComics){ShowBackground = true};
            var blockInfo = new ReaderBlockInfo(ComicBlockType.Reader, searchGroup, todayGroup, yesterdayGroup, earlierThisWeekGroup, lastWeekGroup, historyGroup);
            _visitor.ReaderListInfoSetter(blockInfo);
            _specialGroupInfoCollector.Enqueue(searchGroup);
            _specialGroupInfoCollector.Enqueue(todayGroup);
            _specialGroupInfoCollector.Enqueue(yesterdayGroup);
            _specialGroupInfoCollector.Enqueue(earlierThisWeekGroup);
            _specialGroupInfoCollector.Enqueue(lastWeekGroup);
            _specialGroupInfoCollector.Enqueue(historyGroup);
        }

        public void BuildComicGroupDict()
        {
            var builder = new ComicGroupDictBuilder();
            // GetComicGroupList is an iterator, so AddRange is where it actually runs: the queue
            // is drained and the site groups get their indices here. ToDictionary fails if two
            // groups share an index.
            var comicGroupDict = builder.AddComicGroupInfoList(GetComicGroupList()).ToDictionary();
            _visitor.ComicGroupDictSetter(comicGroupDict);
        }

        public void BuildComics()
        {
            var comics = GetComics();
            _visitor.ComicsSetter(comics);
        }

        #endregion
        #endregion

        #region GetModels
        /// <summary>
        /// Reads the selected site's comics at call time through the SiteManager singleton.
        /// </summary>
        private static IEnumerable<Comic> GetComics()
        {
            return SiteManager.Instance.GetSelectSiteComics();
        }

        private IEnumerable<ComicGroupInfoBase> GetComicGroupList()
        {
            // Dequeues until the queue is empty, keeping the order in which the builds enqueued
            // their groups. A null entry ends the drain early.
            if (_specialGroupInfoCollector.Count > 0)
            {
                var specialComicGroupInfo = _specialGroupInfoCollector.Dequeue();
                while (specialComicGroupInfo != null)
                {
                    yield return specialComicGroupInfo;
                    if (_specialGroupInfoCollector.Count == 0) break;
                    specialComicGroupInfo = _specialGroupInfoCollector.Dequeue();
                }
            }

            foreach (var pair in SiteManager.Instance.GetSelectSiteComicGroups())
            {
                // Each site comic group gets the next free index and the All block type, using the
                // pair's key and value.
                yield return new ComicGroupInfo(ComicBlockType.All, _groupIndex++, pair.Key, pair.Value);
            }
        }

        private IEnumerable<int> SearchFromAllComic()
        {
            // Filters all comics by the All block's current search text and returns their UUIDs.
            return _collection.Comics.Search(_collection.AllListInfo.SerachText).Select(c => c.UUID);
        }

        private IEnumerable<int> SearchFromDownloadComic()
        {
            // Only comics with a started episode are searched, using the Download block's search
            // text.
            return _collection.Comics.Where(c => c.HasEpisodeStarted()).Search(_collection.DownloadListBlockInfo.SerachText).Select(c => c.UUID);
        }

        private IEnumerable<int> SearchFromFavoriteComic()
        {
            return _collection.Comics.Where(c => c.IsFavorite()).Search(_collection.FavoriteListBlockInfo.SerachText).Select(c => c.UUID);
        }

        private IEnumerable<int> SearchDownloadingComics()
        {
            var comics = _collection.Comics;
            // Newest change first. The query runs only when the result is enumerated.
            return comics.Where(c => c.IsWorking(false)).OrderByDescending(c => c.GetLatestChangeTime()).Select(c => c.UUID);
        }

        private IEnumerable<int> SearchDownloadedComics()
        {
            var comics = _collection.Comics;
            return comics.Where(c => c.IsFinish()).OrderByDescending(c => c.GetLatestChangeTime()).Select(c => c.UUID);
        }

        private IEnumerable<int> SearchDiscardedComics()
        {
            var comics = _collection.Comics;
            // Discarded comics are ordered by their task-status change time rather than by latest
            // change time.
            return comics.Where(c => c.IsDiscarded()).OrderByDescending(c => c.GetTaskStatusChangeTime()).Select(c => c.UUID);
        }

        private IEnumerable<int> SearchFavoriteComics()
        {
            var comics = _collection.Comics;
            // A logged-in user sees cloud favorites, ordered by cloud favorite order with the
            // highest first. The local and empty branches below are reached only when logged out.
            if (AccountManager.Instance.IsCurrentUserLogin)
            {
                return comics.Where(c => c.IsCloudFavorite()).OrderByDescending(c => c.GetCloudFavoriteOrder()).Select(c => c.UUID);
            }
            if (WelreZa.Configuration.Config.NeedUploadFavorite)
            {
                var localFavorites = comics.Where(c => c.IsLocalFavorite());
                // Any() enumerates the filter once, and the returned query enumerates it again
                // when consumed.
                if (localFavorites.Any()) return localFavorites.OrderByDescending(c => c.GetFavoriteTime()).Select(c => c.UUID);
            }
            // Returned when logged out and either NeedUploadFavorite is false or there are no
            // local favorites.
            return new List<int>();
        }

        private IEnumerable<int> SearchFromReaderComic()
        {
            var readFilteType = _collection.ReaderListBlockInfo.ReadFilteType;
            var localSectionId = SectionId.Local;
            var cloudSectionId = SectionId.Cloud;
            // The fetcher applies a read filter, then the Reader block's search text, and yields
            // UUIDs. Unlike SearchReadComicGroup, it does not sort.
            System.Func<System.Func<Comic, bool>, IEnumerable<int>> fetcher = filtor => _collection.Comics.Where(filtor).Search(_collection.ReaderListBlockInfo.SerachText).Select(c => c.UUID);
            // The result starts each part with a section id followed by UUIDs. For example, the
            // Local filter with local reads 5 and 9 yields SectionId.Local, 5, 9.
            switch (readFilteType)
            {
                case ReadFilteType.Local:
                    return GetSection(localSectionId, fetcher(c => c.IsLocalRead()));
                case ReadFilteType.Cloud:
                    return GetSection(cloudSectionId, fetcher(c => c.IsCloudRead()));
                default:
                    // With any other filter value, both sections are yielded. The cloud part here
                    // is not gated on login.
                    return GetSections(localSectionId, fetcher(c => c.IsLocalRead()), cloudSectionId, fetcher(c => c.IsCloudRead()));
            }
        }

        private IEnumerable<int> SearchTodayReadComics()
        {
            return SearchReadComicGroup(c => c.IsLocalReadedToday(), c => c.IsCloudReadedToday());
        }

        private IEnumerable<int> SearchYesterdayReadComics()
        {
            return SearchReadComicGroup(c => c.IsLocalReadedYesterday(), c => c.IsCloudReadedYesterday());
        }

        private IEnumerable<int> SearchEarlierThisWeekReadComics()
        {
            return SearchReadComicGroup(c => c.IsLocalReadedEarlierThisWeek(), c => c.IsCloudReadedEarlierThisWeek());
        }

        private IEnumerable<int> SearchLastWeekReadComics()
        {
            return SearchReadComicGroup(c => c.IsLocalReadedLastWeek(), c => c.IsCloudReadedLastWeek());
        }

        private IEnumerable<int> SearchHistoryReadComics()
        {
            return SearchReadComicGroup(c => c.IsLocalReadedHistory(), c => c.IsCloudReadedHistory());
        }

        /// <summary>
        /// Shared by the five time buckets: local and cloud are the per-comic bucket tests. Results
        /// are ordered by read time with the newest first and prefixed by section ids, as in
        /// SearchFromReaderComic.
        /// </summary>
        private IEnumerable<int> SearchReadComicGroup(System.Func<Comic, bool> local, System.Func<Comic, bool> cloud)
        {
            var readFilteType = _collection.ReaderListBlockInfo.ReadFilteType;
            var localSectionId = SectionId.Local;
            var cloudSectionId = SectionId.Cloud;
            System.Func<System.Func<Comic, bool>, IEnumerable<int>> fetcher = filtor => _collection.Comics.Where(filtor).OrderByDescending(c => c.GetReadedTime()).Select(c => c.UUID);
            switch (readFilteType)
            {
                case ReadFilteType.Local:
                    return GetSection(localSectionId, fetcher(local));
                case ReadFilteType.Cloud:
                    return GetSection(cloudSectionId, fetcher(cloud));
                default:
                    // The local part is materialised now. The cloud part is fetched only when a
                    // user is logged in. Otherwise it stays empty, but its section id is still
                    // yielded.
                    var localReadedComics = fetcher(local).ToList();
                    var cloudReadedComics = new List<int>();
                    if (AccountManager.Instance.IsCurrentUserLogin) cloudReadedComics = fetcher(cloud).ToList();
                    return GetSections(localSectionId, localReadedComics, cloudSectionId, cloudReadedComics);
            }
        }

        /// <summary>
        /// Lazy iterator that yields the section id once and then passes each value through
        /// unchanged.
        /// </summary>
        private IEnumerable<int> GetSection(int sectionID, IEnumerable<int> values)
        {
            yield return sectionID;
            foreach (var value in values)
            {
                yield return value;
            }
        }

        /// <summary>
        /// Yields the local id, the local values, the cloud id and then the cloud values. An empty
        /// section still yields its id.
        /// </summary>
        private IEnumerable<int> GetSections(int localSectionId, IEnumerable<int> localValues, int cloudSectionId, IEnumerable<int> cloudValues)
        {
            yield return localSectionId;
            foreach (var value in localValues)
            {
                yield return value;
            }
            yield return cloudSectionId;
            foreach (var value in cloudValues)
            {
                yield return value;
            }
        }
        #endregion
        
        #region ComicGroupDictBuilder
        /// <summary>
        /// Collects groups and turns them into a SortedList keyed by group index, so the map
        /// iterates in index order.
        /// </summary>
        private sealed class ComicGroupDictBuilder
        {
            private readonly List<ComicGroupInfoBase> _comicGroups;

            internal ComicGroupDictBuilder()
            {
                _comicGroups = new List<ComicGroupInfoBase>();
            }

            /// <summary>
            /// Empties the pending groups and returns the same builder, so calls can be chained.
            /// </summary>
            internal ComicGroupDictBuilder Reset()
            {
                _comicGroups.Clear();
                return this;
            }

            internal ComicGroupDictBuilder AddComicGroupInfoList(IEnumerable<ComicGroupInfoBase> groupInfoList)
            {
                _comicGroups.AddRange(groupInfoList);
                return this;
            }

            /// <summary>
            /// SortedList.Add throws ArgumentException on a duplicate key, so groups with a
            /// repeated Index stop the build.
            /// </summary>
            internal SortedList<int, ComicGroupInfoBase> ToDictionary()
            {
                var dict = new SortedList<int, ComicGroupInfoBase>();
                foreach (var comicGroup in _comicGroups)
                {
                    dict.Add(comicGroup.Index, comicGroup);
                }
                // Cleared after conversion, so the builder starts empty if it is used again.
                _comicGroups.Clear();
                return dict;
            }
        }
        #endregion
    }
}
