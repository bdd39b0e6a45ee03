using System;
using IxbeVo.Api.WCF;
using ComicReader.Core.Data;

namespace ComicReader.Core.Service
{
    /// <summary>
    /// What the main program asks of the reader over the reader channel, done on the comic shown.
    /// </summary>
    public sealed class ComicReaderDataProvider
    {
        public static readonly ComicReaderDataProvider Instance = new ComicReaderDataProvider();

        public event Action<int, int> ComicStarCountReset;

        private static ComicData ComicData
        {
            get { return HostApplication.ComicData; }
        }

        public void ResetComicIndex(int comicIndex, int sectionId)
        {
            ComicData.ResetComic(comicIndex, sectionId);
        }

        public void RefreshImageData(int comicIndex, int episodeIndex, int imageIndex)
        {
            ComicData.RefreshImage(comicIndex, episodeIndex, imageIndex);
        }

        public void RefreshEpisodeData(EpisodeDownloadInfo info)
        {
            ComicData.RefreshEpisode(info);
        }

        public void ResetComicStarCount(int comicIndex, int count)
        {
            ComicStarCountReset?.Invoke(comicIndex, count);
        }

        /// <summary>
        /// -1 for a comic the reader does not show.
        /// </summary>
        public int GetCurretEpisodeIndex(int comicIndex)
        {
            return comicIndex == ComicData.Index ? ComicData.CurrentEpisodeIndex : -1;
        }
    }
}
