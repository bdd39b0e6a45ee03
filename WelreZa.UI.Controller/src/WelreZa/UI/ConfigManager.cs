/*
 * A singleton that stands between the UI and the static Config store. Most members read or write
 * one Config value, and a few also raise change events so open views can react. It also runs the
 * interactive flows: picking a writable comics folder through a folder dialog with retry, applying
 * the proxy choice to WebRequest.DefaultWebProxy and testing it with an async download, checking
 * for a new version over WCF, and clearing the "new episode" marks on favorite comics. Init loads
 * Config, applies the saved proxy and caches the comics folder in _basePath, which the
 * folder-picking methods then fall back on.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.IO;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using WelreZa.Configuration;
using WelreZa.Configuration.Enum;
using WelreZa.Core.Extension;
using WelreZa.Download;
using WelreZa.UI.Controller;
using WelreZa.Utilities;
using WelreZa.Core.Model;
using WelreZa.Controller.Manager;
using IxbeVo.IO;
using IxbeVo.Api.WCF;

namespace WelreZa.UI
{
    public sealed class ConfigManager
    {
        #region Events
        /// <summary>
        /// These events fire only from the members that raise them: the EnableShutDownAfterDownload
        /// setter, SetWindowMinimizeSetting, SetComicSavePathWithFireEvent (also reached from
        /// CheckComicSavePathExist), SetUnCompleteOpt, SetFavoriteComicTipWithFireEvent and
        /// ClearComicInfoByIndex. The plain setters change Config without telling anyone.
        /// </summary>
        public event Action<bool> ShutDownAfterDownloadFlagChange;
        public event Action<MinimizeType> ShowCloseDialogChangeEvent;
        public event Action<string> ComicSavePathChangeEvent;
        public event Action<DownloadUnCompleteOpType> UnCompleteOptChangeEvent;
        public event Action<bool> FavoriteComicUpdateTipEnableChange;
        public event Delegates.EpisodesUpdateStatusChange OnEpisodesUpdateStatusChange;
        #endregion

        /// <summary>
        /// Last folder chosen in the folder dialog or set as save path. GetBasePathByBrowser
        /// returns it when the dialog is cancelled, so it must track Config.ComicsFolder after each
        /// accepted change.
        /// </summary>
        string _basePath;

        /// <summary>
        /// Kept only in memory. Unlike the other settings, this flag is not written to Config.
        /// </summary>
        bool _enableShutDownAfterDownload;
        public bool EnableShutDownAfterDownload
        {
            get { return _enableShutDownAfterDownload; }
            set
            {
                // The event is raised only on a real change, so assigning the current value again
                // notifies nobody.
                if (value != _enableShutDownAfterDownload)
                {
                    _enableShutDownAfterDownload = value;
                    ShutDownAfterDownloadFlagChange.UICall(value);
                }
            }
        }

        public void SetAutoRunMe(bool isAutorun)
        {
            Config.EnableAutoRunSoftware = isAutorun;
        }

        public bool GetAutoRunMe()
        {
            return Config.EnableAutoRunSoftware;
        }

        public void SetSoftwareUpdateTipMe(bool isUpdateTip)
        {
            Config.EnableSoftwareUpdateTip = isUpdateTip;
        }

        public bool GetSoftwareUpdateTipMe()
        {
            return Config.EnableSoftwareUpdateTip;
        }

        /// <summary>
        /// Stores the option silently. SetUnCompleteOpt below stores the same value and also raises
        /// UnCompleteOptChangeEvent.
        /// </summary>
        public void SetUnCompleteOption(DownloadUnCompleteOpType unCompleteType)
        {
            Config.DownloadUnCompleteOpType = unCompleteType;
        }

        public DownloadUnCompleteOpType GetUnCompleteOpt()
        {
            return Config.DownloadUnCompleteOpType;
        }

        public void SetFavoriteComicTip(bool isFavoriteComicTip)
        {
            Config.FavoriteComicTip = isFavoriteComicTip;
        }

        public void SetFavoriteComicTipWithFireEvent(bool isFavoriteComicTip)
        {
            Config.FavoriteComicTip = isFavoriteComicTip;
            FavoriteComicUpdateTipEnableChange.UICall(isFavoriteComicTip);
        }

        public bool GetFavoriteComicTip()
        {
            return Config.FavoriteComicTip;
        }

        /// <summary>
        /// The event is invoked directly on the calling thread, after a null check, rather than
        /// through the Call or UICall extensions used elsewhere.
        /// </summary>
        public void SetUnCompleteOpt(DownloadUnCompleteOpType unCompleteOpt)
        {
            Config.DownloadUnCompleteOpType = unCompleteOpt;
            if (UnCompleteOptChangeEvent != null)
            {
                UnCompleteOptChangeEvent(unCompleteOpt);
            }
        }

        public string GetMinimizeStr()
        {
            return Config.MinimizeType.ToString();
        }

        /// <summary>
        /// Stores the minimize behaviour and tells subscribers.
        /// SetWindowMinimizeSettingWithoutFireEvent stores the same value silently.
        /// </summary>
        public void SetWindowMinimizeSetting(MinimizeType minimizeType)
        {
            Config.MinimizeType = minimizeType;
            if (ShowCloseDialogChangeEvent != null)
            {
                ShowCloseDialogChangeEvent(minimizeType);
            }
        }

        public void SetWindowMinimizeSettingWithoutFireEvent(MinimizeType minimizeType)
        {
            Config.MinimizeType = minimizeType;
        }

        public void SetMaxDownloadComicNum(int number)
        {
            Config.MaxDownloadComicNum = number;
        }

        public int GetMaxDownloadComicNum()
        {
            return Config.MaxDownloadComicNum;
        }

        public int GetMaxDownloadEpisodeNum()
        {
            return Config.MaxDownloadEpisodeNum;
        }

        public void SetMaxDownloadEpisodeNum(int number)
        {
            Config.MaxDownloadEpisodeNum = number;
        }

        /// <summary>
        /// Repeats the folder dialog until the chosen path passes DirectoryEx.TryCreateFile, and
        /// returns that path. It returns null if the user picks Cancel in the retry prompt.
        /// </summary>
        public string GetValidBasePath()
        {
            var path = GetBasePathByBrowser();
            while (!DirectoryEx.TryCreateFile(path, null))
            {
                var result = BoltMessageBox.Show(
                    string.Format("文件夹{0}无读写权限，不能设置为保存路径！", path),
                    "提示", BoltMessageBoxButtons.RetryCancel, BoltMessageBoxIcon.Question, false);
                if (result.Item1 == DialogResult.Retry)
                {
                    path = GetBasePathByBrowser();
                    continue;
                }
                path = null;
                // GetBasePathByBrowser already copied the rejected choice into _basePath.
                // Resetting it to the saved folder keeps a later cancelled dialog from offering
                // the unwritable path.
                _basePath = Config.ComicsFolder;
                break;
            }
            return path;
        }

        public bool GetEnableDownloadCompleteTip()
        {
            return Config.EnableDownloadCompleteTip;
        }

        public string GetComicSavePath()
        {
            return Config.ComicsFolder;
        }

        /// <summary>
        /// Updates _basePath together with Config so the folder dialog's fallback matches the new
        /// save path.
        /// </summary>
        public void SetComicSavePath(string savePath)
        {
            Config.ComicsFolder = savePath;
            _basePath = savePath;
        }

        /// <summary>
        /// Same as SetComicSavePath, then raises ComicSavePathChangeEvent with the new path through
        /// the Call extension.
        /// </summary>
        public void SetComicSavePathWithFireEvent(string savePath)
        {
            Config.ComicsFolder = savePath;
            _basePath = savePath;
            ComicSavePathChangeEvent.Call(savePath);
        }

        public static void SetEnableDownloadCompleteTip(bool isDownloadCompleteTip)
        {
            Config.EnableDownloadCompleteTip = isDownloadCompleteTip;
        }

        public static void SetDownloadCompleteTipTime(int downloadCompleteTipShowTime)
        {
            Config.DownloadCpmpleteTipTime = downloadCompleteTipShowTime;
        }

        public static int GetDownloadCompleteTipTime()
        {
            return Config.DownloadCpmpleteTipTime;
        }

        #region 漫画保存路径设置
        /// <summary>
        /// Opens a folder dialog that starts at the saved comics folder. On OK the selection is
        /// remembered in _basePath and returned. On any other result the previous _basePath is
        /// returned unchanged, so a cancelled first call yields the saved folder.
        /// </summary>
        private string GetBasePathByBrowser()
        {
            var browser = new FolderBrowserDialog();
            browser.Description = "选择漫画保存的根路径\r\n程序会自动根据漫画的名称建立自己的文档";
            browser.SelectedPath = Config.ComicsFolder;
            browser.ShowNewFolderButton = true;
            if (browser.ShowDialog() == DialogResult.OK)
            {
                _basePath = browser.SelectedPath;
                return browser.SelectedPath;
            }
            return _basePath;
        }
        #endregion

        public bool GetNetworkAvailable()
        {
            return Config.IsNetworkAvailable;
        }

        public void SetNetworkAvailable(bool value)
        {
            Config.IsNetworkAvailable = value;
        }

        public int GetRetryTimes()
        {
            return Config.RetryTimes;
        }

        public int GetLimitSpeed()
        {
            return Config.ThreadConnectionSpeedLimit;
        }

        public bool GetEnableLimitSpeed()
        {
            return Config.ConnectionSpeedLimitNotCheck;
        }

        public int GetProxySelectIndex()
        {
            return Config.ProxySelectIndex;
        }

        public string GetProxyAddress()
        {
            return Config.ProxyAddress;
        }

        public string GetProxyPort()
        {
            return Config.ProxyPort;
        }

        public string GetProxyUserName()
        {
            return Config.ProxyUsername;
        }

        public string GetProxyPassword()
        {
            return Config.ProxyPassword;
        }

        /// <summary>
        /// Only writes Config. Nothing in this class applies the speed limit itself.
        /// </summary>
        public void SaveNetworkingSpeedSetting(int limitSpeed, bool enableLimitSpeed)
        {
            SetLimitSpeed(limitSpeed);
            SetEnableLimitSpeed(enableLimitSpeed);
        }

        /// <summary>
        /// Stores the proxy choice in Config without changing the active proxy. In the shown code,
        /// saved values are applied only by Init, through SetupProxy.
        /// </summary>
        public void SaveNetworkingProxy(int seldctID, string address, string port, string user, string psw)
        {
            SetProxySelectIndex(seldctID);
            SetProxyAddress(address);
            SetProxyPort(port);
            SetProxyUserName(user);
            SetProxyPassword(psw);
        }

        public void SaveRetryTimes(int count)
        {
            Config.RetryTimes = count;
        }

        /// <summary>
        /// Switches the process-wide default proxy to the given settings, then requests
        /// Config.TestConnectionUrl. The previous proxy is captured first so the completion handler
        /// can put it back, which makes the test proxy temporary. If SetupProxy returns false, no
        /// request starts and BeginAsyncTask is not called.
        /// </summary>
        public void TestConnection(int id, string address, string port, string user, string psw)
        {
            DownloadStringCompletedEventHandler handler = null;

            var priorProxy = WebRequest.DefaultWebProxy;
            if (SetupProxy(id, address, port, user, psw))
            {
                HostApplication.BeginAsyncTask();
                if (handler == null)
                    handler = (s, ev) =>
                        {
                            // EndAsyncTask runs before the result is checked, so it pairs with
                            // BeginAsyncTask whether the test passes or fails.
                            HostApplication.EndAsyncTask();
                            WebRequest.DefaultWebProxy = priorProxy;
                            // The test passes only when the download has no error and its body,
                            // after trimming whitespace, is exactly "ok". A case-sensitive
                            // comparison means "OK" counts as a failure.
                            if (ev.Error == null && ev.Result.Trim().Equals("ok"))
                            {
                                BoltMessageBox.Show("连接成功！", "测试结果", BoltMessageBoxButtons.OK,
                                                    BoltMessageBoxIcon.Information, false);
                            }
                            else
                            {
                                BoltMessageBox.Show("连接失败！", "测试结果", BoltMessageBoxButtons.OK,
                                                    BoltMessageBoxIcon.Exclamation, false);
                            }
                        };
                TestConnection(handler);
            }
        }

        /// <summary>
        /// Applies proxy mode 1, 2 or 3 to WebRequest.DefaultWebProxy. Any other id changes nothing
        /// and still returns true. Any exception, such as the one SetProxy throws for a bad
        /// address, is caught: the user sees an error box and false is returned.
        /// </summary>
        private bool SetupProxy(int id, string address, string port, string user, string psw)
        {
            bool res;
            try
            {
                switch (id)
                {
                        /*Not use proxy*/
                    case 1:
                        SetProxyToNull();
                        break;
                        /*Use IE setting's proxy*/
                    case 2:
                        SetProxyAsSystemProxy();
                        break;
                        /*Use defined proxy*/
                    case 3:
                        SetProxy(address, port, user, psw);
                        break;
                }
                res = true;
            }
            catch
            {
                BoltMessageBox.Show("服务器地址或端口有误！", "出错了", BoltMessageBoxButtons.OK, BoltMessageBoxIcon.Error,
                                    false);
                res = false;
            }
            return res;
        }

        private static void SetLimitSpeed(int limit)
        {
            Config.ThreadConnectionSpeedLimit = limit;
        }

        private static void SetEnableLimitSpeed(bool enable)
        {
            Config.ConnectionSpeedLimitNotCheck = enable;
        }

        private static void SetProxySelectIndex(int index)
        {
            Config.ProxySelectIndex = index;
        }

        private static void SetProxyAddress(string value)
        {
            Config.ProxyAddress = value;
        }

        private static void SetProxyPort(string port)
        {
            Config.ProxyPort = port;
        }

        private static void SetProxyUserName(string userName)
        {
            Config.ProxyUsername = userName;
        }

        private static void SetProxyPassword(string password)
        {
            Config.ProxyPassword = password;
        }

        private static void SetProxyToNull()
        {
            WebRequest.DefaultWebProxy = null;
        }

        private static void SetProxyAsSystemProxy()
        {
            WebRequest.DefaultWebProxy = WebRequest.GetSystemWebProxy();
        }

        private static void SetProxy(string url, string port, string username, string password)
        {
            Uri address = null;
            try
            {
                address = new Uri(string.Format("http://{0}:{1}", url, port));
            }
            catch
            {
                throw new Exception("服务器地址或端口有误！");
            }

            var proxy = new WebProxy(address);
            // Credentials are attached when either the user name or the password is non-empty, and
            // left unset when both are null or empty.
            if (!string.IsNullOrEmpty(username) || !string.IsNullOrEmpty(password))
            {
                proxy.Credentials = new NetworkCredential(username, password);
            }

            WebRequest.DefaultWebProxy = proxy;
        }

        /// <summary>
        /// Starts the download on a new WebClient, and the completion handler is attached after the
        /// request has started.
        /// </summary>
        private static void TestConnection(DownloadStringCompletedEventHandler completed)
        {
            var client = new WebClient();
            client.DownloadStringAsync(new Uri(Config.TestConnectionUrl));
            client.DownloadStringCompleted += completed;
        }

        public static void SetEnableBosskey(bool enableBosskey)
        {
            Config.EnableBosskey = enableBosskey;
        }

        public static bool GetEnableBosskey()
        {
            return Config.EnableBosskey;
        }

        public static void SetIsSelectedDefaultBosskey(bool isSelectedDefaultBosskey)
        {
            Config.IsSelectedDefaultBosskey = isSelectedDefaultBosskey;
        }

        public static bool GetIsSelectedDefaultBosskey()
        {
            return Config.IsSelectedDefaultBosskey;
        }

        public static void SetlastDefineBosskeyValue(string bosskeyValue)
        {
            Config.LastDefineBosskeyValue = bosskeyValue;
        }

        public static string GetlastDefineBosskeyValue()
        {
            return Config.LastDefineBosskeyValue;
        }

        /// <summary>
        /// Reads the same setting as GetSoftwareUpdateTipMe.
        /// </summary>
        public bool GetEnableWelreZaUpdateTip()
        {
            return Config.EnableSoftwareUpdateTip;
        }

        /// <summary>
        /// Writes both tip settings in one call, for a settings page that saves them together.
        /// </summary>
        public void SaveUpdateTipSetting(bool enableWelreZaUpdateTip, bool enableDownloadComplateTip)
        {
            Config.EnableSoftwareUpdateTip = enableWelreZaUpdateTip;
            Config.EnableDownloadCompleteTip = enableDownloadComplateTip;
        }

        /// <summary>
        /// When a connection is available, asks the update service asynchronously. The reply is
        /// handled inside HostApplication.Invoke, so the dialogs are shown through the host
        /// application. Without a connection, the user is only told to check the network.
        /// </summary>
        public void CheckUpdate()
        {
            if (DownloadHelper.IsInternetConnetionAvailable())
            {
                WCFCommunicationManager.UpdateChannelClient.QueryAppHasNewVersionAsync(updateInfo =>
                    {
                        string message;
                        var result = Tuple.Create(DialogResult.None, false);
                        HostApplication.Invoke(() =>
                            {
                                // When a new version exists, the update box shows its version and
                                // description. Answering Yes starts
                                // HostApplication.SafeDownloadUpdate.
                                if (updateInfo.HasNewVersion)
                                {
                                    message = string.Format("千寻漫画盒{0}版本发布了，是否立即更新？", 
                                        updateInfo.Version);
                                    string description = updateInfo.Description;
                                    var comicRocketResult = BoltMessageBox.ShowUpdateBox(message,description);
                                
                                    result = Tuple.Create(comicRocketResult, false);
                                }
                                else
                                {
                                    message =
                                        string.Format("当前版本(v{0})已是最新版本,无需更新",
                                        Config.Version.ToString());
                                    result = BoltMessageBox.Show(message, "更新提示", BoltMessageBoxButtons.OK,
                                        BoltMessageBoxIcon.Hand, false);

                                    // When the installed version is current, the user only sees a
                                    // message, and the early return skips the download check
                                    // below.
                                    return;
                                }

                                if (result.Item1 == DialogResult.Yes)
                                {
                                    HostApplication.SafeDownloadUpdate();
                                }
                            });
                    }, null);
            }
            else
            {
                var message =
                    string.Format("无法获取网络数据，请检查网络连接是否正常");
                BoltMessageBox.Show(message, "更新提示", BoltMessageBoxButtons.OK,
                BoltMessageBoxIcon.Exclamation, false);
            }
        }

        /// <summary>
        /// A null address is ignored. Any other string, including an empty one, goes to
        /// UriHelper.GoTo.
        /// </summary>
        public void GoTo(string website)
        {
            if (website == null) return;
            UriHelper.GoTo(website);
        }

        public void SetSitesToLoad(List<string> names)
        {
            SiteManager.Instance.AddSitesToLoad(names);
        }

        public void SetSiteToLoad(string name, bool selected)
        {
            SiteManager.Instance.AddSiteToLoad(name, selected);
        }

        public void CreateSitesToLoadCompairPoint()
        {
            SiteManager.Instance.CreateSitesToLoadCompairPoint();
        }

        public bool IsSitesToLoadChange()
        {
            return SiteManager.Instance.IsSiteToLoadChange();
        }

        public void SetHasReload()
        {
            SiteManager.Instance.SetHasReload();
        }

        /// <summary>
        /// The comic index is stored in the LastSelectedComicUUID setting as given. The group is
        /// stored by name, looked up from its index when the call is made.
        /// </summary>
        public static void SetLastSelectedComicGroup(int comicIndex, int groupIndex)
        {
            var comicGroupName = ComicManager.Instance.ComicGroupController.GetComicGroupName(groupIndex);
            Config.LastSelectedComicUUID = comicIndex;
            Config.LastSelectedComicGroupName = comicGroupName;
        }

        /// <summary>
        /// Resolves the stored index back to a comic and returns that comic's UUID with the stored
        /// group name. Returns null when SiteManager no longer finds a comic at that index.
        /// </summary>
        public static Tuple<int, string> GetLastSelectedComicInfo()
        {
            var comic = SiteManager.Instance.GetComicByIndex(Config.LastSelectedComicUUID);
            if (comic != null)
            {
                return Tuple.Create(comic.UUID, Config.LastSelectedComicGroupName);
            }
            return null;
        }

        /// <summary>
        /// Maps the stored block type to a key: All gives "comic", Favorite gives "download",
        /// SubscribeRule gives "favorite", and any other value falls back to "comic".
        /// </summary>
        public static string GetLastComicFilteType()
        {
            switch (Config.LastSelectedComicBlockType)
            {
                case ComicBlockType.All:
                    return "comic";
                case ComicBlockType.Favorite:
                    return "download";
                case ComicBlockType.SubscribeRule:
                    return "favorite";
                default:
                    return "comic";
            }
        }

        /// <summary>
        /// Created once by the static constructor. The private constructor leaves this as the only
        /// instance.
        /// </summary>
        public static ConfigManager Instance;

        static ConfigManager()
        {
            Instance = new ConfigManager();
        }

        private ConfigManager()
        {

        }

        /// <summary>
        /// The progress callback is attached only while Config.Init runs and cleared afterwards, so
        /// later Config messages are not routed to it. Config receives the folder dialog as its
        /// hook for asking the user for a valid comics folder.
        /// </summary>
        public void Init(Action<string, int> progress)
        {
            Config.ShowMessageAction = progress;
            Config.GetValidComicsFolder = GetValidComicsFolderDialog.Show;
            Config.Init();
            // The saved proxy is in force for every request from here on.
            SetupProxy(Config.ProxySelectIndex, Config.ProxyAddress, Config.ProxyPort, Config.ProxyUsername, Config.ProxyPassword);
            // Seeds the folder-dialog fallback with the folder Config loaded.
            _basePath = Config.ComicsFolder;
            Config.ShowMessageAction = null;
        }

        /// <summary>
        /// Auto-start is looked up by the software name and the path of the running assembly.
        /// </summary>
        public static bool IsAutoStartEnable()
        {
            var path = Assembly.GetExecutingAssembly().Location;
            var appName = Config.SoftwareName;
            return AutoStartHelper.IsAutoStartEnabled(appName, path);
        }

        /// <summary>
        /// Enabling registers the name with the current assembly path. Disabling needs only the
        /// name.
        /// </summary>
        public static void SetAutoStart(bool enable)
        {
            var path = Assembly.GetExecutingAssembly().Location;
            var appName = Config.SoftwareName;
            if (enable)
            {
                AutoStartHelper.SetAutoStart(appName, path);
            }
            else
            {
                AutoStartHelper.UnSetAutoStart(appName);
            }
        }

        /// <summary>
        /// If the saved comics folder no longer exists, keeps asking for a folder until one passes
        /// TryCreateFile. The only way out of the loop is a writable choice. The accepted path is
        /// saved and announced through ComicSavePathChangeEvent.
        /// </summary>
        public void CheckComicSavePathExist()
        {
            if (!Directory.Exists(Config.ComicsFolder))
            {
                while (true)
                {
                    string comicsFolder = GetValidComicsFolderDialog.Show(Config.ComicsFolder);
                    if (DirectoryEx.TryCreateFile(comicsFolder, null))
                    {
                        Config.ComicsFolder = comicsFolder;
                        this.SetComicSavePathWithFireEvent(comicsFolder);
                        break;
                    }
                    BoltMessageBox.Show("文件夹没有读写权限，请重新选择！", "千寻漫画盒提示"
                                        , BoltMessageBoxButtons.OK, BoltMessageBoxIcon.Exclamation);
                }

            }

        }

        /// <summary>
        /// Maps a comic index to an int value per favorite comic. RemoveFavoriteUpdateComicByIndex
        /// and ClearFavoriteUpdateComicInfos use the keys to find the comics whose marks they
        /// clear.
        /// </summary>
        public void SetFavoriteUpdateComicDict(Dictionary<int, int> dict)
        {
            Config.UpdateComicDict = dict;
        }
        public Dictionary<int, int> GetFavoriteUpdateComicDict()
        {
            // When Config has no dictionary, a fresh empty one is returned and not stored, so
            // entries added to it are not kept.
            if (Config.UpdateComicDict == null)
            {
                return new Dictionary<int, int>();
            }
            return Config.UpdateComicDict;
        }
        /// <summary>
        /// Returns false when the index is not in the dictionary. Otherwise the comic's new-episode
        /// marks are cleared first and its entry is then removed from the dictionary stored in
        /// Config.
        /// </summary>
        public bool RemoveFavoriteUpdateComicByIndex(int comicIndex)
        {
            var dict = GetFavoriteUpdateComicDict();
            if (dict == null || !dict.ContainsKey(comicIndex))
                return false;
            ClearComicInfoByIndex(comicIndex);
            Config.UpdateComicDict.Remove(comicIndex);
            return true;
        }

        /// <summary>
        /// Clears the marks on every listed comic, then empties the dictionary in place, which is
        /// Config's own dictionary whenever one is set.
        /// </summary>
        public void ClearFavoriteUpdateComicInfos()
        {
            var dict = GetFavoriteUpdateComicDict();
            foreach (var pair in dict)
            {
                var comicIndex = pair.Key;
                ClearComicInfoByIndex(comicIndex);
            }
            dict.Clear();
        }
        /// <summary>
        /// Returns false only when SiteManager has no comic at the index. The comic-level flag is
        /// always reset. Episodes are walked only when they are already filled in; otherwise the
        /// method returns true at once.
        /// </summary>
        private bool ClearComicInfoByIndex(int comicIndex)
        {
            var comic = SiteManager.Instance.GetComicByIndex(comicIndex);
            if (comic == null) return false;
            comic.SetHasNewEpisodes(false);
            if (!comic.IsEpisodeFilled())
            {
                return true;
            }
            // Counts how many episodes lose their new mark, so subscribers are told only when
            // something changed. For example, with three new episodes the count reaches 3 and the
            // event fires once with the comic index; with none, no event fires.
            var count = 0;
            foreach (var episode in comic.Episodes)
            {
                if (episode.IsNew())
                {
                    episode.SetIsNew(false);
                    count++;
                }
            }
            if (count > 0 && OnEpisodesUpdateStatusChange != null)
                OnEpisodesUpdateStatusChange(comicIndex);
            return true;
        }

        /// <summary>
        /// The episode sort order is read from and written to Config with no event.
        /// </summary>
        public Configuration.Enum.Order GetEpisodesOrder()
        {
            return Config.EpisodesOrder;
        }
        public void SetEpisodesOrder(Configuration.Enum.Order order)
        {
            Config.EpisodesOrder = order;
        }

        /// <summary>
        /// First-login flag, read and written directly in Config.
        /// </summary>
        public bool GetIsFirstLogin()
        {
            return Config.IsFirstLogin;
        }
        public void SetIsFirstLogin(bool value)
        {
            Config.IsFirstLogin = value;
        }
        /// <summary>
        /// Records whether the favorite-comic upload tip has already been shown, read and written
        /// directly in Config.
        /// </summary>
        public bool GetIsFirstPopFavComicUploadTip()
        {
            return Config.IsFirstPopFavComicUploadTip;
        }
        public void SetIsFirstPopFavComicUploadTip(bool value)
        {
            Config.IsFirstPopFavComicUploadTip = value;
        }
    }
}
