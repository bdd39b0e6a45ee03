/*
 * An exception for a failed episode download. It keeps the episode and passes the inner exception
 * to LoadException. Message is built on each read and names both the comic, through
 * Episode.Comic.GetShowName, and the episode's Name.
 */
using WelreZa.Core.Model;
using WelreZa.UI.Extension;
using System;

namespace WelreZa.UI.Exceptions
{
    /// <summary>
    /// 下载时章节时发生的异常
    /// </summary>
    public sealed class DownloadEpisodeException : LoadException
    {
        private Episode _episode;
        /// <summary>
        /// 发生异常的章节
        /// </summary>
        public Episode Episode { get { return _episode; } }

        public override string Message
        {
            get { return string.Format("下载漫画《{0}》的章节：{1}时发生错误！", Episode.Comic.GetShowName(), Episode.Name); }
        }
        
        public DownloadEpisodeException(Episode e, Exception innerException)
            : base(innerException)
        {
            _episode = e;
        }
    }
}
