/*
 * Exposes cloud features of the comic group controller and the favourite-upload setting to Lua as
 * methods of the Cloud class. Each method reads its arguments from the Lua stack starting at index
 * 2, with index 1 being the Cloud receiver of a colon call. Each returns how many values it pushed
 * back. Lua functions are wrapped with ToAction and later called with one argument and no results.
 */
using System;
using System.Collections.Generic;
using IxbeVo.UI.Core.Bolt;
using WelreZa.Controller;
using WelreZa.UI.Controller;
using WelreZa.Configuration;
using WelreZa.UI.New;
using WelreZa.Lua;
using SystemData = WelreZa.UI.Controller.SystemData;

namespace WelreZa.UI
{
    [LuaClass(CreatePolicy.CreateFirst)]
    sealed class LuaCloud : LuaBaseClass<Cloud, LuaCloud>
    {
        static ComicGroupController ComicGroupController
        {
            get { return SystemData.ComicManager.ComicGroupController; }
        }

        static ComicController ComicController
        {
            get { return SystemData.ComicManager.ComicController; }
        }

        [LuaClassMethod]
        static Int32 IsNeedUploadFavoriteComic(IntPtr L)
        {
            // True only when the setting asks for an upload and local favourites exist; the
            // setting alone isn't enough.
            var need = Config.NeedUploadFavorite && ComicGroupController.HasLocalFavoriteComics();
            L.PushBool(need);
            return 1;
        }

        [LuaClassMethod]
        static Int32 SetNeedUploadFavoriteComic(IntPtr L)
        {
            Config.NeedUploadFavorite = L.GetBool(2);
            return 0;
        }

        [LuaClassMethod]
        static Int32 HasCheckNewEpisodes(IntPtr L)
        {
            var comicIndex = L.GetComicIndex(2);
            var hasNew = ComicGroupController.HasCheckNewEpisodes(comicIndex);
            L.PushBool(hasNew);
            return 1;
        }

        [LuaClassMethod]
        static Int32 OnFavoriteComicHasUpdate(IntPtr L)
        {
            // A non-function argument is ignored. Each successful call adds another handler with
            // +=, so registering twice makes the Lua function run twice per update.
            if (!L.IsLuaFunction(2)) return 0;
            ComicGroupController.OnFavoriteComicHasUpdate += L.ToAction<List<Int32>>(comicIndexs =>
            {
                // The list of updated comic indexes is pushed, or nil when it is absent, then the
                // function is called with that single argument.
                L.PushListOrNull(comicIndexs);
                L.Call(1, 0);
            });
            return 0;
        }

        [LuaClassMethod]
        static Int32 ReFillCloudReadHistories(IntPtr L)
        {
            ComicGroupController.FillCloudHistoriesAsync(null);
            return 0;
        }

        [LuaClassMethod]
        static Int32 ReFillFavoriteHistoriesAsync(IntPtr L)
        {
            ComicGroupController.FillFavoriteComicsAsync();
            return 0;
        }

        // Cloud:UploadFavoriteComics(f) and Cloud:FetchUpdatedFavoriteComics(f): the controller's
        // upload of local favourites and check of favourites for new episodes, f(success or has updates).
        [LuaClassMethod]
        static Int32 UploadFavoriteComics(IntPtr L)
        {
            ComicGroupController.UploadFavoriteComics(L.ToAction<bool>(b => { L.PushBool(b); L.Call(1, 0); }));
            return 0;
        }

        [LuaClassMethod]
        static Int32 FetchUpdatedFavoriteComics(IntPtr L)
        {
            ComicGroupController.FetchUpdatedFavoriteComicsAsync(L.ToAction<bool>(b => { L.PushBool(b); L.Call(1, 0); }));
            return 0;
        }
    }

}
