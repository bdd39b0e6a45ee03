/*
 * Gives Lua scripts read and write access to the stored properties of the comic that is currently
 * open: its bookmarks, its zoom pattern and its score. Every function takes the comic from
 * HostApplication.ComicData.Index instead of reading it from a Lua argument. Reads are answered
 * from ComicPropertyManager, and writes are forwarded to it. Score lookups are asynchronous: each
 * returns no values at once and later calls a Lua callback through HostApplication.Invoke.
 * OnComicStarCountReset subscribes a Lua callback to the shared ComicReaderDataProvider reset
 * event.
 */
using System;
using WelreZa.Utilities;
using IxbeVo.UI.Core.XLBolt;
using IxbeVo.UI.Core.Bolt;
using lua = IxbeVo.UI.Core.Bolt.LuaExtension;
using ComicReader.Core;
using ComicReader.Core.Captor;
using ComicReader.Core.Keys;
using ComicReader.Core.Property;
using ComicReader.Core.Saver;
using ComicReader.Core.Service;

namespace ComicReader.Lua
{
	public sealed class ComicPropertyDataProvider
	{
	}

	[LuaClass(CreatePolicy.SingleThread)]
    public class LuaComicPropertyDataProvider : LuaBaseClass<ComicPropertyDataProvider, LuaComicPropertyDataProvider>
    {
        #region LuaBookMark操作

        [LuaClassMethod]
        private static int GetBookmarkList(IntPtr L)
        {
            var comicIndex = HostApplication.ComicData.Index;

            var comicProperty = ComicPropertyManager.GetComicProperty(comicIndex);

            // A missing property or a missing bookmark collection both yield a single nil.
            if (comicProperty == null)
            {
                lua.PushNull(L);

                return 1;
            }

            if (comicProperty.Bookmarks == null)
            {
                lua.PushNull(L);

                return 1;
            }

            var bookmarkList = comicProperty.Bookmarks;

            // Returning 1 makes only the top value, the table, the result; the comic index pushed
            // beneath it is not returned.
            lua.PushInt32(L, comicIndex);

            XLLuaRuntime.lua_newtable(L);

            var bookmarkCount = 1;

            // BookMarkItem的数据写发已经放这里了，如果这个结构以后更改了这里可以自动适应
            foreach (var bookmark in bookmarkList)
            {
                // Each bookmark becomes an inner array {EpisodeName, EpisodeIndex, ImageIndex,
                // Date, Time}. Every lua_rawseti pops the value on top and stores it into the
                // table just below it.
                XLLuaRuntime.lua_newtable(L);

                lua.PushString(L, bookmark.EpisodeName);
                XLLuaRuntime.lua_rawseti(L, -2, 1);

                lua.PushInt32(L, bookmark.EpisodeIndex);
                XLLuaRuntime.lua_rawseti(L, -2, 2);

                lua.PushInt32(L, bookmark.ImageIndex);
                XLLuaRuntime.lua_rawseti(L, -2, 3);

                lua.PushString(L, bookmark.Date);
                XLLuaRuntime.lua_rawseti(L, -2, 4);

                lua.PushString(L, bookmark.Time);
                XLLuaRuntime.lua_rawseti(L, -2, 5);

                // Stores the finished inner table into the outer table at a 1-based position. For
                // example, two bookmarks give outer keys 1 and 2, and an empty collection gives an
                // empty table.
                XLLuaRuntime.lua_rawseti(L, -2, bookmarkCount);

                bookmarkCount++;
            }

            return 1;
        }

        [LuaClassMethod]
        private static int AddBookmark(IntPtr L)
        {
            var comicIndex = HostApplication.ComicData.Index;

            // The five fields come from Lua slots 2 to 6, in the same order in which
            // GetBookmarkList writes them into each inner array.
            var bookmarkItem = new ComicBookMarkItem
                {
                    EpisodeName = lua.GetString(L, 2),
                    EpisodeIndex = lua.GetInt32(L, 3),
                    ImageIndex = lua.GetInt32(L, 4),
                    Date = lua.GetString(L, 5),
                    Time = lua.GetString(L, 6)
                };

            ComicPropertyManager.AddBookmark(comicIndex, bookmarkItem);

            return 0;
        }

        [LuaClassMethod]
        private static int RemoveBookmark(IntPtr L)
        {
            var comicIndex = HostApplication.ComicData.Index;

            var episodeIndex = lua.GetInt32(L, 2);

            var imageIndex = lua.GetInt32(L, 3);

            // A bookmark is identified by its episode index and image index within the current
            // comic. Name, date and time are not used to find it.
            ComicPropertyManager.RemoveBookmark(comicIndex, episodeIndex, imageIndex);

            return 0;
        }

        #endregion LuaBookMark操作

        #region LuaZoomingPattern操作

        [LuaClassMethod]
        private static int GetComicZoomingPattern(IntPtr L)
        {
            var comicIndex = HostApplication.ComicData.Index;

            var comicProperty = ComicPropertyManager.GetComicProperty(comicIndex);

            // With no stored property two nils are pushed, matching the two declared results.
            if (comicProperty == null)
            {
                lua.PushNull(L);
                lua.PushNull(L);
            }
            else
            {
                // The zoom type is returned as an integer and the zoom value as a double.
                lua.PushInt32(L, comicProperty.ZoomType);
                lua.PushDouble(L, comicProperty.ZoomValue);
            }

            return 2;
        }

        [LuaClassMethod]
        private static int SetComicZoomingPattern(IntPtr L)
        {
            var comicIndex = HostApplication.ComicData.Index;

            var type = lua.GetInt32(L, 2);

            var value = lua.GetDouble(L, 3);

            // The type and value are stored through SetScale, which is the counterpart that
            // GetComicZoomingPattern reads back as ZoomType and ZoomValue.
            ComicPropertyManager.SetScale(comicIndex, type, value);

            return 0;
        }

        #endregion LuaZoomingPattern操作

        #region comic score操作

        [LuaClassMethod]
        private static int GetComicAverageScore(IntPtr L)
        {
            var comicIndex = HostApplication.ComicData.Index;

            // The Lua callback receives the average score as one string argument, once the lookup
            // answers through callbackW.
            var callback = lua.ToAction<string>(L, score =>
            {
                lua.PushString(L, score);
                lua.Call(L, 1, 0);
            });

            Action<string> callbackW = score => HostApplication.Invoke(() => callback(score));

            HostApplication.ComicData.GetAverageScore(comicIndex, callbackW);

            return 0;
        }

        [LuaClassMethod]
        private static int GetComicLastScoreStarCount(IntPtr L)
        {
            var comicIndex = HostApplication.ComicData.Index;

            // comicIndex is captured when this function is called, so the callback reports that
            // comic even if another comic is open by the time the count arrives.
            var callback = lua.ToAction<int>(L, starCount =>
                {
                    lua.PushInt32(L, comicIndex);
                    lua.PushInt32(L, starCount);
                    lua.Call(L, 2, 0);
                });

            Action<int> callbackW = score =>
                {
                    // Clamps the star count to 0..5 before it reaches Lua: -2 becomes 0, 3 stays 3
                    // and 7 becomes 5. Any value below 1 becomes 0.
                    if (score < 1) score = 0;
                    if (score >= 5) score = 5;
                    HostApplication.Invoke(() => callback(score));
                };

            HostApplication.ComicData.GetScoreStarCount(comicIndex, callbackW);

            return 0;
        }

        [LuaClassMethod]
        private static int SetcomicScoreStarCount(IntPtr L)
        {
            var comicIndex = HostApplication.ComicData.Index;

            var starCount = lua.GetInt32(L, 2);

            // The star count is passed on exactly as read from slot 2; no 0..5 clamping happens on
            // this path.
            HostApplication.ComicData.SetScoreStarCount(comicIndex, starCount);

            return 0;
        }

        #endregion comic score操作

        [LuaClassMethod]
        private static int OnComicStarCountReset(IntPtr L)
        {
            // Lua侧可能为空
            if (!lua.IsLuaFunction(L, 2))
            {
                return 0;
            }

            var callback = lua.ToAction<int, int>(L, (comicIndex, count)=>
            {
                lua.PushInt32(L, comicIndex);
                lua.PushInt32(L, count);
                lua.Call(L, 2, 0);
            });

            Action<int, int> callbackW = (comicIndex, count) =>
            {
                HostApplication.Invoke(()=>callback(comicIndex, count));
            };

            // The wrapper is added to the shared event on every call and is never removed here, so
            // repeated calls deliver each reset to Lua once per subscription.
            ComicReaderDataProvider.Instance.ComicStarCountReset += callbackW;

            return 0;
        }
    }
}
