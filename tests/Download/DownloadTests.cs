/*
 * Tests the Dm5 plug-in's pack loading, comic filling, downloading, stopping, failure handling and
 * saved status, all through the shared download client. Every web request goes to a SiteProxy that
 * answers from the sitedata folder beside the test assembly. The static constructor runs once: it
 * initializes Config, points the default web proxy at the proxy, and then loads the plug-in. Each
 * test instance gets its own comics folder, so the Images helper counts only that test's files.
 * Fill and Download turn the client's asynchronous calls into blocking ones with bounded waits,
 * and every event handler checks its own comic.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using WelreZa.Configuration;
using WelreZa.Configuration.Property;
using WelreZa.Core.Model;
using WelreZa.Download;
using WelreZa.Download.Extension;
using WelreZa.Plugin;
using WelreZa.Stubs.Sites;
using WelreZa.Utilities;
using Xunit;

namespace WelreZa.Tests.Download
{
    /// <summary>
    /// The Dm5 plug-in, loaded by SiteLoader, against the made-up dm5 site of the local proxy:
    /// "山海" has two episodes of two images, "断章" one episode whose image is missing.
    /// Config is process-wide, so these share the Config tests' collection.
    /// </summary>
    [Collection("Config")]
    public class DownloadTests
    {
        const string ShanHai = "http://www.dm5.com/manhua-shanhai/";
        const string DuanZhang = "http://www.dm5.com/manhua-duanzhang/";
        static readonly string Bin = Path.GetDirectoryName(new Uri(typeof(DownloadTests).Assembly.CodeBase).LocalPath);
        /// <summary>
        /// Port 0 lets the system choose a free port, and the Port property reads back the one
        /// bound.
        /// </summary>
        static readonly SiteProxy Proxy = new SiteProxy(0, Path.Combine(Bin, "sitedata"));
        static readonly WelreZaloadClient Client = WelreZaloadClient.Instance;
        static readonly Site Dm5;

        static DownloadTests()
        {
            Config.Init();
            WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", Proxy.Port);
            Dm5 = SiteLoader.LoadFromDll(Path.Combine(Bin, "WelreZa.Site.Dm5.dll"));
        }

        public DownloadTests()
        {
            // A new folder per instance, named by a 32-digit hex Guid, keeps earlier downloads out
            // of Images and out of the status checks.
            Config.ComicsFolder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "welreza-" + Guid.NewGuid().ToString("N"))).FullName;
            Config.ThreadConnectionSpeedLimit = 2048;
            // One retry instead of the default of 10 that ConfigTests expects.
            Config.RetryTimes = 1;
        }

        [Fact]
        public void LoadsPluginFromDllAndCdpPackWithComicList()
        {
            Assert.Equal("动漫屋", Dm5.Name);
            // Loaded again instead of reusing Dm5, to carry the comic list that goes into the
            // pack.
            var list = SiteLoader.LoadFromDll(Path.Combine(Bin, "WelreZa.Site.Dm5.dll"));
            list.Comics = new ComicList { new Comic { Name = new ComicName("山海"), PageUrl = new Uri(ShanHai) } };
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".cdp");
            PackMaker.Write(path, list, Path.Combine(Bin, "WelreZa.Site.Dm5.dll"));

            var cdp = CdpLoader.LoadFromFile(path);
            // The namespace and DLL bytes of the pack rebuild the site, and its list bytes then
            // fill that site's comics.
            var site = SiteLoader.LoadComicList(SiteLoader.Load(cdp.Namespace, cdp.DllBuffer), cdp.ClstBuffer);

            // The last pair checks that the loaded comic points back to the site it was loaded
            // into.
            Assert.Equal(new object[] { "动漫屋", "山海", site }, new object[] { site.Name, site.Comics.Single().Name.Name, site.Comics[0].Site });
        }

        [Fact]
        public void FillsComicFromItsPage()
        {
            var comic = Fill(ShanHai);

            Assert.Equal(new object[] { "山海", "甲乙", ComicStatus.Serializing, "第1话,第2话" },
                new object[] { comic.Name.Name, comic.Author, comic.Status, string.Join(",", comic.Episodes.Select(o => o.Name)) });
        }

        [Fact]
        public void DownloadsOneEpisodeThenTheWholeComicWithProgress()
        {
            var comic = Fill(ShanHai);
            var progress = 0;
            // Interlocked, because the event may be raised on download threads.
            Client.Events.ImageDownloaderProgressChangedEvent += d => { if (d.Image.Episode.Comic == comic) Interlocked.Increment(ref progress); };

            Download(comic, comic.Episodes.Take(1));
            Assert.Equal(new[] { "第1话_001.png", "第1话_002.png" }, Images(comic));

            // The first episode's two images stay, and the second episode adds two more, for four
            // in all.
            Download(comic, comic.Episodes);
            Assert.Equal(new[] { "第1话_001.png", "第1话_002.png", "第2话_001.png", "第2话_002.png" }, Images(comic));
            Assert.True(progress >= 4);
        }

        [Fact]
        public void StopHalfWayThenStartAgainFinishes()
        {
            var comic = Fill(ShanHai);
            var imageDone = new ManualResetEvent(false);
            var stopped = new ManualResetEvent(false);
            Client.Events.ImageDownloaderDoneEvent += d => { if (d.Image.Episode.Comic == comic) imageDone.Set(); };
            Client.Events.WelreZaloaderAfterStopEvent += d => { if (d.Comic == comic) stopped.Set(); };
            // A limit of 1 slows the download, so the stop lands after the first image and before
            // the last.
            Config.ThreadConnectionSpeedLimit = 1;

            Client.Start(comic, comic.Episodes);
            Assert.True(imageDone.WaitOne(30000));
            Client.Stop(comic, comic.Episodes);
            Assert.True(stopped.WaitOne(10000));
            // At least the image that raised ImageDownloaderDone exists, and not all four.
            Assert.InRange(Images(comic).Length, 1, 3);

            // The limit is restored first, or the resumed download could outlast the 30-second
            // wait.
            Config.ThreadConnectionSpeedLimit = 2048;
            Download(comic, comic.Episodes);
            Assert.Equal(4, Images(comic).Length);
        }

        [Fact]
        public void MissingImageEndsInFailureMarker()
        {
            // The one image of 断章 is absent from sitedata, so the proxy answers 404.
            var comic = Fill(DuanZhang);
            var failed = new ManualResetEvent(false);
            Client.Events.WelreZaloaderErrorEvent += (d, e) => { if (d.Comic == comic) failed.Set(); };

            Client.Start(comic, comic.Episodes);

            Assert.True(failed.WaitOne(30000));
            // The folder is "<comic>[动漫屋]", the episode folder is "001_第1话", and the failed image
            // leaves a .jpg marker named with (下载失败).
            Assert.True(File.Exists(Path.Combine(Config.ComicsFolder, "断章[动漫屋]", "001_第1话", "第1话_001(下载失败).jpg")));
            // The failed image no longer counts among the connections that share the speed limit.
            Assert.True(SpinWait.SpinUntil(() => ImageDownloader.ConnectionCount == 0, 10000));
        }

        [Fact]
        public void DownloadStatusIsReadBackFromDiskAfterRestart()
        {
            var comic = Fill(ShanHai);
            // With maps that match nothing, this load ties no saved properties to the new comic
            // before it downloads.
            ComicPropertyExtension.Load(key => 0, id => null);
            Download(comic, comic.Episodes);

            // the start-up load replaces the properties in memory by those in the comics folder (and writes them
            // back), once the writes that the download queued have run, as at a new start
            var written = new ManualResetEvent(false);
            // This item goes onto the pool after the writes the download queued, and signals 100
            // ms later, which gives those writes time to run.
            ThreadPool.QueueUserWorkItem(o => { Thread.Sleep(100); written.Set(); });
            Assert.True(written.WaitOne(10000));
            // Only this comic's UUID resolves, so Done can come only from what was written to
            // disk.
            ComicPropertyExtension.Load(key => 0, id => id == comic.UUID ? comic : null);
            Assert.Equal(WelreZa.Configuration.Enum.DownloadStatus.Done, comic.GetDownloadStatus());
        }

        [Fact]
        public void InTheSharedComicFolderAnEpisodeCountsOnlyItsOwnImages()
        {
            // All images then go into the one comic folder; finally restores the setting, since
            // Config is process-wide.
            Config.CreateFolderPerEpisode = false;
            try
            {
                var comic = Fill(ShanHai);
                Download(comic, comic.Episodes.Take(1));
                var second = comic.Episodes[1];
                // The second episode is never downloaded, but the first episode's images lie in
                // the same folder.
                second.GetData();
                second.SetDownloadStatus(WelreZa.Configuration.Enum.DownloadStatus.Initial);

                second.RefreshDownloadStatus();
                Assert.Equal(WelreZa.Configuration.Enum.DownloadStatus.Initial, second.GetDownloadStatus());
            }
            finally
            {
                Config.CreateFolderPerEpisode = true;
            }
        }

        static Comic Fill(string url)
        {
            var comic = new Comic { PageUrl = new Uri(url), Site = Dm5 };
            var filled = new ManualResetEvent(false);
            // The callback signals once the comic page has been read, with name, author, status
            // and episodes.
            comic.GetData(null, c => filled.Set());
            Assert.True(filled.WaitOne(30000));
            return comic;
        }

        static void Download(Comic comic, IEnumerable<Episode> episodes)
        {
            var done = new ManualResetEvent(false);
            Action<WelreZaloader> onDone = d => { if (d.Comic == comic) done.Set(); };
            Client.Events.WelreZaloaderDoneEvent += onDone;
            Client.Start(comic, episodes);
            Assert.True(done.WaitOne(30000));
            Client.Events.WelreZaloaderDoneEvent -= onDone;
            // Waits until the client no longer lists the comic, so a following Start begins after
            // this run has fully ended.
            Assert.True(SpinWait.SpinUntil(() => !Client.GetDownloadingComics().Contains(comic), 5000));
        }

        static string[] Images(Comic comic)
        {
            var folder = Path.Combine(Config.ComicsFolder, comic.Name + "[动漫屋]");
            // Looks in the "00?_*" episode folders and keeps only .png files, which leaves out
            // failure markers; the names are sorted to compare as arrays.
            return Directory.GetDirectories(folder, "00?_*").SelectMany(d => Directory.GetFiles(d)).Select(Path.GetFileName).Where(o => o.EndsWith(".png")).OrderBy(o => o).ToArray();
        }
    }
}
