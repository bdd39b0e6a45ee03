/*
 * Declares the WCF contract that tells a reader to reset its comic, refresh an image or episode or
 * set a star count, and asks for its current episode.
 */
using System.ServiceModel;
using WelreZa.Configuration;
using IxbeVo.IO;

namespace IxbeVo.Api.WCF
{
	[ServiceContract(Namespace = "IxbeVo.Chanel")]
	public interface IReaderChannel
	{
		[OperationContract]
		void ResetComicIndex(int comicIndex, int SectionId);
		[OperationContract]
		void RefreshImage(int comicIndex, int episodeIndex, int imageIndex);
		[OperationContract]
		void RefreshEpisode(EpisodeDownloadInfo info);
		[OperationContract]
		void ResetComicStarCount(int comicIndex, int count);
		[OperationContract]
		int GetCurrentEpisodeIndex(int comicIndex);
	}
}
