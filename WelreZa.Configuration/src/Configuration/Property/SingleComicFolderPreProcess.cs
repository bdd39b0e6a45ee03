/*
 * Copies image files whose paths match digits_name_digits.ext into one folder per episode, named
 * by the zero-padded episode number and the episode name. SpliteImageFiles enumerates the files of
 * a comic folder, and TryGetImageRestoreInfo parses each path into an ImageRestoreInfo.
 * CopySourceImage2Dest then creates the episode folder if needed and copies the image there
 * without its leading number. Source files are copied, not moved.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using WelreZa.Utilities;
using IxbeVo.IO;

namespace WelreZa.Configuration.Property
{
    /*
     * 渐进改版，新文件名为
     * $集数(3位)_集名_$集内图片下标(3位).$ext
     */

    /// <summary>
    /// 漫画文件夹前处理器。
    /// 将原版保存在汉化版的集下的图片提取到以集数(3位)_集名为名的文件夹里
    /// 由于这只是中间状态，因此不能修改Folder类
    /// </summary>
    internal sealed class SingleComicFolderPreProcess
    {
        /// <summary>
        /// Per-image parse result, filled only through the object initializer because its getters
        /// are private.
        /// </summary>
        struct ImageRestoreInfo
        {
            static ImageRestoreInfo()
            {
                Empty = new ImageRestoreInfo();
            }

            public string EpisodeIndex { private get; set; }

            public string EpisodeName { private get; set; }

            public string SourceImageFileName { private get; set; }

            private string DestImageFileName
            {
                // Drops everything in the file name up to and including the first underscore, e.g. "a\5_x_2.jpg"
                // becomes "x_2.jpg"; with no underscore IndexOf is -1 and the whole name is kept.
                get { var name = Path.GetFileName(SourceImageFileName); return name.Substring(name.IndexOf('_') + 1); }
            }

            private string DestEpisodeFolderName
            {
                // Pads the index to three digits, e.g. "12" becomes "012". A null index gives
                // "000".
                get { return string.Format("{0}_{1}", (EpisodeIndex ?? string.Empty).PadLeft(3, '0'), EpisodeName); }
            }

            /// <summary>
            /// Default struct with all strings null, handed out when a path does not match.
            /// </summary>
            public static ImageRestoreInfo Empty { get; private set; }

            public void CopySourceImage2Dest()
            {
                // The folder name has no parent path, so it is resolved against the current
                // working directory, not the comic folder.
                if (!Directory.Exists(DestEpisodeFolderName))
                    Directory.CreateDirectory(DestEpisodeFolderName);
                // File.Copy without overwrite throws if the destination file already exists.
                File.Copy(SourceImageFileName, Path.Combine(DestEpisodeFolderName, DestImageFileName));
            }
        }

        /// <summary>
        /// For "C:\c\12_Intro_003.jpg", group 1 is "12" and group 2 is "Intro", because greedy .+
        /// backs off to the last _digits. before the extension.
        /// </summary>
        static readonly Regex ImageLongFileNameRegex = new Regex(@"(\d+)_(.+)_\d+\..*");

        static bool TryGetImageRestoreInfo(string imageFileName, out ImageRestoreInfo info)
        {
            var match = ImageLongFileNameRegex.Match(imageFileName);
            if (match.Success)
            {
                info = new ImageRestoreInfo
                           {
                               SourceImageFileName = imageFileName,
                               EpisodeIndex = match.Groups[1].Value,
                               EpisodeName = match.Groups[2].Value
                           };
                return true;
            }
            info = ImageRestoreInfo.Empty;
            return false;
        }

        /// <summary>
        /// Files that do not match are skipped. An exception from any copy stops the loop.
        /// </summary>
        public static void SpliteImageFiles(string comicFolder)
        {
            var files = FastDirectory.EnumerateFiles(comicFolder);
            foreach (var file in files)
            {
                ImageRestoreInfo info;
                if (TryGetImageRestoreInfo(file.Path, out info))
                {
                    info.CopySourceImage2Dest();
                }
            }
        }
    }
}
