/*
 * Exposes the host's current ComicData to Lua scripts as static methods that read their arguments
 * from the Lua stack and push results back onto it. Each method returns the number of values it
 * pushed, which is how many results the Lua caller receives. The navigation and event methods wrap
 * a Lua function argument with ToAction and call it later with the pushed values. LoadImageAsync
 * decodes an image on a pool thread and hands the result back through HostApplication.Invoke.
 */
using System;
using System.Linq;
using System.Text;
using IxbeVo.UI.Core.Bolt;
using ComicReader.Core;
using WelreZa.Utilities;
using ComicReader.Core.Data;
using System.Threading;
using ComicReader.Lua;

namespace ComicReader.Lua
{
	public sealed class ComicDataProvider { }

    [LuaClass(CreatePolicy.Singleton)]
    public class LuaComicDataProvider : LuaBaseClass<ComicDataProvider, LuaComicDataProvider>
    {
        /// <summary>
        /// Every LoadImageAsync call shares this lock, so at most one image file is decoded at a
        /// time across all pool threads.
        /// </summary>
        static readonly object ImageLoadLocker = new object();

        /// <summary>
        /// Reads HostApplication.ComicData on every access instead of caching it, so each method
        /// acts on whatever data the host holds when it is called.
        /// </summary>
        static ComicData ComicData { get { return HostApplication.ComicData; } }

        [LuaClassMethod]
        static int GetName(IntPtr L)
        {
            L.PushString(ComicData.Name);
            return 1;
        }

        [LuaClassMethod]
        static int GetEpisodeCount(IntPtr L)
        {
            L.PushInt32(ComicData.Episodes.Count);
            return 1;
        }

        [LuaClassMethod]
        static int GetCurrentEpisodeIndexInfo(IntPtr L)
        {
            L.PushInt32(ComicData.Index);
            L.PushInt32(ComicData.CurrentEpisodeIndex);
            L.PushInt32(ComicData.CurrentImageIndex);
            // Three values are pushed, so Lua receives the comic index, the current episode index
            // and the current image index, in that order.
            return 3;
        }

        [LuaClassMethod]
        static int MoveNextEpisode(IntPtr L)
        {
            // The callback pushes the episode index it receives and calls the Lua function with
            // one argument and no results. Goto and MovePrivousEpisode follow the same pattern.
            var callback = L.ToAction<int>(episodeIndex => {
                L.PushInt32(episodeIndex);
                L.Call(1, 0);
            });
            ComicData.MoveNextEpisode(callback);
            return 0;
        }

        [LuaClassMethod]
        static int Goto(IntPtr L)
        {
            // Arguments are read from stack position 2 onward. No method here reads position 1.
            var index = L.GetInt32(2);
            var callback = L.ToAction<int>(episodeIndex =>
            {
                L.PushInt32(episodeIndex);
                L.Call(1, 0);
            });
            ComicData.Goto(index, callback);
            return 0;
        }

        [LuaClassMethod]
        static int MovePrivousEpisode(IntPtr L)
        {
            var callback = L.ToAction<int>(episodeIndex => {
                L.PushInt32(episodeIndex);
                L.Call(1, 0);
            });
            ComicData.MovePrivousEpisode(callback);
            return 0;
        }

        [LuaClassMethod]
        static int DownloadNextEpisode(IntPtr L)
        {

            ComicData.DownloadNextEpisode();
            return 0;
        }

        [LuaClassMethod]
        static int ResetCurrentEpisode(IntPtr L)
        {
            var episodeIndex = L.GetInt32(2);
            var imageIndex = L.GetInt32(3);
            ComicData.ResetCurrentEpisode(episodeIndex, imageIndex);

            return 0;
        }

        [LuaClassMethod]
        static int DownloadPrivousEpisode(IntPtr L)
        {
            ComicData.DownloadPrivousEpisode();
            return 0;
        }

        [LuaClassMethod]
        static int GetImagePath(IntPtr L)
        {
            var episodeIndex = L.GetInt32(2);
            var imageIndex = L.GetInt32(3);
            var fullPath = ComicData.GetImagePath(episodeIndex, imageIndex);
            // When ComicData returns no path for the pair, four nils are pushed instead, so Lua
            // gets four results either way.
            if (fullPath != null)
            {
                L.PushString(fullPath.Item1);
                L.PushInt32(fullPath.Item2);
                L.PushInt32(fullPath.Item3);
                L.PushInt32(fullPath.Item4);
            }
            else
            {
                L.PushNull();
                L.PushNull();
                L.PushNull();
                L.PushNull();
            }
            return 4;
        }

        [LuaClassMethod]
        static int LoadImageAsync(IntPtr L)
        {
            var imagePath = L.GetString(2);
            var imageTypeIndex = L.GetInt32(3);
            var imageType = ImageHelper.GetImageTypeByIndex(imageTypeIndex);

            // The bitmap handle is released only after the Lua call returns, so the script can use
            // it only during that call. A zero handle reaches Lua as nil.
            var callback = L.ToAction<IntPtr>(bitmapHandle => {
                if (bitmapHandle != IntPtr.Zero)
                {
                    L.PushBitmap(bitmapHandle);
                    L.Call(1, 0);
                    bitmapHandle.XL_ReleaseBitmap();
                }
                else
                {
                    L.PushNull();
                    L.Call(1, 0);
                }
            });
            // Wraps the callback so that it runs through HostApplication.Invoke rather than
            // directly on the pool thread.
            Action<IntPtr> callbackW = (bitmapHandle) => {
                HostApplication.Invoke(() => {
                    callback(bitmapHandle);
                });
            };
            ThreadPool.QueueUserWorkItem((o) =>
            {
                lock (ImageLoadLocker)
                {
                    var image = IntPtr.Zero;
                    // A type other than the four listed cases leaves image as IntPtr.Zero, which
                    // the callback passes to Lua as nil.
                    switch (imageType)
                    {
                        case ImageType.Bmp: image = imagePath.XLGP_LoadBmpFromFile(); break;
                        case ImageType.Gif: image = imagePath.XLGP_LoadFirstGifFrame(); break;
                        case ImageType.Png: image = imagePath.XL_LoadPngFromFile(); break;
                        case ImageType.Jpg: image = imagePath.XLGP_LoadJpegFromFile(); break;
                    }
                    // The callback is handed off while the lock is still held.
                    callbackW(image);
                }
            });
            // Returns before loading has finished, so Lua gets the image only through the
            // callback.
            return 0;
        }

        [LuaClassMethod]
        static int OnEpisodeDataRefresh(IntPtr L)
        {
            var refreshCallback = L.ToAction<int, int, string, int>((comicIndex, episodeIndex, episodeName, states) => {
                L.PushInt32(comicIndex);
                L.PushInt32(episodeIndex);
                L.PushString(episodeName);
                L.PushInt32(states);
                L.Call(4, 0);
            });
            // Each call adds another handler, so calling this twice makes the Lua function run
            // twice per event. OnImageDataRefresh and OnReset behave the same way.
            ComicData.EpisodeDataRefresh += refreshCallback;
            return 0;
        }

        [LuaClassMethod]
        static int OnImageDataRefresh(IntPtr L)
        {
            var handler = L.ToAction<int,int>((episodeIndex, imageIndex)=>{
                L.PushInt32(episodeIndex);
                L.PushInt32(imageIndex);
                L.Call(2, 0);
            });
            ComicData.ImageDataRefresh += handler;
            return 0;
        }

        [LuaClassMethod]
        static int OnReset(IntPtr L)
        {
            var refreshCallback = L.ToAction<int, int, int>((comicIndex, episodeIndex, imageIndex) => {
                L.PushInt32(comicIndex);
                L.PushInt32(episodeIndex);
                L.PushInt32(imageIndex);
                L.Call(3, 0);
            });
            ComicData.Reset += refreshCallback;
            return 0;
        }
    }
}
