/*
 * Packs a site's dll and comic list into ".cdp" bytes and unpacks them again. Encoding compresses
 * both files into one archive, scrambles it by exchanging two byte runs, and prefixes an Int32
 * header length plus a header made of the "cdp" sign string and the JSON header. Decoding reads
 * the same parts in the same order, gives null when the sign differs, reverses the swap and
 * extracts the ".dll" and ".clst" entries. The file loaders add core-version checks and callbacks,
 * and they drop packages built for a newer core.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using WelreZa.Core.Log;
using WelreZa.Core.Model;
using WelreZa.Utilities;

namespace WelreZa.Plugin
{
    /// <summary>
    /// "Cdp" file loader
    /// </summary>
    public static class CdpLoader
    {
        /// <summary>
        /// Written as a length-prefixed string at the start of every header and compared on read by
        /// IsCdpFile and DecodeHeader.
        /// </summary>
        public const string SIGN = "cdp";

        /// <summary>
        /// Skips the Int32 header length and reads the sign string that EncodeHeader puts first; a
        /// buffer too short for these reads throws instead of returning false.
        /// </summary>
        public static bool IsCdpFile(byte[] bytes)
        {
            using (var stream = new MemoryStream(bytes))
            using (var reader = new BinaryReader(stream))
            {
                reader.ReadInt32();
                var sign = reader.ReadString();
                return sign == SIGN;
            }
        }

        public static byte[] EncodeCdp(Site site, Version coreVersion, string dllFile, string clstFile)
        {
            CdpHeader head;
            return EncodeCdp(site, coreVersion, dllFile, clstFile, out head);
        }

        public static byte[] EncodeCdp(Site site, Version coreVersion, string dllFile, string clstFile, out CdpHeader cdpHead)
        {
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream))
            {
                // The body length hashed below is that of the scrambled body, which is 12 bytes
                // longer than the archive.
                var zipbytes = SevenZipHelper.CompressFilesToBytes(new[] { dllFile, clstFile });
                zipbytes = EncodeBodyFromSevenZipBytes(zipbytes);

                var head = new CdpHeader(site, coreVersion); //头信息
                // An existing temp file with this name is deleted first, because File.Copy without
                // overwrite throws when the target exists.
                var tempFile = Path.GetTempPath() + Path.GetFileName(dllFile);
                if (File.Exists(tempFile)) File.Delete(tempFile);
                File.Copy(dllFile, tempFile); //复制dll文件到temp目录，因为当前dll文件被占用导致无法加载

                var dllversion = AssemblyName.GetAssemblyName(tempFile).Version.ToString();

                var sb = new StringBuilder();
                sb.Append(site.Name).Append(site.ComicsCount).Append(dllversion).Append(coreVersion).Append(zipbytes.Length);
                head.Hash = Discuz.Common.MD5(sb.ToString()); //生成签名符，以后用于判断cdp文件是否被修改过


                cdpHead = head.Clone();//这样子可以保证头信息和cdp文件中的头信息一样

                // The body carries no length of its own; the reader takes everything after the
                // header as the body.
                var headbytes = EncodeHeader(head);
                writer.Write(headbytes.Length);
                writer.Write(headbytes); //写入头信息
                writer.Write(zipbytes); //写入正文

                stream.Position = 0;
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Returns null when the header sign does not match or the header decodes to null;
        /// truncated or corrupt input throws from the reads or the extraction.
        /// </summary>
        public static CdpFile DecodeCdp(byte[] buffer)
        {
            var cdp = new CdpFile();
            using (var stream = new MemoryStream(buffer))
            using (var reader = new BinaryReader(stream))
            {
                var len = reader.ReadInt32();
                var headbuf = reader.ReadBytes(len);
                var head = DecodeHeader(headbuf);
                if (head == null) return null;
                cdp.Header = head;
                // ReadBytes stops at the end of the stream, so asking for the full length yields
                // exactly the bytes after the header.
                var zipbuf = reader.ReadBytes((int)stream.Length);
                zipbuf = DecodeBodyToSevenZipBytes(zipbuf);
                var zipStream = new MemoryStream(zipbuf);
                try
                {
                    var file = string.Empty;
                    // The dll entry's name without extension becomes the namespace SiteLoader.Load
                    // uses to find "<namespace>.SiteCreator"; the ".clst" entry is read from the
                    // same stream afterwards.
                    var dllbuf = SevenZipHelper.ExtractBytesFromStreamWithExtension(zipStream, ".dll", out file);
                    var nameSpace = Path.GetFileNameWithoutExtension(file);
                    cdp.DllBuffer = dllbuf;
                    cdp.Namespace = nameSpace;
                    var clstbuf = SevenZipHelper.ExtractBytesFromStreamWithExtension(zipStream, ".clst", out file);
                    cdp.ClstBuffer = clstbuf;
                }
                finally
                {
                    if (zipStream != null) zipStream.Dispose();
                }
            }
            return cdp;
        }

        /// <summary>
        /// decoding and loading from the ".cdp" file
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static CdpFile LoadFromFile(string path)
        {
            return LoadFromFile(path, null, null, null);
        }

        /// <summary>
        /// The callbacks may be null. The file is read outside the try, so a missing or unreadable
        /// file throws to the caller instead of reaching error.
        /// </summary>
        public static CdpFile LoadFromFile(string path, Action<string> done, Action<string> error, Action<string> higherVersion)
        {
            var bytes = File.ReadAllBytes(path);
            CdpFile cdp = null;
            try
            {
                cdp = DecodeCdp(bytes);
                // If DecodeCdp returned null, this assignment throws, and the outer catch reports
                // the failure and returns null.
                cdp.FullFileName = path;
                Version coreVersion = null;
                var curVersion = typeof(Comic).Assembly.GetName().Version;
                try
                {
                    coreVersion = new Version(cdp.Header.CoreVersion);
                    if (coreVersion.CompareTo(curVersion) > 0)
                    {
                        if (higherVersion != null) higherVersion.Invoke(cdp.Header.CoreVersion);
                        cdp = null;
                    }
                    else
                    {
                        if (done != null) done.Invoke("站点包加载成功!");
                    }
                }
                catch
                {
                    // An unparsable CoreVersion ends here; cdp is not cleared, so the decoded
                    // package is still returned.
                    if (error != null) error.Invoke("站点包加载失败:\n" + path);
                }
            }
            catch
            {
                if (error != null) error.Invoke("站点包加载失败:\n" + path);
            }
            return cdp;
        }

        /// <summary>
        /// Returns null when the folder is missing; otherwise it returns every package that loaded,
        /// possibly none. error receives the name without extension and a message; successes are
        /// not reported.
        /// </summary>
        public static List<CdpFile> LoadCdpFolder(string path, WelreZa.Core.Thread.Delegates.Action<string, string> error, Action<string> higher)
        {
            if (!Directory.Exists(path)) return null;
            var files = Directory.GetFiles(path, "*.cdp"); //获取cdp文件列表
            var cdpFiles = new List<CdpFile>();
            foreach (var file in files)
            {
                CdpFile cdp = null;
                var cdpfilename = Path.GetFileNameWithoutExtension(file);
                try
                {
                    cdp = LoadFromFile(file, (done) =>
                                                 {
                                                 }, (e) =>
                                                        {
                                                            if (error != null) error.Invoke(cdpfilename, "加载站点包失败:\n" + file);
                                                        }, (core) =>
                                                                                            {
                                                                                                if (higher != null) higher.Invoke(core);
                                                                                            });
                }
                catch
                {
                    if (error != null) error.Invoke(cdpfilename, "加载站点包失败:\n" + file);
                }
                if (cdp != null) cdpFiles.Add(cdp);
            }
            return cdpFiles;
        }

        /// <summary>
        /// Writes the run length and both positions as Int32s, then a copy with two runs exchanged.
        /// signLen sets a tail window of up to 4096 bytes, or half of shorter data; pos1's run ends
        /// before it and pos2 starts inside it, so the runs never overlap. E.g. 10000 bytes with a
        /// run of 5 give pos1 between 4 and 5899 and pos2 between 5904 and 9994.
        /// </summary>
        public static byte[] EncodeBodyFromSevenZipBytes(byte[] bytes)
        {
            var signLen = (bytes.Length > 4096 ? 4096 : bytes.Length / 2);
            var posInLength = NumberHelper.Random(8);

            var oldlength = bytes.Length;
            var pos1 = NumberHelper.Random(4, oldlength - signLen - posInLength);
            var pos2 = NumberHelper.Random(oldlength - signLen, oldlength - posInLength - 1);

            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream))
            {
                writer.Write(posInLength);
                writer.Write(pos1);
                writer.Write(pos2);
                var body = SwapBytes(bytes, pos1, pos2, posInLength);
                writer.Write(body);
                stream.Position = 0;
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Swapping the same non-overlapping runs again restores the original, so decoding reuses
        /// SwapBytes with the stored values on everything after the 12 bytes of positions.
        /// </summary>
        public static byte[] DecodeBodyToSevenZipBytes(byte[] bytes)
        {
            using (var stream = new MemoryStream(bytes))
            using (var reader = new BinaryReader(stream))
            {
                var posInLength = reader.ReadInt32();
                var pos1 = reader.ReadInt32();
                var pos2 = reader.ReadInt32();
                var body = reader.ReadBytes((int)stream.Length);
                body = SwapBytes(body, pos1, pos2, posInLength);
                return body;
            }
        }

        /// <summary>swap data</summary>
        /// <param name="bytes">the source bytes array</param>
        /// <param name="pos1">position one</param>
        /// <param name="pos2">position two</param>
        /// <param name="length">swap count</param>
        /// <returns></returns>
        private static byte[] SwapBytes(byte[] bytes, int pos1, int pos2, int length)
        {
            // Works on a copy so the input array is unchanged, exchanging one byte at each
            // position and advancing both, length times.
            var newbytes = (byte[])bytes.Clone();
            var spos1 = pos1;
            var spos2 = pos2;
            while (length > 0)
            {
                var temp = newbytes[spos1];
                newbytes[spos1] = newbytes[spos2];
                newbytes[spos2] = temp;
                length--;
                spos1++;
                spos2++;
            }
            return newbytes;
        }

        /// <summary>
        /// The sign as a length-prefixed string, followed by the JSON that EncodeCdpHeader also
        /// writes as a length-prefixed string.
        /// </summary>
        public static byte[] EncodeHeader(CdpHeader header)
        {
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream))
            {
                writer.Write(SIGN);
                var headbytes = EncodeCdpHeader(header);
                writer.Write(headbytes);
                stream.Position = 0;
                return stream.ToArray();
            }
        }

        public static CdpHeader DecodeHeader(byte[] buffer)
        {
            using (var stream = new MemoryStream(buffer))
            using (var reader = new BinaryReader(stream))
            {
                var sign = reader.ReadString();
                // A wrong sign means the buffer is not a package header; DecodeCdp passes this
                // null on.
                if (sign != SIGN) return null;
                var headbuffer = reader.ReadBytes(buffer.Length);
                return DecodeCdpHeader(headbuffer);
            }
        }

        public static byte[] EncodeCdpHeader(CdpHeader header)
        {
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream))
            {
                var json = SerializeHelper.JsonEncode(header);
                writer.Write(json);
                stream.Position = 0;
                return stream.ToArray();
            }
        }

        public static CdpHeader DecodeCdpHeader(byte[] buffer)
        {
            return SerializeHelper.JsonDecode<CdpHeader>(buffer);
        }
    }
}
