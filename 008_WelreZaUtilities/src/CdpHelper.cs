using System;
using System.Linq;
using System.IO;
namespace WelreZa.Utilities
{
    /// <summary>
    /// Wraps a 7z byte array in the cdp container: a "cdp" string header, three Int32 positions,
    /// then the payload with two byte ranges swapped.
    /// </summary>
    public static class CdpHelper
    {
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
                    // BinaryReader.ReadString expects a length prefix, so this matches the header
                    // written by BinaryWriter.Write(SIGN); input too short to hold it throws
                    // instead of returning false.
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
            int pos1 = NumberHelper.Random(8);
            int length = bytes.Length;
            // pos2 is the start of the first swapped range near the front and pos3 of the second
            // near the last 4 KB; pos1 is reused as the swap length.
            int pos2 = NumberHelper.Random(4, length - minStart - pos1);
            int pos3 = NumberHelper.Random(length - minStart, length - pos1 - 1);

            //构建文件
            using (MemoryStream ms = new MemoryStream())
            {
                using (BinaryWriter w = new BinaryWriter(ms))
                {
                    w.Write(SIGN);
                    w.Write(pos1);
                    w.Write(pos2);
                    w.Write(pos3);
                    // Swapping is its own inverse, so decoding applies the same swap with the same
                    // three values.
                    byte[] swapBytes = SwapBytes(bytes, pos2, pos3, pos1);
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
                        return bytes;
                    }
                    int pos1 = r.ReadInt32();
                    int pos2 = r.ReadInt32();
                    int pos3 = r.ReadInt32();
                    // Asks for the whole stream length, which is more than remains after the
                    // header; ReadBytes returns only what is left.
                    byte[] reading = r.ReadBytes((int)ms.Length);
                    // Casting to long keeps pos + length from overflowing before the comparison,
                    // so a bad header throws instead of indexing past the array.
                    if (pos1 < 0 || pos2 < 0 || pos3 < 0
                        || (long)pos2 + pos1 > reading.Length
                        || (long)pos3 + pos1 > reading.Length)
                    {
                        throw new InvalidDataException("cdp header positions are out of range.");
                    }
                    // Same argument order as encoding, so the two ranges go back to their places.
                    reading = SwapBytes(reading, pos2, pos3, pos1);
                    return reading;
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
            // Works on a copy so the caller's array is never changed.
            byte[] result = (byte[])bytes.Clone();
            int index1 = pos1;
            int index2 = pos2;
            // The two ranges are swapped byte by byte; if they overlap, bytes in the shared part
            // move more than once.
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
