/*
 * Exposes comic-group queries and settings from the comic group controller to Lua. Each static
 * method reads its arguments from the Lua stack starting at index 2, calls the controller, and
 * returns how many values it pushed. Asynchronous operations wrap a Lua function with ToAction,
 * and once the controller reports back they push the results and invoke it with L.Call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxbeVo.UI.Core.Bolt;
using WelreZa.Lua;
using WelreZa.Configuration.Enum;
using WelreZa.Configuration.Property;
using WelreZa.Core.Model;

namespace WelreZa.UI
{
	[LuaClass(CreatePolicy.Prototype)]
	sealed class LuaComicGroupView : LuaBaseClass<ComicGroupView, LuaComicGroupView>
	{

		#region ComicGroupController

		/// <summary>
		/// Resolved through SystemData on every access rather than cached.
		/// </summary>
		static New.ComicGroupController ComicGroupController {
			get { return Controller.SystemData.ComicManager.ComicGroupController; }
		}


        [LuaClassMethod]
        static int ReSetComics(IntPtr L)
		{
		    // done calls the wrapped Lua function with no arguments when the reset finishes, so
		    // nothing is returned directly.
		    Action done = L.ToAction(delegate
		        {
		            L.Call(0, 0);
		        }
		    );
			bool drawImage = L.GetBool(2);
			ComicGroupController.ReSetComicsAsync (drawImage,done);
			return 0;
		}
			
		[LuaClassMethod]
		static int GetComicGroupIndexs(IntPtr L)
		{
			string blockName = L.GetString(2);
			var indexs = ComicGroupController.GetComicGroupIndexs(blockName);
			L.PushList(indexs);
			return 1;
		}

		[LuaClassMethod]
		static int GetComicIndexs(IntPtr L)
		{
			int groupIndex = L.GetInt32(2);
			bool synced = L.GetBool(3);
			// Used only when synced is true.
			var callback = L.ToAction<List<int>> ((List<int> comicIndexs) => {
				L.PushListOrNull(comicIndexs);
				L.Call (1, 0);
			});

			// synced false pushes the indexes as one immediate result; synced true runs the lookup
			// on a thread-pool thread, returns zero values and passes a fresh list to the callback
			// through UICall.
			if (!synced) {
				var comics = ComicGroupController.GetComicIndexsByGroup (groupIndex);
				L.PushListOrNull(comics);
				return 1;
			} else {
				System.Threading.ThreadPool.QueueUserWorkItem (o => {
					var comics = ComicGroupController.GetComicIndexsByGroup (groupIndex);
					callback.UICall (comics.ToList ());
				});
				return 0;
			}
		}

		[LuaClassMethod]
		static int GetComicGroupName(IntPtr L)
		{
			int groupIndex = L.GetInt32(2);
			string name = ComicGroupController.GetComicGroupName(groupIndex);
			L.PushString(name);
			return 1;
		}

		[LuaClassMethod]
		static int GetComicGroupExpand(IntPtr L)
		{
			int groupIndex = L.GetInt32(2);
			L.PushBool (ComicGroupController.GetGomicGroupExpand (groupIndex));
			return 1;
		}


		[LuaClassMethod]
		static int SetComicGroupExpand(IntPtr L)
		{
			int groupIndex = L.GetInt32(2);
			bool expand = L.GetBool (3);
			ComicGroupController.SetGomicGroupExpand (groupIndex, expand);
			return 0;
		}


		[LuaClassMethod]
		static int GetComicGroupShowBackground(IntPtr L)
		{
			int groupIndex = L.GetInt32(2);
			L.PushBool (ComicGroupController.GetComicGroupShowBackground (groupIndex));
			return 1;
		}


		[LuaClassMethod]
		static int GetComicGroupCanSelect(IntPtr L)
		{
			int groupIndex = L.GetInt32(2);
			L.PushBool (ComicGroupController.GetComicGroupCanSelect (groupIndex));
			return 1;
		}


		[LuaClassMethod]
		static int SetCurrentBlockType(IntPtr L)
		{
			string type = L.GetString(2);
			ComicGroupController.SetCurrentBlockType (type);
			return 0;
		}

		[LuaClassMethod]
		static int SetResetState(IntPtr L) {
			var reset = L.GetBool (2);
			ComicGroupController.SetResetState (reset);
			return 0;
		}

		[LuaClassMethod]
		static int GetResetState(IntPtr L) {
			var reset = ComicGroupController.GetResetState ();
			L.PushBool (reset);
			return 1;
		}

		[LuaClassMethod]
		static int OnBlockDataChanged (IntPtr L) {
		    // Each call adds another handler and none is removed here, so registering twice makes
		    // the Lua function run twice per change.
		    var callbakc = L.ToAction<string>(
		            delegate(string type)
		            {
		                L.PushString(type);
		                L.Call(1, 0);
		            }
		        );
		    Action<Configuration.Enum.ComicBlockType> ak = delegate(Configuration.Enum.ComicBlockType type)
		    {
		        // The block type reaches Lua as its enum name string.
		        callbakc.UICall(type.ToString());
		    };
		    ComicGroupController.OnBlockDataChanged+=ak;
			return 0;
		}

		[LuaClassMethod]
		static int GetSearchGroupIndex(IntPtr L)
		{
			string blockName = L.GetString(2);
			int comicsGroupIndex= ComicGroupController.GetSearchGroupIndex(blockName);
			L.PushInt32(comicsGroupIndex);
			return 1;
		}

		[LuaClassMethod]
		static int Search(IntPtr L)
		{
			string blockName = L.GetString(2);
			string searchText = L.GetString(3);
			// The callback pushes the matching comic indexes as a single list argument.
			var callback = L.ToAction<List<int>>((List<int> comicIndexs) => {
				L.PushList(comicIndexs);
				L.Call(1, 0);
			});
			ComicGroupController.Search(blockName, searchText, callback);
			return 0;
		}

		[LuaClassMethod]
		static int AutoComplete(IntPtr L)
		{
			string blockName = L.GetString(2);
			string key = L.GetString(3);
			var callback = L.ToAction<List<string>>((List<string> words) => {
				L.PushList(words);
				L.Call(1, 0);
			});
			// The controller takes key before blockName, the reverse of their Lua stack order.
			ComicGroupController.AutoComplete(key, blockName, callback);
			return 0;
		}

		[LuaClassMethod]
		static int GetFavoriteGroupIndex(IntPtr L)
		{
			// Read from the favorite block info property, not from a controller method.
			int comicsGroupIndex= ComicGroupController.FavoriteListBlockInfo.FavoriteGroupIndex;
			L.PushInt32(comicsGroupIndex);
			return 1;
		}

		[LuaClassMethod]
		static int ClearCloudFavoriteComicsAsync(IntPtr L)
		{
			ComicGroupController.ClearCloudFavoriteComicsAsync();
			return 0;
		}

		[LuaClassMethod]
		static int GetDownloadingGroupIndex(IntPtr L)
		{
			// Like the group-index getters that follow, this pushes one int straight from the
			// controller.
			int comicsGroupIndex= ComicGroupController.GetDownloadingGroupIndex();
			L.PushInt32(comicsGroupIndex);
			return 1;
		}

		[LuaClassMethod]
		static int GetDownloadedGroupIndex(IntPtr L)
		{
			int comicsGroupIndex= ComicGroupController.GetDownloadedGroupIndex();
			L.PushInt32(comicsGroupIndex);
			return 1;
		}

		[LuaClassMethod]
		static int GetDiscardedGroupIndex(IntPtr L)
		{
			int comicsGroupIndex= ComicGroupController.GetDiscardedGroupIndex();
			L.PushInt32(comicsGroupIndex);
			return 1;
		}

		[LuaClassMethod]
		static int CheckLastUnCompletDownloadeComics(IntPtr L)
		{
			ComicGroupController.CheckLastUnCompletDownloadeComics();
			return 0;
		}

		[LuaClassMethod]
		static int GetTodayGroupIndex(IntPtr L)
		{
			int comicsGroupIndex= ComicGroupController.GetTodayGroupIndex();
			L.PushInt32(comicsGroupIndex);
			return 1;
		}

		[LuaClassMethod]
		static int GetYesterdayGroupIndex(IntPtr L)
		{
			int comicsGroupIndex= ComicGroupController.GetYesterdayGroupIndex();
			L.PushInt32(comicsGroupIndex);
			return 1;
		}

		[LuaClassMethod]
		static int GetEarliserThisWeekGroupIndex(IntPtr L)
		{
			int comicsGroupIndex= ComicGroupController.GetEarlierThisWeekGroupIndex();
			L.PushInt32(comicsGroupIndex);
			return 1;
		}

		[LuaClassMethod]
		static int GetLastWeekGroupIndex(IntPtr L)
		{
			int comicsGroupIndex= ComicGroupController.GetLastWeekGroupIndex();
			L.PushInt32(comicsGroupIndex);
			return 1;
		}

		[LuaClassMethod]
		static int GetHistoryGroupIndex(IntPtr L)
		{
			int comicsGroupIndex= ComicGroupController.GetHistroyGroupIndex();
			L.PushInt32(comicsGroupIndex);
			return 1;
		}

		[LuaClassMethod]
		static int GetReaderAllGroupIndexs(IntPtr L)
		{
			var readerGroups = ComicGroupController.GetAllReaderGroupInfos();
			// Two results, Item1 then Item2 of the controller's tuple, each pushed as a list.
			L.PushList(readerGroups.Item1);
			L.PushList(readerGroups.Item2);
			return 2;
		}

		[LuaClassMethod]
		static int SetReadFilteType(IntPtr L)
		{
			var filteType = L.GetString(2);
			// The string is converted with ToReadFilteType and stored on the reader block info.
			ComicGroupController.ReaderListBlockInfo.ReadFilteType=filteType.ToReadFilteType();
			return 0;
		}

		[LuaClassMethod]
		static int GetSectionIdByName(IntPtr L)
		{
            var name = L.GetString(2);
            L.PushInt32(SectionId.FromName(name));
		    return 1;
		}

		#endregion
	}
}
