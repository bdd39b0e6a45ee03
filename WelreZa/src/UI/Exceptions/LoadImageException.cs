/*
 * Exception for a failed image read; it keeps the image and passes the cause to LoadException.
 */
using WelreZa.Core.Model;
using WelreZa.UI.Extension;

using System;

namespace WelreZa.UI.Exceptions {

    /// <summary>
    /// 在读取某图片失败，使用此异常
    /// </summary>
    public sealed class LoadImageException : LoadException {

        private Image _image;

        public Image Image {
            get { return _image; }
        }

        public override string Message {
            // Built on each access from the image's comic display name and path.
            get { return string.Format("读取漫画《{0}》的图片，{1}时发生错误！", Image.Episode.Comic.GetShowName(), Image.GetPath()); }
        }

        public LoadImageException(Image image, Exception innerException)
            : base(innerException) {
            _image = image;
        }

    }
}
