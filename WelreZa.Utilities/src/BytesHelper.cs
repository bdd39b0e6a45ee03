/*
 * Byte-array helpers that do GZip compression and decompression fully in memory, plus whole-file
 * reads and writes. GZipBytes and UnGZipBytes are extension methods that mirror each other, so
 * feeding the output of one to the other returns the original bytes.
 */
using System.IO;
using System.IO.Compression;

namespace WelreZa.Utilities
{
    public static class BytesHelper
    {
        private const int LINE_BUFFER_SIZE = 4096;

        public static byte[] UnGZipBytes(this byte[] buffer)
        {
            var ms = new MemoryStream();
            using (var iStream = new GZipStream(new MemoryStream(buffer), CompressionMode.Decompress))
            {
                var line_buffer = new byte[LINE_BUFFER_SIZE];

                var readed_length = 0;
                // Copies the decompressed data in 4096-byte chunks until Read returns 0, which
                // marks the end of the stream.
                while ((readed_length = iStream.Read(line_buffer, 0, LINE_BUFFER_SIZE)) > 0)
                {
                    ms.Write(line_buffer, 0, readed_length);
                }
            }
            return ms.ToArray();
        }

        public static byte[] GZipBytes(this byte[] buffer)
        {
            var ms = new MemoryStream();
            using (var gz = new GZipStream(ms, CompressionMode.Compress))
            {
                gz.Write(buffer, 0, buffer.Length);
            }
            // ToArray is called after the using block because disposing the GZipStream writes the
            // final compressed block and footer. MemoryStream.ToArray still works on a closed
            // stream.
            return ms.ToArray();
        }

        public static byte[] ReadFromFile(string path)
        {
            // A missing file returns null instead of throwing.
            if (!File.Exists(path))
            {
                return null;
            }
            var fs = new FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            var br = new BinaryReader(fs);
            var buffer = br.ReadBytes((int)fs.Length);
            br.Close();
            fs.Close();
            return buffer;
        }

        public static void WriteToFile(string path, byte[] buffer)
        {
            var fs = new FileStream(path, System.IO.FileMode.Create, System.IO.FileAccess.Write);
            var bw = new BinaryWriter(fs);
            bw.Write(buffer);
            bw.Close();
            fs.Close();
        }
    }
}
