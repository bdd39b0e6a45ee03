using System;
using WelreZa.Core.Model;

namespace WelreZa.Core.Extension
{
    /// <summary>
    /// Exception for comic load.
    /// </summary>
    public sealed class LoadComicException:Exception
    {
        readonly Comic _comic;

        /// <summary>
        /// Gets the comic that caused this exception.
        /// </summary>
        /// <value>The comic that caused this exception.</value>
        public Comic Comic
        {
            // Kept so handlers can tell which comic failed to load.
            get { return _comic; }
        }

        /// <summary>
        /// Gets a message represents this exception.
        /// </summary>
        /// <value>The message represents this exception.</value>
        public override string Message
        {
            get
            {
                // The message is built on each read from the comic's display name; the empty text
                // passed to the base is never shown.
                return string.Format("读取漫画《{0}》时发生错误！",Comic.GetShowName());
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LoadComicException"/> class.
        /// </summary>
        /// <param name="comic">The comic.</param>
        /// <param name="innerException">The inner exception.</param>
        public LoadComicException(Comic comic,Exception innerException)
            : base(string.Empty,innerException)
        {
            // The inner exception is kept by the base class; only the comic is stored here.
            _comic=comic;
        }
    }
}
