/*
 * Works out what an episode has on disk and what it needs from its site. FillData fetches the
 * episode page once and stores the image list and total count. The file helpers list files named
 * with the episode's cleaned name plus an underscore, which is the prefix that ImageExtension uses
 * for images, .cdl temp files and failed markers. RefreshDownloadStatus turns those file counts
 * and the stored total into a DownloadStatus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Linq.Expressions;
using WelreZa.Configuration.Enum;
using WelreZa.Configuration.Property;
using WelreZa.Core.Model;
using WelreZa.Utilities;

namespace WelreZa.Core.Extension
{
    public static class EpisodeExtension
    {
        public static bool IsFilled(this Episode episode)
        {
            return episode.Images != null && episode.Images.Count > 0;
        }

        /// <summary>
        /// Returns at once when Images already has entries, so the page is fetched only for an
        /// unfilled episode. Any failure is wrapped in LoadEpisodeException.
        /// </summary>
        public static void FillData(this Episode episode)
        {
            if (episode.IsFilled())
            {
                return;
            }

            try
            {
                var page = episode.PageUrl.GetPage(episode.Comic.Site.Encoding);
                episode.Images = episode.Comic.Site.Analyzer.GetImages(page, episode);
                episode.SetTotalImageCount(episode.Images.Count);
            }
            catch (Exception ex)
            {
                throw new LoadEpisodeException(episode, ex);
            }
        }

        public static int GetIndexInComic(this Episode episode)
        {
            // Matches episodes by page URL through UriHelper.EqualPages and returns -1 when none
            // matches.
            return episode.Comic.Episodes.FindIndex(e => UriHelper.EqualPages(e.PageUrl, episode.PageUrl));
        }

        public static string CreateDirectoryIfNotExit(this Episode episode)
        {
            var path = episode.GetPath();
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            return path;
        }

        public static bool DirectoryExists(this Episode episode)
        {
            if (episode == null) { return false; }
            var directory = episode.GetPath();
            var directoryExits = Directory.Exists(directory);
            return directoryExits;
        }

        public static string[] ImageFilePaths(this Episode episode)
        {
            // Drops any path containing "cdl", which removes the ".cdl" temp files from
            // GetTempPath. Failed markers are kept.
            return episode.ImageAndCdlFiles().Where(file => !file.Path.Contains("cdl")).Select(file => file.Path).ToArray();
        }

        /// <summary>
        /// 获取cdl格式和其他常用格式的图片文件信息（速度快）。
        /// </summary>
        public static FileData[] ImageAndCdlFiles(this Episode episode)
        {
            // A null episode or missing folder yields an empty array. Pattern "Ep_*" matches
            // "Ep_007.jpg", "Ep_007.jpg.cdl" and "Ep_007(下载失败).jpg".
            if (episode == null) { return new FileData[0]; };
            var directory = episode.GetPath();
            if (!Directory.Exists(directory))
            {
                return new FileData[0];
            }

            var cdlExcludedEpisodeName = episode.Name.ClearFileName();
            var searchPattern = string.Format("{0}_*", cdlExcludedEpisodeName);
            return FastDirectory.GetFiles(directory, searchPattern, SearchOption.TopDirectoryOnly);
        }

        /// <summary>
        /// 获取cdl格式和其他常用格式的图片文件信息（速度快）。
        /// </summary>
        public static IEnumerable<FileData> ImageAndCdlFilesEnumerable(this Episode episode)
        {
            // Uses the same rules as ImageAndCdlFiles but returns the result of
            // FastDirectory.EnumerateFiles.
            if (episode == null) { return new FileData[0]; }
            var directory = episode.GetPath();
            if (!Directory.Exists(directory))
            {
                return new FileData[0];
            }

            var cdlExcludedEpisodeName = episode.Name.ClearFileName();
            var searchPattern = string.Format("{0}_*", cdlExcludedEpisodeName);
            return FastDirectory.EnumerateFiles(directory, searchPattern, SearchOption.TopDirectoryOnly);
        }

        public static void RefreshDownloadStatus(this Episode episode)
        {
            var imagePaths = EpisodeExtension.ImageFilePaths(episode);
            // imageCount includes failed markers, while validImageCount excludes them. For
            // example, 8 images plus 2 markers with a total of 10 gives imageCount 10 and
            // validImageCount 8, so the episode is not Completed.
            var imageCount = imagePaths.Length;
            // 令下载失败的文件无效。
            var validPaths = imagePaths.Where((fileName) => !fileName.Contains("下载失败"));
            var validImageCount = validPaths.Count();
            var totalImageCount = episode.GetTotalImageCount();

            var status = ResolveDownloadStatus(episode, validImageCount, imageCount, totalImageCount);

            episode.SetDownloadedImageCount(validImageCount);

            episode.SetDownloadStatus(status, true);
        }

        /// <summary>
        /// The statuses None, ByHand and UnAnalysis are returned unchanged. Completed stays
        /// Completed only while the valid count reaches a positive total. Otherwise it becomes
        /// UnAnalysis if no files remain, or ByHand if some files remain. Any other status becomes
        /// Completed or Loaded by the same count test. A total of 0 never counts as complete.
        /// </summary>
        private static DownloadStatus ResolveDownloadStatus(Episode episode, int validImageCount, int imageCount, int totalImageCount)
        {
            var status = episode.GetDownloadStatus();

            if (status.IsAny(DownloadStatus.None, DownloadStatus.ByHand, DownloadStatus.UnAnalysis))
            {
                return status;
            }

            if (status.IsAny(DownloadStatus.Completed))
            {
                if (totalImageCount > 0 && validImageCount >= totalImageCount)
                {
                    return DownloadStatus.Completed;
                }

                if (imageCount == 0)
                {
                    return DownloadStatus.UnAnalysis;
                }

                return DownloadStatus.ByHand;
            }

            if (totalImageCount > 0 && validImageCount >= totalImageCount)
            {
                return DownloadStatus.Completed;
            }

            return DownloadStatus.Loaded;
        }
    }
}
