/*
 * Holds assignable callbacks for reading application details (process id, paths, version, temp
 * folder, runtime version, site-pack map), receiving update and site-pack notifications, and
 * showing the application; an unassigned field is null and throws when invoked.
 */
using System;
using System.Windows.Forms;

namespace IxbeVo.Api.WCF
{
    public class ApplicationChannelProvider
    {
        public Func<int> GetApplicationPID;
        public Func<string> GetApplicationPath;
        public Func<string> GetApplicationRoot;
        public Func<string> GetApplicationVersion;
        public Func<string> GetApplicationTemp;
        public Func<string> GetDotNetVersion;
        public Func<System.Collections.Generic.Dictionary<string, string>> GetSitePackInfos;
        public Action<ApplicationUpdateInfo> NotifyNewApplicationVersion;
        public Action<System.Collections.Generic.List<SitePackInfo>> NotifyNewSitePacks;
        public Action<System.Collections.Generic.List<SitePackInfo>> NotifyUpdateSitePacks;
        public Action Show;
    }
}
