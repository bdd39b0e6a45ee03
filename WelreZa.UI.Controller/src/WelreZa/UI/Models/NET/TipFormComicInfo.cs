/*
 * Immutable record of one comic's index, name and cover URL, all set by the constructor.
 */
namespace WelreZa.UI.Models.NET
{
    /// <summary>
    /// A comic in the favourite update tip.
    /// </summary>
    public sealed class TipFormComicInfo
    {
        /// <summary>
        /// No checks: null name or URL are kept as given.
        /// </summary>
        public TipFormComicInfo(int comicIndex, string name, string coverImageUrl)
        {
            ComicIndex = comicIndex;
            Name = name;
            CoverImageUrl = coverImageUrl;
        }

        public int ComicIndex { get; private set; }

        public string Name { get; private set; }

        public string CoverImageUrl { get; private set; }
    }
}
