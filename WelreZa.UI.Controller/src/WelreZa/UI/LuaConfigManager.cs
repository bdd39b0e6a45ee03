/*
 * Exposes ConfigManager's settings to the script through static methods that each take the Lua
 * state. A method reads its arguments from stack slot 2 on, since the script calls through the
 * receiver (ConfigManager:Method(...)), and returns how many values it pushed. Enum settings go in
 * and out as strings, converted by the To... extensions; lists arrive as tables. Each On... method
 * wraps the script function in a handler added to a ConfigManager event; nothing here removes
 * those handlers.
 */
using System;
using IxbeVo.UI.Core.Bolt;
using WelreZa.Configuration.Enum;

namespace WelreZa.UI
{
    /// <summary>
    /// The settings screen's side: ConfigManager's settings for the script (global ConfigManager).
    /// Enums travel as their names, lists as tables; the On... methods add a listener to its event.
    /// </summary>
    [LuaClass(CreatePolicy.Singleton)]
    sealed class LuaConfigManager : LuaBaseClass<ConfigManager, LuaConfigManager>
    {
        /// <summary>
        /// Every access reads the same singleton, so all methods act on one shared ConfigManager.
        /// </summary>
        private static ConfigManager ConfigManager { get { return ConfigManager.Instance; } }

        #region 常规

        /// <summary>
        /// The returned number must equal the values pushed: one boolean here, so 1.
        /// </summary>
        [LuaClassMethod]
        static int GetAutoRunMe(IntPtr L)
        {
            L.PushBool(ConfigManager.GetAutoRunMe());
            return 1;
        }

        [LuaClassMethod]
        static int SetAutoRunMe(IntPtr L)
        {
            // Slot 2 is the first argument after the receiver; returning 0 means the script gets
            // no results.
            ConfigManager.SetAutoRunMe(L.GetBool(2));
            return 0;
        }

        /// <summary>
        /// Read-only from the script: no setter is exposed for this flag.
        /// </summary>
        [LuaClassMethod]
        static int IsAutoStartEnable(IntPtr L)
        {
            L.PushBool(ConfigManager.IsAutoStartEnable());
            return 1;
        }

        [LuaClassMethod]
        static int GetSoftwareUpdateTipMe(IntPtr L)
        {
            L.PushBool(ConfigManager.GetSoftwareUpdateTipMe());
            return 1;
        }

        [LuaClassMethod]
        static int SetSoftwareUpdateTipMe(IntPtr L)
        {
            ConfigManager.SetSoftwareUpdateTipMe(L.GetBool(2));
            return 0;
        }

        [LuaClassMethod]
        static int GetEnableWelreZaUpdateTip(IntPtr L)
        {
            L.PushBool(ConfigManager.GetEnableWelreZaUpdateTip());
            return 1;
        }

        [LuaClassMethod]
        static int SaveUpdateTipSetting(IntPtr L)
        {
            // Two booleans from slots 2 and 3, passed in that order to SaveUpdateTipSetting.
            ConfigManager.SaveUpdateTipSetting(L.GetBool(2), L.GetBool(3));
            return 0;
        }

        [LuaClassMethod]
        static int CheckUpdate(IntPtr L)
        {
            // Nothing is pushed, so the script gets no outcome from this call.
            ConfigManager.CheckUpdate();
            return 0;
        }

        [LuaClassMethod]
        static int GoTo(IntPtr L)
        {
            // The string in slot 2 is passed on unchanged.
            ConfigManager.GoTo(L.GetString(2));
            return 0;
        }

        [LuaClassMethod]
        static int GetMinimizeStr(IntPtr L)
        {
            L.PushString(ConfigManager.GetMinimizeStr());
            return 1;
        }

        [LuaClassMethod]
        static int SetWindowMinimizeSetting(IntPtr L)
        {
            // The name in slot 2 becomes a MinimizeType through ToMinimizeType before it reaches
            // ConfigManager.
            ConfigManager.SetWindowMinimizeSetting(L.GetString(2).ToMinimizeType());
            return 0;
        }

        [LuaClassMethod]
        static int SetWindowMinimizeSettingWithoutFireEvent(IntPtr L)
        {
            // Same conversion as SetWindowMinimizeSetting, but a different ConfigManager method is
            // called.
            ConfigManager.SetWindowMinimizeSettingWithoutFireEvent(L.GetString(2).ToMinimizeType());
            return 0;
        }

        [LuaClassMethod]
        static int OnShowCloseDialogChange(IntPtr L)
        {
            // Anything but a function in slot 2 is ignored without an error, and nothing is
            // subscribed.
            if (!L.IsLuaFunction(2)) return 0;
            // Every call adds one more handler, so registering the same function twice runs it
            // twice per change.
            ConfigManager.ShowCloseDialogChangeEvent += L.ToAction<MinimizeType>(type =>
            {
                // The enum reaches the script as its ToString name.
                L.PushString(type.ToString());
                // Called with the one value just pushed and expecting no results.
                L.Call(1, 0);
            });
            return 0;
        }

        [LuaClassMethod]
        static int OnShutDownAfterDownloadFlagChange(IntPtr L)
        {
            if (!L.IsLuaFunction(2)) return 0;
            ConfigManager.ShutDownAfterDownloadFlagChange += L.ToAction<bool>(enable =>
            {
                // The new flag reaches the script as a Lua boolean.
                L.PushBool(enable);
                L.Call(1, 0);
            });
            return 0;
        }

        #endregion 常规

        #region 老板键

        [LuaClassMethod]
        static int GetEnableBosskey(IntPtr L)
        {
            // Whether the boss key is enabled at all, as a boolean.
            L.PushBool(ConfigManager.GetEnableBosskey());
            return 1;
        }

        [LuaClassMethod]
        static int SetEnableBosskey(IntPtr L)
        {
            ConfigManager.SetEnableBosskey(L.GetBool(2));
            return 0;
        }

        [LuaClassMethod]
        static int GetIsSelectedDefaultBosskey(IntPtr L)
        {
            // Whether the default key is chosen rather than a user-defined one.
            L.PushBool(ConfigManager.GetIsSelectedDefaultBosskey());
            return 1;
        }

        [LuaClassMethod]
        static int SetIsSelectedDefaultBosskey(IntPtr L)
        {
            ConfigManager.SetIsSelectedDefaultBosskey(L.GetBool(2));
            return 0;
        }

        [LuaClassMethod]
        static int GetlastDefineBosskeyValue(IntPtr L)
        {
            // The user-defined key is passed as a string in both directions.
            L.PushString(ConfigManager.GetlastDefineBosskeyValue());
            return 1;
        }

        [LuaClassMethod]
        static int SetlastDefineBosskeyValue(IntPtr L)
        {
            ConfigManager.SetlastDefineBosskeyValue(L.GetString(2));
            return 0;
        }

        #endregion 老板键

        #region 下载

        /// <summary>
        /// The comics folder the settings screen shows (read back after SetComicSavePath).
        /// </summary>
        [LuaClassMethod]
        static int GetComicSavePath(IntPtr L)
        {
            L.PushString(ConfigManager.GetComicSavePath());
            return 1;
        }

        [LuaClassMethod]
        static int SetComicSavePath(IntPtr L)
        {
            // The path in slot 2 goes to ConfigManager as given; no check is made on this side.
            ConfigManager.SetComicSavePath(L.GetString(2));
            return 0;
        }

        [LuaClassMethod]
        static int SetComicSavePathWithFireEvent(IntPtr L)
        {
            // Same argument as SetComicSavePath, with a different ConfigManager method called.
            ConfigManager.SetComicSavePathWithFireEvent(L.GetString(2));
            return 0;
        }

        /// <summary>
        /// The folder picked in the browser, or nil when the user cancels.
        /// </summary>
        [LuaClassMethod]
        static int GetValidBasePath(IntPtr L)
        {
            // PushStringOrNull turns a null path into nil, which the script can test for.
            L.PushStringOrNull(ConfigManager.GetValidBasePath());
            return 1;
        }

        [LuaClassMethod]
        static int CheckComicSavePathExist(IntPtr L)
        {
            // The check returns nothing to the script; any outcome shows only through
            // ConfigManager's own effects.
            ConfigManager.CheckComicSavePathExist();
            return 0;
        }

        [LuaClassMethod]
        static int OnComicSavePathChange(IntPtr L)
        {
            if (!L.IsLuaFunction(2)) return 0;
            // The handler gets the new path as its one string argument.
            ConfigManager.ComicSavePathChangeEvent += L.ToAction<string>(path =>
            {
                L.PushString(path);
                L.Call(1, 0);
            });
            return 0;
        }

        [LuaClassMethod]
        static int GetMaxDownloadComicNum(IntPtr L)
        {
            // An integer count pushed with PushInt32.
            L.PushInt32(ConfigManager.GetMaxDownloadComicNum());
            return 1;
        }

        [LuaClassMethod]
        static int SetMaxDownloadComicNum(IntPtr L)
        {
            // Slot 2 is read as an Int32; no range check is made on this side.
            ConfigManager.SetMaxDownloadComicNum(L.GetInt32(2));
            return 0;
        }

        [LuaClassMethod]
        static int GetMaxDownloadEpisodeNum(IntPtr L)
        {
            L.PushInt32(ConfigManager.GetMaxDownloadEpisodeNum());
            return 1;
        }

        [LuaClassMethod]
        static int SetMaxDownloadEpisodeNum(IntPtr L)
        {
            ConfigManager.SetMaxDownloadEpisodeNum(L.GetInt32(2));
            return 0;
        }

        [LuaClassMethod]
        static int SetUnCompleteOption(IntPtr L)
        {
            // There is no matching getter; the script learns the option only through
            // OnUnCompleteOptChange, which sends the enum's name.
            ConfigManager.SetUnCompleteOption(L.GetString(2).ToUnCompleteOpType());
            return 0;
        }

        [LuaClassMethod]
        static int OnUnCompleteOptChange(IntPtr L)
        {
            if (!L.IsLuaFunction(2)) return 0;
            ConfigManager.UnCompleteOptChangeEvent += L.ToAction<DownloadUnCompleteOpType>(type =>
            {
                // Sent as the DownloadUnCompleteOpType's ToString name.
                L.PushString(type.ToString());
                L.Call(1, 0);
            });
            return 0;
        }

        [LuaClassMethod]
        static int GetEpisodesOrder(IntPtr L)
        {
            // The order enum is pushed as its ToString name.
            L.PushString(ConfigManager.GetEpisodesOrder().ToString());
            return 1;
        }

        [LuaClassMethod]
        static int SetEpisodesOrder(IntPtr L)
        {
            // The string in slot 2 is turned back into the order through ToOrder.
            ConfigManager.SetEpisodesOrder(L.GetString(2).ToOrder());
            return 0;
        }

        #endregion 下载

        #region 提示

        [LuaClassMethod]
        static int GetEnableDownloadCompleteTip(IntPtr L)
        {
            L.PushBool(ConfigManager.GetEnableDownloadCompleteTip());
            return 1;
        }

        [LuaClassMethod]
        static int SetEnableDownloadCompleteTip(IntPtr L)
        {
            ConfigManager.SetEnableDownloadCompleteTip(L.GetBool(2));
            return 0;
        }

        [LuaClassMethod]
        static int GetDownloadCompleteTipTime(IntPtr L)
        {
            // The time is pushed as a whole number.
            L.PushInt32(ConfigManager.GetDownloadCompleteTipTime());
            return 1;
        }

        [LuaClassMethod]
        static int SetDownloadCompleteTipTime(IntPtr L)
        {
            ConfigManager.SetDownloadCompleteTipTime(L.GetInt32(2));
            return 0;
        }

        [LuaClassMethod]
        static int GetFavoriteComicTip(IntPtr L)
        {
            L.PushBool(ConfigManager.GetFavoriteComicTip());
            return 1;
        }

        [LuaClassMethod]
        static int SetFavoriteComicTip(IntPtr L)
        {
            ConfigManager.SetFavoriteComicTip(L.GetBool(2));
            return 0;
        }

        [LuaClassMethod]
        static int SetFavoriteComicTipWithFireEvent(IntPtr L)
        {
            // Same flag as SetFavoriteComicTip, with a different ConfigManager method called.
            ConfigManager.SetFavoriteComicTipWithFireEvent(L.GetBool(2));
            return 0;
        }

        [LuaClassMethod]
        static int OnFavoriteComicUpdateTipEnableChange(IntPtr L)
        {
            if (!L.IsLuaFunction(2)) return 0;
            // The handler gets the new flag as a boolean; each call adds another handler.
            ConfigManager.FavoriteComicUpdateTipEnableChange += L.ToAction<bool>(enable =>
            {
                L.PushBool(enable);
                L.Call(1, 0);
            });
            return 0;
        }

        [LuaClassMethod]
        static int GetIsFirstLogin(IntPtr L)
        {
            // Boolean first-run state, read and written as a plain flag.
            L.PushBool(ConfigManager.GetIsFirstLogin());
            return 1;
        }

        [LuaClassMethod]
        static int SetIsFirstLogin(IntPtr L)
        {
            ConfigManager.SetIsFirstLogin(L.GetBool(2));
            return 0;
        }

        [LuaClassMethod]
        static int GetIsFirstPopFavComicUploadTip(IntPtr L)
        {
            // A separate flag from the first-login one, stored through its own getter and setter.
            L.PushBool(ConfigManager.GetIsFirstPopFavComicUploadTip());
            return 1;
        }

        [LuaClassMethod]
        static int SetIsFirstPopFavComicUploadTip(IntPtr L)
        {
            ConfigManager.SetIsFirstPopFavComicUploadTip(L.GetBool(2));
            return 0;
        }

        #endregion 提示

        #region 网络

        [LuaClassMethod]
        static int GetNetworkAvailable(IntPtr L)
        {
            // The network flag as ConfigManager holds it, read and set from the script.
            L.PushBool(ConfigManager.GetNetworkAvailable());
            return 1;
        }

        [LuaClassMethod]
        static int SetNetworkAvailable(IntPtr L)
        {
            ConfigManager.SetNetworkAvailable(L.GetBool(2));
            return 0;
        }

        [LuaClassMethod]
        static int GetRetryTimes(IntPtr L)
        {
            L.PushInt32(ConfigManager.GetRetryTimes());
            return 1;
        }

        [LuaClassMethod]
        static int SaveRetryTimes(IntPtr L)
        {
            // The retry count is read from slot 2 as an Int32 and saved through ConfigManager.
            ConfigManager.SaveRetryTimes(L.GetInt32(2));
            return 0;
        }

        [LuaClassMethod]
        static int GetLimitSpeed(IntPtr L)
        {
            // Speed and its switch are read separately but saved together by
            // SaveNetworkingSpeedSetting.
            L.PushInt32(ConfigManager.GetLimitSpeed());
            return 1;
        }

        [LuaClassMethod]
        static int GetEnableLimitSpeed(IntPtr L)
        {
            L.PushBool(ConfigManager.GetEnableLimitSpeed());
            return 1;
        }

        [LuaClassMethod]
        static int SaveNetworkingSpeedSetting(IntPtr L)
        {
            // Slot 2 is the speed as an Int32 and slot 3 the enable flag, matching GetLimitSpeed
            // and GetEnableLimitSpeed.
            ConfigManager.SaveNetworkingSpeedSetting(L.GetInt32(2), L.GetBool(3));
            return 0;
        }

        [LuaClassMethod]
        static int GetProxySelectIndex(IntPtr L)
        {
            L.PushInt32(ConfigManager.GetProxySelectIndex());
            return 1;
        }

        [LuaClassMethod]
        static int GetProxyAddress(IntPtr L)
        {
            L.PushString(ConfigManager.GetProxyAddress());
            return 1;
        }

        [LuaClassMethod]
        static int GetProxyPort(IntPtr L)
        {
            // The port travels as a string, both here and as slot 4 of SaveNetworkingProxy.
            L.PushString(ConfigManager.GetProxyPort());
            return 1;
        }

        [LuaClassMethod]
        static int GetProxyUserName(IntPtr L)
        {
            L.PushString(ConfigManager.GetProxyUserName());
            return 1;
        }

        [LuaClassMethod]
        static int GetProxyPassword(IntPtr L)
        {
            // Pushed as a string like the other proxy fields.
            L.PushString(ConfigManager.GetProxyPassword());
            return 1;
        }

        /// <summary>
        /// ConfigManager:SaveNetworkingProxy(id, address, port, user, password): id 1 no proxy, 2 the
        /// system's, 3 the one given; in force from the next start.
        /// </summary>
        [LuaClassMethod]
        static int SaveNetworkingProxy(IntPtr L)
        {
            // Five positional arguments: the id as Int32 from slot 2, then four strings from slots
            // 3 to 6.
            ConfigManager.SaveNetworkingProxy(L.GetInt32(2), L.GetString(3), L.GetString(4), L.GetString(5), L.GetString(6));
            return 0;
        }

        /// <summary>
        /// Same arguments as SaveNetworkingProxy; the result comes as a message box.
        /// </summary>
        [LuaClassMethod]
        static int TestConnection(IntPtr L)
        {
            // Read exactly as in SaveNetworkingProxy; nothing is pushed back.
            ConfigManager.TestConnection(L.GetInt32(2), L.GetString(3), L.GetString(4), L.GetString(5), L.GetString(6));
            return 0;
        }

        #endregion 网络

        #region 站点

        [LuaClassMethod]
        static int SetSitesToLoad(IntPtr L)
        {
            // The table in slot 2 becomes a list of strings, with each element read by
            // LuaExtension.GetString.
            ConfigManager.SetSitesToLoad(L.GetList(2, LuaExtension.GetString));
            return 0;
        }

        [LuaClassMethod]
        static int SetSiteToLoad(IntPtr L)
        {
            // A site name from slot 2 and whether it is chosen from slot 3.
            ConfigManager.SetSiteToLoad(L.GetString(2), L.GetBool(3));
            return 0;
        }

        [LuaClassMethod]
        static int CreateSitesToLoadCompairPoint(IntPtr L)
        {
            // Takes no arguments and returns nothing; the stored state lives in ConfigManager.
            ConfigManager.CreateSitesToLoadCompairPoint();
            return 0;
        }

        [LuaClassMethod]
        static int IsSitesToLoadChange(IntPtr L)
        {
            // A single boolean result.
            L.PushBool(ConfigManager.IsSitesToLoadChange());
            return 1;
        }

        [LuaClassMethod]
        static int SetHasReload(IntPtr L)
        {
            // Takes no arguments and returns nothing.
            ConfigManager.SetHasReload();
            return 0;
        }

        #endregion 站点

        #region 上次选中

        [LuaClassMethod]
        static int SetLastSelectedComicGroup(IntPtr L)
        {
            // GetComicIndex reads the comic's index from slot 2; the group number comes from slot
            // 3 as an Int32.
            ConfigManager.SetLastSelectedComicGroup(L.GetComicIndex(2), L.GetInt32(3));
            return 0;
        }

        /// <summary>
        /// Two results, the comic's index and its group's name; two nils when no comic matches.
        /// </summary>
        [LuaClassMethod]
        static int GetLastSelectedComicInfo(IntPtr L)
        {
            var info = ConfigManager.GetLastSelectedComicInfo();
            if (info == null)
            {
                // Two nils keep the result count at 2 on both paths, so the script can always take
                // two values.
                L.PushNull(2);
                return 2;
            }
            // Item1 is the comic's index and Item2 its group's name, pushed in that order.
            L.PushInt32(info.Item1);
            L.PushString(info.Item2);
            return 2;
        }

        [LuaClassMethod]
        static int GetLastComicFilteType(IntPtr L)
        {
            // Pushed as the string ConfigManager returns.
            L.PushString(ConfigManager.GetLastComicFilteType());
            return 1;
        }

        #endregion 上次选中
    }
}
