using System;
using WelreZa.Configuration;
using WelreZa.Controller.Manager;
using WelreZa.Core.Thread;
using WelreZa.UI.Log;
using WelreZa.Utilities;

namespace WelreZa.UI.Controller
{
    /// <summary>
    /// The program's managers. Init builds them in order, telling the loading listeners how far it
    /// has come.
    /// </summary>
    public static class SystemData
    {
        public static event Action StartLoadingEvent;
        public static event Action<string> LoadingEvent;
        public static event Action FinishLoadingEvent;

        public static ConfigManager ConfigManager
        {
            get { return ConfigManager.Instance; }
        }

        public static DownloadManager DownloadManager
        {
            get { return DownloadManager.Instance; }
        }

        public static ThriftClientManager ThriftClientManager
        {
            get { return ThriftClientManager.Instance; }
        }

        public static SiteManager SiteManager
        {
            get { return SiteManager.Instance; }
        }

        public static ComicManager ComicManager
        {
            get { return ComicManager.Instance; }
        }

        public static UserActivitiesLogger UserActivitiesLogger { get; private set; }

        /// <summary>
        /// Settings first (they set up the proxy the sites are reached through), then the managers
        /// that stand on them, then the channels to the other processes.
        /// </summary>
        public static void Init()
        {
            StartLoadingEvent.Call();
            Action<string> progress = info => LoadingEvent.Call(info);
            ConfigManager.Init((info, level) => progress(info));
            DownloadManager.Init(progress);
            ThriftClientManager.Init(progress);
            SiteManager.Init(progress);
            ComicManager.Init(progress);
            UserActivitiesLogger = new UserActivitiesLogger(MultiThreadPool.Instance.CreateWorkItemsGroup(1));
            WCFCommunicationManager.Instance.Open();
            FinishLoadingEvent.Call();
        }

        /// <summary>
        /// Saves the settings and the comics' properties.
        /// </summary>
        public static void Save()
        {
            Config.SaveConfigAndProperty();
        }
    }
}
