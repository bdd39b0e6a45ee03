using System;
using System.IO;
using System.Threading;
namespace WelreZa.Utilities
{
    /// <summary>
    /// Static helpers for reading a stream to its end and for copying between a stream and a file
    /// or byte array at a capped rate.
    /// </summary>
    public class StreamHelper
    {
        /// <summary>
        /// 读取流
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public static byte[] ReadFully(Stream stream)
        {
            return ReadFully(stream, 0);
        }

        /// <summary>
        /// 读取流
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="initialLength"></param>
        /// <returns></returns>
        public static byte[] ReadFully(Stream stream, int initialLength)
        {
            // If we've been passed an unhelpful initial length, just
            // use 32K.
            if (initialLength < 1)
            {
                initialLength = 32768;
            }

            byte[] buffer = new byte[initialLength];
            int read = 0;

            int chunk;
            // Each pass asks only for the space left in the buffer, so a short read just loops
            // again; a zero return means end of stream.
            while ((chunk = stream.Read(buffer, read, buffer.Length - read)) > 0)
            {
                read += chunk;

                // If we've reached the end of our buffer, check to see if there's
                // any more information
                if (read == buffer.Length)
                {
                    // A full buffer cannot tell end of stream from more data, so one extra byte is
                    // probed; this is why an exact fit returns without a copy.
                    int nextByte = stream.ReadByte();

                    // End of stream? If so, we're done
                    if (nextByte == -1)
                    {
                        return buffer;
                    }

                    // Nope. Resize the buffer, put in the byte we've just
                    // read, and continue
                    byte[] newBuffer = new byte[buffer.Length * 2];
                    Array.Copy(buffer, newBuffer, buffer.Length);
                    // The probed byte is already consumed from the stream, so it must be stored
                    // here or it would be lost.
                    newBuffer[read] = (byte)nextByte;
                    buffer = newBuffer;
                    read++;
                }
            }
            // Buffer is now too big. Shrink it.
            byte[] ret = new byte[read];
            // Trims the doubled buffer to the bytes actually read, e.g. 40000 bytes read into a
            // 65536 buffer gives a 40000 byte result.
            Array.Copy(buffer, ret, read);
            return ret;
        }
        
        /// <summary>
        /// 限速读取
        /// </summary>
        /// <param name="stream">要读取的流</param>
        /// <param name="speed">限速B/s</param>
        /// <param name="path">文件保存路径</param>
        public static void ReadInLimitSpeed(Stream stream, Int64 speed, string path)
        {
            //建立文件
            FileStream fs = File.Create(path);
            // Sleep per 1 KB chunk in milliseconds, e.g. 102400 B/s gives 1024000/102400 = 10 ms;
            // speeds above 1024000 B/s floor to 0 and no sleep happens.
            int sleep = (int)Math.Floor(1024 * 1000f / speed);
            byte[] buffer = new byte[1024];
            int n = 0;
            while ((n = stream.Read(buffer, 0, 1024)) > 0)
            {
                fs.Write(buffer, 0, n);
                if (sleep > 0)
                {
                    Thread.Sleep(sleep);
                }
            }
            // The file is closed only when the loop ends normally; an exception while reading
            // leaves it open.
            fs.Close();
        }

        /// <summary>
        /// 限速写流
        /// </summary>
        /// <param name="stream">要写的流</param>
        /// <param name="speed">限速B/s</param>
        /// <param name="content">写入的内容</param>
        public static void WriteInLimitSpeed(Stream stream, Int64 speed, byte[] content)
        {
            MemoryStream ms = new MemoryStream(content);
            // Same per-chunk sleep as ReadInLimitSpeed; the target stream is left open for the
            // caller.
            int sleep = (int)Math.Floor(1024 * 1000f / speed);
            byte[] buffer = new byte[1024];
            int n = 0;
            while ((n = ms.Read(buffer, 0, 1024)) > 0)
            {
                stream.Write(buffer, 0, n);
                if (sleep > 0)
                {
                    Thread.Sleep(sleep);
                }
            }
            ms.Close();
        }
    }
}
