/*
 * Declares a WCF service contract for reading progress, episode downloads, star scores and docking
 * a reader, mostly keyed by a comic index plus a section or episode index.
 */
using System;
using System.ServiceModel;
using IxbeVo.IO;
using WelreZa.Configuration;
using WelreZa.Download;
using WelreZa.SSO;
using Ionic.Zip;

namespace IxbeVo.Api.WCF
{
	/// <summary>
	/// This contract namespace string is shared with IReaderChannel.
	/// </summary>
	[ServiceContract(Namespace = "IxbeVo.Chanel")]
	public interface IDownChannel
	{
		[OperationContract]
		ComicReadInfo FetchComicReadInfo(int comicIndex, int sectionId);
		[OperationContract]
		void SendComicReadInfo(int comicIndex, int sectionId, int episodeIndex, int imageIndex);
		[OperationContract]
		void DownloadEpisode(int comicIndex, int episodeIndex);
		[OperationContract]
		string GetComicScore(int comicIndex);
		[OperationContract]
		int GetComicScoreStarCount(int comicIndex);
		[OperationContract]
		void SendComicScoreStarCount(int comicIndex, int count);
		[OperationContract]
		void DockReader(IntPtr reader);
		[OperationContract]
		void Show();
	}
}
