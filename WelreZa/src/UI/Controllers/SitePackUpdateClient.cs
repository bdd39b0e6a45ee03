using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using IxbeVo.Api.Thrift.Updator;
using WelreZa.Configuration;
using WelreZa.Updator.New;
using Config = WelreZa.Configuration.Config;

namespace WelreZa.UI.Controllers
{
    /// <summary>
    /// The update server's answer on one site pack (name, whether it has a new version, the program
    /// version it needs).
    /// </summary>
    public sealed class SitePackItemUpdateInfo : SitePackLatestResult
    {
    }

    /// <summary>
    /// The site manager window's client for site packs, over 011's UpdateClient: asks the update server
    /// (Config.UpdateApiHost and UpdateApiPort) for the packs that are newer than those installed or not
    /// installed yet, downloads one into the temp folder and installs it into the sites folder.
    /// </summary>
    public sealed class SitePackUpdateClient
    {
        private readonly Dictionary<string, SitePackUpdateItem> _items = new Dictionary<string, SitePackUpdateItem>();

        /// <summary>
        /// The packs the server offers; null when it cannot be asked.
        /// </summary>
        public List<SitePackItemUpdateInfo> QueryItemUpdateInfos()
        {
            var client = new UpdateClient(new LocalInfo(new ApplicationInfo(System.Windows.Forms.Application.ExecutablePath, Config.TempFolder, Config.AppDataFolder,
                Process.GetCurrentProcess().Id, Config.Version.ToString(), Config.DotNetVersion), null, new ServerInfo(Config.UpdateApiHost, Config.UpdateApiPort)));
            var hashes = SiteManager.Instance.CDPFiles.Select(f => new SiteHash { Name = f.Header.SiteName, LocalHash = f.Header.Hash }).ToList();
            bool failed = false;
            bool any = client.QuerySitePackUpdate(hashes, error => failed = true);
            if (failed) return null;
            lock (_items)
            {
                _items.Clear();
                foreach (var item in any ? client.SitePackUpdateGroup.Items : new List<SitePackUpdateItem>())
                    _items[item.Name] = item;
                return _items.Keys.Select(GetItemUpdateInfo).ToList();
            }
        }

        /// <summary>
        /// Asks the server again; a pack it does not offer is up to date. Null when it cannot be asked.
        /// </summary>
        public SitePackItemUpdateInfo QueryItemUpdateInfo(string name)
        {
            var infos = QueryItemUpdateInfos();
            return infos == null ? null : GetItemUpdateInfo(name) ?? new SitePackItemUpdateInfo { Name = name, HasNewVersion = false };
        }

        /// <summary>
        /// The pack as the last query found it; null if it offered none of that name.
        /// </summary>
        public SitePackItemUpdateInfo GetItemUpdateInfo(string name)
        {
            SitePackUpdateItem item;
            lock (_items) _items.TryGetValue(name, out item);
            return item == null ? null : new SitePackItemUpdateInfo { Name = item.Name, HasNewVersion = true, RequiredVersion = item.RequiredVersion };
        }

        /// <summary>
        /// Downloads the pack into the temp folder; done gets whether it came and where it was saved.
        /// </summary>
        public void DownloadItem(string name, Action<int> progress, Action<bool, string> done)
        {
            SitePackUpdateItem item;
            lock (_items) _items.TryGetValue(name, out item);
            bool finished = false;
            progress(0);
            try
            {
                if (item != null) item.Download(() => finished = true);
            }
            catch (Exception)
            {
                // A failed download is reported as not finished.
            }
            if (finished) progress(100);
            done(finished, finished ? Path.Combine(Config.TempFolder, item.FileName) : null);
        }

        /// <summary>
        /// Moves the downloaded pack into the sites folder and has the site manager read it.
        /// </summary>
        public void InstallItem(string name)
        {
            SitePackUpdateItem item;
            lock (_items) _items.TryGetValue(name, out item);
            item.Install(() => SiteManager.Instance.RefreshCdpAndSite(Path.Combine(Config.SitesFolder, item.FileName)));
        }
    }
}
