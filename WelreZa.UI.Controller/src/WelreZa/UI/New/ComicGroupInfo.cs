using System;
using System.Collections.Generic;
using WelreZa.Configuration.Enum;

namespace WelreZa.UI.New
{
    /// <summary>
    /// A group of comics in a block, known by its index in the group table.
    /// </summary>
    public abstract class ComicGroupInfoBase
    {
        protected ComicGroupInfoBase(ComicBlockType type, int index, string name)
        {
            Type = type;
            Index = index;
            Name = name;
        }

        public int Index { get; private set; }

        public ComicBlockType Type { get; private set; }

        public string Name { get; private set; }

        public bool Expand { get; set; }

        public bool ShowBackground { get; set; }

        public bool CanSelect { get; set; }

        public abstract IEnumerable<int> ComicIndexs { get; }

        public abstract string GetComicCatagory(int comicIndex);
    }

    /// <summary>
    /// A site's group in the all-comics block: the site's comics; their category is the site.
    /// </summary>
    public sealed class ComicGroupInfo : ComicGroupInfoBase
    {
        private readonly IEnumerable<int> _comicIndexs;

        public ComicGroupInfo(ComicBlockType type, int index, string name, IEnumerable<int> comicIndexs)
            : base(type, index, name)
        {
            _comicIndexs = comicIndexs;
        }

        public override IEnumerable<int> ComicIndexs
        {
            get { return _comicIndexs; }
        }

        public override string GetComicCatagory(int comicIndex)
        {
            return Name;
        }
    }

    /// <summary>
    /// A group whose comics are searched each time they are asked for (search results, downloading,
    /// favourites, read today, ...); a comic's category comes from the common service.
    /// </summary>
    public sealed class SearchedComicGroupInfo : ComicGroupInfoBase
    {
        private readonly Func<int, string> _catagoryGetter;
        private readonly Func<IEnumerable<int>> _search;

        public SearchedComicGroupInfo(ComicBlockType type, int index, string name, Func<int, string> catagoryGetter, Func<IEnumerable<int>> search)
            : base(type, index, name)
        {
            _catagoryGetter = catagoryGetter;
            _search = search;
        }

        public override IEnumerable<int> ComicIndexs
        {
            get { return _search(); }
        }

        public override string GetComicCatagory(int comicIndex)
        {
            return _catagoryGetter(comicIndex);
        }
    }
}
