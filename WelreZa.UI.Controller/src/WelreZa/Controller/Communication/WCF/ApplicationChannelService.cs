/*
 * Hosts the application channel as a WCF service on a local named pipe. It hands the base class a
 * provider whose callbacks answer process, path, version and temp-folder queries. The same
 * provider forwards site-pack and update notices into the UI and the site manager. The constructor
 * builds the updater process and the provider, and opening the channel then starts that updater.
 */
using System;
using System.Diagnostics;
using IxbeVo.Api.WCF;
using IxbeVo.Communication;
using IxbeVo.IO;
using WelreZa.Utilities;
using WelreZa.Configuration;
using WelreZa.Controller.Communication.SubProcess;
using WelreZa.UI;
using WelreZa.UI.Controller;

namespace WelreZa.Controller.Communication.WCF
{
    public sealed class ApplicationChannelService : WCFServiceBase<IApplicationChannel, ApplicationChannel, ApplicationChannelProvider>
    {
        private readonly UpdatorProcess _updatorProcess;

        public UpdatorProcess UpdatorProcess  { get { return _updatorProcess; } }

        private readonly ApplicationChannelProvider _applicationChannelProvider;

        /// <summary>
        /// net.pipe limits the endpoint to callers on the same machine, and any client must use
        /// this exact address.
        /// </summary>
        protected override String Url { get { return "net.pipe://localhost/ixbevo.channel.application"; } }

        protected override void OnOpen()
        {
            _updatorProcess.Start("privatia.welreza", null, null);
        }

        protected override ApplicationChannelProvider Dependency { get { return _applicationChannelProvider; } }

        public ApplicationChannelService()
        {
            _updatorProcess = new UpdatorProcess();
            // The lambdas re-read process and Config values on every call, so a client sees the
            // current values rather than ones captured here.
            _applicationChannelProvider = new ApplicationChannelProvider()
            {
                GetApplicationPID = () => Process.GetCurrentProcess().Id,

                GetApplicationPath = () => System.Reflection.Assembly.GetEntryAssembly().Location,

                GetApplicationRoot = () => AppDomain.CurrentDomain.BaseDirectory,

                GetApplicationVersion = () => Config.Version.ToString(),

                GetApplicationTemp = () => Config.TempFolder,

                GetDotNetVersion = () => Config.DotNetVersion,

                GetSitePackInfos = SystemData.SiteManager.GetLocalCdpInfos,

                NotifyNewApplicationVersion = HostApplication.ShowUpdateNotifyTip,

                NotifyNewSitePacks = SystemData.SiteManager.SetNewCdpInfos,

                NotifyUpdateSitePacks = SystemData.SiteManager.SetUpdateCdpInfos,

                Show = HostApplication.Show

            };
        }

    }
}
