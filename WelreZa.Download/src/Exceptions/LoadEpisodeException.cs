/*
 * Wraps an error raised while loading one episode of a comic and keeps that episode, so callers
 * can tell which one failed. Its message is built when read, from the comic's display name and the
 * episode name.
 */
using System;
using WelreZa.Core.Model;
using WelreZa.Download.Extension;


namespace WelreZa.Download.Exceptions
{
    /// <summary>
    /// 加载章节错误
    /// </summary>
    public sealed class LoadEpisodeException : LoadException
    {
        private Episode _episode;
        /// <summary>
        /// 章节
        /// </summary>
        public Episode Episode
        {
            get { return _episode; }
        }

        /// <summary>
        /// 获取描述信息
        /// </summary>
        public override string Message
        {
            get { return string.Format("读取漫画《{0}》的章节：{1}时发生错误！", Episode.Comic.GetShowName(), Episode.Name); }
        }

        public LoadEpisodeException(Episode episode,Exception innerException)
            : base(innerException)
        {
            _episode = episode;
        }
    }
}
