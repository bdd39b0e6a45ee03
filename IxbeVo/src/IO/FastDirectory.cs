using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace IxbeVo.IO
{
    /// <summary>
    /// A file found by FastDirectory.
    /// </summary>
    public sealed class FileData
    {
        public string Path { get; private set; }

        public FileData(string path)
        {
            Path = path;
        }
    }

    /// <summary>
    /// Lists the files of a folder as FileData, lazily or as an array.
    /// </summary>
    public static class FastDirectory
    {
        public static IEnumerable<FileData> EnumerateFiles(string path, string searchPattern = "*", SearchOption searchOption = SearchOption.TopDirectoryOnly)
        {
            return Directory.EnumerateFiles(path, searchPattern, searchOption).Select(file => new FileData(file));
        }

        public static FileData[] GetFiles(string path, string searchPattern, SearchOption searchOption)
        {
            return EnumerateFiles(path, searchPattern, searchOption).ToArray();
        }
    }
}
