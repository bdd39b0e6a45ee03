using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using WelreZa.Plugin;

namespace WelreZa.Stubs.Servers
{
    // Inside the namespace, so these names win over the old generation's global Thrift types.
    using IxbeVo.Api.Thrift.Updator;

    /// <summary>
    /// The update service of both updator generations, answered from a folder: app/&lt;version&gt;/
    /// and updator/&lt;version&gt;/ hold the files of each version (paths inside kept), sites/ the
    /// site packs (*.cdp, known by the name and hash in their header). The files are named by
    /// their URL under baseUrl, which serves the folder.
    /// </summary>
    public class UpdateServer : UpdateService.Iface, global::UpdateService.Iface
    {
        private readonly string _folder;
        private readonly string _baseUrl;

        public UpdateServer(string folder, string baseUrl)
        {
            _folder = Path.GetFullPath(folder);
            _baseUrl = baseUrl;
        }

        public FileUpdateResult IsUpdatorLatest(string version)
        {
            return Result("updator", version);
        }

        public FileUpdateResult IsMainLatest(string version, string dotNetVersion)
        {
            return Result("app", version);
        }

        /// <summary>
        /// The packs the caller lacks or holds with another hash.
        /// </summary>
        public List<SitePackInfoResult> GetSitePackUpdateInfos(List<SiteHash> sitePackHashes, string version, string dotNETVersion)
        {
            return Packs().Where(p => !sitePackHashes.Any(h => h.Name == p.Value.SiteName && h.LocalHash == p.Value.Hash)).Select(Info).ToList();
        }

        public List<SitePackInfoResult> GetNewSitePackInfos(List<SiteHash> sitePackHashes, string version, string dotNETVersion)
        {
            return Packs().Where(p => !sitePackHashes.Any(h => h.Name == p.Value.SiteName)).Select(Info).ToList();
        }

        public LatestResult IsLatest(VersionHash versionHash)
        {
            Dictionary<string, CdpHeader> packs = Packs();
            return new LatestResult
            {
                Updator = Newest("updator", versionHash.UpdatorVersion) != null,
                Main = Newest("app", versionHash.MainVersion) != null,
                SitePacks = versionHash.SitePackHashes.ConvertAll(h =>
                {
                    CdpHeader pack = packs.Values.FirstOrDefault(p => p.SiteName == h.Name);
                    return new SitePackLatestResult { Name = h.Name, HasNewVersion = pack != null && pack.Hash != h.Hash, RequiredVersion = pack == null ? string.Empty : pack.CoreVersion };
                })
            };
        }

        public global::FileUpdateResult GetUpdator(string version)
        {
            return OldResult("updator", version);
        }

        public global::FileUpdateResult GetMain(string version)
        {
            return OldResult("app", version);
        }

        private FileUpdateResult Result(string kind, string version)
        {
            string dir = Newest(kind, version);
            if (dir == null) return new FileUpdateResult { HasNewVersion = false };
            return new FileUpdateResult
            {
                HasNewVersion = true, Version = Path.GetFileName(dir), Description = string.Empty, Force = false,
                Items = Files(dir).Select(f => new FileUpdateResultItem { SavePath = f[0], FileName = f[1], Url = f[2] }).ToList()
            };
        }

        private global::FileUpdateResult OldResult(string kind, string version)
        {
            string dir = Newest(kind, version);
            string newVersion = dir == null ? version : Path.GetFileName(dir);
            return new global::FileUpdateResult
            {
                Version = newVersion, Description = string.Empty, Force = false,
                Items = dir == null ? new List<global::FileUpdateResultItem>()
                    : Files(dir).Select(f => new global::FileUpdateResultItem { SavePath = f[0], FileName = f[1], Url = f[2], Version = newVersion }).ToList()
            };
        }

        /// <summary>
        /// The folder of the highest version above version, or null.
        /// </summary>
        private string Newest(string kind, string version)
        {
            string dir = Path.Combine(_folder, kind);
            return !Directory.Exists(dir) ? null : Directory.GetDirectories(dir)
                .Where(d => new Version(Path.GetFileName(d)) > new Version(version))
                .OrderBy(d => new Version(Path.GetFileName(d))).LastOrDefault();
        }

        /// <summary>
        /// Save path, file name and URL of each file under a version folder.
        /// </summary>
        private IEnumerable<string[]> Files(string dir)
        {
            foreach (string file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
            {
                string relative = file.Substring(dir.Length + 1).Replace('\\', '/');
                string name = Path.GetFileName(relative);
                yield return new[] { relative.Substring(0, relative.Length - name.Length), name, Url(file) };
            }
        }

        private Dictionary<string, CdpHeader> Packs()
        {
            string dir = Path.Combine(_folder, "sites");
            return !Directory.Exists(dir) ? new Dictionary<string, CdpHeader>() : Directory.GetFiles(dir, "*.cdp").ToDictionary(f => f, f =>
            {
                using (var reader = new BinaryReader(File.OpenRead(f))) return CdpLoader.DecodeHeader(reader.ReadBytes(reader.ReadInt32()));
            });
        }

        private SitePackInfoResult Info(KeyValuePair<string, CdpHeader> pack)
        {
            return new SitePackInfoResult
            {
                Name = pack.Value.SiteName, FileName = Path.GetFileName(pack.Key), ComicCount = pack.Value.ComicsCount,
                UpdateTime = pack.Value.UpdateTime.ToString("yyyy-MM-dd HH:mm"), RequiredVersion = pack.Value.CoreVersion, Url = Url(pack.Key)
            };
        }

        private string Url(string file)
        {
            return _baseUrl + Uri.EscapeUriString(file.Substring(_folder.Length + 1).Replace('\\', '/'));
        }
    }
}
