/*
 * Builds a comic's file paths from its cleaned name, its site name and the configured folders. The
 * comic folder is "name[site]" under the comics folder. That folder holds the ".cep" episode
 * backup folder and the "name[site].cp" download property file. The main property file is named by
 * UUID in the property folder. Covers are cached in the covers folder as "name_file".
 */
using System.IO;
using WelreZa.Configuration;
using WelreZa.Core.Model;
using WelreZa.Utilities;
using IxbeVo.IO;

namespace WelreZa.Core.Extension
{
	public static class ComicExtension4Config
	{
		private const string ComicPropertyFileExt = ".cp";
		private const string EpisodeBackupFolderName = ".cep";
		private const string CoverNameFormat = "{0}_{1}";
		
		public static string GetPath(this Comic comic)
		{
			string comicName = FileHelper.ClearFileName(comic.Name.Name);
			// For example, a cleaned name "One" on site "Abc" gives the folder "One[Abc]".
			string comicFolderName = string.Format("{0}[{1}]", comicName, comic.Site.Name);
			return Path.Combine(Config.ComicsFolder, comicFolderName);
		}

		public static string GetEpisodePropertyBackupFolder(this Comic comic)
		{
			string comicName = FileHelper.ClearFileName(comic.Name.Name);
			string comicFolderName = string.Format("{0}[{1}]", comicName, comic.Site.Name);
			return PathEx.Combine(Config.ComicsFolder, comicFolderName, EpisodeBackupFolderName);
		}

		public static string GetPropertyFileName(this Comic comic)
		{
			string propFileName = string.Format("{0}{1}", comic.UUID, ComicPropertyFileExt);
			return Path.Combine(Config.ComicPropertyFolder, propFileName);
		}

		public static string GerDownloadPropertyFileName(this Comic comic)
		{
			string comicName = FileHelper.ClearFileName(comic.Name.Name);
			string comicFolderName = string.Format("{0}[{1}]", comicName, comic.Site.Name);
			string propFileName = string.Format("{0}{1}", comicFolderName, ComicPropertyFileExt);
			return PathEx.Combine(Config.ComicsFolder, comicFolderName, propFileName);
		}

		public static string GetCoverPath(this Comic comic)
		{
			// Without a cover URL the result is an empty string, not a path.
			if (comic.CoverImageUrl == null)
			{
				return string.Empty;	
			}
			string coverFileName = Path.GetFileName(comic.CoverImageUrl.AbsolutePath);
			string comicName = FileHelper.ClearFileName(comic.Name.Name);
			string cachedCoverFileName = string.Format(CoverNameFormat, comicName, coverFileName);
			return Path.Combine(Config.CoversFolder, cachedCoverFileName);
		}

		public static string GetCoverPath(this Comic comic, string coverUrl)
		{
			// The raw string is used rather than a parsed Uri, so the part after the last
			// separator is taken exactly as given.
			string coverFileName = Path.GetFileName(coverUrl);
			string comicName = FileHelper.ClearFileName(comic.Name.Name);
			string cachedCoverFileName = string.Format(CoverNameFormat, comicName, coverFileName);
			return Path.Combine(Config.CoversFolder, cachedCoverFileName);
		}
	}
}
