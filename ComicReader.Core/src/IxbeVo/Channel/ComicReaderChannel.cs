/*
 * Implements the reader channel contract by passing every call straight to the shared
 * ComicReaderDataProvider instance, adding no logic or state of its own. A refreshed image is
 * addressed by three indexes, while a refreshed episode arrives as a single download info object.
 */
using ComicReader.Core.Service;
using ComicReader.Core.Keys;
using ComicReader.Core.Data;

namespace IxbeVo.Channel
{
    public class ComicReaderChannel : IxbeVo.Api.WCF.IReaderChannel
    {
        public void ResetComicIndex(int comicIndex, int sectionId)
        {
            ComicReaderDataProvider.Instance.ResetComicIndex(comicIndex, sectionId);
        }

        public void RefreshImage(int comicIndex, int episodeIndex, int imageIndex)
        {
            ComicReaderDataProvider.Instance.RefreshImageData(comicIndex, episodeIndex, imageIndex); //更新圖片資料
        }

        public void RefreshEpisode(IxbeVo.Api.WCF.EpisodeDownloadInfo info)
        {
            ComicReaderDataProvider.Instance.RefreshEpisodeData(info); //更新章節資料
        }

        public void ResetComicStarCount(int comicIndex, int count)
        {
            ComicReaderDataProvider.Instance.ResetComicStarCount(comicIndex, count);
        }

        public int GetCurrentEpisodeIndex(int comicIndex)
        {
            // Returns whatever the provider reports for that comic.
            return ComicReaderDataProvider.Instance.GetCurretEpisodeIndex(comicIndex);
        }
    }
}
