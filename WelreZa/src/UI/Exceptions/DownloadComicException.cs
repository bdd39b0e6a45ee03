/*
 * An exception for a failed comic download. It keeps the comic and passes the inner exception to
 * LoadException. Message is built on each read from a fixed Chinese template and the comic's
 * GetShowName.
 */
using WelreZa.Core.Model;
using WelreZa.UI.Extension;
using System;

namespace WelreZa.UI.Exceptions
{
    /// <summary>
    /// 下载漫画时发生的异常
    /// </summary>
    public sealed class DownloadComicException : LoadException
    {
        private Comic _comic;
        /// <summary>
        /// 发生异常的漫画
        /// </summary>
        public Comic Comic { get { return _comic; } }

        public override string Message
        {
            get { return string.Format("下载漫画《{0}》时发生错误！", Comic.GetShowName()); }
        }

        public DownloadComicException(Comic comic, Exception innerException)
            : base(innerException)
        {
            _comic = comic;
        }
    }
}
