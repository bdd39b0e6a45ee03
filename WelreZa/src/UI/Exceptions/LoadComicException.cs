/*
 * An exception for a failure while reading comic data. It keeps the comic and passes the inner
 * exception to LoadException. Message is built on each read from a fixed Chinese template and the
 * comic's GetShowName.
 */
using WelreZa.Core.Model;
using WelreZa.UI.Extension;
using System;

namespace WelreZa.UI.Exceptions
{
    /// <summary>
    /// 读取漫画数据时发生的异常
    /// </summary>
    public sealed class LoadComicException : LoadException
    {
        private Comic _comic;
        /// <summary>
        /// 发生异常的漫画
        /// </summary>
        public Comic Comic { get { return _comic; } }

        public override string Message
        {
            get { return string.Format("读取漫画《{0}》时发生错误！", Comic.GetShowName()); }
        }

        public LoadComicException(Comic comic, Exception innerException)
            : base(innerException)
        {
            _comic = comic;
        }
    }
}
