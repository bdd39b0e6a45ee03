/*
 * Each plug-in test runs Check against the local SiteProxy, which serves the sitedata folder
 * beside the test assembly through the default web proxy. Check reads a list page and takes its
 * first comic. It fills that comic, reads its episodes and gets the first episode's images,
 * opening an image's own page only when its URL was not on the episode page. It then compares
 * name, author, status, episode names and image URLs, and downloads each image. The last two tests
 * make no network calls: Read loads a stored page, alters it and hands it straight to an analyzer.
 */
extern alias Sites;

using System;
using System.IO;
using System.Linq;
using System.Net;
using WelreZa.Core.Interfaces;
using WelreZa.Core.Logic;
using WelreZa.Core.Model;
using WelreZa.Stubs.Sites;
using Xunit;

namespace WelreZa.Tests.Sites
{
    /// <summary>
    /// (The plug-ins are referenced under the alias Sites, so their namespace WelreZa.Site does not
    /// hide the model's Site in other tests.)
    /// Each site plug-in fills a comic and resolves an episode's images from the made-up sites
    /// of the local proxy, reached through the default web proxy as the program's proxy setting does.
    /// </summary>
    public class SitesTests
    {
        /// <summary>
        /// One proxy for the whole class, started when the class is first used.
        /// </summary>
        static readonly SiteProxy Proxy = new SiteProxy(0, Path.Combine(Path.GetDirectoryName(new Uri(typeof(SitesTests).Assembly.CodeBase).LocalPath), "sitedata"));

        static void Check(ISiteCreator creator, string listUrl, string name, string author, ComicStatus status, string episodes, params string[] images)
        {
            // Set again on every call because other tests also assign the global DefaultWebProxy.
            WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", Proxy.Port);
            var site = creator.Create();
            var analyzer = site.Analyzer;
            // Index 0: only the first comic on the list page is checked.
            var comic = analyzer.GetComics(new Uri(listUrl).GetPage(site.Encoding))[0];
            comic.Site = site;
            analyzer.FillComic(comic.PageUrl.GetPage(site.Encoding), comic);
            comic.Episodes = analyzer.GetEpisodes(comic.PageUrl.GetPage(site.Encoding), comic);
            var found = analyzer.GetImages(comic.Episodes[0].PageUrl.GetPage(site.Encoding), comic.Episodes[0]);
            // Images whose URL is still null have only a page of their own, which is fetched to
            // fill in the URL.
            foreach (var image in found.Where(o => o.ImageUrl == null))
            {
                analyzer.FillImage(image.PageUrl.GetPage(site.Encoding), image);
            }

            // The four fields are compared as one array, so a mismatch shows all of them at once.
            Assert.Equal(new object[] { name, author, status, episodes }, new object[] { comic.Name.Name, comic.Author, comic.Status, string.Join(",", comic.Episodes.Select(o => o.Name)) });
            Assert.Equal(images, found.Select(o => o.ImageUrl.AbsoluteUri));
            // Each image must download non-empty through the proxy, not just have the expected
            // URL.
            Assert.All(images, o => Assert.NotEmpty(new WebClient().DownloadData(o)));
        }

        [Fact]
        public void Dm5()
        {
            Check(new Sites::WelreZa.Site.Dm5.SiteCreator(), "http://www.dm5.com/manhua-list/", "山海", "甲乙", ComicStatus.Serializing, "第1话,第2话",
                "http://img.dm5.com/101/1.png", "http://img.dm5.com/101/2.png");
        }

        [Fact]
        public void CocoComic()
        {
            Check(new Sites::WelreZa.Site.CocoComic.SiteCreator(), "http://www.cococomic.com/sitemap/", "青鸟", "丙丁", ComicStatus.Serializing, "第1话,第2话",
                "http://img2.cococomic.com/1/1/1.png", "http://img2.cococomic.com/1/1/2.png");
        }

        [Fact]
        public void IManHua()
        {
            Check(new Sites::WelreZa.Site.IManHua.SiteCreator(), "http://www.imanhua.com/comic/A/", "阿福", "戊己", ComicStatus.Serializing, "第1回,第2回",
                "http://t2.imanhua.com/Files/Images/101/8001/1.png", "http://t2.imanhua.com/Files/Images/101/8001/2.png");
        }

        [Fact]
        public void Manhua178()
        {
            Check(new Sites::WelreZa.Site.Manhua178.SiteCreator(), "http://www.dmzj.com/tags/y.shtml", "雨夜", "庚辛", ComicStatus.Completed, "第1话,第2话",
                "http://img.dmzj.com/yuye/1/1.png", "http://img.dmzj.com/yuye/1/2.png");
        }

        [Fact]
        public void U17()
        {
            Check(new Sites::WelreZa.Site.U17.SiteCreator(), "http://www.u17.com/comic_list/le!_th99_gr99_ca99_ss99_ob0_m0_p1.html", "星河", "壬癸", ComicStatus.Serializing, "第1话,第2话",
                "http://img.u17i.com/771/1.png", "http://img.u17i.com/771/2.png");
        }

        [Fact]
        public void Xxbh()
        {
            Check(new Sites::WelreZa.Site.Xxbh.SiteCreator(), "http://comic.xxbh.net/list/h.html", "海风", "子丑", ComicStatus.Completed, "第1话,第2话",
                "http://i2.xxbh.net/301/1/1.png", "http://i2.xxbh.net/301/1/2.png");
        }

        [Fact]
        public void CocoComicResolvesARelativeCover()
        {
            var site = new Sites::WelreZa.Site.CocoComic.SiteCreator().Create();
            var comic = new Comic { Site = site };
            site.Analyzer.FillComic(Read("www.cococomic.com/comic/1/index.html", "http://www.cococomic.com/comic/1/",
                html => html.Replace("http://www.cococomic.com/cover/1.png", "/cover/1.png")), comic);
            Assert.Equal("http://www.cococomic.com/cover/1.png", comic.CoverImageUrl.AbsoluteUri);
        }

        [Fact]
        public void Manhua178ReadsAnIndentedPackedScript()
        {
            var site = new Sites::WelreZa.Site.Manhua178.SiteCreator().Create();
            // Four spaces are added before the line-starting eval(, and the images must still be
            // found.
            var page = Read("www.dmzj.com/view/yuye/1.shtml", "http://www.dmzj.com/view/yuye/1.shtml", html => html.Replace("\neval(", "\n    eval("));
            var found = site.Analyzer.GetImages(page, new Episode { Name = "第1话", PageUrl = page.Url });
            Assert.Equal(new[] { "http://img.dmzj.com/yuye/1/1.png", "http://img.dmzj.com/yuye/1/2.png" }, found.Select(o => o.ImageUrl.AbsoluteUri));
        }

        /// <summary>
        /// A page of the made-up sites as a site could also write it.
        /// </summary>
        static WelreZa.Core.Page Read(string file, string url, Func<string, string> change)
        {
            // Loads the stored file with the change applied and wraps it as a Page at the given
            // URL, so the analyzer works without the proxy.
            var document = new HtmlAgilityPack.HtmlDocument();
            document.LoadHtml(change(File.ReadAllText(Path.Combine(Path.GetDirectoryName(new Uri(typeof(SitesTests).Assembly.CodeBase).LocalPath), "sitedata", file))));
            return new WelreZa.Core.Page { Url = new Uri(url), HtmlDocument = document };
        }
    }
}
