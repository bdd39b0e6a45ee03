/*
 * Derives every per-image file name from the cleaned episode name and a zero-padded index. These
 * names are the final file, the ".cdl" temp file and the "(下载失败)" failed marker. The folder comes
 * from the episode. FillData asks the site analyzer to fill an image from its page, and
 * ExtractImageIndex reads the index back from a file name.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using WelreZa.Configuration.Property;
using WelreZa.Core.Model;
using WelreZa.Utilities;

namespace WelreZa.Core.Extension
{
    public static class ImageExtension
    {
        /// <summary>
        /// D3 pads to at least three digits, so episode "Ep" with index 7 gives "Ep_007", and index
        /// 1234 gives "Ep_1234".
        /// </summary>
        public static readonly string FileNameFormat = "{0}_{1:D3}";
        public static readonly string ExtFileNameFormat = "{0}_{1:D3}{2}";

        public static readonly string CdlFileNameFormat = "{0}_{1:D3}{2}.cdl";

        public static readonly string FailedFileNameFormat = "{0}_{1:D3}(下载失败)";
        public static readonly string JpgFailedFileNameFormat = "{0}_{1:D3}(下载失败).jpg";


        /// <summary>
        /// Captures the three digits after an underscore, so "Ep_007.jpg" yields "007".
        /// </summary>
        public static readonly Regex ImageIndexRegex = new Regex(@"_(\d{3}).");

        public static bool IsFilled(this Image image)
        {
            return image.ImageUrl != null;
        }

        /// <summary>
        /// An image that already has an ImageUrl is not fetched again. The check sits inside the
        /// try block, so any failure, including one reading the image, is wrapped in
        /// LoadImageException.
        /// </summary>
        public static void FillData(this Image image)
        {
            try
            {
                if (ImageExtension.IsFilled(image))
                {
                    return;
                }

                var page = image.PageUrl.GetPage(image.Episode.Comic.Site.Encoding);

                image.Episode.Comic.Site.Analyzer.FillImage(page, image);
            }
            catch (Exception ex)
            {
                throw new LoadImageException(image, ex);
            }
        }

        public static string GetFileName(this Image image)
        {
            // 用漫画名和章节名作为目录名，用图片序号作为文件名。
            var episodeName = image.Episode.Name.ClearFileName();
            var fileName = string.Format(FileNameFormat, episodeName, image.Index);

            return fileName;
        }

        public static string GetFailedFileName(this Image image)
        {
            // 用漫画名和章节名作为目录名，用图片序号作为文件名。
            var episodeName = image.Episode.Name.ClearFileName();
            var fileName = string.Format(FailedFileNameFormat, episodeName, image.Index);

            return fileName;
        }

        public static string GetPath(this Image image)
        {
            // 用漫画名和章节名作为目录名，用图片序号作为文件名。
            var path = image.Episode.GetPath();
            var episodeName = image.Episode.Name.ClearFileName();
            var fileExt = string.Empty;
            if (image.ImageUrl != null)
            {
                // The extension comes from the image URL, so an image that has not been filled
                // gets a path with no extension, such as "Ep_007".
                fileExt = Path.GetExtension(image.ImageUrl.AbsolutePath);
            }

            var fileName = string.Format(ExtFileNameFormat, episodeName, image.Index, fileExt);
            path = Path.Combine(path, fileName);

            return path;
        }

        public static string GetTempPath(this Image image)
        {
            var path = image.Episode.GetPath();
            var episodeName = image.Episode.Name.ClearFileName();
            var fileExt = string.Empty;
            if (image.ImageUrl != null)
            {
                fileExt = Path.GetExtension(image.ImageUrl.AbsolutePath);
            }

            // Appends ".cdl" after the real extension, giving "Ep_007.jpg.cdl".
            // EpisodeExtension.ImageFilePaths leaves such files out of the image list.
            var fileName = string.Format(CdlFileNameFormat, episodeName, image.Index, fileExt);
            path = Path.Combine(path, fileName);

            return path;
        }

        public static string GetFailedPath(this Image image)
        {
            // 用漫画名和章节名作为目录名，用图片序号作为文件名。
            var path = image.Episode.GetPath();
            var episodeName = image.Episode.Name.ClearFileName();

            // Always uses ".jpg" whatever the image's real type, giving "Ep_007(下载失败).jpg".
            // RefreshDownloadStatus does not count these files as valid.
            var fileName = string.Format(JpgFailedFileNameFormat, episodeName, image.Index);
            path = Path.Combine(path, fileName);

            return path;
        }

        public static void CreateFailedFile(this Image image)
        {
            var path = image.GetFailedPath();
            // File.Create makes or truncates an empty marker, and disposing it right away releases
            // the handle so the file can later be deleted.
            using (File.Create(path))
            {
            }
        }

        public static void RemoveFailedFile(this Image image)
        {
            var path = image.GetFailedPath();
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// Returns -1 for an empty or missing file name. Otherwise it converts the captured digits,
        /// so "Ep_012.jpg" gives 12.
        /// </summary>
        public static int ExtractImageIndex(string imagePath)
        {
            var imageFileName = Path.GetFileName(imagePath);
            if (imageFileName.IsNullOrEmpty())
            {
                return -1;
            }

            var matchResults = ImageIndexRegex.Match(imageFileName);
            var matchGroup = matchResults.Groups;
            if (matchGroup.Count > 1)
            {
                return Convert.ToInt32(matchGroup[1].Value);
            }

            return -1;
        }
    }
}
