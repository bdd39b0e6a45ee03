/*
 * Exception for a failed downloader creation whose Message is fixed at construction: a Chinese
 * prefix, a newline, then the caller's info text.
 */
using System;

namespace WelreZa.Download.Exceptions
{
    /// <summary>
    /// Downloader创建失败
    /// </summary>
    public sealed class DownloaderCreateFailedException : Exception
    {
        private readonly string message;

        public override string Message
        {
            get { return message; }
        }

        public DownloaderCreateFailedException(string info)
        {
            message = string.Format("Downloader创建失败：\n{0}", info);
        }
    }
}
