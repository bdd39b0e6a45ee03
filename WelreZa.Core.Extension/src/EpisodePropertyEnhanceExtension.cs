using WelreZa.Configuration.Enum;
using WelreZa.Configuration.Property;
using WelreZa.Core.Model;
using WelreZa.Utilities;

namespace WelreZa.Core.Extension
{
    /// <summary>
    /// Extension for episode to access enhance properties according to configuration.
    /// </summary>
    public static class EpisodePropertyEnhanceExtension
    {
        /// <summary>
        /// One lock is shared by all episodes, so progress reads never interleave with each other.
        /// </summary>
        static readonly object Locker=new object();

        /// <summary>
        /// Gets download status string of episode.
        /// </summary>
        /// <param name="episode">The episode.</param>
        /// <returns>Download status of episode.</returns>
        public static string GetDownloadStatusStr(this Episode episode)
        {
            return episode.GetDownloadStatus().ToString();
        }

        /// <summary>
        /// Sets download status by a string.
        /// </summary>
        /// <param name="episode">The episode.</param>
        /// <param name="status">The string representation of download status.</param>
        public static void SetDownloadStatusStr(this Episode episode,string status)
        {
            // Setting the same status again is skipped, so unchanged values trigger no update.
            if(status==episode.GetDownloadStatusStr())
                return;

            episode.SetDownloadStatus(status.ToDownloadStatus(),true,false);
        }

        /// <summary>
        /// Gets the download progress of episode.
        /// </summary>
        /// <param name="episode">The episode.</param>
        /// <returns>The download progress of episode.</returns>
        public static int GetDownloadProgress(this Episode episode)
        {
            lock(Locker)
            {
                // A zero total would divide by zero; an unparsed episode reports 0.
                if(episode.GetTotalImageCount()==0)
                    return 0;

                // Rounds to the nearest percent, e.g. 7 of 22 images gives 31.8, which becomes 32.
                return System.Convert.ToInt32(episode.GetDownloadedImageCount()*100.0/episode.GetTotalImageCount());
            }
        }

        /// <summary>
        /// Gets the download percentage of episode.
        /// </summary>
        /// <returns>The download percentage of episode.</returns>
        public static string GetDownloadPercentage(this Episode episode)
        {
            lock(Locker)
            {
                // Matches the "downloaded/total" shape, e.g. "5/20", for episodes with no images
                // yet.
                if(episode.GetTotalImageCount()==0)
                    return "0/0";

                return string.Format("{0}/{1}",episode.GetDownloadedImageCount(),episode.GetTotalImageCount());
            }
        }

        /// <summary>
        /// Gets the index of episode in its comic.
        /// </summary>
        /// <param name="episode">The episode.</param>
        /// <returns>The index of episode in its comic.</returns>
        public static int GetIndexInComic(this Episode episode)
        {
            // Matching by page address; returns -1 when no episode in the comic matches.
            return episode.Comic.Episodes.FindIndex(e => e.PageUrl.EqualPages(episode.PageUrl));
        }

        /// <summary>
        /// Gets the index of episode in its comic.
        /// </summary>
        /// <param name="episode">The episode.</param>
        /// <returns>The index of episode in its comic.</returns>
        public static int GetIndexInComicByName(this Episode episode)
        {
            // Matching by name instead; with duplicate names the first match wins, and -1 means
            // none.
            return episode.Comic.Episodes.FindIndex(e => e.Name==episode.Name);
        }
    }
}
