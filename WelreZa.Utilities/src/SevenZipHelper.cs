using System;
using System.IO;
using SharpCompress.Archives.SevenZip;
using SharpCompress.Readers;
using SharpSevenZip;

namespace WelreZa.Utilities
{
    /// <summary>
    /// 7z 读取 (SharpCompress)；7z 写入 (SharpSevenZip, 需要其原生 7z.dll, 仅 Windows)
    /// </summary>
    public static class SevenZipHelper
    {
        public static byte[] CompressFilesToBytes(string[] files)
        {
            using (var stream = new MemoryStream())
            {
                new SharpSevenZipCompressor().CompressFiles(stream, files);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Returns the bytes of the first entry whose name ends with ext, and its file name in
        /// name (null when there is none). The stream is read from its start each time.
        /// </summary>
        public static byte[] ExtractBytesFromStreamWithExtension(Stream stream, string ext, out string name)
        {
            name = null;
            stream.Position = 0;
            using (var archive = SevenZipArchive.Open(stream, new ReaderOptions { LeaveStreamOpen = true }))
            {
                foreach (var entry in archive.Entries)
                {
                    if (entry.IsDirectory || !entry.Key.EndsWith(ext, StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }
                    name = Path.GetFileName(entry.Key);
                    using (var entryStream = entry.OpenEntryStream())
                    using (var ms = new MemoryStream())
                    {
                        entryStream.CopyTo(ms);
                        return ms.ToArray();
                    }
                }
            }
            return null;
        }
    }
}
