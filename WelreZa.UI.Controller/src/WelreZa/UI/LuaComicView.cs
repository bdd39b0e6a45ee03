/*
 * Exposes comic library operations and comic events to Lua scripts through a singleton Lua class.
 * Each static method takes the Lua state pointer, reads any arguments from stack slot 2 onward,
 * calls into the comic controller or one of the comic manager's visitors, and returns how many
 * values it pushed. Query methods push one result and return 1, or return 3 for read records,
 * while command methods return 0. The On… methods wrap a Lua function and subscribe it to a C#
 * event, and the wrapper later pushes the event's arguments and calls the function. Asynchronous
 * queries take a callback built the same way and deliver their result through it rather than
 * through the return value.
 */
using System;
using System.Collections.Generic;
using WelreZa.Configuration.Enum;
using WelreZa.Core.Extension;
using WelreZa.Lua;
using SystemData = WelreZa.UI.Controller.SystemData;
using WelreZa.UI.Controller;
using WelreZa.Utilities;
using IxbeVo.UI.Core.Bolt;

namespace WelreZa.UI
{
    /// <summary>
    /// Lua漫画类视图
    /// </summary>
    [LuaClass(CreatePolicy.Singleton)]
    internal sealed class LuaComicView : LuaBaseClass<ComicView, LuaComicView>
    {
        /// <summary>
        /// Resolved through SystemData on every access and never cached, so each call sees
        /// whichever manager SystemData holds at that moment.
        /// </summary>
        private static ComicManager ComicManager { get { return SystemData.ComicManager; }}
        /// <summary>
        /// Also resolved on every access. Handler bodies that use ComicController, such as the
        /// download-done listener, look it up when the event fires, not when the handler was
        /// registered.
        /// </summary>
        private static ComicController ComicController { get { return SystemData.ComicManager.ComicController; } }

        /// <summary>
        /// 获取漫画阅读到第几集
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static private int GetReadingEpisodeIndex(IntPtr L)
        {
            // Arguments start at stack slot 2 and slot 1 is never read here. The comic index is
            // taken through the GetComicIndex helper.
            var comicIndex = L.GetComicIndex(2);
            var index = ComicController.GetReadingEpisodeIndex(comicIndex);
            L.PushInt32(index);
            // Lua reads the return value as the number of results left on the stack, so returning
            // 1 hands back exactly the integer pushed above.
            return 1;
        }

        /// <summary>
        /// 返回漫画集数索引
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static private int GetEpisodeIndexs(IntPtr L)
        {
            var comicIndex = L.GetComicIndex(2);
            var indexs = ComicController.GetComicEpisodeIndexs(comicIndex);
            // The list goes through PushListOrNull, while GetComicsStatus uses PushList. Either
            // way this method reports one result.
            L.PushListOrNull(indexs);
            return 1;
        }

        /// <summary>
        /// 获取选中漫画下载站点是否检测为失效站点
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static private int IsSelectedComicSiteInvalid(IntPtr L)
        {
            // Takes no arguments, because the controller keeps the selection itself. The selection
            // is set by SetSelectedComicIndex and reset by SelectedComicBeRemoveFromBlock.
            bool invalid = ComicController.IsSelectedComicSiteInvalid();
            L.PushBool(invalid);
            return 1;
        }

        /// <summary>
        /// 重置选中漫画
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static private int SelectedComicBeRemoveFromBlock(IntPtr L)
        {
            // Whatever the method name suggests, it only passes the index to ResetSelectedComic,
            // and no removal call is made here.
            int comicIndex = L.GetComicIndex(2);
            ComicController.ResetSelectedComic(comicIndex);
            // Returning 0 tells Lua that nothing was pushed, so command methods like this one give
            // the script no result.
            return 0;
        }

        /// <summary>
        /// 设置选中漫画
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static private int SetSelectedComicIndex(IntPtr L)
        {
            // Unlike most methods here, this one takes two arguments: the site name in slot 2 and
            // the comic index in slot 3. Lua must pass them in that order.
            string siteName = L.GetString(2);
            int comicIndex = L.GetComicIndex(3);
            ComicController.SetSelectedComic(siteName, comicIndex);
            return 0;
        }

        /// <summary>
        /// 获取选中漫画Index
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static private int GetSelectedComicIndex(IntPtr L)
        {
            // Reads the selection held by the controller. It pairs with SetSelectedComicIndex and
            // with the SelectedComicChange listener below.
            int selectedComicIndex = ComicController.GetSelectedComicIndex();
            L.PushInt32(selectedComicIndex);
            return 1;
        }

        /// <summary>
        /// 注册选中漫画Index发生变化的监听器
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static private int OnSelectedComicChange(IntPtr L)
        {
            // When slot 2 is not a Lua function, registration is skipped silently. The method
            // returns 0 either way, so the script cannot tell whether a handler was added.
            if (!L.IsLuaFunction(2))
                return 0;
            
            //注册
            ComicController.SelectedComicChange += L.ToAction<int, bool>((comicIndex, isIdle) =>
            {
                // Runs each time the event fires. The two event values are pushed in order and the
                // function is called with 2 arguments and no results, so Lua receives (comicIndex,
                // isIdle).
                L.PushInt32(comicIndex);
                L.PushBool(isIdle);
                L.Call(2, 0);
            });

            // Each call adds another handler with +=, and nothing in this class removes one.
            // Registering the same Lua function twice therefore makes it run twice per event.
            return 0;
        }

        /// <summary>
        /// 漫画目录是否存在
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static private int IsComicFolderExist(IntPtr L)
        {
            int comicIndex = L.GetComicIndex(2);
            // The existence check for the comic's folder is done by the controller, and the
            // boolean is the single result.
            bool exists = ComicController.IsComicFolderExist(comicIndex);
            L.PushBool(exists);
            return 1;
        }

        /// <summary>
        /// 获取漫画名字
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static private int GetComicName(IntPtr L)
        {
            int comicIndex = L.GetComicIndex(2);
            string name = ComicController.GetComicName(comicIndex);
            // The name is pushed exactly as the controller returned it.
            L.PushString(name);
            return 1;
        }

        /// <summary>
        /// 获取漫画排序
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static private int GetComicOrder(IntPtr L)
        {
            int comicIndex = L.GetComicIndex(2);
            var order = ComicController.GetComicOrder(comicIndex);
            // The order value crosses into Lua as its ToString text. SetComicOrder converts such a
            // string back with ToOrder, so Lua should send back the same text it received.
            L.PushString(order.ToString());
            return 1;
        }

        /// <summary>
        /// 设置漫画排序
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static private int SetComicOrder(IntPtr L)
        {
            int comicIndex = L.GetComicIndex(2);
            // The string in slot 3 is converted by the ToOrder extension before it reaches the
            // controller. The spellings accepted are whatever ToOrder handles.
            var order = L.GetString(3).ToOrder();
            ComicController.SetComicOrder(comicIndex, order);
            return 0;
        }

        /// <summary>
        /// 触发 详情页绑定漫画信息更改
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static private int FireDetailPageBindComicChange(IntPtr L)
        {
            int comicIndex = L.GetComicIndex(2);
            // Pairs with OnDetailPageBindComicChange, which subscribes Lua functions to the
            // controller's DetailPageBindComicChange event.
            ComicController.FireDetailPageBindComicChange(comicIndex);
            return 0;
        }

        /// <summary>
        /// 注册 详情页中绑定漫画信息更改的监听器
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static private int OnDetailPageBindComicChange(IntPtr L)
        {
            if (!L.IsLuaFunction(2))
                return 0;

            //注册
            ComicController.DetailPageBindComicChange += L.ToAction<int>(comicIndex =>
            {
                // The event's only value is pushed, and the function is called with one argument:
                // the comic index.
                L.PushInt32(comicIndex);
                L.Call(1, 0);
            });
            return 0;
        }


        /// <summary>
        /// 填充漫画信息
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static private int FillComicData(IntPtr L)
        {
            int comicIndex = L.GetComicIndex(2);
            // Starts FillComicDataUnConflictedAsync without waiting, so the method returns at
            // once. Progress reaches Lua through the BeforeComicFilled, ComicFilled and
            // AfterComicFilled listeners registered below.
            ComicController.FillComicDataUnConflictedAsync(comicIndex);
            return 0;
        }

        /// <summary>
        /// 注册 漫画信息填充之前的监听器
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static private int OnBeforeComicFilledListener(IntPtr L)
        {
            if (!L.IsLuaFunction(2))
                return 0;

            //注册
            ComicController.BeforeComicFilled += L.ToAction<int>(comicIndex =>
            {
                // Called before the fill for the given comic index, with the index as the single
                // argument.
                L.PushInt32(comicIndex);
                L.Call(1, 0);
            });
            return 0;
        }

        /// <summary>
        /// 注册 漫画信息更改监听器
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static private int OnComicFilledListener(IntPtr L)
        {
            if (!L.IsLuaFunction(2))
                return 0;

            //注册
            ComicController.ComicFilled += L.ToAction<int>(comicIndex =>
            {
                // The same one-argument shape as the before-fill listener, bound to the
                // ComicFilled event.
                L.PushInt32(comicIndex);
                L.Call(1, 0);
            });
            return 0;
        }

        /// <summary>
        /// 注册 漫画信息填充之后的监听器
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static private int OnAfterComicFilledListener(IntPtr L)
        {
            if (!L.IsLuaFunction(2))
                return 0;

            //注册
            ComicController.AfterComicFilled += L.ToAction<int, int>((comicIndex, episodeCount) =>
            {
                // AfterComicFilled carries a second value, which is pushed after the index. The
                // Lua function therefore gets (comicIndex, episodeCount), for example (4, 25) for
                // a comic whose fill reported 25 episodes.
                L.PushInt32(comicIndex);
                L.PushInt32(episodeCount);
                L.Call(2, 0);
            });
            return 0;
        }

        /// <summary>
        /// 释放详情页下载完成覆盖版窗口
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static private int ReleaseDoneCoverBox(IntPtr L)
        {
            // Slot 2 is read as a native handle. The download-done listener pushes a handle from
            // GetComicDoneCoverBox, which Lua can pass back here.
            IntPtr displayWindow = L.GetHandle(2);
            ComicController.ReleaseDoneCoverBox(displayWindow);
            return 0;
        }

        /// <summary>
        /// 设置漫画封面
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static private int SetComicCover(IntPtr L)
        {
            int comicIndex = L.GetComicIndex(2);
            // Only the index is passed, so the controller works out the cover from the comic
            // alone.
            ComicController.SetComicCover(comicIndex);
            return 0;
        }

        /// <summary>
        /// 注册 漫画封面变化监听器
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static private int OnComicCoverVisibleChange(IntPtr L)
        {
            if (!L.IsLuaFunction(2))
                return 0;

            //注册
            ComicController.ComicCoverVisibleChange += L.ToAction<bool, string>((visible, path) =>
            {
                // The visibility flag comes first and the path second, matching the order of the
                // ComicCoverVisibleChange event's values.
                L.PushBool(visible);
                L.PushString(path);
                L.Call(2, 0);
            });
            return 0;
        }

        /// <summary>
        /// 滚动绑定漫画封面鼠标滑入监听器
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static private int AddInputFilter2ComicCoverBox(IntPtr L)
        {
            // Subscribes to ComicCoverMouseEnter. Each time it fires, the handle it carries is
            // pushed and the Lua function is called with that handle as its single argument.
            ComicController.ComicCoverMouseEnter += L.ToAction<IntPtr>(handle =>
            {
                L.PushHandle(handle);
                L.Call(1, 0);
            });
            // As with the listeners, each call adds one more subscription.
            return 0;
        }

        /// <summary>
        /// 给漫画评分
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static private int SendComicVoteLog(IntPtr L)
        {
            // Slot 2 is the comic index and slot 3 the star count. The count reaches SetComicScore
            // unchanged, and this method checks no range.
            int comicIndex = L.GetComicIndex(2);
            int starCount = L.GetInt32(3);
            ComicController.SetComicScore(comicIndex, starCount);
            return 0;
        }

        /// <summary>
        /// 获取漫画平均评分
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static private int GetComicAvgScores(IntPtr L)
        {
            // The callback wraps the Lua function and is handed to QueryComicScoreAsync. When the
            // query completes, it pushes the index and the score as a string and calls the
            // function with 2 arguments.
            var callback = L.ToAction<int, string>((index, score) =>
            {
                L.PushInt32(index);
                L.PushString(score);
                L.Call(2, 0);
            });
            int comicIndex = L.GetComicIndex(2);
            ComicController.QueryComicScoreAsync(comicIndex, callback);
            // Returns 0, so the average score reaches Lua only through the callback and never as a
            // direct result.
            return 0;
        }

        /// <summary>
        /// 获取星级评分
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static private int GetScore(IntPtr L)
        {
            int comicIndex = L.GetComicIndex(2);
            // A synchronous read of the stored star count, unlike GetComicAvgScores, which queries
            // asynchronously.
            int starCount = ComicController.GetComicStarCount(comicIndex);
            L.PushInt32(starCount);
            return 1;
        }

        /// <summary>
        /// 设置星级评分
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static private int SetScore(IntPtr L)
        {
            int comicIndex = L.GetComicIndex(2);
            int starCount = L.GetInt32(3);
            // Writes through SetComicStarCountFromDownloader, a different controller method from
            // the SetComicScore that SendComicVoteLog uses. The two Lua setters reach different
            // controller entries.
            ComicController.SetComicStarCountFromDownloader(comicIndex, starCount);
            return 0;
        }

        /// <summary>
        /// 获取是否已被评分
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static private int GetHasVote(IntPtr L)
        {
            int comicIndex = L.GetComicIndex(2);
            bool hasVote = ComicController.GetHasVote(comicIndex);
            L.PushBool(hasVote);
            return 1;
        }

        /// <summary>
        /// 设置是否已被评分
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static private int SetHasVote(IntPtr L)
        {
            int comicIndex = L.GetComicIndex(2);
            // The flag comes from slot 3 through GetBool and is passed on with the index.
            bool hasVote = L.GetBool(3);
            ComicController.SetHasVote(comicIndex, hasVote);
            return 0;
        }

        /// <summary>
        /// 获取漫画下载状态
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static private int GetComicsStatus(IntPtr L)
        {
            // Takes one Lua list of indexes from slot 2. The statuses come back as one pushed
            // list, so the result count is 1 however many comics were asked for: passing {3, 7}
            // yields a single list value.
            var comicIndexs = L.GetComicIndexList(2);
            var status = ComicController.GetComicsStatus(comicIndexs);
            L.PushList(status);
            return 1;
        }

        /// <summary>
        /// 注册 漫画下载状态变化监听器
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static private int OnComicStatusChange(IntPtr L)
        {
            if (!L.IsLuaFunction(2))
                return 0;

            //注册
            ComicManager.ComicVisitor.ComicStatusChange += L.ToAction<int, string, string>((comicIndex, statusStr, taskStatusStr) =>
            {
                // This event comes from the manager's ComicVisitor, not from the controller. It
                // delivers the index and two status strings, so the function is called with 3
                // arguments.
                L.PushInt32(comicIndex);
                L.PushString(statusStr);
                L.PushString(taskStatusStr);
                L.Call(3, 0);
            });
            return 0;
        }

        /// <summary>
        /// 注册 漫画集合下载状态变化监听器
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static private int OnComicsStatusChange(IntPtr L)
        {
            if (!L.IsLuaFunction(2))
                return 0;

            //注册
            ComicManager.ComicVisitor.ComicsStatusChange += L.ToAction<List<ComicBehaviorStatus>>(comicInfos =>
            {
                // PushComicInfoList turns the whole list of ComicBehaviorStatus items into one Lua
                // value, so the function gets a single argument per event.
                L.PushComicInfoList(comicInfos);
                L.Call(1, 0);
            });
            return 0;
        }

        /// <summary>
        /// 上报漫画下载错误
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static private int ReportError(IntPtr L)
        {
            int comicIndex = L.GetComicIndex(2);
            // Reports through the controller with only the index, and nothing is returned to Lua.
            ComicController.ReportError(comicIndex);
            return 0;
        }

        /// <summary>
        /// 记录漫画浏览
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static private int LogBrowse(IntPtr L)
        {
            //获取index
            int comicIndex = L.GetComicIndex(2);

            //记录操作
            SystemData.UserActivitiesLogger.Browse(SiteManager.Instance.GetComicByIndex(comicIndex), 0);
            
            // By this point the browse has been recorded with the comic object that SiteManager
            // resolved from the index, plus a fixed second argument of 0. Nothing is pushed for
            // Lua.
            return 0;
        }

        /// <summary>
        /// 从漫画库移除漫画项目们到垃圾箱
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static private int RemoveComicsToDustbin(IntPtr L)
        {
            var comicIndexs = L.GetComicIndexList(2);
            // Moves the whole list in one controller call. Completion is announced through
            // ComicsBeMoveToDustbin, which OnComicsBeRemoveToDustbin subscribes to.
            ComicController.MoveComicsToDustbin(comicIndexs);
            return 0;
        }

        /// <summary>
        /// 从垃圾箱恢复漫画项目
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static private int RestoreComicsFromDustbin(IntPtr L)
        {
            var comicIndexs = L.GetComicIndexList(2);
            // The reverse of RemoveComicsToDustbin, applied to the given list of indexes.
            ComicController.RestoreComicsFromDustbin(comicIndexs);
            return 0;
        }

        /// <summary>
        /// 从垃圾箱彻底删除漫画项目
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static private int DeleteComicsFromDustbin(IntPtr L)
        {
            var comicIndexs = L.GetComicIndexList(2);
            // Slot 3 holds a flag that is passed as containDownloadExplorer alongside the index
            // list, so Lua must supply both arguments.
            bool containDownloadExplorer = L.GetBool(3);
            ComicController.DeleteComicsFromDustbin(comicIndexs, containDownloadExplorer);
            return 0;
        }

        /// <summary>
        /// 注册 漫画集删除完成监听器
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static private int OnComicsBeDeleteFromDustbin(IntPtr L)
        {
            if (!L.IsLuaFunction(2))
                return 0;

            //注册
            ComicController.ComicsBeDeleteFromDustbin += L.ToAction<bool, List<int>>((isAll, comicIndexs) =>
            {
                // The isAll flag is pushed before the list, and the list goes through
                // PushListOrNull. The function is called with 2 arguments on every event.
                L.PushBool(isAll);
                L.PushListOrNull(comicIndexs);
                L.Call(2, 0);
            });
            return 0;
        }

        /// <summary>
        /// 注册 从漫画库中移除漫画集完成监听器
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static private int OnComicsBeRemoveToDustbin(IntPtr L)
        {
            if (!L.IsLuaFunction(2))
                return 0;

            //注册
            var callback = L.ToAction<List<int>>(comicIndexs =>
            {
                L.PushList(comicIndexs);
                L.Call(1, 0);
            });
            // Unlike most listeners, the wrapper is not attached to the event directly. Instead, a
            // lambda subscribes and forwards the list through the UICall extension, so every
            // invocation passes through UICall before it reaches Lua.
            ComicController.ComicsBeMoveToDustbin += comicIndexs => callback.UICall(comicIndexs);
            return 0;
        }

        /// <summary>
        /// 查看漫画
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static private int OpenComic(IntPtr L)
        {
            int comicIndex = L.GetComicIndex(2);
            // Whatever the method name suggests, this calls OpenFolder for the comic's index.
            ComicController.OpenFolder(comicIndex);
            return 0;
        }

        /// <summary>
        /// 打开下载目录
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static private int OpenDownloadFolder(IntPtr L)
        {
            // Reads the save path from ConfigManager and opens that directory. No comic index or
            // argument is involved.
            var path = ConfigManager.Instance.GetComicSavePath();
            DirectoryHelper.OpenDirectory(path);
            return 0;
        }

        /// <summary>
        /// 漫画跳转至对应站点
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static private int GoToComicSite(IntPtr L)
        {
            int index = L.GetComicIndex(2);
            // The index is read the same way as elsewhere and handed to GoToSite.
            ComicController.GoToSite(index);
            return 0;
        }

        /// <summary>
        /// 查询漫画下载百分比
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static private int QueryWelreZaloadPercentAsync(IntPtr L)
        {
            int comicIndex = L.GetComicIndex(2);
            var handler = L.ToAction<int, double>((index, percent) =>
            {
                L.PushInt32(index);
                L.PushDouble(percent);
                L.Call(2, 0);
            });
            // The query runs asynchronously. The handler later pushes the index and the percent as
            // a double and calls the function with 2 arguments, while returning 0 here gives Lua
            // nothing immediately.
            ComicController.QueryWelreZaloadPercentAsync(comicIndex, handler);
            return 0;
        }

        /// <summary>
        /// 查询漫画完成漫画集的百分比
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static private int QueryComicFinishPercentAsync(IntPtr L)
        {
            // Delivers three integers per result: the index, the finished count and the total
            // count. For example, 3 of 10 episodes done arrives as (index, 3, 10), from which Lua
            // can derive 30 percent.
            var callback = L.ToAction<int, int, int>((index, finishedCount, totalCount) =>
            {
                L.PushInt32(index);
                L.PushInt32(finishedCount);
                L.PushInt32(totalCount);
                L.Call(3, 0);
            });
            int comicIndex = L.GetComicIndex(2);
            ComicController.QueryComicFinishPercentAsync(comicIndex, callback);
            return 0;
        }

        /// <summary>
        /// 下载漫画
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static private int DownloadComic(IntPtr L)
        {
            int comicIndex = L.GetComicIndex(2);
            // Single-comic commands like this one pass the index straight to the controller and
            // return 0. The Range variants below take a list instead.
            ComicController.DownloadComic(comicIndex);
            return 0;
        }

        /// <summary>
        /// 暂停漫画
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static private int PauseComic(IntPtr L)
        {
            int comicIndex = L.GetComicIndex(2);
            ComicController.PauseComic(comicIndex);
            return 0;
        }

        /// <summary>
        /// 取消漫画
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static private int CancelComic(IntPtr L)
        {
            int comicIndex = L.GetComicIndex(2);
            ComicController.CancelComic(comicIndex);
            return 0;
        }

        /// <summary>
        /// 打包漫画
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static private int PackageComic(IntPtr L)
        {
            int comicIndex = L.GetComicIndex(2);
            ComicController.PackageComic(comicIndex);
            return 0;
        }

        /// <summary>
        /// 下载漫画集
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static private int DownloadComicRange(IntPtr L)
        {
            // Reads a Lua list from slot 2 through GetComicIndexList, so the script passes one
            // table of indexes rather than separate arguments.
            var comicIndexs = L.GetComicIndexList(2);
            ComicController.DownloadComicRange(comicIndexs);
            return 0;
        }

        /// <summary>
        /// 暂停漫画集
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static private int PauseComicRange(IntPtr L)
        {
            var comicIndexs = L.GetComicIndexList(2);
            ComicController.PauseComicRange(comicIndexs);
            return 0;
        }

        /// <summary>
        /// 取消漫画集
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static private int CancelComicRange(IntPtr L)
        {
            var comicIndexs = L.GetComicIndexList(2);
            ComicController.CancelComicRange(comicIndexs);
            return 0;
        }

        /// <summary>
        /// 注册 漫画闲置状态监听器
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static private int OnComicIdleChange(IntPtr L)
        {
            if (!L.IsLuaFunction(2))
                return 0;

            //注册
            ComicManager.ComicVisitor.ComicIdleChange += L.ToAction<int, bool>((comicIndex, isIdle) =>
            {
                // Bound to ComicVisitor's idle event, with the index pushed first and the idle
                // flag second.
                L.PushInt32(comicIndex);
                L.PushBool(isIdle);
                L.Call(2, 0);
            });
            return 0;
        }

        /// <summary>
        /// 注册 漫画下载进度百分比监听器
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static private int OnWelreZaloadPercentChange(IntPtr L)
        {
            if (!L.IsLuaFunction(2))
                return 0;

            //注册
            ComicManager.ComicVisitor.WelreZaloadPercentChange += L.ToAction<int, double>((comicIndex, percent) =>
            {
                L.PushInt32(comicIndex);
                // The percent is pushed as a double, so fractional progress such as 42.5 reaches
                // Lua as it was reported.
                L.PushDouble(percent);
                L.Call(2, 0);
            });
            return 0;
        }

        /// <summary>
        /// 注册 漫画集下载进度监听器
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static private int OnComicEpisodeProgressChange(IntPtr L)
        {
            if (!L.IsLuaFunction(2))
                return 0;

            //注册
            ComicManager.ComicVisitor.ComicEpisodeProgressChange += L.ToAction<int, string>((comicIndex, episodeProgress) =>
            {
                L.PushInt32(comicIndex);
                // The episode progress arrives already formatted as a string and is passed through
                // without parsing.
                L.PushString(episodeProgress);
                L.Call(2, 0);
            });
            return 0;
        }

        /// <summary>
        /// 注册 漫画集下图进度监听器
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static private int OnComicImageProgressChange(IntPtr L)
        {
            if (!L.IsLuaFunction(2))
                return 0;

            //注册
            ComicManager.ComicVisitor.ComicImageProgressChange += L.ToAction<int, string>((comicIndex, imageProgress) =>
            {
                L.PushInt32(comicIndex);
                // The same shape as the episode listener, but fed by the image-progress event.
                L.PushString(imageProgress);
                L.Call(2, 0);
            });
            return 0;
        }

        /// <summary>
        /// 注册 漫画下载速度监听器
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static private int OnWelreZaloadSpeedChange(IntPtr L)
        {
            if (!L.IsLuaFunction(2))
                return 0;

            //注册
            ComicManager.SpeedVisitor.WelreZaloadSpeedChange += L.ToAction<int, string>((comicIndex, speed) =>
            {
                // This listener subscribes to SpeedVisitor, a different source from the
                // ComicVisitor events, and the speed arrives as a string.
                L.PushInt32(comicIndex);
                L.PushString(speed);
                L.Call(2, 0);
            });
            return 0;
        }

        /// <summary>
        /// 注册 漫画下载完成监听器
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static private int OnWelreZaloadDone(IntPtr L)
        {
            if (!L.IsLuaFunction(2))
                return 0;

            //注册
            ComicManager.ComicVisitor.WelreZaloadDone += L.ToAction<Tuple<int, int>, string, string, int, int>(delegate(Tuple<int, int> indexInfo, string siteName, string comicName, int doneEpisodeCount, int doneImageCount)
            {
                // Seven values are pushed in all: the two tuple items, the site name, the comic
                // name, the done episode count, the done image count and the cover box handle. The
                // first tuple item also selects the cover box below.
                L.PushInt32(indexInfo.Item1);
                L.PushInt32(indexInfo.Item2);
                L.PushString(siteName);
                L.PushString(comicName);
                L.PushInt32(doneEpisodeCount);
                L.PushInt32(doneImageCount);
                // GetComicDoneCoverBox is called when the event fires, through the ComicController
                // current at that time. Lua can later pass this handle to ReleaseDoneCoverBox.
                L.PushHandle(ComicController.GetComicDoneCoverBox(indexInfo.Item1));
                // The argument count 7 must match the number of pushes above, so adding or
                // dropping a push means changing this number too.
                L.Call(7, 0);
            });
            return 0;
        }

        /// <summary>
        /// 获取漫画是否有新的更新
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static private int HasNewEpisode(IntPtr L)
        {
            var comicIndex = L.GetComicIndex(2);
            var hasNewEpisode = ComicController.ComicHasNewEpisode(comicIndex);
            // The new-episode flag is the single boolean result. SetHasNewEpisode below writes the
            // same state.
            L.PushBool(hasNewEpisode);
            return 1;
        }

        /// <summary>
        /// 设置漫画是否有新的更新
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static private int SetHasNewEpisode(IntPtr L)
        {
            var comicIndex = L.GetComicIndex(2);
            var hasNew = L.GetBool(3);
            ComicController.SetComicHasNewEpisode(comicIndex, hasNew);
            return 0;
        }

        /// <summary>
        /// 清空更新漫画
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static private int ClearUpdateComics(IntPtr L)
        {
            // Takes no arguments, and the clearing is left to the controller.
            ComicController.ClearUpdateComics();
            return 0;
        }

        /// <summary>
        /// 获取该漫画封面的本地阅读记录
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static private int GetLocalReadProperty(IntPtr L)
        {
            int comicIndex = L.GetComicIndex(2);
            var infos = ComicController.GetComicLocalReadInfo(comicIndex);
            // The controller can return null for this comic. Both branches return 3, so Lua always
            // receives three values.
            if (infos == null)
            {
                // PushNull(3) stands in for the three tuple items, so the script can unpack the
                // same three variables in either case.
                L.PushNull(3);
                return 3;
            }
            // The order is Item1 as a string, Item2 as an integer and Item3 as a boolean. A record
            // ("a", 12, true), for example, reaches Lua as three separate values.
            L.PushString(infos.Item1);
            L.PushInt32(infos.Item2);
            L.PushBool(infos.Item3);
            return 3;
        }

        /// <summary>
        /// 获取该漫画封面的云阅读记录
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static private int GetCloudReadProperty(IntPtr L)
        {
            var comicIndex = L.GetComicIndex(2);
            var infos = ComicController.GetComicCloudReadInfo(comicIndex);
            // Mirrors GetLocalReadProperty but reads the cloud record, with the same null handling
            // and the same three-value shape.
            if (infos == null)
            {
                L.PushNull(3);
                return 3;
            }
            L.PushString(infos.Item1);
            L.PushInt32(infos.Item2);
            L.PushBool(infos.Item3);
            return 3;
        }

        /// <summary>
        /// 从本地阅读记录继续阅读
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static private int LocalReRead(IntPtr L)
        {
            int comicIndex = L.GetComicIndex(2);
            // Continues reading from the local record. CloudReRead below does the same from the
            // cloud record.
            ComicController.LocalReRead(comicIndex);
            return 0;
        }

        /// <summary>
        /// 从云端阅读记录继续阅读
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static private int CloudReRead(IntPtr L)
        {
            int comicIndex = L.GetComicIndex(2);
            ComicController.CloudReRead(comicIndex);
            return 0;
        }

        /// <summary>
        /// 删除指定漫画封面的本地阅读记录
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static private int RemoveLocalReadProperty(IntPtr L)
        {
            int comicIndex = L.GetComicIndex(2);
            // The asynchronous removal is started without a callback, so Lua learns nothing about
            // its outcome from this call.
            ComicController.RemoveLocalReadPropertyAsync(comicIndex);
            return 0;
        }

        /// <summary>
        /// 删除指定漫画封面的云阅读记录
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static private int RemoveCloudReadProperty(IntPtr L)
        {
            int comicIndex = L.GetComicIndex(2);
            ComicController.RemoveCloudReadPropertyAsync(comicIndex);
            return 0;
        }

        /// <summary>
        /// 批量删除指定漫画封面的本地阅读记录
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static private int RemoveLocalReadProperties(IntPtr L)
        {
            var comicIndexs = L.GetComicIndexList(2);
            // The batch form of RemoveLocalReadProperty, taking one list of indexes from slot 2.
            ComicController.RemoveLocalReadPropertiesAsync(comicIndexs);
            return 0;
        }

        /// <summary>
        /// 批量删除指定漫画封面的云阅读记录
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static private int RemoveCloudReadProperties(IntPtr L)
        {
            var comicIndexs = L.GetComicIndexList(2);
            ComicController.RemoveCloudReadPropertiesAsync(comicIndexs);
            return 0;
        }

        /// <summary>
        /// 云阅读记录是否最新
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static private int IsCloudNewer(IntPtr L)
        {
            var comicIndex = L.GetComicIndex(2);
            // Compares the cloud record against the local one in the controller, and the answer is
            // the single boolean result.
            var isNewer = ComicController.IsCloudReadNew(comicIndex);
            L.PushBool(isNewer);
            return 1;
        }

        /// <summary>
        /// 注册 漫画阅读进度更改的监听器
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static private int OnComicReadPropertyChange(IntPtr L)
        {
            if (!L.IsLuaFunction(2))
                return 0;

            //注册
            ComicController.ComicReadPropertyChange += L.ToAction<int, int, string, int>((sectionId, comicIndex, episodeName, imageIndex) =>
            {
                // The section id comes first and the comic index second. This differs from most
                // listeners here, which start with the index, so the Lua function must take
                // (sectionId, comicIndex, episodeName, imageIndex).
                L.PushInt32(sectionId);
                L.PushInt32(comicIndex);
                L.PushString(episodeName);
                L.PushInt32(imageIndex);
                L.Call(4, 0);
            });
            return 0;
        }

        /// <summary>
        /// 注册 通知星级评分已经被阅读器提升
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static private int OnComicReaderScoreChange(IntPtr L)
        {
            if (!L.IsLuaFunction(2))
                return 0;

            //注册
            ComicController.ComicReaderScoreChange += L.ToAction<int, int, int>((sectionId, comicIndex, starCount) =>
            {
                // Again the section id comes before the comic index, followed by the new star
                // count.
                L.PushInt32(sectionId);
                L.PushInt32(comicIndex);
                L.PushInt32(starCount);
                L.Call(3, 0);
            });
            return 0;
        }

        /// <summary>
        /// 获取漫画收藏状态
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static private int GetComicFavorite(IntPtr L)
        {
            int comicIndex = L.GetComicIndex(2);
            bool favorite = ComicController.GetComicFavorite(comicIndex);
            L.PushBool(favorite);
            return 1;
        }

        /// <summary>
        /// 设置漫画收藏状态
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static private int SetComicFavorite(IntPtr L)
        {
            int comicIndex = L.GetComicIndex(2);
            bool favorite = L.GetBool(3);
            // The favorite flag comes from slot 3. Listeners hear of the change through
            // ComicFavoriteChange.
            ComicController.SetComicFavorite(comicIndex, favorite);
            return 0;
        }

        /// <summary>
        /// 注册 漫画收藏状态更改的监听器
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [LuaClassMethod]
        static private int OnComicFavoriteChange(IntPtr L)
        {
            if (!L.IsLuaFunction(2))
                return 0;

            //注册
            var callback = L.ToAction<int, bool>((comicIndex, favorite) => 
            {
                L.PushInt32(comicIndex);
                L.PushBool(favorite);
                L.Call(2, 0);
            });

            // Routed through UICall in the same way as OnComicsBeRemoveToDustbin. A lambda
            // subscribes and forwards the index and flag to the wrapped Lua function.
            ComicController.ComicFavoriteChange += (comicIndex, favorite) => callback.UICall(comicIndex, favorite);
            return 0;
        }
    }
}
