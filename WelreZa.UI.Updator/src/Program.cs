using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using IxbeVo.Api.WCF;
using IxbeVo.Communication;
using WelreZa.Controller.Communication.WCF;
using WelreZa.Updator.New;

namespace WelreZa.UI.Updator
{
    using IxbeVo.Api.Thrift.Updator;

    /// <summary>
    /// The updator (QXPlatform.exe): answers the main program's update check, updates itself through the
    /// gasket, installs new and updated site packs, and shows an application update in UpdateForm. It
    /// runs as long as the main program does.
    /// </summary>
    static class Program
    {
        const string CallFlag = "privatia.welreza";

        /// <summary>
        /// args[0]: the call flag, or after a self-update the gasket's Base64 of the ANSI text
        /// "appPath|appPID|2|callFlag". The appSettings key ServiceHost ("host:port") names the update server.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            string[] parts = args[0] == CallFlag ? new[] { "", "", "1", CallFlag } : Encoding.Default.GetString(Convert.FromBase64String(args[0])).Split('|');
            string[] server = ConfigurationManager.AppSettings["ServiceHost"].Split(':');
            int appPID = Ask(app => app.GetApplicaitonPID());
            if (parts[3] != CallFlag || appPID == 0)
                return;
            var info = Config.LocalInfo = new WelreZa.Updator.LocalInfo(CallFlag, Ask(app => app.GetApplicationTemp()), Ask(app => app.GetApplicationRoot()),
                Ask(app => app.GetApplicationPath()), appPID, Process.GetCurrentProcess().Id, server[0], int.Parse(server[1]), typeof(Program).Assembly.GetName().Version.ToString(),
                Ask(app => app.GetApplicationVersion()), Ask(app => app.GetSitePackInfos()));
            var client = new UpdateClient(new LocalInfo(new ApplicationInfo(info.ApplicationPath, info.TempDirectory, info.RootDirectory, appPID, info.ApplicationVersion,
                Ask(app => app.GetDotNetVersion())), new UpdatorInfo(info.UpdatorProcessID, info.UpdatorVersion), new ServerInfo(info.IP, info.Port)));
            // Ends with the main program, its update window too (WaitForExit does not wait under Mono for a process it did not start).
            new Thread(() =>
            {
                while (Array.Exists(Process.GetProcesses(), app => app.Id == appPID))
                    Thread.Sleep(1000);
                Environment.Exit(0);
            }).Start();
            new UpdatorChannelService { Client = client }.Open();
            Config.UpdateStep = int.Parse(parts[2]);
            if (Config.UpdateStep == 1 && client.QueryUpdatorUpdator(Console.WriteLine))
            {
                bool downloaded = true;
                client.UpdatorUpdateGroup.DownloadItems(null, e => downloaded = false);
                if (downloaded)
                    client.UpdatorUpdateGroup.InstallItems(null, null);
            }
            else
            {
                var hashes = new List<SiteHash>();
                foreach (var pair in info.SitePackHashes)
                    hashes.Add(new SiteHash { Name = pair.Key, LocalHash = pair.Value });
                // The updates hold the new packs too: each is installed once, and reported as new or as updated.
                var added = client.QueryNewSitePack(hashes, Console.WriteLine) ? client.SitePackUpdateGroup.Items.ConvertAll(item => item.Name) : new List<string>();
                if (client.QuerySitePackUpdate(hashes, Console.WriteLine))
                {
                    var installed = Install(client.SitePackUpdateGroup);
                    Channel.Query(app => app.NotifyNewSitePacks(installed.FindAll(pack => added.Contains(pack.Name))));
                    Channel.Query(app => app.NotifyUpdateSitePacks(installed.FindAll(pack => !added.Contains(pack.Name))));
                }
                var update = new UpdatorChannel { Dependency = client }.CheckAppUpdate();
                if (update.HasNewVersion)
                {
                    Channel.Query(app => app.NotifyNewApplicationVersion(update));
                    var form = new UpdateForm();
                    new UpdatePresentation<UpdateForm>(form);
                    Application.Run(form);
                }
            }
        }

        static readonly ApplicationChannelClient Channel = new ApplicationChannelClient();

        /// <summary>
        /// One call a query: under Mono a call right behind another on the same channel is refused.
        /// A program that answers nothing is gone (under Mono a pipe it left behind is waited on for ever): the updator ends.
        /// </summary>
        static T Ask<T>(Func<IApplicationChannel, T> call)
        {
            T result = default(T);
            var asked = Task.Run(() => Channel.Query(app => result = call(app), DEBUG.PrintException));
            if (!asked.Wait(15000) || !asked.Result)
                Environment.Exit(0);
            return result;
        }

        /// <summary>
        /// Downloads the group's site packs into the sites folder; returns those installed.
        /// </summary>
        static List<SitePackInfo> Install(SitePackUpdateGroup group)
        {
            var installed = new List<SitePackInfo>();
            group.DownloadItems(null, (item, index, count) =>
            {
                item.Install(null);
                installed.Add(new SitePackInfo(item.Name, item.UpdateTime, item.ComicCount, item.Url));
            }, DEBUG.PrintException);
            return installed;
        }
    }

    /// <summary>
    /// The updator's side of IUpdatorChannel: asks the update server for a newer application.
    /// </summary>
    public class UpdatorChannel : IUpdatorChannel, IWCFService<UpdateClient>
    {
        public UpdateClient Dependency { get; set; }

        public ApplicationUpdateInfo CheckAppUpdate()
        {
            if (!Dependency.QueryApplicationUpdator(Console.WriteLine))
                return new ApplicationUpdateInfo();
            return new ApplicationUpdateInfo(true, Dependency.ApplicationUpdateGroup.NewVersion, Dependency.ApplicationUpdateGroup.Description);
        }
    }

    class UpdatorChannelService : WCFServiceBase<IUpdatorChannel, UpdatorChannel, UpdateClient>
    {
        public UpdateClient Client;

        protected override string Url { get { return "net.pipe://localhost/ixbevo.channel.updator"; } }

        protected override UpdateClient Dependency { get { return Client; } }
    }
}
