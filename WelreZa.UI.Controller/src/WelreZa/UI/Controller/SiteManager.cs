using System;
using System.Collections.Generic;
using System.Linq;
using IxbeVo.Api.WCF;
using WelreZa.Configuration;
using WelreZa.Core.Model;
using WelreZa.Plugin;
using WelreZa.UI.New.Controller.Interface;

namespace WelreZa.UI.Controller
{
    /// <summary>
    /// The sites of the sites folder: plug-ins (.dll) and site packs (.cdp, a plug-in with its
    /// comic list). The sites to load are Config.SitesToLoad, all of them while it is unset.
    /// </summary>
    public sealed class SiteManager : IManager
    {
        public static readonly SiteManager Instance = new SiteManager();

        private readonly Dictionary<string, Site> _sites = new Dictionary<string, Site>();
        private readonly Dictionary<string, CdpFile> _cdpFiles = new Dictionary<string, CdpFile>();
        private List<string> _sitesToLoadCompairPoint;
        private List<SitePackInfo> _newCdpInfos = new List<SitePackInfo>();
        private List<SitePackInfo> _updateCdpInfos = new List<SitePackInfo>();

        private SiteManager()
        {
        }

        public void Init(Action<string> progress)
        {
            progress("开始加载站点...");
            foreach (var site in SiteLoader.LoadDllsFolder(Config.SitesFolder) ?? new List<Site>())
            {
                Add(site, progress);
            }
            foreach (var cdp in CdpLoader.LoadCdpFolder(Config.SitesFolder, (name, error) => progress(error), null) ?? new List<CdpFile>())
            {
                _cdpFiles[cdp.Header.SiteName] = cdp;
                var site = SiteLoader.Load(cdp.Namespace, cdp.DllBuffer);
                if (site != null) Add(SiteLoader.LoadComicList(site, cdp.ClstBuffer), progress);
            }
            if (Config.SitesToLoad == null) Config.SitesToLoad = _sites.Keys.ToList();
        }

        private void Add(Site site, Action<string> progress)
        {
            if (Config.SitesToLoad != null && !Config.SitesToLoad.Contains(site.Name)) return;
            _sites[site.Name] = site;
            progress(string.Format("已加载站点{0}({1}部漫画)", site.Name, site.ComicsCount));
        }

        /// <summary>
        /// A comic of a loaded site by its index (its UUID); null if there is none.
        /// </summary>
        public Comic GetComicByIndex(int comicIndex)
        {
            return _sites.Values.Where(o => o.Comics != null).SelectMany(o => o.Comics).FirstOrDefault(o => o.UUID == comicIndex);
        }

        public IEnumerable<Site> GetAllSites()
        {
            return _sites.Values;
        }

        /// <summary>
        /// The comics of the loaded (chosen) sites.
        /// </summary>
        public IEnumerable<Comic> GetSelectSiteComics()
        {
            return _sites.Values.Where(o => o.Comics != null).SelectMany(o => o.Comics);
        }

        /// <summary>
        /// Each loaded site's name with the indexes of its comics.
        /// </summary>
        public Dictionary<string, IEnumerable<int>> GetSelectSiteComicGroups()
        {
            return _sites.Values.ToDictionary(o => o.Name, o => (IEnumerable<int>)(o.ComicGroups ?? (o.ComicGroups = o.Comics == null ? new int[0] : o.Comics.Select(c => c.UUID).ToArray())));
        }

        public List<Comic> GetComicsByIndexs(IEnumerable<int> comicIndexs)
        {
            return comicIndexs.Select(GetComicByIndex).Where(o => o != null).ToList();
        }

        public void AddSitesToLoad(List<string> names)
        {
            Config.SitesToLoad = names;
        }

        public void AddSiteToLoad(string name, bool selected)
        {
            var names = Config.SitesToLoad ?? new List<string>();
            names.Remove(name);
            if (selected) names.Add(name);
            Config.SitesToLoad = names;
        }

        /// <summary>
        /// Remembers the sites to load, for IsSiteToLoadChange.
        /// </summary>
        public void CreateSitesToLoadCompairPoint()
        {
            _sitesToLoadCompairPoint = Config.SitesToLoad == null ? null : Config.SitesToLoad.ToList();
        }

        public bool IsSiteToLoadChange()
        {
            var names = Config.SitesToLoad ?? new List<string>();
            var point = _sitesToLoadCompairPoint ?? new List<string>();
            return names.Count != point.Count || names.Except(point).Any();
        }

        /// <summary>
        /// The sites are loaded as chosen: the choice becomes the new compare point.
        /// </summary>
        public void SetHasReload()
        {
            CreateSitesToLoadCompairPoint();
        }

        /// <summary>
        /// The installed site packs: site name to the pack's hash.
        /// </summary>
        public Dictionary<string, string> GetLocalCdpInfos()
        {
            return _cdpFiles.ToDictionary(o => o.Key, o => o.Value.Header.Hash);
        }

        /// <summary>
        /// Packs of sites not installed, as the updator found them.
        /// </summary>
        public void SetNewCdpInfos(List<SitePackInfo> infos)
        {
            _newCdpInfos = infos;
        }

        /// <summary>
        /// Newer packs of installed sites, as the updator found them.
        /// </summary>
        public void SetUpdateCdpInfos(List<SitePackInfo> infos)
        {
            _updateCdpInfos = infos;
        }
    }
}
