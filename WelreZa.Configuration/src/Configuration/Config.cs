/*
 * Holds the program's settings as a singleton: static properties read and write one
 * JSON-serialized instance, beside service endpoints fixed when the type loads and folder paths
 * filled in at startup. Init must run first. It points the folders at the executable's folder and
 * creates them. It copies a config from one of two shared system folders when one is found there,
 * then loads or creates the instance. It makes sure there is a user and a usable comics folder,
 * records the folders in an INI file and loads the properties. Until Init has run, Instance is
 * null, so every instance-backed property throws NullReferenceException. SaveConfig stamps the
 * running version into the instance before writing it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using Newtonsoft.Json;

using IxbeVo.IO;
using WelreZa.Core.Helpers;
using WelreZa.Utilities;
using WelreZa.Versioning;
using WelreZa.Configuration.Enum;

namespace WelreZa.Configuration
{
    /// <summary>
    /// Opt-in serialization: only members marked [JsonProperty] reach the config file, so static
    /// properties, static fields and unmarked fields are never saved.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    [ClassVersion("2.0.1.0", typeof(ConfigVersionConvertor))]
    public sealed class Config
    {
        /// <summary>
        /// Feeds FormTitle and SoftWindowUrl, and SaveConfig copies it into _createVersion on every
        /// save.
        /// </summary>
        public static readonly Version Version = VersionHelper.Version;

        /// <summary>
        /// The appSettings key "ServiceHost" of the program's .config file, when set, replaces every service host below.
        /// </summary>
        public static readonly string ServiceHost = System.Configuration.ConfigurationManager.AppSettings["ServiceHost"];

        /// <summary>
        /// Static initializers run in textual order, so ServiceHost must stay declared above this
        /// line; moved below, it would still be null here and the default host would always win.
        /// The override is wrapped with the http scheme and a trailing slash so relative paths such
        /// as the one in TestConnectionUrl can be appended directly.
        /// </summary>
        public static readonly string Host = ServiceHost == null ? "http://api.comicbox.example/" : "http://" + ServiceHost + "/";
        public static readonly string TestConnectionUrl = Host + "ok.php";

        public static readonly string SoftwareName = "WelreZa";
        public static readonly string SoftwareChineseName = "千寻漫画盒";

        #region thrift
        /// <summary>
        /// Unlike Host, these thrift hosts are bare names with no scheme or slash; each pairs with
        /// the matching port below.
        /// </summary>
        public static readonly string LogApiHost = ServiceHost ?? "api.comicbox.example";
        public static readonly string IdApiHost = ServiceHost ?? "api.comicbox.example";
        public static readonly string VoteApiHost = ServiceHost ?? "api.comicbox.example";
        public static readonly string CommonApiHost = ServiceHost ?? "api.comicbox.example";
        public static readonly string UpdateApiHost = ServiceHost ?? "api.comicbox.example";

        /// <summary>
        /// The ports stay fixed even when ServiceHost overrides the hosts, so an override host has
        /// to answer on all five ports.
        /// </summary>
        public static readonly int LogApiPort = 9091;
        public static readonly int IdApiPort = 10000;
        public static readonly int VoteApiPort = 9092;
        public static readonly int CommonApiPort = 9094;
        public static readonly int UpdateApiPort = 9093;
        #endregion

        public static string DotNetVersion
        {
            get
            {
                // A fixed string, not read from the running framework.
                return "3.5.0.0";
            }
        }

        /// <summary>
        /// Set by InitConfigFolder as the "ComicReadProperty" folder under ConfigFolder.
        /// </summary>
        public static string ReaderFolder
        {
            get;
            set;
        }

        /// <summary>
        /// Set to the executable's folder by InitBasicFolders; the ComicsFolder setter and
        /// InitINIFile both combine it with "WelreZa.ini", so it must be set before either runs.
        /// </summary>
        public static string RootFolder
        {
            get;
            set;
        }

        /// <summary>
        /// Equal to RootFolder; the temp, data and log paths are all built under it.
        /// </summary>
        public static string AppDataFolder
        {
            get;
            set;
        }

        public static string TempFolder
        {
            get;
            set;
        }

        public static string ConfigFolder
        {
            get;
            set;
        }

        public static string ComicPropertyFolder
        {
            get;
            set;
        }
        public static string CoversFolder
        {
            get;
            set;
        }
        public static string SitesFolder
        {
            get;
            set;
        }

        /// <summary>
        /// Built without an extension by InitConfigFolder; LoadConfig reads it and SaveConfig
        /// writes it.
        /// </summary>
        public static string ConfigFile
        {
            get;
            set;
        }

        public static string PropertyFile
        {
            get;
            set;
        }

        public static string BackupFolder
        {
            get;
            set;
        }

        public static string BackupPropertiesFileName
        {
            get;
            set;
        }

        /// <summary>
        /// Besides storing the value, the setter rewrites the "ComicsFolder" key in WelreZa.ini
        /// right away. It needs RootFolder to be set first, because Path.Combine throws on a null
        /// argument.
        /// </summary>
        public static string ComicsFolder
        {
            get
            {
                return Instance._comicsFolder;
            }
            set
            {
                Instance._comicsFolder = value;

                string path = Path.Combine(RootFolder, "WelreZa.ini");
                INIFile ini = new INIFile(path);
                // This writes the key "ComicsFolder", while InitINIFile writes the same folder
                // under "BasePath"; a later call to this setter leaves "BasePath" as Init wrote
                // it.
                ini.WriteValue(SoftwareName, "ComicsFolder", Instance._comicsFolder);
            }
        }

        public static string LogFileName
        {
            get
            {
                // Rebuilt on each call; before Init sets AppDataFolder, Path.Combine throws
                // ArgumentNullException here.
                return Path.Combine(AppDataFolder, "log.txt");
            }
        }

        /// <summary>
        /// The initializers are the values a new Config starts with, which is what LoadConfig
        /// returns when no config file exists.
        /// </summary>
        [JsonProperty]
        public bool _downloadEpisodeByOrder = true;

        [JsonProperty]
        public bool _createFolderPerEpisode = true;

        [JsonProperty]
        public bool _enableStatisticThreadPool = false;

        [JsonProperty]
        public bool _enableStatisticWelreZaloader = false;

        [JsonProperty]
        public bool _enableStatisticEpisodeDownloader = false;

        [JsonProperty]
        public bool _enableStatisticUIUpdator = false;

        [JsonProperty]
        public bool _enableSoftwareUpdateTip = true;

        [JsonProperty]
        public bool _enableFavoriteComicTip = true;

        [JsonProperty]
        public bool _enableDownloadComplateTip = true;

        [JsonProperty]
        public bool _isSelectedDefaultBosskey = true;

        [JsonProperty]
        public bool _promptWhileDownloadDone = true;

        [JsonProperty]
        public bool _folderWithSiteName = true;

        [JsonProperty]
        public bool _needUploadFavorite = true;

        [JsonProperty]
        public bool _enableAutoRunSoftware = false;

        [JsonProperty]
        public bool _enableBosskey = false;

        [JsonProperty]
        public string _minimizeHotKeyCode = "D";

        [JsonProperty]
        public string _minimizeHotKeyFlag = "Alt";

        /// <summary>
        /// Starts at -1; the LastSelectedComic setter replaces it with the chosen comic's UUID.
        /// </summary>
        [JsonProperty]
        public int _lastSelectedComicUUID = -1;

        [JsonProperty]
        public bool _connectionSpeedLimitNotCheck = false;

        [JsonProperty]
        public int _downloadcompleteTipTime = 3;

        [JsonProperty]
        public int _threadConnectionSpeedLimit = 2048;

        [JsonProperty]
        public int _retryTimes = 10;

        [JsonProperty]
        public int _proxySelectIndex = 1;

        /// <summary>
        /// 30000 milliseconds is 30 seconds.
        /// </summary>
        [JsonProperty]
        public int _shutDownMillisecond = 30000;

        [JsonProperty]
        public int _maxDownloadComicNum = 3;

        [JsonProperty]
        public int _maxDownloadEpisodeNum = 1;

        /// <summary>
        /// The proxy settings are kept as plain strings, the port included; nothing here parses or
        /// checks them.
        /// </summary>
        [JsonProperty]
        public string _proxyAddress = "";

        [JsonProperty]
        public string _proxyPort = "";

        [JsonProperty]
        public string _proxyUserName = "";

        [JsonProperty]
        public string _proxyPassword = "";

        [JsonProperty]
        public string _lastSelectedComicGroupName = null;

        /// <summary>
        /// SaveConfig overwrites this with the running Version, so after a load it names the
        /// version that last saved the file; CreateVersion parses it.
        /// </summary>
        [JsonProperty]
        public string _createVersion = "2.0.1.0";

        [JsonProperty]
        public string _comicsFolder = "";

        [JsonProperty]
        public string _lastDefineBosskeyValue = "Alt+D";


        /// <summary>
        /// With no initializer it starts at the enum's zero value.
        /// </summary>
        [JsonProperty]
        public DownloadUnCompleteOpType _unCompleteOpType;

        [JsonProperty]
        public MinimizeType _minimizeType = MinimizeType.Prompt;

        [JsonProperty]
        public Order _episodesOrder = Order.Descending;

        [JsonProperty]
        public bool _isFirstPopFavComicUploadTip = true;

        [JsonProperty]
        public bool _showReaderFilteBtnBright = true;


        /// <summary>
        /// After Init this is never null, because GetUser creates a User when the loaded config has
        /// none.
        /// </summary>
        [JsonProperty]
        [PropertyVersioning]
        public User _user;

        [JsonProperty]
        public ComicBlockType _lastSelectedComicBlockType;

        /// <summary>
        /// May be null; the SitesToLoad setter accepts null and trims only non-null lists.
        /// </summary>
        [JsonProperty]
        public List<string> _siteToLoad;

        /// <summary>
        /// These two flags are static and unmarked, so they last one run only and are never written
        /// to the config file.
        /// </summary>
        private static bool _isFirstLogin = true;

        private static bool _isNetworkAvailable = true;

        /// <summary>
        /// Assigned only in InitConfigInstance; every instance-backed property goes through it.
        /// </summary>
        private static Config _instance;

        /// <summary>
        /// Called only by ShowMessage, with 1 as the second argument.
        /// </summary>
        public static Action<string, int> ShowMessageAction = null;

        /// <summary>
        /// Given the default comics path, returns the folder to use instead when the configured one
        /// cannot be created; InitConfigInstance falls back to the default path when this is null.
        /// </summary>
        public static Func<string, string> GetValidComicsFolder = null;

        public static Action MaxDownloadComicNumChange = null;

        public static Action MaxDownloadEpisodeNumChange = null;

        #region 公共属性
        public static bool IsFirstLogin
        {
            get
            {
                return _isFirstLogin;
            }
            set
            {
                _isFirstLogin = value;
            }
        }

        public static bool IsNetworkAvailable
        {
            get
            {
                return _isNetworkAvailable;
            }
            set
            {
                _isNetworkAvailable = value;
            }
        }

        /// <summary>
        /// 是否第一次弹出下载完网页收藏同步提示
        /// </summary>
        public static bool IsFirstPopFavComicUploadTip
        {
            get
            {
                return Instance._isFirstPopFavComicUploadTip;
            }
            set
            {
                Instance._isFirstPopFavComicUploadTip = value;
            }
        }

        /// <summary>
        /// An instance event, so handlers attach to Config.Instance; attaching before Init throws
        /// because Instance is still null, and a later Init replaces the instance and drops them.
        /// </summary>
        public event Action<bool> DownloadEpisodeByOrderChanged;

        public static bool DownloadEpisodeByOrder
        {
            get
            {
                return Instance._downloadEpisodeByOrder;
            }
            set
            {
                Instance._downloadEpisodeByOrder = value;
                // Raised on every assignment, even when the value is unchanged, unlike the
                // MaxDownload setters.
                if (Instance.DownloadEpisodeByOrderChanged != null) Instance.DownloadEpisodeByOrderChanged(value);
            }
        }

        public static bool CreateFolderPerEpisode
        {
            get
            {
                return Instance._createFolderPerEpisode;
            }
            set
            {
                Instance._createFolderPerEpisode = value;
            }
        }

        /// <summary>
        /// The comics folder, as the INI key "BasePath" holds it.
        /// </summary>
        public static string BasePath
        {
            get
            {
                return ComicsFolder;
            }
        }

        public static bool PromptWhileDownloadDone
        {
            get
            {
                return Instance._promptWhileDownloadDone;
            }
            set
            {
                Instance._promptWhileDownloadDone = value;
            }
        }

        public static bool FolderWithSiteName
        {
            get
            {
                return Instance._folderWithSiteName;
            }
            set
            {
                Instance._folderWithSiteName = value;
            }
        }

        public static bool ConnectionSpeedLimitNotCheck
        {
            get
            {
                return Instance._connectionSpeedLimitNotCheck;
            }
            set
            {
                Instance._connectionSpeedLimitNotCheck = value;
            }
        }

        public static bool EnableStatisticThreadPool
        {
            get
            {
                return Instance._enableStatisticThreadPool;
            }
            set
            {
                Instance._enableStatisticThreadPool = value;
            }
        }

        public static bool EnableStatisticWelreZaloader
        {
            get
            {
                return Instance._enableStatisticWelreZaloader;
            }
            set
            {
                Instance._enableStatisticWelreZaloader = value;
            }
        }

        public static bool EnableStatisticEpisodeDownloader
        {
            get
            {
                return Instance._enableStatisticEpisodeDownloader;
            }
            set
            {
                Instance._enableStatisticEpisodeDownloader = value;
            }
        }

        public static bool EnableStatisticUIUpdator
        {
            get
            {
                return Instance._enableStatisticUIUpdator;
            }
            set
            {
                Instance._enableStatisticUIUpdator = value;
            }
        }

        public static bool EnableSoftwareUpdateTip
        {
            get
            {
                return Instance._enableSoftwareUpdateTip;
            }
            set
            {
                Instance._enableSoftwareUpdateTip = value;
            }
        }

        public static bool FavoriteComicTip
        {
            get
            {
                return Instance._enableFavoriteComicTip;
            }
            set
            {
                Instance._enableFavoriteComicTip = value;
            }
        }

        public static bool NeedUploadFavorite
        {
            get
            {
                return Instance._needUploadFavorite;
            }
            set
            {
                Instance._needUploadFavorite = value;
            }
        }

        public static int MaxDownloadComicNum
        {
            get
            {
                return Instance._maxDownloadComicNum;
            }
            set
            {
                // Only a real change stores the value and calls MaxDownloadComicNumChange;
                // assigning 3 when it already holds 3 notifies no one.
                if (value != Instance._maxDownloadComicNum)
                {
                    Instance._maxDownloadComicNum = value;
                    MaxDownloadComicNumChange.Call();
                }
            }
        }

        public static int MaxDownloadEpisodeNum
        {
            get
            {
                return Instance._maxDownloadEpisodeNum;
            }
            set
            {
                // Same rule as MaxDownloadComicNum: equal values are ignored and nothing is
                // notified.
                if (value != Instance._maxDownloadEpisodeNum)
                {
                    Instance._maxDownloadEpisodeNum = value;
                    MaxDownloadEpisodeNumChange.Call();
                }
            }
        }

        public static DownloadUnCompleteOpType DownloadUnCompleteOpType
        {
            get
            {
                return Instance._unCompleteOpType;
            }
            set
            {
                Instance._unCompleteOpType = value;
            }
        }

        public static bool EnableAutoRunSoftware
        {
            get
            {
                return Instance._enableAutoRunSoftware;
            }
            set
            {
                Instance._enableAutoRunSoftware = value;
            }
        }

        public static bool EnableDownloadCompleteTip
        {
            get
            {
                return Instance._enableDownloadComplateTip;
            }
            set
            {
                Instance._enableDownloadComplateTip = value;
            }
        }

        public static bool EnableBosskey
        {
            get
            {
                return Instance._enableBosskey;
            }
            set
            {
                Instance._enableBosskey = value;
            }
        }

        public static bool IsSelectedDefaultBosskey
        {
            get
            {
                return Instance._isSelectedDefaultBosskey;
            }
            set
            {
                Instance._isSelectedDefaultBosskey = value;
            }
        }

        public static bool IsShowReaderFilteBtnBright
        {
            get
            {
                return Instance._showReaderFilteBtnBright;
            }
            set
            {
                Instance._showReaderFilteBtnBright = value;
            }
        }

        public static int DownloadCpmpleteTipTime
        {
            get
            {
                return Instance._downloadcompleteTipTime;
            }
            set
            {
                Instance._downloadcompleteTipTime = value;
            }
        }

        public static int LastSelectedComicUUID
        {
            get
            {
                return Instance._lastSelectedComicUUID;
            }
            set
            {
                Instance._lastSelectedComicUUID = value;
            }
        }

        public static int ThreadConnectionSpeedLimit
        {
            get
            {
                return Instance._threadConnectionSpeedLimit;
            }
            set
            {
                Instance._threadConnectionSpeedLimit = value;
            }
        }

        public static int RetryTimes
        {
            get
            {
                return Instance._retryTimes;
            }
            set
            {
                Instance._retryTimes = value;
            }
        }

        public static int ProxySelectIndex
        {
            get
            {
                return Instance._proxySelectIndex;
            }
            set
            {
                Instance._proxySelectIndex = value;
            }
        }

        public static string ProxyAddress
        {
            get
            {
                return Instance._proxyAddress;
            }
            set
            {
                Instance._proxyAddress = value;
            }
        }

        public static string ProxyPort
        {
            get
            {
                return Instance._proxyPort;
            }
            set
            {
                Instance._proxyPort = value;
            }
        }

        public static string ProxyUsername
        {
            get
            {
                return Instance._proxyUserName;
            }
            set
            {
                Instance._proxyUserName = value;
            }
        }

        public static string LastDefineBosskeyValue
        {
            get
            {
                return Instance._lastDefineBosskeyValue;
            }
            set
            {
                Instance._lastDefineBosskeyValue = value;
            }
        }

        public static string ProxyPassword
        {
            get
            {
                return Instance._proxyPassword;
            }
            set
            {
                Instance._proxyPassword = value;
            }
        }

        public static string FormTitle
        {
            get
            {
                return "client.WelreZaloaders " + Version + " - comicbox.example";
            }
        }

        public static string WebBrowserDefaultValue
        {
            get
            {
                return "<div style='text-align:left;margin-bottom:5px;'>有什么意见和建议，请到软件官网留言。</div>\r\n<div style='text-align:right;'>官方网站：<a href='http://comicbox.example/'>comicbox.example</a></div>";
            }
        }

        public static string SoftWindowUrl
        {
            get
            {
                // Substring(1) drops the first character of the color text before it goes into
                // bgcolor; User.ID needs Init to have created the user, or this throws.
                return Host + string.Format("welreza/embed-page.php?bgcolor={0}&userkey={1}&version={2}", ColorHelper.ToHtmlColor(SystemColors.Control).Substring(1), User.ID, Version);
            }
        }
        
        public static string LastSelectedComicGroupName
        {
            get
            {
                return Instance._lastSelectedComicGroupName;
            }
            set
            {
                Instance._lastSelectedComicGroupName = value;
            }
        }
        public static Version CreateVersion
        {
            get
            {
                // Reads _instance directly and parses the stored string, so it works only after
                // Init, and new Version throws on text that is not a version.
                return new Version(_instance._createVersion);
            }
        }

        public static User User
        {
            get
            {
                return Instance._user;
            }
            set
            {
                Instance._user = value;
            }
        }

        public static ComicBlockType LastSelectedComicBlockType
        {
            get
            {
                return Instance._lastSelectedComicBlockType;
            }
            set
            {
                Instance._lastSelectedComicBlockType = value;
            }
        }

        public static MinimizeType MinimizeType
        {
            get
            {
                return Instance._minimizeType;
            }
            set
            {
                Instance._minimizeType = value;
            }
        }

        public static Order EpisodesOrder
        {
            get
            {
                return Instance._episodesOrder;
            }
            set
            {
                Instance._episodesOrder = value;
            }
        }

        public static List<string> SitesToLoad
        {
            get
            {
                return Instance._siteToLoad;
            }
            set
            {
                Instance._siteToLoad = value;

                if (Instance._siteToLoad != null)
                {
                    // TrimExcess shrinks the list's capacity to its count.
                    Instance._siteToLoad.TrimExcess();
                }
            }
        }

        /// <summary>
        /// Static and unmarked, so it is never saved and starts null on each run.
        /// </summary>
        public static Dictionary<int, int> UpdateComicDict { get; set; }

        public static int ShutDownMillisecond
        {
            get
            {
                return Instance._shutDownMillisecond;
            }
            set
            {
                Instance._shutDownMillisecond = value;
            }
        }

        public static string MinimizeHotKeyFlag
        {
            get
            {
                return Instance._minimizeHotKeyFlag;
            }
            set
            {
                Instance._minimizeHotKeyFlag = value;
            }
        }

        public static string MinimizeHotKeyCode
        {
            get
            {
                return Instance._minimizeHotKeyCode;
            }
            set
            {
                Instance._minimizeHotKeyCode = value;
            }
        }

        public static Config Instance
        {
            get
            {
                return _instance;
            }
        }
        #endregion

        #region 公共方法

        /// <summary>
        /// Must run before any instance-backed property is read; calling it again reloads the files
        /// and replaces the instance.
        /// </summary>
        public static void Init()
        {
            CreateAndLoad();
        }

        /// <summary>
        /// 保存配置
        /// </summary>
        public static void SaveConfig()
        {
            // Stamping first means the next load sees this version in _createVersion, and
            // CreateVersion reports it.
            Instance._createVersion = Version.ToString();

            ConfigLoader configLoader = new ConfigLoader();
            // Writes only the [JsonProperty] members of the instance.
            configLoader.Save(Instance, ConfigFile);
        }

        /// <summary>
        /// 保存属性
        /// </summary>
        public static void SaveProperty()
        {
            WelreZa.Configuration.Property.PropertiesManager.Instance.Save();
        }

        /// <summary>
        /// 保存配置和属性
        /// </summary>
        public static void SaveConfigAndProperty()
        {
            // Config is saved before the properties; if SaveConfig throws, the properties are not
            // saved.
            SaveConfig();
            SaveProperty();
        }

        #endregion

        #region 私有方法

        /// <summary>
        /// With Conditional("DEBUG"), calls to this method are dropped from builds where DEBUG is
        /// not defined.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        private static void ShowMessage(string info)
        {
            if (ShowMessageAction != null)
            {
                ShowMessageAction.Invoke(info, 1);
            }
        }

        /// <summary>
        /// Passed as the failure callback in InitBasicFolders; its body is empty, so it neither
        /// reports nor rethrows what it receives.
        /// </summary>
        private static void ShowError(Exception e)
        {
        }

        /// <summary>
        /// The order matters. Folders must exist before the config paths are built from them.
        /// Legacy files are copied before the config is loaded. The INI file needs the resolved
        /// comics folder. Any exception skips the remaining steps and reaches the caller, so the
        /// program does not go on with its settings or properties half loaded.
        /// </summary>
        private static void CreateAndLoad()
        {
            try
            {
                InitBasicFolders();

                InitUserSettingFolders();

                InitConfigFolder();

                InitConfigInstance();

                InitINIFile();

                LoadProperties();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /** installed folders*/
        private static void InitBasicFolders()
        {
            // All data is kept beside the executable, so every folder below lives under the
            // install folder.
            RootFolder = Application.StartupPath;

            AppDataFolder = RootFolder;

            DirectoryEx.TryCreate(AppDataFolder, ShowError);

        }

        private static void InitUserSettingFolders()
        {
            // Each folder is made under AppDataFolder and its path kept; ConfigFolder must exist
            // before InitConfigFolder builds file paths from it.
            TempFolder = DirectoryEx.GetOrCreate(AppDataFolder, "temp");

            BackupFolder = DirectoryEx.GetOrCreate(AppDataFolder, "data\\backup");

            SitesFolder = DirectoryEx.GetOrCreate(AppDataFolder, SiteSubFolder);

            CoversFolder = DirectoryEx.GetOrCreate(AppDataFolder, "data\\covers");

            ConfigFolder = DirectoryEx.GetOrCreate(AppDataFolder, "data\\config");
        }


        private static void InitConfigFolder()
        {
            // Only paths are built here; the files themselves may not exist yet.
            PropertyFile = Path.Combine(ConfigFolder, ("Properties"));

            ConfigFile = Path.Combine(ConfigFolder, ("Config"));

            ComicPropertyFolder = DirectoryEx.GetOrCreate(ConfigFolder, "ComicProperty");

            ReaderFolder = DirectoryEx.GetOrCreate(ConfigFolder, "ComicReadProperty");

            // Two shared locations are checked in turn: the all-users folder first, then the
            // common application data folder only when the first has no Config file. Only the
            // first also brings the ComicProperty folder. Copying starts only when a Config file
            // exists in that location.
            string folder = Path.Combine(EnvironmentHelper.GetAllUsersFolder(), SoftwareName);
            string legacyConfigFolder = Path.Combine(folder, "data\\config");
            string configFile = Path.Combine(legacyConfigFolder, "Config");
            string propertyFile = Path.Combine(legacyConfigFolder, ("Properties"));
            string comicPropertyFolder = Path.Combine(legacyConfigFolder, "ComicProperty");

            if (File.Exists(configFile))
            {
                FileEx.TryCopy(configFile, ConfigFile, true, FileEx.IsNew);
                FileEx.TryCopy(propertyFile, PropertyFile, true, FileEx.IsNew);
                DirectoryEx.TryCopy(comicPropertyFolder, ComicPropertyFolder, FileEx.IsNew);
            }
            else
            {
                folder = Path.Combine(EnvironmentHelper.GetCommonApplicationDataFolder(), SoftwareName);
                legacyConfigFolder = Path.Combine(folder, "data\\config");
                configFile = Path.Combine(legacyConfigFolder, "Config");
                propertyFile = Path.Combine(legacyConfigFolder, ("Properties"));

                if (File.Exists(configFile))
                {
                    FileEx.TryCopy(configFile, ConfigFile, true, FileEx.IsNew);
                    FileEx.TryCopy(propertyFile, PropertyFile, true, FileEx.IsNew);
                }
            }
        }

        private static void InitConfigInstance()
        {
            // The instance must exist before the next line, because GetUser reads User through
            // Instance.
            _instance = LoadConfig();

            _instance._user = GetUser();

            // CreateVersion is read before any save, so it still holds the version stored in the
            // loaded file.
            BackupPropertiesFileName = Path.Combine(BackupFolder, "Properties_bak_" + CreateVersion);

            // A null or empty folder from the file, or the "" default of a new config, becomes the
            // disk-based default.
            if (string.IsNullOrEmpty(_instance._comicsFolder))
            {
                _instance._comicsFolder = GetDefaultComicSavePath();
            }

            // If creating the folder fails, the callback picks a replacement: whatever
            // GetValidComicsFolder returns for the default path when it is set, else the default
            // itself. It writes the field directly, so the ComicsFolder setter and its INI write
            // are skipped; InitINIFile records the result next.
            DirectoryEx.TryCreate(ComicsFolder,
                ((Exception e) =>
                {
                    _instance._comicsFolder = GetValidComicsFolder != null ? GetValidComicsFolder(GetDefaultComicSavePath()) : GetDefaultComicSavePath();

                    DirectoryEx.TryCreate(ComicsFolder);
                })
            );
        }

        private static void InitINIFile()
        {
            string path = Path.Combine(RootFolder, "WelreZa.ini");
            INIFile ini = new INIFile(path);
            // The calls chain, writing seven keys into the section named by SoftwareName; the
            // comics folder goes under "BasePath".
            ini.WriteValue(SoftwareName, "RootFolder", RootFolder).WriteValue(SoftwareName, "AppDataFolder", AppDataFolder).WriteValue(SoftwareName, "TempFolder", TempFolder).WriteValue(SoftwareName, "ConfigFolder", ConfigFolder).WriteValue(SoftwareName, "SitesFolder", SitesFolder).WriteValue(SoftwareName, "CoversFolder", CoversFolder).WriteValue(SoftwareName, "BasePath", ComicsFolder);
        }

        private static Config LoadConfig()
        {
            // A missing file and a null result from the loader both give a config with the field
            // defaults.
            if (!File.Exists(ConfigFile))
            {
                return new Config();
            }

            ConfigLoader loader = new ConfigLoader();
            Config config = loader.Load(ConfigFile);

            return config ?? new Config();
        }

        /// <summary>
        /// 加载属性
        /// </summary>
        private static void LoadProperties()
        {
            WelreZa.Configuration.Property.PropertiesManager.Instance.LoadPropertiesJToken(PropertyFile);
        }

        /// <summary>
        /// The User getter reads Instance._user, so this works only once _instance is set. When the
        /// loaded config has no user, a new one is created and stored.
        /// </summary>
        private static User GetUser()
        {
            User user = User;

            if (user == null)
            {
                user = new User();
                User = user;
            }

            return user;
        }

        #region tool method

        private static string SiteSubFolder
        {
            get
            {
                return "data\\site";
            }
        }

        /// <summary>
        /// Uses the second logical disk WMI lists. If the disks are C: and D:, Caption "D:" plus
        /// "\\" gives "D:\", and the result is "D:\Comics". Exceptions other than
        /// NotImplementedException reach the caller.
        /// </summary>
        private static string GetDefaultComicSavePath()
        {
            // Mono has no WMI: its queries throw NotImplementedException, and the fallback below is used.
            try
            {
            System.Management.SelectQuery query =
                new System.Management.SelectQuery("select * from win32_logicaldisk");

            System.Management.ManagementObjectSearcher search = new System.Management.ManagementObjectSearcher(query);
            System.Management.ManagementObjectCollection disks = search.Get();

            System.Management.ManagementObjectCollection.ManagementObjectEnumerator enumerator = disks.GetEnumerator();
            // Two MoveNext calls skip the first disk; with fewer than two disks, or when the
            // current item is not a ManagementObject, the path falls through to C:\Comics.
            if (enumerator.MoveNext() && enumerator.MoveNext())
            {
                System.Management.ManagementObject disk = enumerator.Current as System.Management.ManagementObject;
                if (disk != null)
                {
                    return Path.Combine(disk.Properties["Caption"].Value.ToString() + "\\", "Comics");
                }
            }
            }
            catch (NotImplementedException)
            {
                // No drive letters there either: the user's home folder stands in for the disk.
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Comics");
            }

            return @"C:\Comics";
        }

        #endregion
        #endregion

        #region 012's WinForms windows (MainForm, ComicListControl, SiteManagerForm)
        /// <summary>
        /// The comic selected when the list was left, for the session; its UUID is the saved setting.
        /// </summary>
        public static WelreZa.Core.Model.Comic LastSelectedComic
        {
            get { return _lastSelectedComic; }
            // Only a non-null comic updates the saved UUID; assigning null clears the session
            // value and keeps the UUID.
            set { _lastSelectedComic = value; if (value != null) LastSelectedComicUUID = value.UUID; }
        }
        private static WelreZa.Core.Model.Comic _lastSelectedComic;

        /// <summary>
        /// Saved with the config and defaults to false; it has no static wrapper, so it is read
        /// through Config.Instance.
        /// </summary>
        [JsonProperty]
        public bool SiteListNotToShowAtRun;
        #endregion
    }
}
