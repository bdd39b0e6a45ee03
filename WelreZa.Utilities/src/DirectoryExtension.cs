/*
 * Counts image files directly in a folder, not in its subfolders, by PathHelper.IsImagePath.
 */
using System.IO;
using System.Linq;

namespace WelreZa.Utilities
{
    public static class DirectoryExtension
    {
        /// <summary>
        /// 文件夹中图片文件的个数, 文件夹不存在则为0
        /// </summary>
        public static int ImageCount(this string dir)
        {
            return Directory.Exists(dir) ? Directory.GetFiles(dir).Count(PathHelper.IsImagePath) : 0;
        }
    }
}
