/*
 * Keeps the application's settings in one shared Config object, Instance, and exposes them through
 * static properties that read and write that object's fields. On first use the static constructor
 * creates the data folders under the current directory, fills Instance from the JSON config file
 * and then starts the user login. Save writes Instance back to the same file and also saves the
 * separate properties file. The other static members build the window title, the default page text
 * and the server addresses, mostly from Host and Version.
 */
using System;
using System.IO;
using System.Collections.Generic;

using Newtonsoft.Json;

using WelreZa.Core.Model;
using WelreZa.UI.Enum;
using WelreZa.UI.Property;
using WelreZa.Utilities;

namespace WelreZa.UI.Configuration
{
    /// <summary>
    /// OptIn means only members marked JsonProperty go to and come from the config file; the static
    /// wrappers themselves are never serialized, so a setting lasts across runs only through the
    /// instance field behind it.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public sealed class Config
    {
        /// <summary>
        /// Version appears in the window title and in the query strings of the soft window, site
        /// pack and login addresses, so changing it changes what is sent to the server.
        /// </summary>
        public static System.Version Version = new Version("1.7.0.0");

        public static string FormTitle
        {
            get
            {
                return String.Format("漫画下载器 {0} - Blog.Example", Version);
            }
        }

        public static string WebBrowserDefaultValue
        {
            get
            {
                return "<div style='text-align:left;margin-bottom:5px;'>有什么意见和建议，请到我的博客留言。</div>\r\n" +
                       "<div style='text-align:right;'>我的博客：<a href='http://blog.example/'>http://blog.example</a></div>";
            }
        }

        public static string SoftWindowUrl
        {
            get
            {
                // The query carries the control background colour with the first character of the
                // ToHtmlColor string removed, then UniqueKey and Version.
                return Host + String.Format("softwindow.php?bgcolor={0}&userkey={1}&version={2}", System.Drawing.SystemColors.Control.ToHtmlColor().Substring(1), UniqueKey, Version);
            }
        }

        /// <summary>
        /// The endpoint properties below append a bare file name to this value, so it must keep its
        /// trailing slash.
        /// </summary>
        public static string Host
        {
            get
            {
                return "http://comic.blog.example/";
            }
        }

        public static string VersionUrl
        {
            get
            {
                return Host + "v.php";
            }
        }

        public static string LogUrl
        {
            get
            {
                return Host + "log1_5.php";
            }
        }

        public static string ListUrl
        {
            get
            {
                return Host + "list1_6.php";
            }
        }

        public static string TestConnectionUrl
        {
            get
            {
                return Host + "status.html";
            }
        }

        public static string SitePackUrl
        {
            get
            {
                return @"http://comics-site.example/down/pack?v=" + Version;
            }
        }

        /// <summary>
        /// UniqueKey comes from the persisted instance and stays null unless the loaded file
        /// supplies it.
        /// </summary>
        public static string UniqueKey
        {
            get { return Instance._uniqueKey; }
        }

        /// <summary>
        /// Unlike the static wrappers, these two are instance properties serialized directly;
        /// SitesToLoad stays null when the file does not provide it.
        /// </summary>
        [JsonProperty]
        public List<string> SitesToLoad { get; set; }
        [JsonProperty]
        public bool SiteListNotToShowAtRun { get; set; }

        /// <summary>
        /// Like every static wrapper below, this forwards to a field on Instance, so it needs
        /// Instance to be assigned first.
        /// </summary>
        public static User User
        {
            get { return Instance._user; }
            set { Instance._user = value; }
        }

        public static Comic LastSelectedComic
        {
            get { return Instance._lastSelectedComic; }
            set { Instance._lastSelectedComic = value; }
        }

        public static Order LastEpisodeOrder
        {
            get { return Instance._lastEpisodeOrder; }
            set { Instance._lastEpisodeOrder = value; }
        }

        public static ComicListRadioType LastComicListRadio
        {
            get { return Instance._lastComicListRadio; }
            set { Instance._lastComicListRadio = value; }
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

        public static string BasePath
        {
            get
            {
                // An empty or null stored path falls back to the working directory at the moment
                // of the call, not the one at start-up.
                if (String.IsNullOrEmpty(Instance._basePath))
                {
                    return Environment.CurrentDirectory;
                }
                return Instance._basePath;
            }
            set
            {
                Instance._basePath = value;
            }
        }

        public static int ProxySelectIndex
        {
            get { return Instance._proxySelectIndex; }
            set
            {
                Instance._proxySelectIndex = value;
            }
        }

        public static string ProxyAddress
        {
            get { return Instance._proxyAddress; }
            set
            {
                Instance._proxyAddress = value;
            }
        }

        public static string ProxyPort
        {
            get { return Instance._proxyPort; }
            set
            {
                Instance._proxyPort = value;
            }
        }

        public static string ProxyUsername
        {
            get { return Instance._proxyUserName; }
            set
            {
                Instance._proxyUserName = value;
            }
        }

        public static string ProxyPassword
        {
            get { return Instance._proxyPassword; }
            set
            {
                Instance._proxyPassword = value;
            }
        }

        /// <summary>
        /// The static constructor sets these paths, all under a data folder in the working
        /// directory.
        /// </summary>
        public static string ConfigFolder { get; set; }
        public static string ConfigFile { get; set; }
        public static string PropertyFile { get; set; }
        public static string CoversFolder { get; set; }
        public static string SitesFolder { get; set; }

        /// <summary>
        /// The order matters here: the folders and file paths must exist before Load reads
        /// ConfigFile. Instance must then be assigned before GetUser, because the User accessor
        /// reads Instance._user.
        /// </summary>
        static Config()
        {
            try
            {
                // The path is relative to the working directory when Config is first touched,
                // which is not necessarily the folder of the executable.
                ConfigFolder = Path.Combine(Environment.CurrentDirectory, "data/config");
                if (!Directory.Exists(ConfigFolder))
                {
                    Directory.CreateDirectory(ConfigFolder);
                }
                ConfigFile = Path.Combine(ConfigFolder, "Config");
                PropertyFile = Path.Combine(ConfigFolder, "Properties");

                SitesFolder = Path.Combine(Environment.CurrentDirectory, "data/site");
                if (!Directory.Exists(SitesFolder))
                {
                    Directory.CreateDirectory(SitesFolder);
                }

                CoversFolder = Path.Combine(Environment.CurrentDirectory, "data/covers");
                if (!Directory.Exists(CoversFolder))
                {
                    Directory.CreateDirectory(CoversFolder);
                }

                Instance = Load();
                // A user loaded from the file is kept, so its saved ID goes out with the next
                // login request.
                Instance._user = GetUser();
            }
            catch
            {

            }
        }

        /// <summary>
        /// Load returns a new Config whose defaults come from the field initializers when the file
        /// is missing or decodes to null. It does not assign Instance.
        /// </summary>
        public static Config Load()
        {
            if (!File.Exists(ConfigFile))
            {
                return new Config();
            }
            var config = SerializeHelper.JsonDecode<Config>(ConfigFile);
            if (config == null)
            {
                config = new Config();
            }
            return config;
        }

        /// <summary>
        /// GetUser reuses the loaded user or creates one. Login only starts an asynchronous
        /// request, so the returned user may still carry its old ID.
        /// </summary>
        public static User GetUser()
        {
            if (User == null)
            {
                User = new User();
            }
            User.Login();
            
            return User;
        }

        public static void Save(Config config)
        {
            SerializeHelper.JsonEncode(ConfigFile, config);
        }

        /// <summary>
        /// This writes Instance to ConfigFile and then the properties to PropertyFile, in that
        /// order.
        /// </summary>
        public static void Save()
        {
            Save(Instance);
            PropertiesManager.Save(Config.PropertyFile);
        }

        /// <summary>
        /// 是否为每一章节建立目录
        /// </summary>
        [JsonProperty]
        public bool _createFolderPerEpisode = true;

        /// <summary>
        /// 完成后提示
        /// </summary>
        [JsonProperty]
        public bool _promptWhileDownloadDone = true;

        /// <summary>
        /// 不检查网速限制
        /// </summary>
        [JsonProperty]
        public bool _connectionSpeedLimitNotCheck = true;

        /// <summary>
        /// 限制网速参数
        /// </summary>
        [JsonProperty]
        public int _threadConnectionSpeedLimit = 2048;

        /// <summary>
        /// 加载失败重试次数
        /// </summary>
        [JsonProperty]
        public int _retryTimes = 5;

        /// <summary>
        /// This default is fixed when the object is built; the BasePath getter separately covers a
        /// value that is later cleared or loaded as empty.
        /// </summary>
        [JsonProperty]
        public string _basePath = Environment.CurrentDirectory;

        /// <summary>
        /// The proxy fields start as empty strings, not null, on a fresh Config.
        /// </summary>
        [JsonProperty]
        public string _proxyAddress = "";
        [JsonProperty]
        public string _proxyPort = "";
        [JsonProperty]
        public string _proxyUserName = "";
        [JsonProperty]
        public string _proxyPassword = "";

        /// <summary>
        /// The user is persisted so that an ID issued by the server survives restarts.
        /// </summary>
        [JsonProperty]
        public User _user;

        [JsonProperty]
        public Comic _lastSelectedComic;

        [JsonProperty]
        public Order _lastEpisodeOrder;

        [JsonProperty]
        public ComicListRadioType _lastComicListRadio;

        [JsonProperty]
        public bool _folderWithSiteName;

        /// <summary>
        /// This defaults to 0 when the file omits it.
        /// </summary>
        [JsonProperty]
        public int _proxySelectIndex;

        [JsonProperty]
        protected string _uniqueKey { get; set;}

        /// <summary>
        /// Only the static constructor assigns Instance; Load and the Save overloads never change
        /// it.
        /// </summary>
        public static Config Instance;
    }
}
