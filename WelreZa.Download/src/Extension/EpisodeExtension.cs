/*
 * Extension methods that load an episode's image list, locate its files on disk, and derive its
 * display names and download status. GetPathWithoutCreating is the one place the folder is
 * computed. GetPath adds directory creation, while IsPathExists, ImageFilePaths and
 * RefreshDownloadStatus only read the disk. Config.CreateFolderPerEpisode switches between one
 * folder per episode and a single comic folder shared by all episodes, where files are told apart
 * by name prefix.
 */
using WelreZa.Configuration;
using WelreZa.Configuration.Enum;
using WelreZa.Configuration.Property;
using WelreZa.Core.Helpers;
using WelreZa.Core.Log;
using WelreZa.Core.Model;
using WelreZa.Download.Exceptions;
using WelreZa.Utilities;
using System;
using System.IO;

namespace WelreZa.Download.Extension
{
	using DownloadStatus = WelreZa.Configuration.Enum.DownloadStatus;

	public static class EpisodeExtension
	{
		public static bool IsFilled(this Episode episode)
		{
			return episode.Images != null && episode.Images.Count > 0;
		}

		/// <summary>
		/// Fetches and parses the episode page only when no images are loaded. Any failure is
		/// logged and rethrown inside a LoadEpisodeException that carries the episode.
		/// </summary>
		public static void GetData(this Episode episode)
		{
			try
			{
				if (IsFilled(episode))
				{
					return;
				}
				var page = episode.PageUrl.GetPage(episode.Comic.Site.Encoding);
				episode.Images = episode.Comic.Site.Analyzer.GetImages(page, episode);
				episode.SetTotalImageCount(episode.Images.Count);
			}
			catch (Exception e)
			{
				Logger.LogException("EpisodeExtension.GetData异常:", e);
				throw new LoadEpisodeException(episode, e);
			}
			catch
			{
				throw;
			}
		}

        public static string GetPath(this Episode episode)
		{
			var retVal = episode.GetPathWithoutCreating();
			if (!Directory.Exists(retVal))
			{
				Directory.CreateDirectory(retVal);
			}
			return retVal;
		}

		public static string GetPathWithoutCreating(this Episode episode)
		{
			string retVal = "";
			if (!Config.CreateFolderPerEpisode)
			{
				retVal = episode.Comic.GetPath();
			}
			else
			{
				// For example, Index 7 and Name "Ch1" give the folder 007_Ch1 inside the comic
				// folder.
				var episodeName = String.Format("{0:D3}_{1}", episode.Index, episode.Name);
				retVal = Path.Combine(episode.Comic.GetPath(), episodeName);
			}
			return retVal;
		}

		public static Boolean IsPathExists(this Episode episode)
		{
			if (episode == null)
			{
				return false;
			}
			var path = episode.GetPathWithoutCreating();
			return Directory.Exists(path);
		}

		/// <summary>
		/// Returns null for a null episode. Directory.GetFiles throws when the folder is missing,
		/// which is why RefreshDownloadStatus checks IsPathExists first.
		/// </summary>
		public static String[] ImageFilePaths(this Episode episode)
		{
			if (episode == null)
			{
				return null;
			}
			var path = episode.GetPathWithoutCreating();
			// In the comic's folder shared by all episodes, an episode's files are those named as ImageExtension.GetFileName names them.
			var searchPattern = Config.CreateFolderPerEpisode ? "*" : String.Format("{0:D4}_{1}_*", episode.Index, episode.Name);
			return Directory.GetFiles(path, searchPattern, SearchOption.TopDirectoryOnly);
		}

		public static String GetEpisodeListViewName(this Episode episode)
		{
			var status = episode.GetDownloadStatus();
			// Every prefix is three characters wide so names line up: # for downloaded, * for
			// downloading, blanks otherwise.
			var retVal = "   " + episode.Name;
			if (status == DownloadStatus.Downloaded)
			{
				retVal = "#  " + episode.Name;
			}
			else if (status == DownloadStatus.Downloading)
			{
				retVal = "*  " + episode.Name;
			}
			return retVal;
		}

		public static String GetEpisodeToolTipName(this Episode episode)
		{
			String retVal = episode.Name;
			if (episode.GetDownloadStatus() == DownloadStatus.Downloaded && episode.GetDownloadedImageCount() > 0)
			{
				retVal = episode.Name + "（下载完成）";
			}
			else if (episode.GetDownloadStatus() == DownloadStatus.Downloading)
			{
				retVal = episode.Name + "（下载中）";
			}
			return retVal;
		}

		public static void CreateDirectoryIfNotExit(this Episode episode)
		{
			episode.GetPath();
		}

		/// <summary>
		/// Makes only two changes. A missing folder resets any non-Initial status and the
		/// downloaded count. An existing folder lets an Initial episode move forward based on the
		/// files found; any other case is left unchanged.
		/// </summary>
		public static void RefreshDownloadStatus(this Episode episode)
		{
			if (!episode.IsPathExists() && episode.GetDownloadStatus() != DownloadStatus.Initial)
			{
				episode.SetDownloadStatus(DownloadStatus.Initial);
				episode.SetDownloadedImageCount(0);
				return;
			}
			if (episode.IsPathExists() && episode.GetDownloadStatus() == DownloadStatus.Initial)
			{
				var filePaths = episode.ImageFilePaths();
				if (!(filePaths != null && filePaths.Length > 0))
				{
					return;
				}
				int imageCount = 0;
				foreach (var filePath in filePaths)
				{
					if (PathHelper.IsImagePath(filePath))
					{
						imageCount++;
					}
					// .cdl is the suffix ImageExtension.GetTempPath adds, so any such file marks
					// the episode as still downloading.
					if (".cdl".Equals(Path.GetExtension(filePath)))
					{
						episode.SetDownloadStatus(DownloadStatus.Downloading);
					}
				}
				// Runs after the loop and overrides Downloading: a total of 20 with 20 image files
				// plus one leftover .cdl ends as Downloaded.
				if (episode.GetTotalImageCount() == imageCount)
				{
					episode.SetDownloadStatus(DownloadStatus.Downloaded);
				}
			}
		}
	}
}
