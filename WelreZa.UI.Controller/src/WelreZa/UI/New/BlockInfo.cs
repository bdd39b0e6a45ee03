using System;
using System.Collections.Generic;
using WelreZa.Configuration.Enum;
using WelreZa.Controller.Manager;

namespace WelreZa.UI.New
{
    /// <summary>
    /// A block of the library (all comics, downloads, favourites, reading history): its search
    /// group, the text last searched and the completor of its comic names.
    /// </summary>
    public abstract class BlockInfo
    {
        private readonly SearchedComicGroupInfo _searchGroup;

        protected BlockInfo(ComicBlockType type, SearchedComicGroupInfo searchGroup)
        {
            Type = type;
            _searchGroup = searchGroup;
            AutoCompletor = new AutoCompletor();
        }

        public ComicBlockType Type { get; private set; }

        public int SearchGroupIndex
        {
            get { return _searchGroup.Index; }
        }

        /// <summary>
        /// Read by the search group each time its comics are asked for.
        /// </summary>
        public string SerachText { get; set; }

        public AutoCompletor AutoCompletor { get; private set; }

        public virtual void AutoComplete(string key, Action<List<string>> callback)
        {
            callback(AutoCompletor.AutoComplete(key));
        }

        public IEnumerable<int> Search(string text)
        {
            SerachText = text;
            return _searchGroup.ComicIndexs;
        }
    }

    public sealed class ComicBlockInfo : BlockInfo
    {
        public ComicBlockInfo(ComicBlockType type, SearchedComicGroupInfo searchGroup)
            : base(type, searchGroup)
        {
        }

        /// <summary>
        /// The all-comics block completes from the common service's names (its completor is never
        /// built); the callback runs on a pool thread.
        /// </summary>
        public override void AutoComplete(string key, Action<List<string>> callback)
        {
            ThriftClientManager.QxCommonThriftClient.GetAutoComplete(key, 5, callback);
        }
    }

    public sealed class DownloadBlockInfo : BlockInfo
    {
        public DownloadBlockInfo(ComicBlockType type, SearchedComicGroupInfo searchGroup, ComicGroupInfoBase downloading, ComicGroupInfoBase downloaded, ComicGroupInfoBase discarded)
            : base(type, searchGroup)
        {
            DownloadingGroupIndex = downloading.Index;
            DownloadedGroupIndex = downloaded.Index;
            DiscardedGroupIndex = discarded.Index;
        }

        public int DownloadingGroupIndex { get; private set; }

        public int DownloadedGroupIndex { get; private set; }

        public int DiscardedGroupIndex { get; private set; }
    }

    public sealed class FavoriteBlockInfo : BlockInfo
    {
        public FavoriteBlockInfo(ComicBlockType type, SearchedComicGroupInfo searchGroup, ComicGroupInfoBase favorite)
            : base(type, searchGroup)
        {
            FavoriteGroupIndex = favorite.Index;
        }

        public int FavoriteGroupIndex { get; private set; }
    }

    /// <summary>
    /// The reading history by day; ReadFilteType chooses local, cloud or both sections.
    /// </summary>
    public sealed class ReaderBlockInfo : BlockInfo
    {
        public ReaderBlockInfo(ComicBlockType type, SearchedComicGroupInfo searchGroup, ComicGroupInfoBase today, ComicGroupInfoBase yesterday, ComicGroupInfoBase earlierThisWeek, ComicGroupInfoBase lastWeek, ComicGroupInfoBase history)
            : base(type, searchGroup)
        {
            TodyGroupIndex = today.Index;
            YesterdayGroupIndex = yesterday.Index;
            EarlierThisWeekGroupIndex = earlierThisWeek.Index;
            LastWeekGroupIndex = lastWeek.Index;
            HistoryGroupIndex = history.Index;
        }

        public int TodyGroupIndex { get; private set; }

        public int YesterdayGroupIndex { get; private set; }

        public int EarlierThisWeekGroupIndex { get; private set; }

        public int LastWeekGroupIndex { get; private set; }

        public int HistoryGroupIndex { get; private set; }

        public ReadFilteType ReadFilteType { get; set; }
    }
}
