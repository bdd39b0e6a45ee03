/*
 * Exception for a failed image load that keeps the Image and builds its message from the comic's
 * display name and the image path.
 */
using System;
using WelreZa.Core.Model;
using WelreZa.Download.Extension;

namespace WelreZa.Download.Exceptions
{
	public sealed class LoadImageException : LoadException
	{
		private Image _image;
		public Image Image
		{
			get
			{
				return _image;
			}
		}
		public override String Message
		{
			get 
			{
				// A null image, episode or comic gives a generic message instead of a null
				// dereference.
				if (this.Image == null || this.Image.Episode == null || this.Image.Episode.Comic == null)
				{
					return "读取漫画出错！";
				}
				return String.Format("读取漫画《{0}》的图片，{1}时发生错误！", Image.Episode.Comic.GetShowName(), Image.GetPath());
			}
		}

		public LoadImageException(Image image, System.Exception innerException)
			: base(innerException)
		{
			this._image = image;
		}
	}
}
