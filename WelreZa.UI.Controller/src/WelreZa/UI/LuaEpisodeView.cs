/*
 * Exposes episode queries, single-episode and range actions, and event subscriptions to Lua
 * scripts. Query and action methods read the comic index from argument 2 through
 * ComicExtension.GetComicIndex. They read an episode index, name or integer list from argument 3,
 * forward to the EpisodeController found through SystemData, push any results, and return how many
 * values they pushed. Event methods take a Lua function at argument 2, and asynchronous queries
 * wrap their Lua callback with L.ToAction. The wrapper pushes its arguments onto the captured
 * state L and runs L.Call(n, 0), so Lua callbacks return nothing to C#. Argument 1 is never read.
 */
using WelreZa.UI.Controller;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using IxbeVo.UI.Core.Bolt;
using WelreZa.Lua;
using SystemData = WelreZa.UI.Controller.SystemData;

namespace WelreZa.UI
{
    /// <summary>
    /// Holds no state of its own: the two static properties re-read SystemData on every access, so
    /// each Lua call reaches whichever ComicManager is current at that moment.
    /// </summary>
    [LuaClass(CreatePolicy.ShareRoot)]
    sealed class LuaEpisodeView : LuaBaseClass<WelreZa.Lua.EpisodeView, LuaEpisodeView>
    {
        #region ==== 章节查询 ====

        static ComicManager ComicManager
        {
            get { return SystemData.ComicManager; }
        }

        /// <summary>
        /// Goes through SystemData.ComicManager each time rather than caching the controller, so it
        /// follows a replaced ComicManager.
        /// </summary>
        static EpisodeController EpisodeController
        {
            get { return SystemData.ComicManager.EpisodeController; }
        }

        /// <summary>
        /// Lua call shape (comic, episodeIndex) yields one boolean; the return value 1 tells the
        /// host that one value was pushed.
        /// </summary>
        [LuaClassMethod]
        static int IsEpisodeHasNew(IntPtr L)
        {
            var comicIndex = ComicExtension.GetComicIndex(L, 2);
            var episodeIndex = L.GetInt32(3);
            L.PushBool(EpisodeController.IsEpisodeHasNew(comicIndex, episodeIndex));
            return 1;
        }
        /// <summary>
        /// Returns 0 because nothing is pushed; the only effect is on the controller's state.
        /// </summary>
        [LuaClassMethod]
        static int SetEpisodeNotNew(IntPtr L)
        {
            var comicIndex = ComicExtension.GetComicIndex(L, 2);
            var episodeIndex = L.GetInt32(3);
            EpisodeController.SetEpisodeNotNew(comicIndex, episodeIndex);
            return 0;
        }
        [LuaClassMethod]
        static int GetEpisodeName(IntPtr L)
        {
            var comicIndex = ComicExtension.GetComicIndex(L, 2);
            var episodeIndex = L.GetInt32(3);
            L.PushString(EpisodeController.GetEpisodeName(comicIndex, episodeIndex));
            return 1;
        }
        /// <summary>
        /// The status reaches Lua as its ToString text, so scripts compare strings rather than
        /// numbers.
        /// </summary>
        [LuaClassMethod]
        static int GetEpisodeStatus(IntPtr L)
        {
            var comicIndex = ComicExtension.GetComicIndex(L, 2);
            var episodeIndex = L.GetInt32(3);
            L.PushString(EpisodeController.GetEpisodeStatus(comicIndex, episodeIndex).ToString());
            return 1;
        }

        /// <summary>
        /// Returns at once with no values; the answer arrives later when the controller invokes the
        /// wrapped Lua callback.
        /// </summary>
        [LuaClassMethod]
        static int GetEpisodeInfo(IntPtr L)
        {
            var comicIndex = ComicExtension.GetComicIndex(L, 2);
            var episodeIndex = L.GetInt32(3);
            // The reply echoes the comic and episode index, so one Lua handler can tell apart
            // answers to several outstanding queries.
            var callback = L.ToAction<int, int, string, string, string>((replyComicIndex, replyEpisodeIndex, name, percentage, status) =>
            {
                L.PushInt32(replyComicIndex);
                L.PushInt32(replyEpisodeIndex);
                L.PushString(name);
                L.PushString(percentage);
                L.PushString(status);
                // Five values were pushed in the order the Lua function expects them; changing the
                // push order or the count 5 would shift or drop arguments.
                L.Call(5, 0);
            });

            EpisodeController.QueryEpisodeInfoAsync(comicIndex, episodeIndex, callback);

            return 0;
        }
        [LuaClassMethod]
        static int GetEpisodesInfo(IntPtr L)
        {
            var comicIndex = ComicExtension.GetComicIndex(L, 2);
            // Duplicates are removed before querying, so a Lua list {3, 3, 5} asks about episodes
            // 3 and 5 once each. Distinct is lazy and only runs when the controller enumerates it.
            var episodeIndexList = L.GetList(3, LuaExtension.GetInt32).Distinct();
            // The whole result goes to Lua as a single table built by PushDictionary, hence
            // L.Call(1, 0).
            var callback = L.ToAction<Dictionary<int, Tuple<string, string, string, int>>>((table) =>
            {
                L.PushDictionary(table);
                L.Call(1, 0);
            });
            EpisodeController.QueryEpisodesInfoAsync(comicIndex, episodeIndexList, callback);
            return 0;
        }
        /// <summary>
        /// Returns two Lua values, the integer Item1 then the string Item2, so a script reads them
        /// as `value, text = ...`.
        /// </summary>
        [LuaClassMethod]
        static int GetEpisodeProgress(IntPtr L)
        {
            var comicIndex = ComicExtension.GetComicIndex(L, 2);
            var episodeIndex = L.GetInt32(3);
            var progress = EpisodeController.GetEpisodeProgressInfo(comicIndex, episodeIndex);
            L.PushInt32(progress.Item1);
            L.PushString(progress.Item2);
            return 2;
        }
        [LuaClassMethod]
        static int GetEpisodeDownloadedCount(IntPtr L)
        {
            var comicIndex = ComicExtension.GetComicIndex(L, 2);
            var episodeIndex = L.GetInt32(3);
            L.PushInt32(EpisodeController.GetDownloadedImageCount(comicIndex, episodeIndex));
            return 1;
        }
        /// <summary>
        /// PushStringOrNull lets Lua receive nil when the controller returns null, instead of a
        /// string.
        /// </summary>
        [LuaClassMethod]
        static int RefreshDownloadStatus(IntPtr L)
        {
            var comicIndex = ComicExtension.GetComicIndex(L, 2);
            var episodeIndex = L.GetInt32(3);
            L.PushStringOrNull(EpisodeController.RefreshAndGetDownloadStatus(comicIndex, episodeIndex));
            return 1;
        }
        #endregion ---- 章节查询 ----

        #region ==== 章节操作 ====
        /// <summary>
        /// Actions in this region push nothing and return 0; the script learns of results only
        /// through the event subscriptions further down.
        /// </summary>
        [LuaClassMethod]
        static int DownloadEpisode(IntPtr L)
        {
            var comicIndex = ComicExtension.GetComicIndex(L, 2);
            var episodeIndex = L.GetInt32(3);
            EpisodeController.DownloadEpisode(comicIndex, episodeIndex);
            return 0;
        }
        /// <summary>
        /// Takes the episode name as a string in argument 3, not an index.
        /// </summary>
        [LuaClassMethod]
        static int DownloadEpisodeByEpisodeName(IntPtr L)
        {
            var comicIndex = ComicExtension.GetComicIndex(L, 2);
            var episodeName = L.GetString(3);
            EpisodeController.DownloadEpisodeByName(comicIndex, episodeName);
            return 0;
        }
        [LuaClassMethod]
        static int PauseEpisode(IntPtr L)
        {
            var comicIndex = ComicExtension.GetComicIndex(L, 2);
            var episodeIndex = L.GetInt32(3);
            EpisodeController.PauseEpisode(comicIndex, episodeIndex);
            return 0;
        }
        [LuaClassMethod]
        static int CancelEpisode(IntPtr L)
        {
            var comicIndex = ComicExtension.GetComicIndex(L, 2);
            var episodeIndex = L.GetInt32(3);
            EpisodeController.CancelEpisode(comicIndex, episodeIndex);
            return 0;
        }
        /// <summary>
        /// The third argument to ReadEpisode is fixed at 0 here, as it is in ReadEpisodeRange.
        /// </summary>
        [LuaClassMethod]
        static int ReadEpisode(IntPtr L)
        {
            var comicIndex = ComicExtension.GetComicIndex(L, 2);
            var episodeIndex = L.GetInt32(3);
            EpisodeController.ReadEpisode(comicIndex, episodeIndex, 0);
            return 0;
        }
        [LuaClassMethod]
        static int OpenEpisode(IntPtr L)
        {
            var comicIndex = ComicExtension.GetComicIndex(L, 2);
            var episodeIndex = L.GetInt32(3);
            EpisodeController.OpenEpisode(comicIndex, episodeIndex);
            return 0;
        }
        [LuaClassMethod]
        static int PackageEpisode(IntPtr L)
        {
            var comicIndex = ComicExtension.GetComicIndex(L, 2);
            var episodeIndex = L.GetInt32(3);
            EpisodeController.PackageEpisode(comicIndex, episodeIndex);
            return 0;
        }
        [LuaClassMethod]
        static int ClearEpisode(IntPtr L)
        {
            var comicIndex = ComicExtension.GetComicIndex(L, 2);
            var episodeIndex = L.GetInt32(3);
            EpisodeController.ClearEpisode(comicIndex, episodeIndex);
            return 0;
        }

        #endregion ---- 章节操作 ----

        #region ==== 章节范围操作 ====
        /// <summary>
        /// Range methods pass the Lua integer list from argument 3 as given: unlike
        /// GetEpisodesInfo, duplicates are not removed.
        /// </summary>
        [LuaClassMethod]
        static int DownloadEpisodeRange(IntPtr L)
        {
            var comicIndex = ComicExtension.GetComicIndex(L, 2);
            var episodeIndexs = L.GetList(3, LuaExtension.GetInt32);
            EpisodeController.DownloadEpisodeRange(comicIndex, episodeIndexs);
            return 0;
        }
        [LuaClassMethod]
        static int PauseEpisodeRange(IntPtr L)
        {
            var comicIndex = ComicExtension.GetComicIndex(L, 2);
            var episodeIndexs = L.GetList(3, LuaExtension.GetInt32);
            // Passes null as the third argument, so nothing from this call is handed back to Lua
            // and the method returns without waiting.
            EpisodeController.PauseEpisodeRangeAsync(comicIndex, episodeIndexs, null);
            return 0;
        }
        [LuaClassMethod]
        static int CancelEpisodeRange(IntPtr L)
        {
            var comicIndex = ComicExtension.GetComicIndex(L, 2);
            var episodeIndexs = L.GetList(3, LuaExtension.GetInt32);
            EpisodeController.CancelEpisodeRange(comicIndex, episodeIndexs);
            return 0;
        }
        /// <summary>
        /// An empty list does nothing; for {7, 8, 9} only ReadEpisode(comic, 7, 0) runs and
        /// episodes 8 and 9 are ignored.
        /// </summary>
        [LuaClassMethod]
        static int ReadEpisodeRange(IntPtr L)
        {
            var comicIndex = ComicExtension.GetComicIndex(L, 2);
            var episodeIndexs = L.GetList(3, LuaExtension.GetInt32);
            // The reader shows one episode: the range is read from its first episode.
            if (episodeIndexs.Count > 0)
                EpisodeController.ReadEpisode(comicIndex, episodeIndexs[0], 0);
            return 0;
        }
        [LuaClassMethod]
        static int OpenEpisodeRange(IntPtr L)
        {
            var comicIndex = ComicExtension.GetComicIndex(L, 2);
            var episodeIndexs = L.GetList(3, LuaExtension.GetInt32);
            EpisodeController.OpenEpisodeRange(comicIndex, episodeIndexs);
            return 0;
        }
        [LuaClassMethod]
        static int PackageEpisodeRange(IntPtr L)
        {
            var comicIndex = ComicExtension.GetComicIndex(L, 2);
            var episodeIndexs = L.GetList(3, LuaExtension.GetInt32);
            EpisodeController.PackageEpisodeRange(comicIndex, episodeIndexs);
            return 0;
        }
        [LuaClassMethod]
        static int ClearEpisodeRange(IntPtr L)
        {
            var comicIndex = ComicExtension.GetComicIndex(L, 2);
            var episodeIndexs = L.GetList(3, LuaExtension.GetInt32);
            EpisodeController.ClearEpisodeRange(comicIndex, episodeIndexs);
            return 0;
        }
        #endregion ---- 章节范围操作 ----

        #region ==== 事件响应 ====
        /// <summary>
        /// Subscribes only when argument 2 is a Lua function; any other value is ignored without
        /// error. Each call adds another handler and none is removed here, so registering twice
        /// makes the Lua function run twice per event.
        /// </summary>
        [LuaClassMethod]
        static int OnEpisodeProgressChange(IntPtr L)
        {
            if (L.IsLuaFunction(2))
            {
                // The handler captures L from the registering call and pushes onto it each time
                // the visitor raises the event, long after this method has returned.
                ComicManager.EpisodeVisitor.EpisodeProgressChange += L.ToAction<int, int, int, string>((comicIndex, episodeIndex, value, percentage) =>
                {
                    L.PushInt32(comicIndex);
                    L.PushInt32(episodeIndex);
                    L.PushInt32(value);
                    L.PushString(percentage);
                    L.Call(4, 0);
                });
            }
            return 0;
        }
        [LuaClassMethod]
        static int OnEpisodeSpeedChange(IntPtr L)
        {
            if (L.IsLuaFunction(2))
            {
                // Speed reaches Lua as a preformatted string, not a number.
                ComicManager.SpeedVisitor.EpisodeSpeedChange += L.ToAction<int, int, string>((comicIndex, episodeIndex, speed) =>
                {
                    L.PushInt32(comicIndex);
                    L.PushInt32(episodeIndex);
                    L.PushString(speed);
                    L.Call(3, 0);
                });
            }
            return 0;
        }
        [LuaClassMethod]
        static int OnEpisodeDownloadStatusChange(IntPtr L)
        {
            if (L.IsLuaFunction(2))
            {
                // This status event comes from EpisodeController itself, while progress, done and
                // stop come from ComicManager.EpisodeVisitor and speed from SpeedVisitor.
                EpisodeController.EpisodeDownloadStatusChange += L.ToAction<int, int, string, string>((comicIndex, episodeIndex, episodeName, statusStr) =>
                {
                    L.PushInt32(comicIndex);
                    L.PushInt32(episodeIndex);
                    L.PushString(episodeName);
                    L.PushString(statusStr);
                    L.Call(4, 0);
                });
            }
            return 0;
        }
        [LuaClassMethod]
        static int OnEpisodeDownloadDone(IntPtr L)
        {
            if (L.IsLuaFunction(2))
            {
                // Only the two indexes are passed, so L.Call(2, 0).
                ComicManager.EpisodeVisitor.EpisodeDownloadDone += L.ToAction<int, int>((comicIndex, episodeIndex) =>
                {
                    L.PushInt32(comicIndex);
                    L.PushInt32(episodeIndex);
                    L.Call(2, 0);
                });
            }
            return 0;
        }
        [LuaClassMethod]
        static int OnEpisodeDownloadStop(IntPtr L)
        {
            if (L.IsLuaFunction(2))
            {
                ComicManager.EpisodeVisitor.EpisodeDownloadStop += L.ToAction<int, int, string>((comicIndex, episodeIndex, episodeName) =>
                {
                    L.PushInt32(comicIndex);
                    L.PushInt32(episodeIndex);
                    L.PushString(episodeName);
                    L.Call(3, 0);
                });
            }
            return 0;
        }
        /// <summary>
        /// The package events are raised by EpisodeController.PackageForm and carry the comic
        /// index, not an episode index.
        /// </summary>
        [LuaClassMethod]
        static int OnBeforeComicPackage(IntPtr L)
        {
            if (L.IsLuaFunction(2))
            {
                EpisodeController.PackageForm.BeforePackageEvent += L.ToAction<int>(comicIndex =>
                {
                    L.PushInt32(comicIndex);
                    L.Call(1, 0);
                });
            }
            return 0;
        }
        [LuaClassMethod]
        static int OnAfterComicPackage(IntPtr L)
        {
            if (L.IsLuaFunction(2))
            {
                EpisodeController.PackageForm.AfterPackageEvent += L.ToAction<int>(comicIndex =>
                {
                    L.PushInt32(comicIndex);
                    L.Call(1, 0);
                });
            }
            return 0;
        }
        [LuaClassMethod]
        static int ShowEpisodePackageProgress(IntPtr L)
        {
            if (L.IsLuaFunction(2))
            {
                EpisodeController.PackageForm.ShowEvent += L.ToAction<int, string>((comicIndex, caption) =>
                {
                    L.PushInt32(comicIndex);
                    L.PushString(caption);
                    L.Call(2, 0);
                });
            }
            return 0;
        }
        /// <summary>
        /// Reads no Lua arguments; it only asks PackageForm to run CheckCancel.
        /// </summary>
        [LuaClassMethod]
        static int CancelPackage(IntPtr L)
        {
            EpisodeController.PackageForm.CheckCancel();
            return 0;
        }
        /// <summary>
        /// Despite its name, this closes nothing: it registers a Lua function for
        /// PackageForm.CloseEvent, just as the Show and Update methods register for their events.
        /// </summary>
        [LuaClassMethod]
        static int CloseEpisodePackageProgress(IntPtr L)
        {
            if (L.IsLuaFunction(2))
            {
                EpisodeController.PackageForm.CloseEvent += L.ToAction<int>(comicIndex =>
                {
                    L.PushInt32(comicIndex);
                    L.Call(1, 0);
                });
            }
            return 0;
        }
        /// <summary>
        /// Lua receives (comicIndex, tip, value) in that order: an integer, a string, then an
        /// integer.
        /// </summary>
        [LuaClassMethod]
        static int UpdateEpisodePackageProgress(IntPtr L)
        {
            if (L.IsLuaFunction(2))
            {
                EpisodeController.PackageForm.PackageProgressChangeEvent += L.ToAction<int, string, int>((comicIndex, tip, value) =>
                {
                    L.PushInt32(comicIndex);
                    L.PushString(tip);
                    L.PushInt32(value);
                    L.Call(3, 0);
                });
            }
            return 0;
        }

        /// <summary>
        /// Same subscription pattern as the package events, but bound to
        /// EpisodeController.ClearForm.
        /// </summary>
        [LuaClassMethod]
        static int ShowEpisodeClearProgress(IntPtr L)
        {
            if (L.IsLuaFunction(2))
            {
                EpisodeController.ClearForm.ShowEvent += L.ToAction<int, string>((comicIndex, caption) =>
                {
                    L.PushInt32(comicIndex);
                    L.PushString(caption);
                    L.Call(2, 0);
                });
            }
            return 0;
        }
        [LuaClassMethod]
        static int CloseEpisodeClearProgress(IntPtr L)
        {
            if (L.IsLuaFunction(2))
            {
                EpisodeController.ClearForm.CloseEvent += L.ToAction<int>(comicIndex =>
                {
                    L.PushInt32(comicIndex);
                    L.Call(1, 0);
                });
            }
            return 0;
        }
        [LuaClassMethod]
        static int UpdateEpisodeClearProgress(IntPtr L)
        {
            if (L.IsLuaFunction(2))
            {
                // Lua receives comic index, episode name, file name and an integer progress, four
                // arguments in total.
                EpisodeController.ClearForm.ClearProgressChangeEvent += L.ToAction<int, string, string, int>((comicIndex, episodeName, fileName, progress) =>
                {
                    L.PushInt32(comicIndex);
                    L.PushString(episodeName);
                    L.PushString(fileName);
                    L.PushInt32(progress);
                    L.Call(4, 0);
                });
            }
            return 0;
        }

        /// <summary>
        /// Declared internal, unlike the private methods above, so other C# code in the assembly
        /// can call it too; it subscribes to EpisodeController.ProgressForm.
        /// </summary>
        [LuaClassMethod]
        internal static int ShowEpisodeCancelProgress(IntPtr L)
        {
            if (L.IsLuaFunction(2))
            {
                EpisodeController.ProgressForm.ShowEvent += L.ToAction<int, string>((comicIndex, caption) =>
                {
                    L.PushInt32(comicIndex);
                    L.PushString(caption);
                    L.Call(2, 0);
                });
            }
            return 0;
        }
        [LuaClassMethod]
        internal static int CloseEpisodeCancelProgress(IntPtr L)
        {
            if (L.IsLuaFunction(2))
            {
                EpisodeController.ProgressForm.CloseEvent += L.ToAction<int>(comicIndex =>
                {
                    L.PushInt32(comicIndex);
                    L.Call(1, 0);
                });
            }
            return 0;
        }
        [LuaClassMethod]
        internal static int UpdateEpisodeCancelProgress(IntPtr L)
        {
            if (L.IsLuaFunction(2))
            {
                // Argument order to Lua is comic index, comic name, episode name, then the integer
                // value.
                EpisodeController.ProgressForm.ProgressChangeEvent += L.ToAction<int, string, string, int>((comicIndex, comicName, episodeName, value) =>
                {
                    L.PushInt32(comicIndex);
                    L.PushString(comicName);
                    L.PushString(episodeName);
                    L.PushInt32(value);
                    L.Call(4, 0);
                });
            }
            return 0;
        }

        #endregion ---- 事件响应 ----
    }
}
