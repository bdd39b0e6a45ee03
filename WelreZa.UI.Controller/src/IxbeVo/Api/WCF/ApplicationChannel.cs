/*
 * Implements the application channel's service contract as a pure pass-through: every operation,
 * queries and notifications alike, hands its arguments unchanged to the provider in Dependency and
 * returns its result, so all behaviour lives in that provider.
 */
using System.Collections.Generic;
using IxbeVo.Communication;

namespace IxbeVo.Api.WCF
{
    /// <summary>
    /// Service instance of the application channel: every operation forwards to Dependency.
    /// </summary>
    public sealed class ApplicationChannel : IApplicationChannel, IWCFService<ApplicationChannelProvider>
    {
        /// <summary>
        /// Every method dereferences this directly, so it has to be assigned before the first
        /// operation is called.
        /// </summary>
        public ApplicationChannelProvider Dependency { get; set; }

        public int GetApplicaitonPID()
        {
            return Dependency.GetApplicationPID();
        }

        public string GetApplicationPath()
        {
            return Dependency.GetApplicationPath();
        }

        public string GetApplicationRoot()
        {
            return Dependency.GetApplicationRoot();
        }

        public string GetApplicationVersion()
        {
            return Dependency.GetApplicationVersion();
        }

        public string GetApplicationTemp()
        {
            return Dependency.GetApplicationTemp();
        }

        public string GetDotNetVersion()
        {
            return Dependency.GetDotNetVersion();
        }

        public Dictionary<string, string> GetSitePackInfos()
        {
            return Dependency.GetSitePackInfos();
        }

        /// <summary>
        /// Notifications return nothing; the update info is passed through as received, and any
        /// reaction to it is the provider's.
        /// </summary>
        public void NotifyNewApplicationVersion(ApplicationUpdateInfo updateInfo)
        {
            Dependency.NotifyNewApplicationVersion(updateInfo);
        }

        public void NotifyNewSitePacks(List<SitePackInfo> sitePackInfos)
        {
            Dependency.NotifyNewSitePacks(sitePackInfos);
        }

        public void NotifyUpdateSitePacks(List<SitePackInfo> sitePackInfos)
        {
            Dependency.NotifyUpdateSitePacks(sitePackInfos);
        }

        /// <summary>
        /// Takes no arguments; what showing the application means is decided entirely by the
        /// provider.
        /// </summary>
        public void Show()
        {
            Dependency.Show();
        }
    }
}
