/*
 * Two exception types for failed episode loads and image downloads. Each keeps the item that
 * failed and passes the inner exception to LoadException. Each overrides Message to build its text
 * from the comic's display name plus either the episode name or the image path.
 */
using System;
using WelreZa.Core.Model;
using WelreZa.UI.Extension;

namespace WelreZa.UI.Exceptions
{
    public sealed class LoadEpisodeException : LoadException
    {
        private Episode _episode;

        public Episode Episode
        {
            get { return _episode; }
        }

        public override string Message
        {
            // Reading Message needs Episode and Episode.Comic to be non-null.
            get { return String.Format("读取漫画《{0}》的章节：{1}时发生错误！", Episode.Comic.GetShowName(), Episode.Name); }
        }

        public LoadEpisodeException(Episode e, Exception innerException)
            :base(innerException)
        {
            this._episode = e;
        }
    }

    public sealed class DownloadImageException : LoadException
    {
        private Image _image;

        public Image Image
        {
            get { return _image; }
        }

        public override string Message
        {
            // Reading Message needs Image, Image.Episode and its Comic to be non-null.
            get { return String.Format("下载漫画《{0}》的图片，{1}时发生错误！", Image.Episode.Comic.GetShowName(), Image.GetPath()); }
        }

        public DownloadImageException(Image image, Exception innerException)
            :base(innerException)
        {
            this._image = image;
        }
    }
}
