using System;
using System.Collections.Generic;
using WelreZa.Core.Model;

namespace WelreZa.UI.New
{
    /// <summary>
    /// What the builder hands its results to: the controller's setters, and where it asks for a
    /// searched comic's category.
    /// </summary>
    public sealed class ComicGroupControllerVisitor
    {
        public Action<SortedList<int, ComicGroupInfoBase>> ComicGroupDictSetter { get; set; }

        public Action<ComicBlockInfo> AllListInfoSetter { get; set; }

        public Action<DownloadBlockInfo> DownloadListInfoSetter { get; set; }

        public Action<FavoriteBlockInfo> FavoriteListInfoSetter { get; set; }

        public Action<ReaderBlockInfo> ReaderListInfoSetter { get; set; }

        public Action<IEnumerable<Comic>> ComicsSetter { get; set; }

        public Func<int, string> SearchedComicCatagroryGetter { get; set; }
    }
}
