/*
 * Lets Lua scripts query episode and image metadata of the loaded comic's EpisodeDataCollection.
 * Episodes are addressed by comic and episode index in slots 2 and 3, and images also by an image
 * index in slot 4. QueryEpisode and QueryImage perform the lookup and hand the result to a lambda,
 * which pushes exactly one value. LoadImageAsync decodes an image file on a thread-pool thread and
 * delivers the native bitmap to a Lua callback through HostApplication.Invoke. UnLoadImage
 * releases a bitmap handle passed back from Lua.
 */
using System;
using System.Threading;
using WelreZa.Utilities;
using IxbeVo.UI.Core.XLBolt;
using IxbeVo.UI.Core.Bolt;
using lua = IxbeVo.UI.Core.Bolt.LuaExtension;
using ComicReader.Core;
using ComicReader.Core.Data;
using ComicReader.Core.Keys;

namespace ComicReader.Lua
{
    //------------------------------------------------------------------------
    // LuaEpisodeDataProvider
    //------------------------------------------------------------------------

    #region class EpisodeDataProvider

    public sealed class EpisodeDataProvider
    {

    }

    #endregion class EpisodeDataProvider

    [LuaClass(CreatePolicy.SingleThread)]
    public class LuaEpisodeDataProvider : LuaBaseClass<EpisodeDataProvider, LuaEpisodeDataProvider>
    {
        /// <summary>
        /// Read through HostApplication.ComicData on every access, so lookups always use whatever
        /// collection is currently loaded.
        /// </summary>
        private static EpisodeDataCollection Episodes { get { return HostApplication.ComicData.Episodes; } }

        private static void QueryEpisode(IntPtr L, Action<EpisodeData> query)
        {
            var comicIndex = lua.GetInt32(L, 2);
            var episodeIndex = lua.GetInt32(L, 3);
            // The same collection is indexed by an EpisodeKey here and by an ImageKey in
            // QueryImage.
            var episodeData = Episodes[new EpisodeKey(comicIndex, episodeIndex)];
            query(episodeData);
        }

        private static void QueryImage(IntPtr L, Action<ImageData> query)
        {
            var comicIndex = lua.GetInt32(L, 2);
            var episodeIndex = lua.GetInt32(L, 3);
            var imageIndex = lua.GetInt32(L, 4);
            var imageData = Episodes[new ImageKey(comicIndex, episodeIndex, imageIndex)];
            query(imageData);
        }
        #region Episode操作

        [LuaClassMethod]
        private static int IsDownloaded(IntPtr L)
        {
            // The downloaded state is reported from the episode's IsPrepared flag.
            QueryEpisode(L, episodeData => lua.PushBool(L, episodeData.IsPrepared));
            return 1;
        }

        [LuaClassMethod]
        private static int IsDownloading(IntPtr L)
        {
            QueryEpisode(L, episodeData => lua.PushBool(L, episodeData.IsDownloading));
            return 1;
        }

        [LuaClassMethod]
        private static int GetName(IntPtr L)
        {
            QueryEpisode(L, episodeData => lua.PushString(L, episodeData.Name));
            return 1;
        }

        [LuaClassMethod]
        private static int GetHeight(IntPtr L)
        {
            // Height is taken from the episode's image collection as a whole, not from a single
            // image.
            QueryEpisode(L, episodeData => lua.PushInt32(L, episodeData.Images.Height));
            return 1;
        }

		[LuaClassMethod]
		private static int GetScale(IntPtr L)
		{
			QueryEpisode(L, episode => lua.PushDouble(L, episode.Scale));
			return 1;
		}
		
        [LuaClassMethod]
        private static int GetImageCount(IntPtr L)
        {
            QueryEpisode(L, episodeData => lua.PushInt32(L, episodeData.Images.Count));
            return 1;
        }

        #endregion Episode操作

        #region Image操作

        [LuaClassMethod]
        private static int GetImageName(IntPtr L)
        {
            QueryImage(L, imageData => lua.PushString(L, imageData.Name));
            return 1;
        }

        [LuaClassMethod]
        private static int GetImagePath(IntPtr L)
        {
            QueryImage(L, imageData => lua.PushString(L, imageData.Path));
            return 1;
        }

        [LuaClassMethod]
        private static int LoadImageAsync(IntPtr L)
        {
            // 这个Action到时应该放到XLBolt的托管线程里执行
            var callback = lua.ToAction<IntPtr>(L, bitmapHandle =>
            {
                // A non-zero handle is pushed, passed to the Lua callback and then released. A
                // zero handle still calls the callback once, with nil, so Lua gets an answer for
                // every request.
                if (bitmapHandle != IntPtr.Zero)
                {
                    lua.PushBitmap(L, bitmapHandle);
                    lua.Call(L, 1, 0);
                    XLGraphics.XL_ReleaseBitmap(bitmapHandle);
                }
                else
                {
                    lua.PushNull(L);
                    lua.Call(L, 1, 0);
                }
            });

            // 这个MT Action会放到线程池线程里执行
            Action<IntPtr> callbackW = bitmapHandle => HostApplication.Invoke(() => callback(bitmapHandle));

            // The indices are copied off the Lua stack before the work item is queued, so the pool
            // thread never reads L.
            var comicIndex = lua.GetInt32(L, 2);
            var episodeIndex = lua.GetInt32(L, 3);
            var imageIndex = lua.GetInt32(L, 4);

            ThreadPool.QueueUserWorkItem(o =>
            {
                var imageData = Episodes[new ImageKey(comicIndex, episodeIndex, imageIndex)];

                // The per-image lock serialises concurrent loads of the same image. callbackW is
                // invoked while the lock is still held.
                lock (imageData.ImageLoadLocker)
                {
                    var bitmapHandle = IntPtr.Zero;

                    // The decoder is chosen by ImageType, for example Gif decodes only the first
                    // frame. A type not listed leaves the handle at IntPtr.Zero, and the callback
                    // receives nil.
                    switch (imageData.ImageType)
                    {
                        case ImageType.Bmp:
                            bitmapHandle = XLGraphics.XLGP_LoadBmpFromFile(imageData.Path);
                            break;
                        case ImageType.Gif:
                            bitmapHandle = XLGraphics.XLGP_LoadFirstGifFrame(imageData.Path);
                            break;
                        case ImageType.Jpeg:
                            bitmapHandle = XLGraphics.XLGP_LoadJpegFromFile(imageData.Path);
                            break;
                        case ImageType.Png:
                            bitmapHandle = XLGraphics.XL_LoadPngFromFile(imageData.Path);
                            break;
                    }

                    callbackW(bitmapHandle);
                }
            });

            return 1;
        }

        [LuaClassMethod]
        private static int UnLoadImage(IntPtr L)
        {
            var bitmap = lua.GetBitmap(L, 2);

            // A zero handle is ignored, so passing nil or an already failed load is harmless.
            if (bitmap != IntPtr.Zero)
            {
                XLGraphics.XL_ReleaseBitmap(bitmap);
            }

            return 0;
        }

        [LuaClassMethod]
        private static int GetImageMinWidth(IntPtr L)
        {
            // Minimum width and height come from the episode through QueryEpisode, while the
            // width, height, top and bottom below come from a single image through QueryImage.
            QueryEpisode(L, episodeData => lua.PushInt32(L, episodeData.ImageMinWidth));
            return 1;
        }

        [LuaClassMethod]
        private static int GetImageMinHeight(IntPtr L)
        {
            QueryEpisode(L, episodeData => lua.PushInt32(L, episodeData.ImageMinHeight));
            return 1;
        }

        [LuaClassMethod]
        private static int GetImageWidth(IntPtr L)
        {
            QueryImage(L, imageData => lua.PushInt32(L, imageData.Width));
            return 1;
        }

        [LuaClassMethod]
        private static int GetImageHeight(IntPtr L)
        {
            QueryImage(L, imageData => lua.PushInt32(L, imageData.Height));
            return 1;
        }

        [LuaClassMethod]
        private static int GetImageTop(IntPtr L)
        {
            // Top and Bottom are pushed as stored on the ImageData; they are not computed here
            // from height or position.
            QueryImage(L, imageData => lua.PushInt32(L, imageData.Top));
            return 1;
        }

        [LuaClassMethod]
        private static int GetImageBottom(IntPtr L)
        {
            QueryImage(L, imageData => lua.PushInt32(L, imageData.Bottom));
            return 1;
        }

        #endregion Image操作
    }
}
