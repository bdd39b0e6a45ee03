/*
 * Wraps a byte array in a small header and swaps two equal-length byte ranges, so the result is no
 * longer a plain archive. The header holds the sign string, the swap length and the two start
 * offsets. Decoding reads the header back and swaps the same two ranges again, which restores the
 * original bytes. IsCdpFile only checks for the leading sign.
 */
using System;
using System.Linq;
using System.IO;
namespace WelreZa.Utilities
{
    public static class CdpHelper
    {
        /// <summary>
        /// BinaryWriter.Write(string) stores this as a one-byte length prefix (3) plus the three
        /// characters, so every header starts with these 4 bytes.
        /// </summary>
        public const string SIGN = "cdp";

        /// <summary>
        /// 判断文件是否是cdp文件
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static bool IsCdpFile(byte[] bytes)
        {
            using (MemoryStream ms = new MemoryStream(bytes))
            {
                using (BinaryReader r = new BinaryReader(ms))
                {
                    // ReadString reads a length prefix and then that many bytes, so an empty array
                    // throws EndOfStreamException instead of returning false.
                    string sign = r.ReadString();
                    if (sign == SIGN)
                    {
                        return true;
                    }
                    return false;
                }
            }
        }

        /// <summary>
        /// 处理七牛保存的数组，处理成普通的7z压缩包
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static byte[] EncodeFromSevenZipBytes(byte[] bytes)
        {
            int minStart = 1024 * 4;
            int swapLength = NumberHelper.Random(8);
            int length = bytes.Length;
            // frontStart is the start of the first swapped range near the front and backStart of
            // the second near the last 4 KB; swapLength is the length of both ranges.
            int frontStart = NumberHelper.Random(4, length - minStart - swapLength);
            int backStart = NumberHelper.Random(length - minStart, length - swapLength - 1);

            //构建文件
            using (MemoryStream ms = new MemoryStream())
            {
                using (BinaryWriter w = new BinaryWriter(ms))
                {
                    // The header is 16 bytes: the 4-byte sign, then three Int32 values in the
                    // order DecodeToSevenZipBytes reads them. A 10,000-byte input gives 10,016
                    // bytes.
                    w.Write(SIGN);
                    w.Write(swapLength);
                    w.Write(frontStart);
                    w.Write(backStart);
                    byte[] swapBytes = SwapBytes(bytes, frontStart, backStart, swapLength);
                    w.Write(swapBytes);
                    ms.Position = 0;
                    return ms.ToArray();
                }
            }
        }

        /// <summary>
        /// 处理cdp文件，处理成七牛保存的数组
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static byte[] DecodeToSevenZipBytes(byte[] bytes)
        {
            using (MemoryStream ms = new MemoryStream(bytes))
            {
                using (BinaryReader r = new BinaryReader(ms))
                {
                    string sign = r.ReadString();
                    if (sign != SIGN)
                    {
                        // Input whose leading string is not the sign is returned as the same
                        // array, not copied.
                        return bytes;
                    }
                    int swapLength = r.ReadInt32();
                    int frontStart = r.ReadInt32();
                    int backStart = r.ReadInt32();
                    // This asks for the whole stream length, but ReadBytes returns only what is
                    // left after the 16-byte header, which is the swapped payload.
                    byte[] reading = r.ReadBytes((int)ms.Length);
                    // The long casts stop start plus length from overflowing Int32 before the
                    // bound check, so header values cannot make SwapBytes index past the payload.
                    if (swapLength < 0 || frontStart < 0 || backStart < 0
                        || (long)frontStart + swapLength > reading.Length
                        || (long)backStart + swapLength > reading.Length)
                    {
                        throw new InvalidDataException("cdp header positions are out of range.");
                    }
                    return SwapBytes(reading, frontStart, backStart, swapLength);
                }
            }
        }

        /// <summary>
        /// 交换字节
        /// </summary>
        /// <param name="bytes">字节数组</param>
        /// <param name="pos1">位置1</param>
        /// <param name="pos2">位置2</param>
        /// <param name="length">交换长度</param>
        /// <returns></returns>
        private static byte[] SwapBytes(byte[] bytes, int pos1, int pos2, int length)
        {
            // Works on a copy so the caller's array is left as it was. Swapping the same two
            // ranges twice restores the input, which is why encode and decode share this method.
            byte[] result = (byte[])bytes.Clone();
            int index1 = pos1;
            int index2 = pos2;
            while (length > 0)
            {
                byte b = result[index1];
                result[index1] = result[index2];
                result[index2] = b;
                length--;
                index1++;
                index2++;
            }
            return result;
        }
    }
}
