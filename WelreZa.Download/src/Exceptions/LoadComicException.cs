/*
 * Wraps a failure that happened while loading a comic. It keeps the comic and the underlying
 * exception, and builds its message from the comic's display name and site.
 */
using WelreZa.Core.Model;
using WelreZa.Download.Extension;

namespace WelreZa.Download.Exceptions
{
    public sealed class LoadComicException : LoadException
    {
        public Comic Comic { get { return _comic; } }

        private Comic _comic;
        public LoadComicException(Comic comic, System.Exception innerException)
            :base(innerException)
        {
            _comic = comic;
        }

        /// <summary>
        /// The inner exception's text is not part of this message; read InnerException for the
        /// cause.
        /// </summary>
        public override string Message
        {
            get
            {
                return string.Format("读取漫画《{0}》时发生错误！", Comic.GetShowName());
            }
        }

    }
}
