/*
 * Serializable snapshot of one comic's reading position plus its episode list, filled by the
 * download channel service and returned across the WCF channel.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace IxbeVo.Api.WCF {

	// 用于封装即将发送的comic的信息,其中只存放最简要的必需的信息
    [DataContract]
    public sealed class ComicReadInfo {
	    [DataMember]
		public string	ComicName { get; set; }

		/// <summary>
		/// Position in EpisodeInfos of the episode being read; the service fills it with FindIndex,
		/// so no match gives -1.
		/// </summary>
		[DataMember]
		public int	CurrentEpisodeIndex { get; set; }

		[DataMember]
		public int	CurrentImageIndex { get; set; }

	    [DataMember]
	    public List<EpisodeReadInfo> EpisodeInfos { get; set; }


	    public ComicReadInfo(string comicName, int currentEpisodeIndex, int currentImageIndex, List<EpisodeReadInfo> episodeInfos)
	    {
		    ComicName = comicName;
		    CurrentEpisodeIndex = currentEpisodeIndex;
		    CurrentImageIndex = currentImageIndex;
		    EpisodeInfos = episodeInfos;
	    }

	    public ComicReadInfo() {}
    }
}
