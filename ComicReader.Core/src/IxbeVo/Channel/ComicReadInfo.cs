/*
 * Data contract sent over the channel to describe a comic being read: its name, the current
 * episode and image indexes, and the read info for each episode.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace IxbeVo.Channel
{
    [DataContract]
    public sealed class ComicReadInfo
    {
        #region - Public Method -

        public ComicReadInfo(string comicName,
            int currentEpisodeIndex,
            int currentImageIndex,
            List<EpisodeReadInfo> episodeInfos)
        {
            ComicName = comicName;
            CurrentEpisodeIndex = currentEpisodeIndex;
            CurrentImageIndex = currentImageIndex;
            EpisodeInfos = episodeInfos;
        }

        /// <summary>
        /// The empty constructor lets the object be created blank and filled through the public
        /// setters.
        /// </summary>
        public ComicReadInfo()
        { }
        #endregion

        #region - Properties -

        [DataMember]
        public string ComicName { get; set; }

        [DataMember]
        public int CurrentEpisodeIndex { get; set; }

        [DataMember]
        public int CurrentImageIndex { get; set; }

        [DataMember]
        public List<EpisodeReadInfo> EpisodeInfos { get; set; }


        #endregion
    }
}
