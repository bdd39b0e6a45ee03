using System;
using System.IO;
using System.Linq;
using System.Net;
using WelreZa.Configuration;
using WelreZa.Stubs.Sites;
using WelreZa.UI.Controller;
using Xunit;

namespace WelreZa.Tests.Sites
{
    /// <summary>
    /// The pack maker's packs of the six made-up sites (read through the local proxy), loaded by the
    /// program's SiteManager from the sites folder.
    /// </summary>
    [Collection("Config")]
    public class PackMakerTests
    {
        [Fact]
        public void PacksLoadWithTheComicsOfEachMadeUpSite()
        {
            var bin = Path.GetDirectoryName(new Uri(typeof(PackMakerTests).Assembly.CodeBase).LocalPath);
            WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", new SiteProxy(0, Path.Combine(bin, "sitedata")).Port);
            Config.Init();
            Config.SitesToLoad = null;
            Config.SitesFolder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "welreza-" + Guid.NewGuid().ToString("N"))).FullName;

            PackMaker.Make(bin, Config.SitesFolder);
            SiteManager.Instance.Init(info => { });

            Assert.Equal(new[] { "动漫之家:雨夜", "动漫屋:山海,断章", "新新漫画:海风", "有妖气:星河", "爱漫画:阿福", "可可漫画:青鸟" }.OrderBy(o => o),
                SiteManager.Instance.GetAllSites().Select(s => s.Name + ":" + string.Join(",", s.Comics.Select(c => c.Name.Name))).OrderBy(o => o));
        }
    }
}
