/*
 * Keeps two caches keyed by the site name in each CDP header: cdpFileDict holds loaded CDP files,
 * and siteDict holds sites built from a file's Namespace, DllBuffer and ClstBuffer. LoadCdpFiles
 * must run first, because both LoadSelectedSites and the SelectedSites enumeration build sites
 * only from names found in cdpFileDict. Which sites count as selected comes from
 * Config.SitesToLoad. The refresh methods swap in newer files and rebuild only sites already
 * cached. AllComics merges the comics of the selected sites, and Search and AutoComplete query
 * comics and the trie for the UI.
 */
using WelreZa.Configuration;
using WelreZa.Configuration.Enum;
using WelreZa.Configuration.Property;
using WelreZa.Core.Algorithms;
using WelreZa.Core.Logic;
using WelreZa.Core.Model;
using WelreZa.Core.Thread.Delegates;
using WelreZa.Plugin;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using WelreZa.Utilities;

namespace WelreZa.UI.Controllers {
    public sealed class SiteManager {
        /// <summary>
        /// The single shared instance; the constructor is private, so the class itself creates the
        /// only one.
        /// </summary>
        public static SiteManager Instance = new SiteManager();
        private SiteManager() {
            cdpFileDict = new Dictionary<string, CdpFile>();
            siteDict = new Dictionary<string, WelreZa.Core.Model.Site>();
            updateClient = new SitePackUpdateClient();
            autoComplete = new TrieTree();
        }

        /// <summary>
        /// Resolved through Config.Instance on every access rather than being stored.
        /// </summary>
        private Config Config { get { return Config.Instance; } }
        private string SitesFolder { get { return Config.SitesFolder; } }

        private SitePackUpdateClient updateClient;
        public SitePackUpdateClient UpdateClient { get { return updateClient; } }

        /// <summary>
        /// AutoComplete asks this trie for at most five words starting with a given prefix.
        /// </summary>
        private TrieTree autoComplete;

        /// <summary>
        /// Holds only sites that loaded successfully, so a failed load is retried on the next pass.
        /// </summary>
        private Dictionary<string, WelreZa.Core.Model.Site> siteDict;
        /// <summary>
        /// LoadCdpFiles keeps the first file seen for each name, while the refresh methods
        /// overwrite an existing entry.
        /// </summary>
        private Dictionary<string, CdpFile> cdpFileDict;
        /// <summary>
        /// Yields lazily from the live dictionary, so a load or refresh during enumeration makes
        /// the enumerator throw InvalidOperationException.
        /// </summary>
        public IEnumerable<CdpFile> CDPFiles {
            get {
                foreach (var pair in cdpFileDict) {
                    yield return pair.Value;
                }
            }
        }
        /// <summary>
        /// Yields nothing until siteDict holds at least one site, so LoadSelectedSites must have
        /// cached something first. After that it loads missing selected sites lazily and adds them
        /// to the cache, in Config.SitesToLoad order. Names with no cached site and no CDP file are
        /// skipped.
        /// </summary>
        public IEnumerable<WelreZa.Core.Model.Site> SelectedSites {
            get {
                if (siteDict.Count != 0) {
                    foreach (var siteName in Config.SitesToLoad) {
                        if (siteDict.ContainsKey(siteName)) {
                            yield return siteDict[siteName];
                        }
                        else if (cdpFileDict.ContainsKey(siteName)) {
                            var file = cdpFileDict[siteName];
                            // Like LoadSelectedSites, a site that fails to load is neither
                            // cached nor yielded.
                            var site = SiteLoader.Load(file.Namespace, file.DllBuffer);
                            if (site != null) {
                                site = SiteLoader.LoadComicList(site, file.ClstBuffer);
                                siteDict.Add(siteName, site);
                                yield return site;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Returns null, not an empty sequence, when no selected site has comics. Example: site A
        /// with [x, y] and site B with [y, z] give x, y, z sorted by Name.Name. With only one site,
        /// its list is used as is, with no Union step.
        /// </summary>
        public IEnumerable<Comic> AllComics {
            get {
                IEnumerable<Comic> all = null;
                //开始加载
                foreach (var site in SelectedSites) {
                    if (site.Comics != null && site.Comics.Count != 0) {
                        //防止重复
                        if (all == null) {
                            all = site.Comics;
                        }
                        else {
                            all = all.Union(site.Comics);
                        }
                    }
                }
                if (all != null) {
                    all = all.OrderBy(o => o.Name.Name);
                }
                return all;
            }
        }
        public IEnumerable<Comic> DownloadingComics {
            // Keeps only comics whose DownloadStatus is Downloading.
            get { return AllComics.FindComicWithProperty(o => o.DownloadStatus == DownloadStatus.Downloading); }
        }

        #region Events
        public event Action<string> StartLoadCdpFolderEvent;
        public event Action<List<CdpFile>> FinishLoadCdpFolderEvent;
        public event Action<string> StartLoadSiteEvent;
        public event Action<string> FinishLoadSiteEvent;
        public event Action<string> StartRefreshCdpEvent;
        public event Action<string> FinishRefreshCdpEvent;

        /// <summary>
        /// Only the four load events are cleared; the refresh event handlers stay attached.
        /// </summary>
        public void ClearEvents() {
            StartLoadCdpFolderEvent = null;
            FinishLoadCdpFolderEvent = null;
            StartLoadSiteEvent = null;
            FinishLoadSiteEvent = null;
        }

        /// <summary>
        /// Each raiser below invokes its event only when a handler is attached.
        /// </summary>
        private void StartloadCdpFolder(string basePath) {
            if (StartLoadCdpFolderEvent != null) {
                StartLoadCdpFolderEvent(basePath);
            }
        }
        private void FinishLoadCdpFolder(List<CdpFile> cdpFiles) {
            if (FinishLoadCdpFolderEvent != null) {
                FinishLoadCdpFolderEvent(cdpFiles);
            }
        }
        private void StartLoadSite(string siteName) {
            if (StartLoadSiteEvent != null) {
                StartLoadSiteEvent(siteName);
            }
        }
        private void FinishLoadSite(string siteName) {
            if (FinishLoadSiteEvent != null) {
                FinishLoadSiteEvent(siteName);
            }
        }

        private void StartRefreshCdp(string siteName) {
            if (StartRefreshCdpEvent != null) {
                StartRefreshCdpEvent(siteName);
            }
        }
        private void FinishRefreshCdp(string siteName) {
            if (FinishRefreshCdpEvent != null) {
                FinishRefreshCdpEvent(siteName);
            }
        }
        #endregion

        #region Site Public Methods

        //加载Cdp文件
        public void LoadCdpFiles(string basePath) {
            StartloadCdpFolder(basePath);
            //加载CDP文件
            var cdpFiles = CdpLoader.LoadCdpFolder(basePath, (siteName, error) => { }, (v) => { });
            // Only the file cache is cleared; sites already in siteDict stay cached.
            cdpFileDict.Clear();
            foreach (var cdpFile in cdpFiles) {
                if (!cdpFileDict.ContainsKey(cdpFile.Header.SiteName)) {
                    cdpFileDict.Add(cdpFile.Header.SiteName, cdpFile);
                }
            }
            // The event gets the full loaded list, including files skipped as duplicate names.
            FinishLoadCdpFolder(cdpFiles);
        }

        /// <summary>
        /// 加载所有选择的网站。包括加载更新和漫画列表
        /// </summary>
        public void LoadSelectedSites() {
            foreach (var siteName in Config.SitesToLoad) {
                // Start and finish fire for every selected name, even when the site is already
                // cached or has no CDP file.
                StartLoadSite(siteName);

                if (!siteDict.ContainsKey(siteName) && cdpFileDict.ContainsKey(siteName)) {
                    var file = cdpFileDict[siteName];
                    var site = SiteLoader.Load(file.Namespace, file.DllBuffer);
                    if (site != null) {
                        site = SiteLoader.LoadComicList(site, file.ClstBuffer);
                        siteDict.Add(siteName, site);
                    }
                }
                FinishLoadSite(siteName);
            }
        }
        /// <summary>
        /// 选择全部网站
        /// </summary>
        public void ResetSitesToLoad() {
            // Replaces the selection with every loaded file's site name.
            Config.SitesToLoad = cdpFileDict.Select(f => f.Key).ToList();
        }

        /// <summary>
        /// 刷新所有CDP文件
        /// </summary>
        /// <param name="basePath"></param>
        public void RefreshCdpAndSites(string basePath) {
            // Unlike LoadCdpFiles, this merges into the cache instead of clearing it, so when the
            // folder holds duplicates the last file for a name wins.
            var cdpFiles = CdpLoader.LoadCdpFolder(basePath, (siteName, error) => { }, (v) => { });
            string siteName;
            foreach (var cdpFile in cdpFiles) {
                siteName = cdpFile.Header.SiteName;
                StartRefreshCdp(siteName);
                if (cdpFileDict.ContainsKey(siteName)) {
                    cdpFileDict[siteName] = cdpFile;
                }
                else {
                    cdpFileDict.Add(siteName, cdpFile);
                }

                // Only already built sites are rebuilt. If the rebuild returns null, the old site
                // stays while its file entry is already replaced.
                if (siteDict.ContainsKey(siteName)) {
                    var site = SiteLoader.Load(cdpFile.Namespace, cdpFile.DllBuffer);
                    if (site != null) {
                        site = SiteLoader.LoadComicList(site, cdpFile.ClstBuffer);
                        siteDict[siteName] = site;
                    }
                }

                FinishRefreshCdp(siteName);
            }
        }

        /// <summary>
        /// 刷新某网站
        /// </summary>
        /// <param name="cdpPath"></param>
        public void RefreshCdpAndSite(string cdpPath) {
            // Handles a single file and raises no events. A null load leaves both caches
            // unchanged.
            var cdpFile = CdpLoader.LoadFromFile(cdpPath);
            if (cdpFile == null) { return; }
            var siteName = cdpFile.Header.SiteName;
            if (cdpFileDict.ContainsKey(siteName)) {
                cdpFileDict[siteName] = cdpFile;
            }
            else {
                cdpFileDict.Add(siteName, cdpFile);
            }

            if (siteDict.ContainsKey(siteName)) {
                var site = SiteLoader.Load(cdpFile.Namespace, cdpFile.DllBuffer);
                if (site != null) {
                    site = SiteLoader.LoadComicList(site, cdpFile.ClstBuffer);
                    siteDict[siteName] = site;
                }
            }
        }

        /// <summary>
        /// 搜索漫画
        /// </summary>
        /// <param name="comics">漫画数组</param>
        /// <param name="text">搜索关键词</param>
        /// <returns></returns>
        public List<Comic> Search(IEnumerable<Comic> comics, string text) {
            // A null query or collection gives an empty list, and a query that is blank after
            // trimming returns every comic.
            if (text == null || comics == null) return new List<Comic>();
            text = text.ToLower().Trim();
            if (string.IsNullOrEmpty(text)) {
                return comics.ToList();
            }

            //kmp
            //拼音
            ProfilingHelper.Start("Search");
            // The KMP table is built once for the query and reused for every comic.
            int[] next = Kmp.KmpNextArray(text);
            var result = comics.SearchKmp(text, next)
                               .OrderBy(o => o.Name.Name.Length
                                        + o.Name.Name.IndexOf(text) * 10
                                        + o.Name.Pinyin.MaxIndexOf(text) * 10);
            ProfilingHelper.End("Search");

            if (result != null) {
                return result.ToList();
            } else {
                return comics.ToList();
            }
        }

        /// <summary>
        /// 自动补全
        /// </summary>
        /// <param name="key">搜索的字符</param>
        /// <returns></returns>
        public string[] AutoComplete(string key) {
            ProfilingHelper.Start("autocomplete {0}", key);
            // Asks the trie for at most five completions of the key.
            var words = autoComplete.FindPrefix(key, 5);
            ProfilingHelper.End("autocomplete {0}", key);
            // Returns null rather than an empty array when there are no matches.
            if (words != null && words.Count > 0) {
                return words.ToArray();
            }
            return null;
        }
        #endregion

        #region CdpPlugin
        public CdpFile GetCdpFile(string name) {
            // TryGetValue leaves file null when the name is absent.
            CdpFile file; cdpFileDict.TryGetValue(name, out file);
            return file;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Returns false when no "&lt;site name&gt;.cdp" file exists under basePath. A true result
        /// means the list was loaded, but the new site is stored only in the local parameter.
        /// </summary>
        private bool FillComicList(WelreZa.Core.Model.Site site, string basePath) {
            string path = SerializePath(site, basePath);
            if (!File.Exists(path)) {
                return false;
            }

            site = SiteLoader.LoadComicList(site, path);
            return true;
        }
        private string SerializePath(WelreZa.Core.Model.Site site, string basePath) {
            // Creates the folder as a side effect. For example, basePath "sites" and site name
            // "Foo" give "sites/Foo.cdp", using the platform's path separator.
            FileHelper.CreateFolderIfNotExists(basePath);
            return Path.Combine(basePath, site.Name + ".cdp");
        }
        #endregion
    }
}
