using System.Collections.Generic;
using WelreZa.UI.Models.NET;

namespace WelreZa.UI.NewControl
{
    /// <summary>
    /// The tip of favourite comics with new episodes: the comics it lists.
    /// </summary>
    public sealed class FavoriteComicUpdateTipsForm
    {
        private readonly List<TipFormComicInfo> _comicInfos = new List<TipFormComicInfo>();

        public void Add(TipFormComicInfo comicInfo)
        {
            _comicInfos.Add(comicInfo);
        }
    }
}
