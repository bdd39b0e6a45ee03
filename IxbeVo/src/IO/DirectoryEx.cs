/*
 * Wraps System.IO folder calls so that a failure comes back as false, and optionally goes to a
 * callback, instead of throwing. File listing is handed to FastDirectory, which returns FileData,
 * and the image helpers filter those results by extension against a fixed lowercase list.
 * GetOrCreate ignores whether creation worked and returns the combined path either way.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace IxbeVo.IO
{
    /// <summary>
    /// Folder operations that answer false instead of throwing, and file lists as FileData.
    /// </summary>
    public static class DirectoryEx
    {
        /// <summary>
        /// Entries are lowercase and carry the leading dot, matching what IsImage builds. For
        /// example "a.JPG" becomes ".jpg" and matches, while ".tiff" or ".webp" do not.
        /// </summary>
        private static readonly string[] ImageExtensions = { ".jpg", ".jpeg", ".png", ".gif", ".bmp" };

        public static bool TryCreate(string path, Action<Exception> onError = null)
        {
            // The explicit null picks the overload that takes an onCreated callback, so both
            // overloads share one body.
            return TryCreate(path, null, onError);
        }

        /// <summary>
        /// onCreated gets the folder whether it was made now or was there before.
        /// </summary>
        public static bool TryCreate(string path, Action<DirectoryInfo> onCreated, Action<Exception> onError = null)
        {
            try
            {
                // CreateDirectory returns the existing folder without error, so a folder that is
                // already there still counts as success.
                DirectoryInfo info = Directory.CreateDirectory(path);
                if (onCreated != null)
                    onCreated(info);
                return true;
            }
            catch (Exception e)
            {
                if (onError != null)
                    onError(e);
                return false;
            }
        }

        /// <summary>
        /// Creates the folder and checks that a file can be written in it.
        /// </summary>
        public static bool TryCreateFile(string path, Action<Exception> onError)
        {
            try
            {
                Directory.CreateDirectory(path);
                string file = Path.Combine(path, Path.GetRandomFileName());
                // Writing and deleting an empty file with a random name tests write access. A
                // failure at the create, write or delete step all give false.
                File.WriteAllBytes(file, new byte[0]);
                File.Delete(file);
                return true;
            }
            catch (Exception e)
            {
                if (onError != null)
                    onError(e);
                return false;
            }
        }

        public static string GetOrCreate(string parent, string sub)
        {
            string path = Path.Combine(parent, sub);
            // The result is not checked, so the caller gets the path even when the folder could
            // not be made.
            TryCreate(path);
            return path;
        }

        /// <summary>
        /// Copies the files of source into dest, each only when condition holds for it.
        /// </summary>
        public static bool TryCopy(string source, string dest, Func<string, string, bool> condition)
        {
            try
            {
                Directory.CreateDirectory(dest);
                // Only top-level files are listed, so subfolders are not copied. Each file goes to
                // FileEx.TryCopy and its result is not checked, so true means the folder and
                // listing steps worked; a missing source gives false.
                foreach (string file in Directory.GetFiles(source))
                {
                    FileEx.TryCopy(file, Path.Combine(dest, Path.GetFileName(file)), true, condition);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static IEnumerable<FileData> EnumerateFiles(string path, string searchPattern, SearchOption searchOption = SearchOption.TopDirectoryOnly)
        {
            return FastDirectory.EnumerateFiles(path, searchPattern, searchOption);
        }

        public static FileData[] GetFiles(string path, string searchPattern, SearchOption searchOption)
        {
            return FastDirectory.GetFiles(path, searchPattern, searchOption);
        }

        public static IEnumerable<FileData> EnumerateImageFiles(string path)
        {
            // The pattern "*" lists every top-level file, and the extension test then keeps the
            // images.
            return EnumerateFiles(path, "*").Where(IsImage);
        }

        public static bool AnyImageFile(string path, string searchPattern)
        {
            // Any stops asking for more entries at the first image it meets.
            return EnumerateFiles(path, searchPattern).Any(IsImage);
        }

        private static bool IsImage(FileData file)
        {
            // A name without an extension gives "" and never matches. "a.tar.png" gives ".png" and
            // does.
            return ImageExtensions.Contains(Path.GetExtension(file.Path).ToLowerInvariant());
        }
    }
}
