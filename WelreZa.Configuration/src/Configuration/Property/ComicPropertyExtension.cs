/*
 * Keeps per-comic state in three in-memory tables keyed by the comic's UUID, and exposes it as
 * Comic extension getters and setters. Persistent settings (favorite, reading position, order,
 * score, offline snapshot) and download task state are written to files through
 * ComicPropertyLoader. Cloud-derived immediate values stay in memory only. Every accessor goes
 * through private Get/Set helpers that share one lock, create a missing entry on set, run a change
 * filter and count changes in per-entry and global counters that decide when a write happens; Save
 * flushes what is still pending. Load replaces the two persisted tables at startup, after which
 * LoadProperties reads from file only the entries still missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelreZa.Core.Model;
using WelreZa.Configuration.Enum;
using WelreZa.Core.Extension;
using WelreZa.Core;
using WelreZa.Utilities;

namespace WelreZa.Configuration.Property
{
    public static class ComicPropertyExtension
    {
        /// <summary>
        /// The one lock guarding all three dictionaries and _totalChangeCount. Nested calls take it
        /// again, such as GetProperty inside LoadProperties or SetProperty inside
        /// SetCloudReadProperty; this works because a C# lock can be re-entered by the thread that
        /// already holds it.
        /// </summary>
        private static readonly object Locker = new object();
        /// <summary>
        /// The number of changes, across both ComicProperties and WelreZaloadProperties, that
        /// were counted but not yet written.
        /// </summary>
        private static int _totalChangeCount;
        /// <summary>
        /// Not readonly because Load swaps in the dictionaries built by ComicPropertyLoader. Every
        /// entry is keyed by the comic's UUID.
        /// </summary>
        private static Dictionary<int, ComicProperty> _comicProperties = new Dictionary<int,ComicProperty>();
        private static Dictionary<int, WelreZaloadProperty> _welreZaloadProperties = new Dictionary<int, WelreZaloadProperty>();
        // 漫画不需要存储的常用属性，存储临时属性（如果存储到本地，会引起性能问题）
        private static readonly Dictionary<int, ComicImmediateProperty> _comicImmediateProperties = new Dictionary<int, ComicImmediateProperty>();

        // 漫画的配置属性: 容易导致程序挂，需要手动存储; 需要存储到本地，下次还原; 可以根据设置由云端传输
        private static Dictionary<int, ComicProperty> ComicProperties
        {
            get { return _comicProperties; }
        }
        // 漫画任务属性; 这个保证程序在任务没有结束，挂了，还能保存; 只能在内存里面，不需要存储到本地，也不需要传输
        private static Dictionary<int, WelreZaloadProperty> WelreZaloadProperties
        {
            get { return _welreZaloadProperties; }
        }
        // 漫画的即时属性; 能通过云盘基准属性推算的属性（如漫画只有20话，但却有20个漫画状态属性）; 
        // 存储临时属性（如果存储到本地，会引起性能问题），只能在内存里面，不需要存储到本地，也不需要传输
        private static Dictionary<int, ComicImmediateProperty> ComicImmediateProperties
        {
            get { return _comicImmediateProperties; }
        }

        // 查看任务属性
        public static Dictionary<int, WelreZaloadProperty> ComicsDownloadProperties
        {
            // Returns the same dictionary object that the setters change under Locker, not a copy,
            // so callers read it without taking the lock. After Load has run it returns the
            // replacement dictionary.
            get { return _welreZaloadProperties; }
        }

        // 返回_comicProperties/_welreZaloadProperties
        #region GetProperties
        /// <summary>
        /// 得到漫画属性
        /// </summary>
        /// <param name="comic"></param>
        /// <returns></returns>
        private static ComicProperty GetProperty(Comic comic)
        {
            // Returns null when the comic has no entry. Getters treat null as "use the default"
            // instead of creating an entry, so reading never grows the table.
            lock (Locker)
            {
                ComicProperty prop;
                ComicProperties.TryGetValue(comic.UUID, out prop);
                return prop;
            }
        }

        /// <summary>
        /// 设置漫画属性
        /// </summary>
        /// <param name="comic"></param>
        /// <param name="filter"></param>
        /// <param name="modifier"></param>
        private static void SetProperty(Comic comic, Func<ComicProperty, bool> filter, Action<ComicProperty> modifier)
        {
            lock (Locker)
            {
                ComicProperty prop;
                ComicProperties.TryGetValue(comic.UUID, out prop);
                // Setters create the entry on demand, so a call whose filter later returns false
                // still leaves a new, empty property in the dictionary.
                if (prop == null)
                {
                    prop = new ComicProperty();
                    ComicProperties[comic.UUID] = prop;
                }
                // The file name is derived from the comic only once. An entry loaded from disk or
                // created earlier keeps the name it already has.
                if (string.IsNullOrEmpty(prop.FileName))
                {
                    prop.FileName = comic.GetPropertyFileName();
                }

                // 在这里设置漫画索引(这是根据Url计算出来的)就表示只计算一次漫画索引，并且在此时将漫画Url与漫画索引联系起来
                prop.ComicID = comic.UUID;
                // Most filters compare the stored value with the requested one, so setting an
                // unchanged value neither counts a change nor triggers a write. Setters that pass
                // a filter of true always count one.
                if (filter(prop))
                {
                    modifier(prop);
                    prop.ChangeCount++;
                    _totalChangeCount++;

                    // Worked example: with _totalChangeCount at 0, changing comic A makes it 1 and
                    // nothing is written. A following change to comic B makes it 2, so B alone is
                    // written and its count of 1 is subtracted, leaving 1 for A's unwritten
                    // change.
                    if (_totalChangeCount >= 2)
                    {
                        // 确保存储成功，不管CLoud.SetComcProperty是否有效
                        ComicPropertyLoader.SaveComicProperty(prop);
                        // Only this entry's own pending count leaves the total, so changes pending
                        // on other entries stay counted until their own write or Save().
                        _totalChangeCount -= prop.ChangeCount;
                        prop.ChangeCount = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Drops the comic's persistent property from memory together with any unwritten changes,
        /// and writes nothing. Its pending count is taken out of the total so the shared counter
        /// still matches the remaining entries.
        /// </summary>
        public static void RemoveProperty(this Comic comic)
        {
            lock (Locker)
            {
                ComicProperty prop;
                if (!ComicProperties.TryGetValue(comic.UUID, out prop))
                {
                    return;
                }
                _totalChangeCount -= prop.ChangeCount;
                ComicProperties.Remove(comic.UUID);
            }
        }

        /// <summary>
        /// Batch variant with three differences from SetProperty: ids with no entry or no file name
        /// are skipped instead of created, no change filter runs, and each touched entry is written
        /// at once with its pending count cleared.
        /// </summary>
        private static void SetProperties(IEnumerable<int> comicIndexs, Action<ComicProperty> modifier)
        {
            lock (Locker)
            {
                foreach (var comicIndex in comicIndexs)
                {
                    ComicProperty prop;
                    ComicProperties.TryGetValue(comicIndex, out prop);
                    if (prop != null && !string.IsNullOrEmpty(prop.FileName))
                    {
                        prop.ComicID = comicIndex;
                        modifier(prop);

                        // 确保存储成功，不管CLoud.SetComcProperty是否有效
                        ComicPropertyLoader.SaveComicProperty(prop);
                        _totalChangeCount -= prop.ChangeCount;
                        prop.ChangeCount = 0;
                    }
                }
            }
        }

        /// <summary>
        /// 获得漫画任务的属性
        /// </summary>
        /// <param name="comic"></param>
        /// <returns></returns>
        private static WelreZaloadProperty GetDownloadProperty(Comic comic)
        {
            // Same lookup rule as GetProperty: null when the comic has no download entry, and
            // nothing is created.
            lock (Locker)
            {
                WelreZaloadProperty prop;
                WelreZaloadProperties.TryGetValue(comic.UUID, out prop);
                return prop;
            }
        }
        /// <summary>
        /// Mirrors SetProperty for the download table, with one difference. The save flag decides
        /// whether the change is counted and written, and a counted change is written at once
        /// instead of waiting for a second one.
        /// </summary>
        private static void SetDownloadProperty(Comic comic, Func<WelreZaloadProperty, bool> filter,
            Action<WelreZaloadProperty> modifier, bool save = true)
        {
            lock (Locker)
            {
                WelreZaloadProperty prop;
                WelreZaloadProperties.TryGetValue(comic.UUID, out prop);
                if (prop == null)
                {
                    prop = new WelreZaloadProperty();
                    WelreZaloadProperties[comic.UUID] = prop;
                }
                if (string.IsNullOrEmpty(prop.FileName))
                {
                    prop.FileName = comic.GerDownloadPropertyFileName();
                }

                // 在这里设置漫画索引(这是根据Url计算出来的)就表示只计算一次漫画索引，并且在此时将漫画Url与漫画索引联系起来
                prop.ComicID = comic.UUID;
                if (filter(prop))
                {
                    modifier(prop);

                    // With save false the modifier's change stays in memory only, and ChangeCount
                    // is not raised. Save() therefore skips this entry unless some other counted
                    // change is pending on it.
                    if (save)
                    {
                        prop.ChangeCount++;
                        _totalChangeCount++;
                        // Because of the increment just before it, this check passes whenever the
                        // total was zero or more beforehand, so counted download changes are
                        // written immediately.
                        if (_totalChangeCount > 0)
                        {
                            // 确保存储成功，不管CLoud.SetComcProperty是否有效
                            ComicPropertyLoader.SaveWelreZaloadProperty(prop);
                            _totalChangeCount -= prop.ChangeCount;
                            prop.ChangeCount = 0;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same as RemoveProperty but for the download table: pending changes are dropped unwritten
        /// and their count leaves the total.
        /// </summary>
        public static void RemoveDownloadProperty(this Comic comic)
        {
            lock (Locker)
            {
                WelreZaloadProperty prop;
                if (!WelreZaloadProperties.TryGetValue(comic.UUID, out prop))
                {
                    return;
                }
                _totalChangeCount -= prop.ChangeCount;
                WelreZaloadProperties.Remove(comic.UUID);
            }
        }

        /// <summary>
        /// Batch variant for download entries. It skips ids with no entry or file name, applies the
        /// modifier without a filter, and writes each touched entry at once.
        /// </summary>
        private static void SetDownloadProperties(IEnumerable<int> comicIndexs, Action<WelreZaloadProperty> modifier)
        {
            lock (Locker)
            {
                foreach (var comicIndex in comicIndexs)
                {
                    WelreZaloadProperty prop;
                    WelreZaloadProperties.TryGetValue(comicIndex, out prop);
                    if (prop != null && !string.IsNullOrEmpty(prop.FileName))
                    {
                        prop.ComicID = comicIndex; //运行时状态
                        modifier(prop);

                        // 确保存储成功，不管CLoud.SetComcProperty是否有效
                        ComicPropertyLoader.SaveWelreZaloadProperty(prop);
                        _totalChangeCount -= prop.ChangeCount;
                        prop.ChangeCount = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Null when the comic has no immediate entry; getters then fall back to their defaults.
        /// </summary>
        private static ComicImmediateProperty GetImmediateProperty(Comic comic)
        {
            lock (Locker)
            {
                ComicImmediateProperty prop;
                ComicImmediateProperties.TryGetValue(comic.UUID, out prop);
                return prop;
            }
        }
        /// <summary>
        /// Same get-or-create and filter steps as SetProperty, but without a file name, a ComicID
        /// stamp or change counting, since these values are never written.
        /// </summary>
        private static void SetImmediateProperty(Comic comic, Func<ComicImmediateProperty, bool> filter,
            Action<ComicImmediateProperty> modifier)
        {
            lock (Locker)
            {
                ComicImmediateProperty prop;
                ComicImmediateProperties.TryGetValue(comic.UUID, out prop);
                if (prop == null)
                {
                    prop = new ComicImmediateProperty();
                    ComicImmediateProperties[comic.UUID] = prop;
                }
                if (filter(prop))
                {
                    modifier(prop);
                }
            }
        }
        /// <summary>
        /// Unlike SetImmediateProperty, this never creates an entry: a comic without an immediate
        /// property is left untouched.
        /// </summary>
        private static void ModifyImmediateProperty(Comic comic, Action<ComicImmediateProperty> modifier)
        {
            lock (Locker)
            {
                ComicImmediateProperty prop;
                ComicImmediateProperties.TryGetValue(comic.UUID, out prop);
                if (prop != null)
                {
                    modifier(prop);
                }
            }
        }
        private static void ModifyImmediateProperties(IEnumerable<int> comicIndexs, Action<ComicImmediateProperty> modifier)
        {
            lock (Locker)
            {
                // The Where query is lazy and runs inside the lock. Any and foreach each evaluate
                // it, but both only read keys while the modifier changes values, so the dictionary
                // is not altered during enumeration. Ids without an entry simply match nothing.
                var comicImmediateProperties = ComicImmediateProperties.Where(cip => comicIndexs.Contains(cip.Key));
                if (comicImmediateProperties.Any())
                {
                    foreach (var cip in comicImmediateProperties)
                    {
                        modifier(cip.Value);
                    }
                }
            }
        }
        private static void ModifyAllImmediateProperties(Action<ComicImmediateProperty> modifier)
        {
            lock (Locker)
            {
                // The live dictionary is walked directly. The modifier only changes values, never
                // keys, so enumeration is not disturbed.
                var comicImmediateProperties = ComicImmediateProperties;
                if (comicImmediateProperties.Any())
                {
                    foreach (var cip in comicImmediateProperties)
                    {
                        modifier(cip.Value);
                    }
                }
            }
        }
        /// <summary>
        /// Touches only comics that already have an immediate entry; unknown ids are skipped rather
        /// than created.
        /// </summary>
        private static void SetImmediateProperties(IEnumerable<int> comicIndexs, Action<ComicImmediateProperty> modifier)
        {
            lock (Locker)
            {
                foreach (var comicIndex in comicIndexs)
                {
                    ComicImmediateProperty prop;
                    ComicImmediateProperties.TryGetValue(comicIndex, out prop);
                    if (prop != null)
                    {
                        modifier(prop);  //运行时状态
                    }
                }
            }
        }
        #endregion


        /// <summary>
        /// Writes the comic's persistent property whether or not it has pending changes, then
        /// removes its count from the total. A comic without an entry is ignored.
        /// </summary>
        public static void SaveProperty(this Comic comic)
        {
            lock (Locker)
            {
                ComicProperty prop;
                ComicProperties.TryGetValue(comic.UUID, out prop);
                if (prop != null)
                {
                    // 确保存储成功，不管CLoud.SetComcProperty是否有效
                    ComicPropertyLoader.SaveComicProperty(prop);
                    _totalChangeCount -= prop.ChangeCount;
                    prop.ChangeCount = 0;
                }
            }
        }

        /// <summary>
        /// Download counterpart of SaveProperty; it also persists flags that were changed with save
        /// set to false.
        /// </summary>
        public static void SaveDownloadProperty(this Comic comic)
        {
            lock (Locker)
            {
                WelreZaloadProperty prop;
                WelreZaloadProperties.TryGetValue(comic.UUID, out prop);
                if (prop != null)
                {
                    // 确保存储成功，不管CLoud.SetComcProperty是否有效
                    ComicPropertyLoader.SaveWelreZaloadProperty(prop);
                    _totalChangeCount -= prop.ChangeCount;
                    prop.ChangeCount = 0;
                }
            }
        }

        /// <summary>
        /// Flushes every entry in both persisted tables whose ChangeCount is above zero. After it
        /// returns, the total holds only what is left, normally zero.
        /// </summary>
        public static void Save()
        {
            lock (Locker)
            {
                // Resetting ChangeCount on a value while the lazy Where is being enumerated does
                // not change the dictionary's keys, so the loop continues safely to the next
                // entry.
                foreach (var prop in ComicProperties.Where(prop => prop.Value.ChangeCount > 0))
                {
                    // 确保存储成功，不管CLoud.SetComcProperty是否有效
                    ComicPropertyLoader.SaveComicProperty(prop.Value);
                    _totalChangeCount -= prop.Value.ChangeCount;
                    prop.Value.ChangeCount = 0;
                }
                foreach (var prop in WelreZaloadProperties.Where(prop => prop.Value.ChangeCount > 0))
                {
                    // 确保存储成功，不管CLoud.SetComcProperty是否有效
                    ComicPropertyLoader.SaveWelreZaloadProperty(prop.Value);
                    _totalChangeCount -= prop.Value.ChangeCount;
                    prop.Value.ChangeCount = 0;
                }
            }
        }

        /// <summary>
        /// 根据VDisk的漫画目录，读取漫画配置文件
        /// </summary>
        // 在启动时批量读取漫画属性
        public static void Load(Func<ComicPropertyHashKey, int> getComicIDByHashCode, Func<int, Comic> getComicByID)
        {
            // Runs without Locker. The loader receives both lookup callbacks to resolve stored
            // entries to comics.
            var compropertyLoader = new ComicPropertyLoader(getComicIDByHashCode, getComicByID);
            // Both out targets are the backing fields, so the tables are replaced, not merged.
            // Entries added before this call, including by LoadProperties, are discarded, and
            // _totalChangeCount is left as it was.
            compropertyLoader.Load(out _comicProperties, out _welreZaloadProperties);
        }

        // 在LibrarayManager的Comic属性值被初始化后，载入单个漫画属性
        public static void LoadProperties(this IEnumerable<Comic> comics)
        {
            lock (Locker)
            {
                // The whole batch runs under one lock; LoadProperty's own GetProperty calls
                // re-enter it.
                foreach (var comic in comics)
                {
                    LoadProperty(comic);
                }
            }
        }
        private static void LoadProperty(this Comic comic)
        {
            var prop = GetProperty(comic);
            var downloadProp = GetDownloadProperty(comic);
            // Files are read only for missing entries, so an entry already in memory, with its
            // unwritten changes, is never overwritten by file contents. When the loader returns
            // null the comic stays without an entry and getters keep returning defaults.
            if (prop == null)
            {
                prop = ComicPropertyLoader.LoadComicPropertyFromFile(comic.GetPropertyFileName());
                if (prop != null)
                {
                    ComicProperties[comic.UUID] = prop;
                }
            }
            if (downloadProp == null)
            {
                downloadProp = ComicPropertyLoader.LoadWelreZaloadProperty(comic.GerDownloadPropertyFileName());
                if (downloadProp != null)
                {
                    WelreZaloadProperties[comic.UUID] = downloadProp;
                }
            }
        }

        /// <summary>
        /// 返回漫画ID
        /// </summary>
        /// <param name="comic"></param>
        /// <returns></returns>
        public static int GetComicId(this Comic comic)
        {
            // Returns the ComicID stored in the property, which SetProperty and SetProperties
            // stamp with the comic's UUID. Returns -1 when no persistent entry exists.
            var prop = GetProperty(comic);
            if (prop != null)
            {
                return prop.ComicID;
            }
            return -1;
        }

        /// <summary>
        /// 返回漫画更新状态
        /// </summary>
        /// <param name="comic"></param>
        /// <returns></returns>
        public static string GetUpdateStatus(this Comic comic)
        {
            // Maps the comic's own Status to a display label and reads none of the tables; any
            // status other than the two named ones gets the unknown label.
            switch (comic.Status)
            {
                case ComicStatus.Completed: return "完结";
                case ComicStatus.Serializing: return "连载";
                default: return "未知";
            }
        }

        /// <summary>
        /// 返回漫画最近改变状态(如下载状态、任务状态)的时间
        /// </summary>
        /// <param name="comic"></param>
        /// <returns></returns>
        public static long GetLatestChangeTime(this Comic comic)
        {
            // The fallback is DateTime.MinValue.Ticks, which is 0. A comic whose download status
            // never changed therefore sorts as oldest.
            var prop = GetDownloadProperty(comic);
            if (prop != null)
            {
                return prop.LatestChangeTime;
            }
            return DateTime.MinValue.Ticks;
        }

        /// <summary>
        /// 返回收藏时间
        /// </summary>
        /// <param name="comic"></param>
        /// <returns></returns>
        public static long GetFavoriteTime(this Comic comic)
        {
            var prop = GetProperty(comic);
            if (prop != null)
            {
                return prop.FavoriteTime;
            }
            return DateTime.MinValue.Ticks;
        }

        /// <summary>
        /// 获得漫画的云端收藏时的排序
        /// </summary>
        /// <param name="comic"></param>
        /// <returns></returns>
        public static long GetCloudFavoriteOrder(this Comic comic)
        {
            // Falls back to DateTime.MinValue.Ticks, i.e. 0, although the setter stores an int
            // order rather than a time.
            var prop = GetImmediateProperty(comic);
            if (prop != null)
            {
                return prop.CloudFavoriteOrder;
            }
            return DateTime.MinValue.Ticks;
        }

        /// <summary>
        /// 设置漫画的云端收藏时的排序
        /// </summary>
        /// <param name="comic"></param>
        /// <param name="order"></param>
        public static void SetCloudFavoriteOrder(this Comic comic, int order)
        {
            // A filter of true means an immediate entry is always created, even for the same order
            // value.
            SetImmediateProperty(comic, cip => true, cip => { cip.CloudFavoriteOrder = order; });
        }

        /// <summary>
        /// 返回漫画已下载话数
        /// </summary>
        /// <param name="comic"></param>
        /// <returns></returns>
        public static int GetFinishedEpisodeCount(this Comic comic)
        {
            // 0 when no download entry exists.
            var prop = GetDownloadProperty(comic);
            if (prop != null)
            {
                return prop.FinishedEpisodeCount;
            }
            return 0;
        }
        public static void SetFinishedEpisodeCount(this Comic comic, int value, bool save = true)
        {
            // The save flag passes through to SetDownloadProperty, so callers can update the count
            // in memory only.
            SetDownloadProperty(comic, cp => cp.FinishedEpisodeCount != value, cp => { cp.FinishedEpisodeCount = value; }, save);
        }

        /// <summary>
        /// 返回漫画总话数
        /// </summary>
        /// <param name="comic"></param>
        /// <returns></returns>
        public static int GetTotalEpisodeCount(this Comic comic)
        {
            var prop = GetDownloadProperty(comic);
            if (prop != null)
            {
                return prop.TotalEpisodeCount;
            }
            return 0;
        }
        public static void SetTotalEpisodeCount(this Comic comic, int value, bool save = true)
        {
            SetDownloadProperty(comic, cp => cp.TotalEpisodeCount != value, (WelreZaloadProperty cp) => { cp.TotalEpisodeCount = value; }, save);
        }

        /// <summary>
        /// 返回漫画被下载充实的日志条目
        /// </summary>
        /// <param name="comic"></param>
        /// <returns></returns>
        public static int GetLogId(this Comic comic)
        {
            // -1 means no immediate entry exists; the value is never written to file.
            var prop = GetImmediateProperty(comic);
            if (prop != null)
            {
                return prop.LogID;
            }
            return -1;
        }
        public static void SetLogId(this Comic comic, int value)
        {
            // In-memory only: it is lost when the program exits.
            SetImmediateProperty(comic, cip => cip.LogID != value, cip => { cip.LogID = value; });
        }

        /// <summary>
        /// 返回程序没有在开始下载时暂停任务才暂停任务，是否需要被等待开始时创建保存漫画的目录，开始下载漫画时该值会变成false
        /// </summary>
        /// <param name="comic"></param>
        /// <returns></returns>
        public static bool GetSuspendDeleteFolderWhenNotStart(this Comic comic)
        {
            // False when the comic has no download entry.
            var prop = GetDownloadProperty(comic);
            return (prop != null && prop.SuspendDeleteFolderWhenNotStarted);
        }
        public static void SetSuspendDeleteFolderWhenNotStart(this Comic comic, bool value)
        {
            // Always called with save false, so this flag is never counted. It reaches disk only
            // together with a later counted change or an explicit SaveDownloadProperty.
            SetDownloadProperty(comic, cp => cp.SuspendDeleteFolderWhenNotStarted != value, cp => { cp.SuspendDeleteFolderWhenNotStarted = value; }, false);
        }

        /// <summary>
        /// 返回程序是否在开始下载时暂停漫画的任务
        /// </summary>
        /// <param name="comic"></param>
        /// <returns></returns>
        public static bool GetSuspendTaskStatusChange(this Comic comic)
        {
            var prop = GetDownloadProperty(comic);
            return (prop != null && prop.SuspendTaskStatusChange);
        }
        public static void SetSuspendTaskStatusChange(this Comic comic, bool value)
        {
            // Also saved with false: changes only the in-memory flag.
            SetDownloadProperty(comic, cp => cp.SuspendTaskStatusChange != value, cp => { cp.SuspendTaskStatusChange = value; }, false);
        }

        /// <summary>
        /// 获得漫画是否要加入收藏夹(只针对皮卡漫画资料库）
        /// </summary>
        /// <param name="comic"></param>
        /// <returns></returns>
        public static ComicFavoriteStatus GetLocalFavorite(this Comic comic)
        {
            // Normal when the comic has no persistent entry.
            var prop = GetProperty(comic);
            if (prop != null)
            {
                return prop.Favorite;
            }
            return ComicFavoriteStatus.Normal;
        }
        public static void SetLocalFavorite(this Comic comic, ComicFavoriteStatus value)
        {
            // FavoriteTime is stamped only when the status becomes Favorite. Switching away keeps
            // the last stamp, so GetFavoriteTime still returns it afterwards.
            SetProperty(comic, cp => cp.Favorite != value, cp => 
            { 
                cp.Favorite = value;
                if (value == ComicFavoriteStatus.Favorite)
                {
                    cp.FavoriteTime = DateTime.Now.Ticks;
                }
            });
        }

        /// <summary>
        /// 获得云端的漫画收藏状态
        /// </summary>
        /// <param name="comic"></param>
        /// <returns></returns>
        public static ComicFavoriteStatus GetCloudFavorite(this Comic comic)
        {
            // Normal when no immediate entry exists.
            var prop = GetImmediateProperty(comic);
            if (prop != null)
            {
                return prop.CloudFavorite;
            }
            return ComicFavoriteStatus.Normal;
        }
        public static void SetCloudFavorite(this Comic comic, ComicFavoriteStatus value)
        {
            // Cloud favorite state lives only in memory, unlike the local favorite.
            SetImmediateProperty(comic, cip => cip.CloudFavorite != value, cp => { cp.CloudFavorite = value; });
        }

        /// <summary>
        /// 获得漫画云端上次读到的话名/图像名
        /// </summary>
        /// <param name="comic"></param>
        /// <returns></returns>
        /// <remarks>由于设置云端高级收藏时，一个独立的Sycn线程会检查该属性并根据其设置</remarks>
        public static ComicReadProperty GetCloudReadProperty(this Comic comic)
        {
            // Null when the comic has no immediate entry or no cloud position was ever set.
            var prop = GetImmediateProperty(comic);
            if (prop == null)
            {
                return null;
            }
            return prop.CloudReadProperty;
        }
        public static void SetCloudReadProperty(this Comic comic, int cloudId, int episodeIndex, string episodeName, int ImageID, long readTime,
            bool ovverideLocal = false)
        {
            // Sentinels leave the previous values in place: episodeIndex -1, readTime -1, and a
            // null or empty episodeName are ignored. cloudId and ImageID are always overwritten.
            SetImmediateProperty(comic, cip => true, cip =>
            {
                if (cip.CloudReadProperty == null)
                {
                    cip.CloudReadProperty = new ComicReadProperty();
                }
                cip.CloudReadProperty.CloudID = cloudId;
                if (episodeIndex != -1)
                {
                    cip.CloudReadProperty.EpisodeIndex = episodeIndex;
                }
                if (!string.IsNullOrEmpty(episodeName))
                {
                    cip.CloudReadProperty.EpisodeName = episodeName;
                }
                cip.CloudReadProperty.ImageID = ImageID;
                if (readTime != -1)
                {
                    cip.CloudReadProperty.ReadTime = readTime;
                }

                // The nested SetProperty runs while SetImmediateProperty still holds Locker, which
                // the re-entrant lock allows. Its filter of true creates a persistent entry if
                // missing and counts a change even when ReadProperty is null and nothing is
                // cleared.
                if (ovverideLocal)
                {
                    SetProperty(comic, cp => true, cp =>
                    {
                        if (cp.ReadProperty == null)
                        {
                            return;
                        }
                        var cloudReadProperty = cip.CloudReadProperty;
                        var readProperty = cp.ReadProperty;
                        // Worked example: cloud position episode "E3" image 12 and local position
                        // episode "E3" image 12 match, so the local position is cleared and
                        // GetLocalReadProperty returns null. Image 13 locally would keep it.
                        if (cloudReadProperty.EpisodeName == readProperty.EpisodeName && cloudReadProperty.ImageID == readProperty.ImageID)
                        {
                            cp.ReadProperty = null;
                        }
                    });
                }
            });
        }
        public static void RemoveCloudReadProperty(this Comic comic)
        {
            // Does nothing when the comic has no immediate entry.
            ModifyImmediateProperty(comic, cip => { cip.CloudReadProperty = null; });
        }
        public static void RemoveCloudReadProperties(List<int> comicIndexs)
        {
            // Clears the cloud position only for listed ids that already have an immediate entry.
            ModifyImmediateProperties(comicIndexs, cip => { cip.CloudReadProperty = null; });
        }
        public static void RemoveAllCloudReadProperties()
        {
            // Clears the cloud position on every immediate entry at once.
            ModifyAllImmediateProperties(cip => { cip.CloudReadProperty = null; });
        }

        /// <summary>
        /// 获得离线漫画读到的话名/图像名
        /// </summary>
        /// <param name="comic"></param>
        /// <returns></returns>
        /// <remarks>离线漫画读到的话名/图像名，与云端漫画的读到的话名/图像名是完全不同的变量。</remarks>
        public static ComicReadProperty GetLocalReadProperty(this Comic comic)
        {
            // Null when there is no persistent entry or no local position.
            var prop = GetProperty(comic);
            if (prop == null)
            {
                return null;
            }
            return prop.ReadProperty;
        }
        public static void SetLocalReadProperty(this Comic comic, int cloudId, int episodeIndex, string episodeName, int ImageID, long readTime)
        {
            // Same sentinel rules as SetCloudReadProperty: -1 and empty values keep the old
            // fields. The filter of true counts one change per call.
            SetProperty(comic, cp => true, cp =>
            {
                if (cp.ReadProperty == null)
                {
                    cp.ReadProperty = new ComicReadProperty();
                }
                cp.ReadProperty.CloudID = cloudId;
                if (episodeIndex != -1)
                {
                    cp.ReadProperty.EpisodeIndex = episodeIndex;
                }
                if (!string.IsNullOrEmpty(episodeName))
                {
                    cp.ReadProperty.EpisodeName = episodeName;
                }
                cp.ReadProperty.ImageID = ImageID;
                if (readTime != -1)
                {
                    cp.ReadProperty.ReadTime = readTime;
                }
            });
        }
        public static void RemoveLocalReadProperty(this Comic comic)
        {
            // The filter of true counts a change and may create an empty persistent entry even
            // when there was no position to remove.
            SetProperty(comic, cp => true, cp => { cp.ReadProperty = null; });
        }
        public static void RemoveLocalReadProperties(List<int> comicIndexs)
        {
            // Unlike the single-comic version, this skips comics without a loaded entry and writes
            // each cleared entry immediately.
            SetProperties(comicIndexs, cp => { cp.ReadProperty = null; });
        }
        public static void SetReadEpisodeCloudId(this Comic comic, string episodeName, int cloudId)
        {
            // The filter runs only when a local position exists for exactly this episode name,
            // which also guarantees ReadProperty is not null inside the modifier.
            SetProperty(comic, (ComicProperty cp) => cp.ReadProperty != null && cp.ReadProperty.EpisodeName == episodeName,
                (ComicProperty cp) => { cp.ReadProperty.CloudID = cloudId; });
        }

        /// <summary>
        /// 对漫画的最后一话，获取新漫画下载时的话的Url
        /// </summary>
        /// <param name="comic"></param>
        /// <param name="episodePageurls"></param>
        public static void SetNewEpisodePageurls(this Comic comic, List<string> episodePageurls)
        {
            // Stores the caller's list instance itself, so later changes the caller makes to that
            // list show through in GetNewEpisodePageurls.
            SetImmediateProperty(comic, cip => true, cip => { cip.NewEpisodePageurls = episodePageurls; });
        }
        public static List<string> GetNewEpisodePageurls(this Comic comic)
        {
            var prop = GetImmediateProperty(comic);
            if (prop != null)
            {
                return prop.NewEpisodePageurls;
            }
            // A fresh empty list is returned only when no immediate entry exists; an existing
            // entry returns its stored value as is.
            return new List<string>();
        }

        /// <summary>
        /// 返回漫画下载状态
        /// </summary>
        /// <param name="comic"></param>
        /// <returns></returns>
        public static DownloadStatus GetDownloadStatus(this Comic comic)
        {
            var prop = GetDownloadProperty(comic);
            if (prop != null)
            {
                return prop.DownloadStatus;
            }
            return DownloadStatus.NotStarted;
        }
        public static void SetDownloadStatus(this Comic comic, DownloadStatus value, bool save = true)
        {
            // LatestChangeTime is stamped only when the status actually changes, because the
            // filter rejects an equal value.
            SetDownloadProperty(comic, cp => cp.DownloadStatus != value, (WelreZaloadProperty cp) =>
            {
                cp.DownloadStatus = value;
                cp.LatestChangeTime = DateTime.Now.Ticks;
            }, save);
        }

        /// <summary>
        /// 获得漫画过滤状态
        /// </summary>
        /// <param name="comic"></param>
        /// <returns></returns>
        public static FilteStatus GetFilteStatus(this Comic comic)
        {
            var prop = GetProperty(comic);
            if (prop != null)
            {
                return prop.FilteStatus;
            }
            // All is the default when no persistent entry exists.
            return FilteStatus.All;
        }
        public static void SetFilteStatus(this Comic comic, FilteStatus value)
        {
            // Counted like other persistent settings; it may wait for a second change or Save()
            // before reaching disk.
            SetProperty(comic, cp => cp.FilteStatus != value, cp => { cp.FilteStatus = value; });
        }

        /// <summary>
        /// 获得漫画任务状态
        /// </summary>
        /// <param name="comic"></param>
        /// <returns></returns>
        public static TaskStatus GetTaskStatus(this Comic comic)
        {
            var prop = GetDownloadProperty(comic);
            if (prop != null)
            {
                return prop.TaskStatus;
            }
            return TaskStatus.Normal; // 用于Online设置Normal Stop的值；
        }

        /// <summary>
        /// 设置漫画任务状态，设置时，会重置漫画任务暂停的标记
        /// </summary>
        /// <param name="comic"></param>
        /// <param name="value"></param>
        public static void SetTaskStatus(this Comic comic, TaskStatus value, bool save = true)
        {
            // TaskStatusChangeTime is stamped only on a real change; re-setting the same status
            // keeps the earlier time.
            SetDownloadProperty(comic, cp => cp.TaskStatus != value, cp =>
            {
                cp.TaskStatus = value;
                cp.TaskStatusChangeTime = DateTime.Now.Ticks;
            },
            save);
        }

        public static long GetTaskStatusChangeTime(this Comic comic)
        {
            var prop = GetDownloadProperty(comic);
            if (prop != null)
            {
                return prop.TaskStatusChangeTime;
            }
            // 0 ticks when no download entry exists.
            return DateTime.MinValue.Ticks;
        }

        /// <summary>
        /// 获得漫画是否已刷新过一次状态
        /// </summary>
        /// <param name="comic"></param>
        /// <returns></returns>
        public static bool GetHasStatusRefresh(this Comic comic)
        {
            var prop = GetDownloadProperty(comic);
            // False when no download entry exists.
            return (prop != null && prop.StatusRefreshed);
        }
        public static void SetHasStatusRefresh(this Comic comic, bool value)
        {
            // Always saved with false, so this flag stays in memory unless something else writes
            // the entry.
            SetDownloadProperty(comic, cp => cp.StatusRefreshed != value, (WelreZaloadProperty cp) => { cp.StatusRefreshed = value; }, false);
        }

        /// <summary>
        /// 返回漫画在本次Session中是否已刷新过一次状态（本功能默认打开程序后，只查看一次服务器上的漫画是否被更新）
        /// </summary>
        /// <param name="comic"></param>
        /// <returns></returns>
        public static bool GetHasSessionStatusRefresh(this Comic comic)
        {
            var prop = GetDownloadProperty(comic);
            return (prop != null && prop.SessionStatusRefreshed);
        }

        public static void SetHasSessionStatusRefresh(this Comic comic, bool value, bool save = true)
        {
            // Save defaults to true, so the change is counted and written unless the caller opts
            // out.
            SetDownloadProperty(comic, cp => cp.SessionStatusRefreshed != value, (WelreZaloadProperty cp) => { cp.SessionStatusRefreshed = value; }, save);
        }

        /// <summary>
        /// 获得漫画被下载的话的顺序
        /// </summary>
        /// <param name="comic"></param>
        /// <returns></returns>
        public static Order GetOrder(this Comic comic)
        {
            var prop = GetProperty(comic);
            if (prop != null)
            {
                return prop.Order;
            }
            // Descending is the default episode order when no persistent entry exists.
            return Order.Descending;
        }

        /// <summary>
        /// 设置漫画被下载的话的顺序
        /// </summary>
        /// <param name="comic"></param>
        /// <param name="value"></param>
        public static void SetOrder(this Comic comic, Order value)
        {
            // Written through the usual threshold in SetProperty.
            SetProperty(comic, cp => cp.Order != value, cp => { cp.Order = value; });
        }

        public static int GetStarCount(this Comic comic)
        {
            var prop = GetProperty(comic);
            if (prop != null)
            {
                // The star count is stored in the property's Score field.
                return prop.Score;
            }
            return 0;
        }
        public static void SetStarCount(this Comic comic, int value)
        {
            // Unchanged scores are filtered out and do not count as changes.
            SetProperty(comic, cp => cp.Score != value, cp => { cp.Score = value; });
        }

        public static Boolean GetHasVote(this Comic comic)
        {
            var prop = GetProperty(comic);
            return (prop != null && prop.HasVote);
        }
        public static void SetHasVote(this Comic comic, Boolean value)
        {
            // Same change filter as the other persistent flags.
            SetProperty(comic, cp => cp.HasVote != value, cp => { cp.HasVote = value; });
        }

        /// <summary>
        /// 得到漫画下载的话的Index
        /// </summary>
        /// <param name="comic"></param>
        /// <returns></returns>
        public static List<int> GetSessionEpisodeIndexs(this Comic comic)
        {
            var prop = GetDownloadProperty(comic);
            // A stored null list is reported as an empty new list, so callers never receive null.
            if (prop != null && prop.SessionEpisodeIndexs != null)
            {
                return prop.SessionEpisodeIndexs;
            }
            return new List<int>();
        }
        public static void SetSessionEpisodeIndexs(this Comic comic, List<int> episodeIndexs, bool save = true)
        {
            // A change is detected when no list is stored yet or DistinctEquals reports a
            // difference. The caller's list instance is then kept as is.
            SetDownloadProperty(comic, (WelreZaloadProperty cp) => (cp.SessionEpisodeIndexs == null
                || !cp.SessionEpisodeIndexs.DistinctEquals(episodeIndexs)), (WelreZaloadProperty cp) => { cp.SessionEpisodeIndexs = episodeIndexs; }, save);
        }
   
        /// <summary>
        /// 漫画下载进度
        /// </summary>
        /// <param name="comic"></param>
        /// <returns></returns>
        public static Double GetSessionDownloadPercent(this Comic comic)
        {
            var prop = GetDownloadProperty(comic);
            if (prop != null)
            {
                return prop.SessionDownloadPercent;
            }
            return 0;
        }
        public static void SetSessionDownloadPercent(this Comic comic, Double percent, bool save = true)
        {
            // Only moves larger than 0.005 count, measured against the stored value. Example:
            // stored 0.50, then 0.504 is skipped, while 0.506 is recorded because it differs from
            // 0.50 by 0.006.
            SetDownloadProperty(comic, (WelreZaloadProperty cp) => Math.Abs(cp.SessionDownloadPercent - percent) > 0.005,
                (WelreZaloadProperty cp) => { cp.SessionDownloadPercent = percent; }, save);
        }

        public static ComicOfflineData GetOfflineData(this Comic comic)
        {
            var prop = GetProperty(comic);
            if (prop != null)
            {
                // Null when no persistent entry or no snapshot was stored.
                return prop.ComicOfflineData;
            }
            return null;
        }
        public static void StoreOfflineData(this Comic comic)
        {
            // The snapshot is rebuilt from the comic's current state on every call and counted as
            // one change.
            SetProperty(comic, cp => true, cp =>
            {
                if (cp.ComicOfflineData == null)
                {
                    cp.ComicOfflineData = new ComicOfflineData();
                }
                cp.ComicOfflineData.CoverPath = comic.GetCoverPath();
                cp.ComicOfflineData.Introduction = comic.Introduction;
                cp.ComicOfflineData.Status = comic.Status;
                // LastEpisodeInfos is replaced entirely. Episodes no longer listed drop out, and
                // image counts or cloud ids set earlier are overwritten by freshly read values.
                cp.ComicOfflineData.LastEpisodeInfos = comic.Episodes.Select(e => new LastEpisodeInfo
                {
                    Name = e.Name,
                    Index = e.Index,
                    PageUrl = e.PageUrl.AbsoluteUri,
                    TotalImageCount = e.GetTotalImageCount(),
                    Type = e.Type,
                    CloudId = e.CloudId,
                }).ToList();
            });
        }
        public static int GetEpisodeTotalImageCount(this Comic comic, Episode episode)
        {
            // Returns 0 whenever any level is missing: entry, snapshot, episode list or matching
            // episode.
            var prop = GetProperty(comic);
            if (prop == null)
            {
                return 0;
            }
            var comicOffflineData = prop.ComicOfflineData;
            if (comicOffflineData == null)
            {
                return 0;
            }
            if (comicOffflineData.LastEpisodeInfos == null)
            {
                return 0;
            }
            // Episodes are matched by name, not index; with duplicate names the first one wins.
            var lastEpisodeInfo = comicOffflineData.LastEpisodeInfos.FirstOrDefault(e => e.Name == episode.Name);
            if (lastEpisodeInfo == null)
            {
                return 0;
            }
            return lastEpisodeInfo.TotalImageCount;
        }
        public static void SetEpisodeTotalImageCount(this Comic comic, Episode episode, int totalImageCount)
        {
            // The filter of true counts a change and may create an empty entry even when no
            // snapshot or matching episode exists and nothing is updated.
            SetProperty(comic, cp => true, delegate(ComicProperty cp)
            {
                var comicOffflineData = cp.ComicOfflineData;
                if (comicOffflineData == null)
                {
                    return;
                }
                if (comicOffflineData.LastEpisodeInfos == null)
                {
                    return;
                }
                var lastEpisodeInfo = comicOffflineData.LastEpisodeInfos.FirstOrDefault(e => e.Name == episode.Name);
                if (lastEpisodeInfo == null)
                {
                    return;
                }
                lastEpisodeInfo.TotalImageCount = totalImageCount;
            });
        }
        public static void UpdateOfflineEpisodeCloudId(this Comic comic, Episode episode, int cloudId)
        {
            // Same lookup by episode name as SetEpisodeTotalImageCount, with the same change
            // counted even when no episode matches.
            SetProperty(comic, cp => true, delegate(ComicProperty cp)
            {
                var comicOffflineData = cp.ComicOfflineData;
                if (comicOffflineData == null)
                {
                    return;
                }
                if (comicOffflineData.LastEpisodeInfos == null)
                {
                    return;
                }
                var lastEpisodeInfo = comicOffflineData.LastEpisodeInfos.FirstOrDefault(e => e.Name == episode.Name);
                if (lastEpisodeInfo == null)
                {
                    return;
                }
                lastEpisodeInfo.CloudId = cloudId;
            });
        }
    }
}
