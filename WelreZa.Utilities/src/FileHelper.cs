/*
 * File-system helpers that check existence before acting and return zero, null or nothing when a
 * path is missing. SearchOne matches a wildcard pattern in one directory. ClearFileName turns
 * arbitrary text into a usable file name.
 */
using System;
using System.Text.RegularExpressions;
using System.IO;

namespace WelreZa.Utilities
{
    public static class FileHelper
    {
        /// <summary>
        /// 获取第一个满足的文件
        /// </summary>
        /// <param name="pattern">_result.*</param>
        /// <returns></returns>
        public static string SearchOne(string pattern)
        {
            // The pattern is split into a directory and a wildcard name, so "out/_result.*"
            // searches only "out" itself. The first match in Directory.GetFiles order is returned.
            var dirName = Path.GetDirectoryName(pattern);
            var fileName = Path.GetFileName(pattern);
            //_result.*
            var files = Directory.GetFiles(dirName, fileName, SearchOption.TopDirectoryOnly);
            if (files != null && files.Length > 0)
            {
                return files[0];
            }
            return null;
        }

        /// <summary>
        /// 文件夹不存在的情况下，创建文件夹
        /// </summary>
        /// <param name="path">文件夹路径</param>
        public static void CreateFolderIfNotExists(string path)
        {
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
        }

        public static bool HasContent(string path)
        {
            var fileInfo = new FileInfo(path);
            if (fileInfo.Exists && fileInfo.Length != 0)
            {
                return true;
            }
            return false;
        }

        public static long GetLength(string path)
        {
            var fileInfo = new FileInfo(path);
            if (!fileInfo.Exists)
            {
                return 0;
            }
            return fileInfo.Length;
        }

        public static string ClearFileName(this string name)
        {
            // Each run of characters not allowed in Windows file names becomes one underscore, and
            // underscores at either end are then stripped. For example, "a:b?" becomes "a_b_" and
            // then "a_b".
            Regex regex = new Regex(@"[:\\\|\*/\?\""<>]+");
            name = regex.Replace(name, "_");

            while (name.StartsWith("_"))
            {
                name = name.Substring(1);
            }
            while (name.EndsWith("_"))
            {
                name = name.Substring(0, name.Length - 1);
            }
            return name.Trim();
        }
        public static void CreateEmptyFile(string path)
        {
            var file = File.Create(path);
            file.Close();
        }

        public static void Save(byte[] bytes, string path)
        {
            var file = File.Create(path);
            file.Write(bytes, 0, bytes.Length);
            file.Close();
        }

        /// <summary>
        /// Accepts either a file or a directory. A directory is removed together with all its
        /// contents, and a missing path does nothing.
        /// </summary>
        public static void Delete(string path)
        {
            if (File.Exists(path))
            {
                File.Delete(path);
            }
            else if (Directory.Exists(path))
            {
                Directory.Delete(path, true);
            }
        }

        public static void Copy(string src, string dest, bool overwrite)
        {
            // Forward slashes are turned into backslashes first, so copying a file onto itself
            // written with different slashes returns early instead of reaching File.Copy.
            src = src.Replace('/', '\\');
            dest = dest.Replace('/', '\\');
            if (src.Equals(dest))
            {
                return;
            }
            File.Copy(src, dest, overwrite);
        }
    }
}
