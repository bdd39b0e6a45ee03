/*
 * Serializable per-episode record carried in ComicReadInfo: position, image count, path, and
 * whether the download status counts as downloaded.
 */
using System.Runtime.Serialization;

namespace IxbeVo.Api.WCF {

    [DataContract]
    public sealed class EpisodeReadInfo {
	    [DataMember]
		public int Index { get; set; }
		[DataMember]
		public int ImageCount { get; set; }
		[DataMember]
		public string Path { get; set; }
		[DataMember]
		public bool IsDownloaded { get; set; }

	    public EpisodeReadInfo(int index, int imageCount, string path, bool isDownloaded)
	    {
		    Index = index;
		    ImageCount = imageCount;
		    Path = path;
		    IsDownloaded = isDownloaded;
	    }

	    public EpisodeReadInfo() {}
    }
}
