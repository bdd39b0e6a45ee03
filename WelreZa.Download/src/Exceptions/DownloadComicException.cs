/*
 * Wraps a failure raised while downloading one comic, keeping that comic and passing the inner
 * exception to the LoadException base. The message is rebuilt from the comic's display name on
 * every read.
 */
using System;

using WelreZa.Core.Model;
using WelreZa.Download.Extension;

namespace WelreZa.Download.Exceptions
{
    public sealed class DownloadComicException : LoadException
    {
        private Comic _comic;
        public Comic Comic { get { return _comic; } }
        public override String Message
        {
            get { return String.Format("下载漫画《{0}》时发生错误！", Comic.GetShowName()); }
        }

        public DownloadComicException(Comic comic, Exception innerException) : base(innerException)
        {
            _comic = comic;
        }
    }
}
