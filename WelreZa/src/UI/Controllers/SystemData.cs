using WelreZa.Download;
using WelreZa.UI.Log;

namespace WelreZa.UI.Controllers
{
    /// <summary>
    /// The WinForms windows' view of the program's managers: 003's SystemData (WelreZa.UI.Controller)
    /// with this folder's site manager, whose members the windows call.
    /// </summary>
    public static class SystemData
    {
        public static IWelreZaloadClient DownloadClient
        {
            get { return DownloadManager.DownloadClient; }
        }

        public static DownloadManager DownloadManager
        {
            get { return Controller.SystemData.DownloadManager; }
        }

        public static SiteManager SiteManager
        {
            get { return SiteManager.Instance; }
        }

        public static UserActivitiesLogger UserActivitiesLogger
        {
            get { return Controller.SystemData.UserActivitiesLogger; }
        }
    }
}
