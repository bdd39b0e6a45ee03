/*
 * Disk- and web-backed operations for a single Episode. FillData fetches the episode page with the
 * site's encoding and has the site analyzer produce its image list. Other methods locate the
 * episode's files, named "<cleaned episode name>_*" in its folder. RefreshDownloadStatus counts
 * those files and passes the counts, along with the recorded status, to a resolver that picks the
 * new status. A parallel pair of overloads does the same work from a folder path and an
 * EpisodeProperty loaded from a file in that folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using WelreZa.Configuration.Enum;
using WelreZa.Configuration.Property;
using WelreZa.Core.Model;
using WelreZa.Utilities;
using IxbeVo.IO;

namespace WelreZa.Core.Extension
{
    public static class EpisodeMethodExtension
    {
        /// <summary>
        /// A file path containing this keyword is counted as an image file but not as a valid
        /// downloaded image.
        /// </summary>
        private const string FailedImageKeyword = "下载失败";
        /// <summary>
        /// Matches an underscore, three digits and one more character, as in "name_001.jpg". Files
        /// without this pattern are not counted by the path-based resolver.
        /// </summary>
        private static readonly Regex ImageIndexRegex = new Regex("_(\\d{3}).");

        public static void FillData(this Episode episode)
        {
            // Returns at once if the episode is already filled, so a repeated call does not fetch
            // the page again.
            if (episode.IsFilled()) return;

            try
            {
                Page page = episode.PageUrl.GetPage(episode.Comic.Site.Encoding);
                episode.Images = episode.Comic.Site.Analyzer.GetImages(page, episode);
                // The total image count is stored alongside the image list, and the status
                // resolvers later read it as the target count.
                episode.SetTotalImageCount(episode.Images.Count);
            }
            catch (Exception e)
            {
                // Any failure during the fetch or the analysis is wrapped together with the
                // episode, so the error message can name the comic and the episode.
                throw new LoadEpisodeException(episode, e);  
            }
        }
        
        public static string CreateDirectoryIfNotExit(this Episode episode)
        {
            string directoryPath = episode.GetPath();
            // Creates the folder only when it is missing and returns the path in both cases.
            if (!Directory.Exists(directoryPath)) Directory.CreateDirectory(directoryPath);
            return directoryPath;
        }

        public static string[] ImageFilePaths(this Episode episode)
        {
            // Drops every entry whose path contains "cdl" and returns only the paths of the
            // remaining files.
            return episode.ImageAndCdlFiles().Where(file => !file.Path.Contains("cdl")).Select(file => file.Path).ToArray();
        }

        public static FileData[] ImageAndCdlFiles(this Episode episode)
        {
            // A null episode or a missing folder gives an empty array. Otherwise only the top
            // folder is searched for files named after the cleaned episode name plus "_".
            if (episode == null) return new FileData[0];
            
            string path = episode.GetPath();
            if (!Directory.Exists(path)) return new FileData[0];
            
            string filename = episode.Name.ClearFileName();
            string searchPattern = string.Format("{0}_*", filename);
            return DirectoryEx.GetFiles(path, searchPattern, SearchOption.TopDirectoryOnly);
        }

        public static IEnumerable<FileData> ImageAndCdlFilesEnumerable(this Episode episode)
        {
            if (episode == null) return new FileData[0];

            string path = episode.GetPath();
            if (!Directory.Exists(path)) return new FileData[0];

            string filename = episode.Name.ClearFileName();
            string searchPattern = string.Format("{0}_*", filename);
            // The same search as ImageAndCdlFiles, but it returns an enumeration instead of a
            // materialised array.
            return DirectoryEx.EnumerateFiles(path, searchPattern, SearchOption.TopDirectoryOnly);
        }

        public static void RefreshDownloadStatus(this Episode episode)
        {
            string[] imageFilePaths = episode.ImageFilePaths();
            int imageCount = imageFilePaths.Length;
            List<string> validImageFilePaths = imageFilePaths.Where(fileName => !fileName.Contains(FailedImageKeyword)).ToList();
            int validImageCount = validImageFilePaths.Count();
            var totalImageCount = episode.GetTotalImageCount();
            // The status is resolved before anything is stored, because the resolver compares
            // against the episode's currently recorded status.
            DownloadStatus ds = ResolveDownloadStatus(episode, validImageCount, imageCount, totalImageCount);
            episode.SetDownloadedImageCount(validImageCount, true);
            episode.SetDownloadStatus(ds, true, false);
        }

        internal static DownloadStatus ResolveEpisodeDownloadStatus(this string episodePath)
        {
            
            // The property file sits inside the episode folder and is named after that folder, so
            // ".../Ep1" gives ".../Ep1/Ep1" plus the property file extension.
            string episodeConfigFilename = Path.GetFileName(episodePath) + EpisodePropertyLoader.EpisodePropertyFileExt;
            
            string path = Path.Combine(episodePath, episodeConfigFilename);
            EpisodeProperty ep = EpisodePropertyLoader.LoadEpisodePropertyFromFile(path);
            return ResolveEpisodeDownloadStatus(episodePath, ep);
        }

        internal static DownloadStatus ResolveEpisodeDownloadStatus(this string episodePath, EpisodeProperty ep)
        {
            IEnumerable<FileData> fileDatas = DirectoryEx.EnumerateImageFiles(episodePath);
            int imageCount = 0;
            int validImageCount = 0;
            string fileName;
            foreach (FileData file in fileDatas)
            {
                fileName = Path.GetFileName(file.Path);
                // Only names matching the three-digit index pattern are counted. Those without the
                // failure keyword also count as valid.
                if (!fileName.IsNullOrEmpty() && ImageIndexRegex.IsMatch(fileName))
                {
                    if (!fileName.Contains(FailedImageKeyword))
                        validImageCount++;
                    imageCount++;
                }
            }

            int totalImageCount = ep.TotalImageCount;

            return ResolveDownloadStatus(ep, validImageCount, imageCount, totalImageCount);
        }

        private static DownloadStatus ResolveDownloadStatus(Episode episode, int validImageCount, int imageCount, int totalImageCount)
        {
            DownloadStatus currentStatusRecord = episode.GetDownloadStatus();
            // Suspended, ImageListError and ServerError are kept as recorded and never re-derived
            // from the file counts.
            if (currentStatusRecord.IsAny(DownloadStatus.Suspended, DownloadStatus.ImageListError, DownloadStatus.ServerError)) return currentStatusRecord;
            
            if(currentStatusRecord.IsAny(DownloadStatus.Completed))
            {
                // A recorded Completed status is rechecked. With a total of 20, 20 valid files
                // keep it Completed, no image files at all turn it into ServerError, and 18 valid
                // files out of 20 give ImageListError.
                if (totalImageCount > 0 && validImageCount >= totalImageCount) return DownloadStatus.Completed;
                if (imageCount == 0) return DownloadStatus.ServerError;
                return DownloadStatus.ImageListError;
            }
            
            // Any other recorded status becomes Completed only when the total is positive and
            // fully covered; otherwise it is Undetermined. A total of 0 can never yield Completed.
            if(totalImageCount > 0 && validImageCount >= totalImageCount) return DownloadStatus.Completed;
            return DownloadStatus.Undetermined;
        }

        /// <summary>
        /// The same decision rules as the Episode overload, reading the recorded status from the
        /// loaded property instead.
        /// </summary>
        private static DownloadStatus ResolveDownloadStatus(EpisodeProperty ep, int validImageCount, int imageCount, int totalImageCount)
        {
            DownloadStatus currentStatusRecord = ep.DownloadStatus;
            if (currentStatusRecord.IsAny(DownloadStatus.Suspended, DownloadStatus.ImageListError, DownloadStatus.ServerError)) return currentStatusRecord;

            if (currentStatusRecord.IsAny(DownloadStatus.Completed))
            {
                if (totalImageCount > 0 && validImageCount >= totalImageCount) return DownloadStatus.Completed;
                if (imageCount == 0) return DownloadStatus.ServerError;
                return DownloadStatus.ImageListError;
            }

            if (totalImageCount > 0 && validImageCount >= totalImageCount) return DownloadStatus.Completed;
            return DownloadStatus.Undetermined;
        }
    }
}
