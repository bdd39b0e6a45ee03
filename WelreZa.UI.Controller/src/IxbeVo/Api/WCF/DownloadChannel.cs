/*
 * WCF-facing channel in which each operation hands its arguments unchanged to the matching
 * delegate on Dependency and returns that delegate's result, so all behaviour comes from whoever
 * fills the provider.
 */
using System;

using IxbeVo.Communication;

namespace IxbeVo.Api.WCF {
	
	public sealed class DownloadChannel : IDownChannel, IWCFService<DownloadChannelProvider> {
		#region IDownChannel implementation

		
		public ComicReadInfo FetchComicReadInfo (int comicIndex, int sectionId)
		{
			return Dependency.FetchComicReadInfo (comicIndex, sectionId);
		}

		public void SendComicReadInfo (int comicIndex, int sectionId,int episodeIndex,int imageIndex)
		{
			Dependency.SendComicReadInfo (comicIndex, sectionId, episodeIndex,imageIndex);
		}

		public string GetComicScore (int comicIndex)
		{
			return Dependency.GetComicScore(comicIndex);
		}

		public int GetComicScoreStarCount (int comicIndex)
		{
			return Dependency.GetComicScoreStarCount (comicIndex);
		}

		public void DockReader (IntPtr reader)
		{
			Dependency.DockReader (reader);
		}

		public void DownloadEpisode (int comicIndex, int episodeIndex)
		{
			Dependency.DownloadEpisode (comicIndex, episodeIndex);
		}

		public void SendComicScoreStarCount (int comicIndex, int count)
		{
			Dependency.SendComicScoreStarCount (comicIndex, count);
		}

		public void Show ()
		{
			Dependency.Show ();
		}
		
		#endregion

		/// <summary>
		/// Must be set before any operation runs, since every method calls through it with no null
		/// check; DownloadChannelService supplies a provider wired to its controllers through its
		/// own Dependency override.
		/// </summary>
		public DownloadChannelProvider Dependency {
			get;
			set;
		}
    }
}
