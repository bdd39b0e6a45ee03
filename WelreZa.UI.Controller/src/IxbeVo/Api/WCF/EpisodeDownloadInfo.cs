using System.Runtime.Serialization;

namespace IxbeVo.Api.WCF
{
    /// <summary>
    /// An episode's download progress, sent to the reader when the comic it shows is downloading.
    /// </summary>
    [DataContract]
    public sealed class EpisodeDownloadInfo
    {
        [DataMember]
        public int ComicIndex { get; set; }

        [DataMember]
        public int EpisodeIndex { get; set; }

        [DataMember]
        public bool Downloaded { get; set; }

        [DataMember]
        public int ImageCount { get; set; }

        [DataMember]
        public EpisodeStatus Status { get; set; }
    }
}
