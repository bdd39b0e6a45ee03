/*
 * Holds one comic's episodes as EpisodeData objects built from episode read info, and finds an
 * episode or one of its images by key. Each episode's key pairs the single comic index passed to
 * the constructor with that episode's own Index. Image lookups resolve the episode first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxbeVo.Api.WCF;
using ComicReader.Core.Keys;

namespace ComicReader.Core.Data
{
    public class EpisodeDataCollection : IEnumerable<EpisodeData>
    {
        #region - Fields -
        private readonly List<EpisodeData> _episodes;
        #endregion

        #region - Constructor -

        public EpisodeDataCollection(int comicIndex, IEnumerable<EpisodeReadInfo> episodeInfo)
        {
            // Projects eagerly with ToList, so later changes to the source sequence don't reach
            // this collection.
            _episodes = (from info in episodeInfo
                         select new EpisodeData(
                             new EpisodeKey(comicIndex, info.Index),
                             info.ImageCount,
                             info.Path,
                             info.IsDownloaded)
                        ).ToList();

        }

        public void Clear()
        {
            // Each episode is cleared before the list is emptied, because once removed they can no
            // longer be reached from here.
            foreach (var item in _episodes)
            {
                item.Clear();
            }
            _episodes.Clear();
        }

        #endregion

        #region - Properties -
        public int Count
        {
            get
            {
                return _episodes.Count;
            }
        }

        public EpisodeData this[EpisodeKey key]
        {
            get
            {
                if (_episodes == null)
                    return null;
                // Linear scan; with duplicate keys the first match wins, and an unknown key gives
                // null.
                return _episodes.FirstOrDefault(e => e.Key.Equals(key));
            }
        }

        public ImageData this[ImageKey key]
        {
            get
            {
                // Drops the image index from the key, e.g. (3, 7, 12) looks up episode (3, 7) and
                // then takes image 12 from it.
                EpisodeData episode = this[key.EpisodeKey];
                if (episode == null)
                    return null;
                return episode.Images[key.ImageIndex];
            }
        }
        #endregion

        #region - IEnumerable<T> -
        public IEnumerator<EpisodeData> GetEnumerator()
        {
            return _episodes.GetEnumerator();
        }
        #endregion

        #region - IEnumerable Members -

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _episodes.GetEnumerator();
        }

        #endregion

    }
}
