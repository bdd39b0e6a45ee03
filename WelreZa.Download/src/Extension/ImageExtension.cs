/*
 * Extension methods that fill in an image's URL and name its final, temporary and failure-marker
 * files inside the folder from EpisodeExtension.GetPath.
 */
using WelreZa.Core.Helpers;
using WelreZa.Core.Log;
using WelreZa.Core.Model;
using WelreZa.Download.Exceptions;
using System;
using System.IO;
using WelreZa.Configuration;

namespace WelreZa.Download.Extension
{
	public static class ImageExtension
	{
		public static bool IsFilled(this Image image)
		{
			return image.ImageUrl != null;
		}

		/// <summary>
		/// Skipped once ImageUrl is set. Otherwise the image's page is fetched and passed to the
		/// site analyzer, and failures are logged and wrapped in LoadImageException.
		/// </summary>
		public static void GetData(this Image image)
		{
			try
			{
				if (image.IsFilled())
				{
					return;
				}
				var page = image.PageUrl.GetPage(image.Episode.Comic.Site.Encoding);
				image.Episode.Comic.Site.Analyzer.FillImage(page, image);
			}
			catch (Exception e)
			{
				Logger.LogException("ImageExtension.GetData异常:", e);
				throw new LoadImageException(image, e);
			}
		}

		public static string GetFileName(this Image image)
		{
			// Episode "Ch1" with image 12 gives Ch1_012. In a shared comic folder, episode index 7
			// makes it 0007_Ch1_012, the prefix ImageFilePaths searches for.
			var filename = String.Format("{0}_{1:D3}", image.Episode.Name, image.Index);
			if (!Config.CreateFolderPerEpisode)
			{
				filename = String.Format("{0:D4}_{1}", image.Episode.Index, filename);
			}
			return filename;
		}

		public static string GetFailedFileName(this Image image)
		{
			return String.Format("{0}(下载失败)", image.GetFileName());
		}

		/// <summary>
		/// Also creates the episode folder. While ImageUrl is null it returns that folder rather
		/// than a file path. The extension comes from the URL's path, so a query string does not
		/// affect it.
		/// </summary>
		public static string GetPath(this Image image)
		{
			var path = image.Episode.GetPath();
			var filename = image.GetFileName();
			if (image.ImageUrl != null)
			{
				filename += Path.GetExtension(image.ImageUrl.AbsolutePath);
				path = Path.Combine(path, filename);
			}
			return path;
		}

		public static string GetTempPath(this Image image)
		{
			return String.Format("{0}.cdl", image.GetPath());
		}

		public static string GetFailedPath(this Image image)
		{
			var path = image.Episode.GetPath();
			var filename = image.GetFailedFileName();
			filename += ".jpg";
			path = Path.Combine(path, filename);
			return path;
		}

		/// <summary>
		/// File.Create truncates an existing marker, and the using block closes the handle at once,
		/// leaving an empty file.
		/// </summary>
		public static void CreateFailedFile(this Image image)
		{
			var path = image.GetFailedPath();
			using (File.Create(path))
			{

			}
		}

		public static void RemoveFailedFile(this Image image)
		{
			var path = image.GetFailedPath();
			if (File.Exists(path))
			{
				File.Delete(path);
			}
		}
	}
}
