/*
 * Keeps per-episode download state in two in-memory dictionaries, keyed by the comic's UUID plus a
 * hash of the episode name and guarded by one shared lock. Persistent values such as download
 * status and image counts go through SetProperty. SetProperty creates entries on demand, applies a
 * filter-then-modify change, and counts changes per entry and in a shared total. Once that total
 * reaches five, it writes the entry through EpisodePropertyLoader. Immediate values (total image
 * count copy, log ID) stay only in their dictionary and outlive RemoveProperty. LoadProperty fills
 * the persistent map from a local file, a store file or global storage, while SaveProperty and
 * Save flush pending counts.
 */
using WelreZa.Configuration;
using WelreZa.Configuration.Enum;
using WelreZa.Core.Extension;
using WelreZa.Core.Model;
using IxbeVo.IO;
using System;
using System.Collections.Generic;
using System.IO;

namespace WelreZa.Configuration.Property {
    public static class EpisodePropertyExtension {
        /// <summary>
        /// One lock covers both dictionaries and _totalChangeCount; nested calls such as
        /// RemoveProperty into SetImmediateProperty re-enter it on the same thread, which Monitor
        /// allows.
        /// </summary>
        private static readonly object Locker = new object();
        /// <summary>
        /// Sum of unsaved changes across all entries; every save subtracts the saved entry's own
        /// ChangeCount, so the sum stays equal to the per-entry counts added together.
        /// </summary>
        private static int _totalChangeCount;
        private static Dictionary<EpisodePropertyKey, EpisodeProperty> EpisodeProperties { get; set; }
        = new Dictionary<EpisodePropertyKey, EpisodeProperty>();
        private static Dictionary<EpisodePropertyKey, EpisodeImmediateProperty> EpisodeImmediateProperties { get; set; }
        = new Dictionary<EpisodePropertyKey, EpisodeImmediateProperty>();

        /// <summary>
        /// Returns the live dictionary, so reading it from outside does not take Locker.
        /// </summary>
        public static Dictionary<EpisodePropertyKey, EpisodeProperty> EpisodesProperties {
            get { return EpisodeProperties; }
        }

        /// <summary>
        /// Raised from inside the SetProperty modifier, so handlers run while Locker is held.
        /// </summary>
        public static event Action<Episode, DownloadStatus> EpisodeDownloadStatusChange;

        /// <summary>
        /// Dereferences episode.Comic without checking; the Get/Set helpers run CheckEpisode first,
        /// and other callers must pass an episode with a Comic.
        /// </summary>
        public static EpisodePropertyKey GetPropertyKey(this Episode episode) {
            return new EpisodePropertyKey(episode.Comic.UUID, episode.GetEpisodeID());
        }

        private static bool CheckEpisode(Episode episode) {
            if (episode == null) return false;
            if (episode.Comic == null) return false;
            return true;
        }

        /// <summary>
        /// Returns null for an invalid episode or when no entry has been loaded or created yet; it
        /// never creates one.
        /// </summary>
        public static EpisodeProperty GetProperty(this Episode episode) {
            lock (Locker) {
                if (!CheckEpisode(episode)) return null;
                var epKey = GetPropertyKey(episode);
                EpisodeProperty ep;
                EpisodeProperties.TryGetValue(epKey, out ep);
                return ep;
            }
        }
        /// <summary>
        /// The filter sees the entry after creation and ID refresh; the modifier runs only when the
        /// filter returns true. With ignoreChange the change stays in memory but is never counted
        /// toward a save.
        /// </summary>
        private static void SetProperty(this Episode episode, Func<EpisodeProperty, bool> filter, Action<EpisodeProperty> modifier, bool ignoreChange = false) {
            lock (Locker) {
                if (!CheckEpisode(episode)) return;
                var epKey = GetPropertyKey(episode);
                EpisodeProperty ep;
                // A missing entry is created with both file names so a later save knows where to
                // write.
                if (!EpisodeProperties.TryGetValue(epKey, out ep)) {
                    ep = new EpisodeProperty {
                        LocalFileName = episode.GetPropertyLocalFileName(),
                        StoreFileName = episode.GetPropertyStoreFileName()
                    };
                    EpisodeProperties.Add(epKey, ep);
                }
                else if (string.IsNullOrEmpty(ep.LocalFileName)) {
                    // An entry lacking a local file name gets both names recomputed from the
                    // episode.
                    ep.LocalFileName = episode.GetPropertyLocalFileName();
                    ep.StoreFileName = episode.GetPropertyStoreFileName();
                }
                // IDs are rewritten on every call so the entry always matches its dictionary key.
                ep.ComicID = epKey.ComicID;
                ep.EpisodeID = epKey.EpisodeID;
                if (filter(ep)) {
                    modifier(ep);
                    if (!ignoreChange) {
                        ep.ChangeCount++;
                        _totalChangeCount++;
                        //当添加到5次的时候就执行一次存储
                        if (_totalChangeCount >= 5) {
                            // The threshold is global, but only the entry being changed is saved.
                            // Example: A holds 4 changes and B gets 1, so the total is 5; B is
                            // saved and the total drops to 4, and A's next change reaches 5 and
                            // saves A.
                            EpisodePropertyLoader.SaveEpisodeProperty(ep);
                            _totalChangeCount -= ep.ChangeCount;
                            ep.ChangeCount = 0;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Pending changes are dropped unsaved. TotalImageCount is first copied into the immediate
        /// map, so GetTotalImageCount can still answer after the entry is gone.
        /// </summary>
        public static void RemoveProperty(this Episode episode) {
            lock (Locker) {
                var epKey = GetPropertyKey(episode);
                EpisodeProperty ep;
                if (!EpisodeProperties.TryGetValue(epKey, out ep)) return;
                episode.SetImmediateProperty(eip => true, eip => {
                    eip.TotalImageCount = ep.TotalImageCount;
                });
                _totalChangeCount -= ep.ChangeCount;
                EpisodeProperties.Remove(epKey);
            }
        }

        /// <summary>
        /// Returns null for an invalid episode or an unknown key, without creating an entry.
        /// </summary>
        private static EpisodeImmediateProperty GetImmediateProperty(Episode episode) {
            lock (Locker) {
                if (!CheckEpisode(episode)) return null;
                var epKey = GetPropertyKey(episode);
                EpisodeImmediateProperty eip;
                EpisodeImmediateProperties.TryGetValue(epKey, out eip);
                return eip;
            }
        }
        /// <summary>
        /// Creates the immediate entry on demand; nothing here is counted or saved.
        /// </summary>
        private static void SetImmediateProperty(this Episode episode,
            Func<EpisodeImmediateProperty, bool> filter, Action<EpisodeImmediateProperty> modifier) {
            lock (Locker) {
                if (!CheckEpisode(episode)) return;
                var episodePropertyKey = GetPropertyKey(episode);
                EpisodeImmediateProperty eip;
                if (!EpisodeImmediateProperties.TryGetValue(episodePropertyKey, out eip)) {
                    eip = new EpisodeImmediateProperty();
                    EpisodeImmediateProperties.Add(episodePropertyKey, eip);
                }
                if (filter(eip)) {
                    modifier(eip);
                }
            }
        }

        /// <summary>
        /// Writes the entry whenever it exists, even with no pending changes, then clears its count
        /// from the total.
        /// </summary>
        public static void SaveProperty(this Episode episode) {
            lock (Locker) {
                var epKey = GetPropertyKey(episode);
                EpisodeProperty epInfo;
                if (EpisodeProperties.TryGetValue(epKey, out epInfo)) {
                    EpisodePropertyLoader.SaveEpisodeProperty(epInfo);
                    _totalChangeCount -= epInfo.ChangeCount;
                    epInfo.ChangeCount = 0;
                }
            }
        }
        /// <summary>
        /// Source order is local file, then store file, then global storage. A non-null result
        /// replaces any in-memory entry for the key, and a null result leaves the map unchanged.
        /// </summary>
        public static void LoadProperty(this Episode episode) {
            lock (Locker) {
                var fileName = episode.GetPropertyLocalFileName(); ;
                var storeFileName = episode.GetPropertyStoreFileName();
                var epKey = episode.GetPropertyKey();
                EpisodeProperty ep;
                if (File.Exists(fileName)) {//判断正在下载/下载出错/下载完成的文件
                    ep = EpisodePropertyLoader.LoadEpisodePropertyFromFile(fileName);
                    var epDir = Path.GetDirectoryName(storeFileName);
                    // The local file is moved only if the hidden store directory could be created;
                    // it has already been read either way.
                    if (DirectoryEx.TryCreate(epDir, (dirInfo) => {
                        dirInfo.Attributes = FileAttributes.Hidden;
                    })) {
                        FileEx.TryMove(fileName, storeFileName, FileEx.IsNew);
                    }
                }
                else if (File.Exists(storeFileName)) {
                    ep = EpisodePropertyLoader.LoadEpisodePropertyFromFile(storeFileName);
                }
                else {
                    ep = EpisodePropertyLoader.LoadEpisodePropertyFromGlobal(episode);
                }
                if (ep != null) {
                    // Both file names are set to the computed paths, whichever source the data
                    // came from.
                    ep.LocalFileName = fileName;
                    ep.StoreFileName = storeFileName;
                    ep.ComicID = epKey.ComicID;
                    ep.EpisodeID = epKey.EpisodeID;
                    EpisodeProperties[epKey] = ep;
                }
            }
        }
        /// <summary>
        /// Only entries with pending changes are written; a fully saved set brings the total back
        /// to zero.
        /// </summary>
        public static void Save() {
            lock (Locker) {
                foreach (var kv in EpisodeProperties) {
                    if (kv.Value.ChangeCount > 0) {
                        EpisodePropertyLoader.SaveEpisodeProperty(kv.Value);
                        _totalChangeCount -= kv.Value.ChangeCount;
                        kv.Value.ChangeCount = 0;
                    }
                }
            }
        }

        /// <summary>
        /// True only when an entry exists and has changes not yet saved.
        /// </summary>
        public static bool IsPropertyChange(this Episode episode) {
            var epInfo = episode.GetProperty();
            return (epInfo != null) && epInfo.ChangeCount > 0;
        }

        /// <summary>
        /// Episodes of one comic whose names are equal, or whose hashes collide, share the same
        /// key.
        /// </summary>
        public static int GetEpisodeID(this Episode episode) {
            return episode.Name.GetHashCode();
        }

        public static DownloadStatus GetDownloadStatus(this Episode episode) {
            var ep = episode.GetProperty();
            if (ep != null) return ep.DownloadStatus;
            //如果正在下载或者等待下载，而且下载到一半程序崩了，再启动时，Core工程里Comic的property是没有的，但却有下载的图片
            //下载到一半暂停了，下载中心界面就会因为Episode Property没设置DownloadStatus为暂停而出问题。
            //因此，此处返回一个值，以配合CDC的可下载性检验。
            //Dictionary里没有DownloadStatus，则先返回NotStarted，以后一定会被CDC再处理，设置为Paused
            return DownloadStatus.NotStarted;
        }

        /// <summary>
        /// An unchanged status fails the filter, so nothing is counted and no event fires.
        /// </summary>
        public static void SetDownloadStatus(this Episode episode, DownloadStatus value,
            bool notify = true, bool ignoreChange = false) {

            episode.SetProperty(
                epInfo => epInfo.DownloadStatus != value,
                epInfo => {
                    epInfo.DownloadStatus = value;
                    if (notify && EpisodeDownloadStatusChange != null) {
                        EpisodeDownloadStatusChange(episode, value);
                    }
                }, ignoreChange
            );
        }
        /// <summary>
        /// The filter always passes. A zero count is bumped inside the modifier and SetProperty
        /// bumps it again, so a fresh entry ends at ChangeCount 2 and the total rises by 2; an
        /// entry at 3 ends at 4.
        /// </summary>
        public static void SetDownloadStatusForce(this Episode episode, DownloadStatus value, bool notify = true) {
            episode.SetProperty(
                epInfo => true,
                epInfo => {
                    epInfo.DownloadStatus = value;
                    if (epInfo.ChangeCount == 0) {
                        epInfo.ChangeCount++;
                        _totalChangeCount++;
                    }
                    if (notify && EpisodeDownloadStatusChange != null) {
                        EpisodeDownloadStatusChange(episode, value);
                    }
                }, false);
        }
        /// <summary>
        /// Returns 0 when no entry exists.
        /// </summary>
        public static int GetDownloadedImageCount(this Episode episode) {
            var ep = episode.GetProperty();
            if (ep != null) return ep.DownloadedImageCount;

            return 0;
        }

        /// <summary>
        /// With ignoreChange the value is kept in memory but not scheduled for saving.
        /// </summary>
        public static void SetDownloadedImageCount(this Episode episode, int value, bool ignoreChange = false) {
            episode.SetProperty(
                epInfo => epInfo.DownloadedImageCount != value,
                epInfo => epInfo.DownloadedImageCount = value, ignoreChange
            );
        }

        /// <summary>
        /// Falls back in order: persistent count if above 0, immediate count if above 0, then the
        /// comic's own record.
        /// </summary>
        public static int GetTotalImageCount(this Episode episode) {
            var ep = episode.GetProperty();
            if (ep != null && ep.TotalImageCount > 0) return ep.TotalImageCount;
            var eip = GetImmediateProperty(episode);
            if (eip != null && eip.TotalImageCount > 0) return eip.TotalImageCount;

            return episode.Comic.GetEpisodeTotalImageCount(episode);
        }

        /// <summary>
        /// A zero value is ignored. Otherwise the value goes to all three stores, but only the
        /// persistent one counts a change, and only when the value differs.
        /// </summary>
        public static void SetTotalImageCount(this Episode episode, int value) {
            if (value == 0) return;
            episode.SetProperty(
                epInfo => epInfo.TotalImageCount != value,
                epInfo => {
                    epInfo.TotalImageCount = value;
                }
            );
            episode.SetImmediateProperty(
                eip => true,
                eip => {
                    eip.TotalImageCount = value;
                }
            );

            episode.Comic.SetEpisodeTotalImageCount(episode, value);
        }

        /// <summary>
        /// Returns -1 when no immediate entry exists for the episode.
        /// </summary>
        public static int GetLogId(this Episode episode) {
            var eip = GetImmediateProperty(episode);
            if (eip != null) return eip.LogID;
            return -1;
        }

        /// <summary>
        /// The log ID lives only in the immediate map and is never handed to the loader.
        /// </summary>
        public static void SetLogId(this Episode episode, int value) {
            episode.SetImmediateProperty(
                eip => eip.LogID != value,
                eip => eip.LogID = value);
        }
    }
}
