/*
 * Builds file-system paths for an episode from its comic folder and a name made of the zero-padded
 * index and the cleaned episode name, with an A prefix for sample episodes. GetPath returns the
 * episode folder, the local property file sits inside a folder of that same name, and the store
 * copy sits directly in the comic's backup folder.
 */
using System.IO;
using WelreZa.Configuration.Property;
using WelreZa.Core.Model;
using WelreZa.Utilities;
using IxbeVo.IO;

namespace WelreZa.Core.Extension
{
    public static class EpisodeExtension4Config
    {
        public static string GetPath(this Episode episode)
        {
            string comicPath = episode.Comic.GetPath();
            string cleanName = FileHelper.ClearFileName(episode.Name);
            // For example, index 7 and a name that cleans to "Ch7" give "007_Ch7"; D3 pads to at
            // least three digits, so index 1234 stays "1234".
            string path      = string.Format("{0:D3}_{1}", episode.Index, cleanName);
            if (episode.Type == EpisodeType.Sample)
            {
                // A sample episode with index 7 becomes "A007_Ch7", so it never shares a folder
                // with the normal episode of the same index.
                path = string.Format("A{0}", path);
            }

            return Path.Combine(comicPath, path);
        }

        public static string GetPropertyLocalFileName(this Episode episode)
        {
            string comicPath = episode.Comic.GetPath();
            string cleanName = FileHelper.ClearFileName(episode.Name);
            string path      = string.Format("{0:D3}_{1}", episode.Index, cleanName);
            if (episode.Type == EpisodeType.Sample)
            {
                path = string.Format("A{0}", path);
            }

            string fileName = string.Format("{0}{1}", path, EpisodePropertyLoader.EpisodePropertyFileExt);
            // The result is comicPath/007_Ch7/007_Ch7.ep, so the file sits inside the episode
            // folder rather than beside it.
            return PathEx.Combine(comicPath, path, fileName);
        }

        public static string GetPropertyStoreFileName(this Episode episode)
        {
            string comicPath = episode.Comic.GetEpisodePropertyBackupFolder();
            string cleanName = FileHelper.ClearFileName(episode.Name);
            string path      = string.Format("{0:D3}_{1}", episode.Index, cleanName);
            if (episode.Type == EpisodeType.Sample)
            {
                path = string.Format("A{0}", path);
            }

            string fileName = string.Format("{0}{1}", path, EpisodePropertyLoader.EpisodePropertyFileExt);
            // The result has no episode subfolder, just backupFolder/007_Ch7.ep, so two episodes
            // whose index and cleaned name match would share one store file.
            return PathEx.Combine(comicPath, fileName);
        }
    }
}
