using System.Collections.Generic;
using WelreZa.Configuration.Enum;

namespace WelreZa.Configuration.Property
{
    /// <summary>
    /// Cloud state of a comic, kept in memory only.
    /// </summary>
    public sealed class ComicImmediateProperty
    {
        public long CloudFavoriteOrder { get; set; }
        public int LogID { get; set; }
        public ComicFavoriteStatus CloudFavorite { get; set; }
        public ComicReadProperty CloudReadProperty { get; set; }
        public List<string> NewEpisodePageurls { get; set; }
    }
}
