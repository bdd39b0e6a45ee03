/*
 * Data contract describing one episode for reading: its index, image count, path and whether it
 * has been downloaded. The episode collection pairs Index with a comic index to build each
 * episode's key.
 */
using System;
using System.Runtime.Serialization;

namespace IxbeVo.Channel
{
    [DataContract]
    public sealed class EpisodeReadInfo
    {
        #region - Public Method -

        public EpisodeReadInfo(int index,
            int imageCount,
            string path,
            bool isDownloaded)
        {
            Index = index;
            ImageCount = imageCount;
            Path = path;
            IsDownloaded = isDownloaded;
        }

        public EpisodeReadInfo()
        { }
        #endregion

        #region - Properties -

        [DataMember]
        public int Index { get; set; }

        [DataMember]
        public int ImageCount { get; set; }

        [DataMember]
        public string Path { get; set; }

        [DataMember]
        public bool IsDownloaded { get; set; }

        #endregion
    }
}
