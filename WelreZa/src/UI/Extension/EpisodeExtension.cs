/*
 * Episode helpers that load an episode's image list on demand and work out its folder. GetData
 * fetches the episode page once, asks the site's analyzer for the images, and wraps any failure in
 * LoadEpisodeException. The folder is either the comic's folder or a subfolder named from the
 * episode's index and name, depending on Config.CreateFolderPerEpisode. GetPath creates that
 * folder, while GetPathWithoutCreating and IsPathExists only compute or check it.
 */
using System;
using System.Linq;
using System.Text;
using WelreZa.Core.Helpers;
using WelreZa.Core.Model;
using WelreZa.UI.Exceptions;
using System.IO;
using WelreZa.UI.Configuration;
using WelreZa.Core.Interfaces;

namespace WelreZa.UI.Extension
{
    public static class EpisodeExtension
    {
        /// <summary>
        /// 检查章节，是否已经填充了图像列表。
        /// </summary>
        /// <param name="episode"></param>
        /// <returns></returns>
        public static bool IsFilled(this Episode episode)
        {
            // A null list and an empty list both count as unfilled, so GetData fetches again in
            // either case.
            return episode.Images != null && episode.Images.Count > 0;
        }

        /// <summary>
        /// 由Episode获得Images
        /// </summary>
        /// <param name="episode">章节</param>
        public static void GetData(this Episode episode)
        {
            try
            {
                // 检查是否有数据
                if (episode.IsFilled())
                {
                    return;
                }
                // 如果没有数据则进行下一步

                // 获得网页
                var page = episode.PageUrl.GetPage(episode.Comic.Site.Encoding);

                // 分析内容
                episode.Images = episode.Comic.Site.Analyzer.GetImages(page, episode);
            }
            catch (Exception ex)
            {
                // Every failure, including one from the IsFilled check or a missing Site, surfaces
                // as this exception carrying the episode.
                throw new LoadEpisodeException(episode, ex);
            }
        }

        /// <summary>
        /// 取得章节的下载路径,如果目录不存在则创建
        /// </summary>
        /// <param name="episode">章节</param>
        /// <returns></returns>
        public static string GetPath(this Episode episode)
        {
            var path = episode.GetPathWithoutCreating();

            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            return path;
        }

        public static string GetPathWithoutCreating(this Episode episode)
        {
            string path = "";
            // When the setting is off, every episode of a comic shares the comic's folder.
            if (Config.CreateFolderPerEpisode == false)
            {
                path = episode.Comic.GetPath();
            }
            else
            {
                // Index 7 and name "Ch/1" give "007_Ch/1", which becomes "007_Ch_1"; D3 pads to at
                // least three digits, so 1234 stays "1234".
                string episodeFolder = ToFolderName(string.Format("{0:D3}_{1}", episode.Index, episode.Name));
                path = Path.Combine(episode.Comic.GetPath(),episodeFolder);
            }
            return path;
        }

        /// <summary>
        /// Replaces each character that is invalid in a file name with '_', keeping the length
        /// unchanged.
        /// </summary>
        static string ToFolderName(string name)
        {
            char[] invalid = Path.GetInvalidFileNameChars();
            char[] chars = name.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                if (Array.IndexOf(invalid, chars[i]) >= 0)
                {
                    chars[i] = '_';
                }
            }
            return new string(chars);
        }

        /// <summary>
        /// 确认文件是否存在
        /// </summary>
        /// <param name="episode"></param>
        /// <returns></returns>
        public static bool IsPathExists(this Episode episode)
        {
            // A null episode yields false here, while the other helpers dereference it.
            if (episode == null)
            {
                return false;
            }

            string path = episode.GetPathWithoutCreating();
            return Directory.Exists(path);
        }
    }
}
