/*
 * Exception for a failed image download that keeps the Image and builds its message from the
 * comic's display name and the image path.
 */
using System;
using WelreZa.Core.Model;
using WelreZa.Download.Extension;

namespace WelreZa.Download.Exceptions
{
	public sealed class DownloadImageException : LoadException
	{
		private Image _image;
		public Image Image
		{
			get
			{
				return this._image;
			}
		}
		public override String Message
		{
			get
			{
				// Any failure while formatting, such as a null episode or comic, falls back to a
				// message with question-mark placeholders.
				try
				{
					return String.Format("下载漫画《{0}》的图片，{1}时发生错误！", _image.Episode.Comic.GetShowName(), _image.GetPath());
				}
				catch
				{
					return String.Format("下载漫画《?》的图片，?时发生错误！");
				}
			}
		}
		public DownloadImageException(Image image, System.Exception innerException) : base(innerException)
		{
			this._image = image;
		}
	}
}
