using System.Collections.Generic;
using System.IO;
using IxbeVo.IO;
using WelreZa.Configuration.Enum;
using WelreZa.Configuration.Property;
using WelreZa.Core.Model;
using WelreZa.Utilities;

namespace WelreZa.Core.Extension
{
    public static class EpisodeDeduceExtension
    {
        /// <summary>
        /// The trailing wildcard matches any extension or suffix after the padded index.
        /// </summary>
        const string FileNameFormat="{0}_{1:D3}*";

        /// <summary>
        /// Holds keys of episodes started in this run; only presence matters, never the value.
        /// </summary>
        static readonly Dictionary<EpisodePropertyKey,bool> EpisodeStartDict=
            new Dictionary<EpisodePropertyKey,bool>();

        /// <summary>
        /// Same presence-only set for episodes marked new; unlike the start set it is not locked.
        /// </summary>
        static readonly Dictionary<EpisodePropertyKey,bool> EpisodeIsNew=
            new Dictionary<EpisodePropertyKey,bool>();

        public static bool IsNew(this Episode episode)
        {
            return EpisodeIsNew.ContainsKey(episode.GetPropertyKey());
        }

        public static void SetIsNew(this Episode episode,bool value)
        {
            if(value)
            {
                // Indexer assignment adds or overwrites, so marking twice does no harm.
                EpisodeIsNew[episode.GetPropertyKey()]=true;
            }
            else
            {
                EpisodeIsNew.Remove(episode.GetPropertyKey());
            }
        }

        ///<summary>
        /// 返回集是否已经解析
        ///</summary>
        ///<returns>如果已解析返回true,否则返回false</returns>
        public static bool IsFilled(this Episode episode)
        {
            // A null or empty image list both count as not parsed.
            return episode.Images!=null&&episode.Images.Count>0;
        }

        /// <summary>
        /// Returns whether the episode has existing directory.
        /// </summary>
        /// <param name="episode">The episode.</param>
        /// <returns>
        /// If the directory exits,returns <c>true</c>.
        /// Otherwise returns <c>false</c>.
        /// </returns>
        public static bool IsDirectoryExists(this Episode episode)
        {
            // Null episodes are treated as having no directory instead of throwing.
            if(episode==null)
                return false;

            return Directory.Exists(episode.GetPath());
        }

        /// <summary>
        /// Returns whether the image has existing file.
        /// </summary>
        /// <param name="comic">The comic.</param>
        /// <param name="episodeName">The episode name.</param>
        /// <param name="episodeIndex">The episode index.</param>
        /// <param name="imageIndex">The image index.</param>
        /// <returns>
        /// If the file exits,returns <c>true</c>.
        /// Otherwise returns <c>false</c>.
        /// </returns>
        public static bool IsImageExist(this Comic comic,string episodeName,int episodeIndex,int imageIndex)
        {
            string comicPath=comic.GetPath();
            episodeName=episodeName.ClearFileName();
            // Episode folders are named by padded index then name, e.g. index 4 and "Ch1" give
            // "004_Ch1".
            string fullName=string.Format("{0:D3}_{1}",episodeIndex,episodeName);
            // An "A" prefix marks the alternative incomplete folder, checked only when the plain
            // one is missing.
            string incompFullName=string.Format("A{0}",fullName);

            string episodePath=Path.Combine(comicPath,fullName);
            string incompEpisodePath=Path.Combine(comicPath,incompFullName);
            // Files are numbered from one, so image index 0 looks for "Ch1_001*".
            string filename=string.Format(FileNameFormat,episodeName,imageIndex+1);
            // Any IO error while probing is read as "not present".
            try
            {
                if(Directory.Exists(episodePath))
                    return DirectoryEx.AnyImageFile(episodePath,filename);

                if(Directory.Exists(incompEpisodePath))
                    return DirectoryEx.AnyImageFile(incompEpisodePath,filename);
            }
            catch { }

            return false;
        }

        ///<summary>
        /// 获取集是否已被执行
        ///</summary>
        ///<returns>返回集是否已被执行</returns>
        public static bool HasStartedAfterRun(this Episode episode)
        {
            return EpisodeStartDict.ContainsKey(episode.GetPropertyKey());
        }

        ///<summary>
        /// 设置集是否已被执行
        ///</summary>
        public static void SetStartedAfterRun(this Episode episode,bool value)
        {
            // Locks the set itself, so concurrent start flags stay consistent.
            lock(EpisodeStartDict)
            {
                if(value)
                {
                    if(EpisodeStartDict.ContainsKey(episode.GetPropertyKey()))
                        EpisodeStartDict[episode.GetPropertyKey()]=true;
                    else
                        EpisodeStartDict.Add(episode.GetPropertyKey(),true);
                }
                else
                {
                    if(EpisodeStartDict.ContainsKey(episode.GetPropertyKey()))
                        EpisodeStartDict.Remove(episode.GetPropertyKey());
                }
            }
        }


        /// <summary>
        /// Determine whether should the episode in some downloading session.
        /// </summary>
        /// <param name="episode">The episode.</param>
        /// <returns>If the episode should be in some session,returns <c>true</c>.Otherwise returns <c>false</c>.</returns>
        public static bool ShouldInSession(this Episode episode)
        {
            // Excludes errored, completed and default-status episodes; everything else should join
            // a session.
            var status=episode.GetDownloadStatus();
            return status.IsNot(DownloadStatus.OnError,DownloadStatus.Complete,default(DownloadStatus));
        }

        /// <summary>
        /// Determine whether should the episode not in some downloading session.
        /// </summary>
        /// <param name="episode">The episode.</param>
        /// <returns>If the episode should not be in some session,returns <c>true</c>.Otherwise returns <c>false</c>.</returns>
        public static bool ShouldNotInSession(this Episode episode)
        {
            var status=episode.GetDownloadStatus();
            // This is not the exact inverse of ShouldInSession: NotDone is excluded here and
            // OnError is not listed, so some statuses fall under both or neither.
            return status.IsAny(DownloadStatus.Complete,DownloadStatus.NotDone,default(DownloadStatus));
        }

        public static void Reset()
        {

        }
    }
}
