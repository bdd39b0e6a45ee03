using System;
using System.IO;
using System.Text.RegularExpressions;
using WelreZa.Core.Model;
using WelreZa.Utilities;

namespace WelreZa.Core.Extension
{
    /// <summary>
    /// Extension for image to access enhance properties according to configuration.
    /// </summary>
    public static class ImagePropertyEnhanceExtension
    {
        /// <summary>
        /// File name format.
        /// </summary>
        public static readonly string FileNameFormat="{0}_{1:D3}";
        /// <summary>
        /// Extensional file name format.
        /// </summary>
        public static readonly string ExtFileNameFormat="{0}_{1:D3}{2}";
        /// <summary>
        /// Temporary file name format.
        /// </summary>
        public static readonly string CdlFileNameFormat="{0}_{1:D3}{2}.cdl";
        /// <summary>
        /// Failed image file name format.
        /// </summary>
        public static readonly string FailedFileNameFormat="{0}_{1:D3}(下载失败)";
        /// <summary>
        /// Failed image file name format with extension.
        /// </summary>
        public static readonly string JpgFailedFileNameFormat="{0}_{1:D3}(下载失败).jpg";
        /// <summary>
        /// Regular of image index through image file name.
        /// </summary>
        public static readonly Regex ImageIndexRegex=new Regex(@"_(\d{3}).");

        /// <summary>
        /// 获取图片文件名
        /// </summary>
        /// <param name="image">图片</param>
        /// <returns>返回图片文件名</returns>
        public static string GetFileName(this Image image)
        {
            //处理集名中的非法字符
            string episode=image.Episode.Name.ClearFileName();
            // D3 pads the index to three digits, e.g. episode "Ch1" and index 7 give "Ch1_007";
            // indexes of 1000 or more give four digits.
            return string.Format(FileNameFormat,episode,image.Index);
        }

        /// <summary>
        /// 获取图片文件名
        /// </summary>
        /// <param name="image">图片</param>
        /// <returns>返回图片文件名</returns>
        public static string GetFailedFileName(this Image image)
        {
            //处理集名中的非法字符
            string episode=image.Episode.Name.ClearFileName();
            // Same name as the page file plus the failure suffix, so the marker sorts beside its
            // page.
            return string.Format(FailedFileNameFormat,episode,image.Index);
        }

        /// <summary>
        /// 获取图片文件路径
        /// </summary>
        /// <param name="image">图片</param>
        /// <returns>返回图片文件路径</returns>
        public static string GetPath(this Image image)
        {
            //获取集存放路径
            string path=image.Episode.GetPath();
            //处理集名中的非法字符
            string episode=image.Episode.Name.ClearFileName();
            //文件扩展名

            string ext=string.Empty;
            // Before the image address is known there is no extension, so the name has none.
            if(image.ImageUrl!=null)
                ext=Path.GetExtension(image.ImageUrl.AbsolutePath);

            // The extension keeps its leading dot, e.g. ".png" gives "Ch1_007.png".
            string filename=string.Format(ExtFileNameFormat,episode,image.Index,ext);
            return Path.Combine(path,filename);
        }

        /// <summary>
        /// 获取图片临时文件路径
        /// </summary>
        /// <param name="image">图片</param>
        /// <returns>返回图片临时文件路径</returns>
        public static string GetTempPath(this Image image)
        {
            //获取集存放路径
            string path=image.Episode.GetPath();
            //处理集名中的非法字符
            string episode=image.Episode.Name.ClearFileName();
            //文件扩展名

            string ext=string.Empty;
            if(image.ImageUrl!=null)
                ext=Path.GetExtension(image.ImageUrl.AbsolutePath);

            // The ".cdl" suffix follows the real extension, e.g. "Ch1_007.png.cdl", keeping
            // partial downloads apart from finished pages.
            string filename=string.Format(CdlFileNameFormat,episode,image.Index,ext);
            return Path.Combine(path,filename);
        }

        /// <summary>
        /// Gets the path to failed file of image.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <returns>The path to failed file of image.</returns>
        public static string GetFailedPath(this Image image)
        {
            //获取集存放路径
            string path=image.Episode.GetPath();
            //处理集名中的非法字符
            string episode=image.Episode.Name.ClearFileName();
            // The marker always ends in ".jpg", whatever the page's real extension is.
            string filename=string.Format(JpgFailedFileNameFormat,episode,image.Index);
            return Path.Combine(path,filename);
        }

        /// <summary>
        /// Extracts image index from path to image.
        /// </summary>
        /// <param name="imagePath">The path to image.</param>
        /// <returns>The image index.Returns -1 if error happend.</returns>
        public static int ExtractImageIndexFromPath(string imagePath)
        {
            // A null or empty path, or one ending in a separator, has no file name and yields -1.
            string filename=Path.GetFileName(imagePath);
            if(filename.IsNullOrEmpty())
                return -1;

            // The unescaped dot matches any character, so the first underscore followed by three
            // digits and one more character is taken; a name like "Ch1_007" with nothing after the
            // digits does not match.
            var groups=ImageIndexRegex.Match(filename).Groups;
            // Group 1 exists in every match result, so the Success check is what tells a miss
            // apart.
            if(groups.Count>1&&groups[1].Success)
                return Convert.ToInt32(groups[1].Value);

            return -1;
        }
    }
}
