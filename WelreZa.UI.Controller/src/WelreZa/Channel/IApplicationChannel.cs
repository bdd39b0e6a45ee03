/*
 * WCF contract that ApplicationChannelServer hosts with ApplicationChannel at its named-pipe
 * address. Its calls let a client read the application's paths, process id and version strings,
 * report that the updater channel started or closed, read and announce site pack information,
 * announce a new application version and bring up the main window.
 */
using System.Collections.Generic;
using System.ServiceModel;
using WelreZa.Core.Browser;

namespace WelreZa.Channel
{
    [ServiceContract(Namespace = "WelreZa.Channel")]
    public interface IApplicationChannel
    {

        [OperationContract]
        string GetApplicationPath();

        [OperationContract]
        string GetApplicationRoot();

        [OperationContract]
        string GetApplicationTemp();

        [OperationContract]
        int GetApplicaitonPID();

        [OperationContract]
        string GetApplicationVersion();

        [OperationContract]
        string GetDotNetVersion();

        [OperationContract]
        void NotifyUpdatorChannelStarted();

        [OperationContract]
        void NotifyUpdatorChannelClosed();

        [OperationContract]
        Dictionary<string, string> GetSitePackInfos();

        [OperationContract]
        void NotifyUpdateSitePacks(List<SitePackInfo> sitePackInfos);

        [OperationContract]
        void NotifyNewSitePacks(List<SitePackInfo> sitePackInfos);

        [OperationContract]
        void NotifyNewApplicationVersion(ApplicationUpdateInfo updateInfo);

        [OperationContract]
        void ShowMainWnd();

    }
}
