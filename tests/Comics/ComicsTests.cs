/*
 * Runs the program's comics features end to end from Lua scripts that act as its main view. Each
 * script is written to a fresh folder and run through HostApplication with the Engine below, which
 * registers Probe and Later. The script calls finish to record its notes, and Run reads them back
 * from LuaProbe.Seen. The dm5 plug-in's web requests go to SiteProxy through
 * WebRequest.DefaultWebProxy and are answered from the sitedata folder. The static constructor
 * writes the site pack once. Each test's constructor then resets Config and calls Start, so a test
 * may call Save and Start again to act out a quit and a new launch.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Ionic.Zip;
using IxbeVo.Communication;
using IxbeVo.UI.Core.Bolt;
using IxbeVo.UI.Core.XLBolt;
using WelreZa.Configuration;
using WelreZa.Configuration.Enum;
using WelreZa.Controller.Manager;
using WelreZa.Core.Model;
using WelreZa.Plugin;
using WelreZa.Stubs.Sites;
using WelreZa.Tests.Lua;
using WelreZa.UI;
using WelreZa.UI.Controller;
using WelreZa.UI.New;
using WelreZa.Utilities;
using Xunit;

namespace WelreZa.Tests.Comics
{
    /// <summary>
    /// An empty type that LuaLater is bound to, so that scripts can reach its methods as Later.
    /// </summary>
    public sealed class Later
    {
    }

    /// <summary>
    /// A single Lua-side instance. Each method returns 0, so no values are passed back to the
    /// script.
    /// </summary>
    [LuaClass(CreatePolicy.Singleton)]
    sealed class LuaLater : LuaBaseClass<Later, LuaLater>
    {
        // Later:Call(f): f a moment later, on the interface thread.
        [LuaClassMethod]
        static int Call(IntPtr L)
        {
            // The function argument is wrapped into an action that calls it with no arguments and
            // takes no results.
            var f = L.ToAction(() => L.Call(0, 0));
            // The call waits 100 ms on a pool thread, so the current handler returns first. The
            // Prelude's wait relies on this to poll about every 100 ms without blocking the view.
            ThreadPool.QueueUserWorkItem(o => { Thread.Sleep(100); f(); });
            return 0;
        }

        // Later:Read(comic, episode, image): the reader's place in the comic, as its channel hands it to the controller.
        [LuaClassMethod]
        static int Read(IntPtr L)
        {
            // Arguments start at index 2 because index 1 is the Later object that colon call
            // syntax passes first.
            int comic = L.GetInt32(2), episode = L.GetInt32(3), image = L.GetInt32(4);
            // The controller is taken on the script's thread, before the work is queued.
            var controller = SystemData.ComicManager.ComicController;
            ThreadPool.QueueUserWorkItem(o =>
            {
                // The comic's data is filled before its read place is set. Both calls run on one
                // pool thread, so the script's thread is not held.
                controller.FillComicDataUnConflicted(comic, c => { });
                // The place is stored in the local section, which the reader test reads back with
                // GetLocalReadProperty.
                controller.SetComicReadProperty(comic, SectionId.Local, episode, image, null);
            });
            return 0;
        }
    }

    /// <summary>
    /// The comics jobs of the main view, as a view script does them through ComicView and EpisodeView,
    /// on "山海" of the local dm5 site (two episodes of two images) from a site pack loaded by the
    /// program's SiteManager and ComicManager; each test starts on an empty comics folder.
    /// </summary>
    [Collection("Config")]
    public class ComicsTests
    {
        /// <summary>
        /// The folder of the test assembly, from its CodeBase URI turned into a local path. The dm5
        /// plug-in DLL and sitedata are looked up there.
        /// </summary>
        static readonly string Bin = Path.GetDirectoryName(new Uri(typeof(ComicsTests).Assembly.CodeBase).LocalPath);
        /// <summary>
        /// Port 0 lets the system pick a free port, and Port reports the one it chose. This one
        /// listener is shared by all tests in the process.
        /// </summary>
        static readonly SiteProxy Proxy = new SiteProxy(0, Path.Combine(Bin, "sitedata"));
        /// <summary>
        /// A new temporary folder for each test process. It holds only the dm5 pack written by the
        /// static constructor.
        /// </summary>
        static readonly string Sites = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "welreza-" + Guid.NewGuid().ToString("N"))).FullName;
        /// <summary>
        /// Computed from a Comic whose only property is the pack comic's page URL. Every script
        /// receives it as SH.
        /// </summary>
        internal static readonly int ShanHai = new Comic { PageUrl = new Uri("http://www.dm5.com/manhua-shanhai/") }.UUID;

        // A listener stops when the result is recorded (listeners of earlier runs stay on the visitors).
        const string Prelude = "local done, seen = false, {}\n" +
                               "local function note(s) table.insert(seen, tostring(s)) end\n" +
                               "local function finish() if not done then done = true; Probe:Record(table.concat(seen, '|')) end end\n" +
                               "local function on(f) return function(...) if not done then f(...) end end end\n" +
                               "local function wait(cond, f) Later:Call(function() if not done then if cond() then f() else wait(cond, f) end end end) end\n";

        /// <summary>
        /// The UI engine that HostApplication.Run drives. It starts the XLBolt UI on Folder's
        /// MainView.
        /// </summary>
        sealed class Engine : IUIEngine
        {
            /// <summary>
            /// Must be set before Run. Run places MainView.lua here.
            /// </summary>
            public string Folder;

            public void Run()
            {
                // The registration callback adds the Bolt engine and the two test Lua classes, so
                // that the script can call Probe and Later.
                XLBolt.Instance().Run(Folder, "MainView", () => { BoltUIEngine.Register(); LuaBaseClass<Probe, LuaProbe>.Register(); LuaBaseClass<Later, LuaLater>.Register(); }, true);
            }

            public void Invoke(Action action)
            {
                XLBolt.Instance().Invoke(action);
            }

            public bool InvokeRequired
            {
                // True on any thread other than the UI manager's thread. Callers then go through
                // Invoke.
                get { return Thread.CurrentThread.ManagedThreadId != XLBolt.Instance().ManagerdThreadID; }
            }
        }

        /// <summary>
        /// Runs once, before the first test. It replaces the plug-in's comic list with the single
        /// comic "山海" and writes it with the DLL as dm5.cdp, which SiteManager loads from
        /// SitesFolder.
        /// </summary>
        static ComicsTests()
        {
            var dm5 = SiteLoader.LoadFromDll(Path.Combine(Bin, "WelreZa.Site.Dm5.dll"));
            dm5.Comics = new ComicList { new Comic { Name = new ComicName("山海"), PageUrl = new Uri("http://www.dm5.com/manhua-shanhai/") } };
            PackMaker.Write(Path.Combine(Sites, "dm5.cdp"), dm5, Path.Combine(Bin, "WelreZa.Site.Dm5.dll"));
        }

        public ComicsTests()
        {
            // Settings are reset first; the lines below then override them for the test.
            Config.Init();
            WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", Proxy.Port);
            Config.SitesToLoad = null;
            Config.SitesFolder = Sites;
            // Each test instance gets a new empty comics folder, so files from earlier tests are
            // not seen.
            Config.ComicsFolder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "welreza-" + Guid.NewGuid().ToString("N"))).FullName;
            Config.ThreadConnectionSpeedLimit = 2048;
            // A single retry keeps a failed request short.
            Config.RetryTimes = 1;
            Start();
        }

        // The program's start: the sites, then the comics with their saved properties.
        static void Start()
        {
            SiteManager.Instance.Init(info => { });
            ComicManager.Instance.Init(info => { });
        }

        static string ComicFolder
        {
            // The folder of "山海" for the site shown as 动漫屋, inside the current comics folder.
            // Tests count or check files under it.
            get { return Path.Combine(Config.ComicsFolder, "山海[动漫屋]"); }
        }

        // Runs the script as the main view of the program until it records its result.
        internal static string[] Run(string script)
        {
            // Each run gets its own script folder. MainView.lua holds the Prelude, then the SH
            // value, then the test's script.
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
            File.WriteAllText(Path.Combine(folder, "MainView.lua"), Prelude + "local SH = " + ShanHai + "\n" + script);
            // Cleared so that Seen[0] is this run's record and not one left by an earlier run.
            LuaProbe.Seen.Clear();
            // A watchdog: after 60000 ms it ends the UI thread's message loop through the host
            // form. A script that never calls finish then fails at the NotEmpty check below. The
            // timer is disposed when the run returns.
            using (new System.Threading.Timer(o => XLBolt.Instance().HostForm.BeginInvoke(new Action(Application.ExitThread)), null, 60000, Timeout.Infinite))
            {
                HostApplication.Run(new Engine { Folder = folder });
            }
            Assert.NotEmpty(LuaProbe.Seen);
            // finish joined the notes with "|", so splitting returns them in the order they were
            // noted.
            return ((string)LuaProbe.Seen[0]).Split('|');
        }

        [Fact]
        public void SelectingAComicFillsItsDetailAndCover()
        {
            // The chain of events: selecting the comic, then before-fill, fill and after-fill,
            // where the cover is set. The cover's visibility change notes visible and the path,
            // then finishes.
            var seen = Run("ComicView:OnSelectedComicChange(on(function(i, idle) note('selected ' .. tostring(idle)) end))\n" +
                           "ComicView:OnBeforeComicFilledListener(on(function(i) note('before') end))\n" +
                           "ComicView:OnComicFilledListener(on(function(i)\n" +
                           "  local names = {}\n" +
                           "  for _, e in ipairs(ComicView:GetEpisodeIndexs(i)) do table.insert(names, EpisodeView:GetEpisodeName(i, e)) end\n" +
                           "  note(ComicView:GetComicName(i) .. ':' .. table.concat(names, ','))\n" +
                           "end))\n" +
                           "ComicView:OnAfterComicFilledListener(on(function(i, count) note('after ' .. count); ComicView:SetComicCover(i) end))\n" +
                           "ComicView:OnComicCoverVisibleChange(on(function(visible, path) note(visible); note(path); finish() end))\n" +
                           "ComicView:SetSelectedComicIndex('动漫屋', SH)\n" +
                           "ComicView:FillComicData(SH)");

            // Expected: idle true; the name with both episode names; count 2; cover visible.
            Assert.Equal(new[] { "selected true", "before", "山海:第1话,第2话", "after 2", "true" }, seen.Take(5));
            // The sixth note is the cover's path, which must be a file on disk.
            Assert.True(File.Exists(seen[5]));
        }

        [Fact]
        public void DownloadsAnEpisodeRangeThenTheComicWithStatusPercentSpeedAndDone()
        {
            // After-fill downloads episode index 1 (第2话). The first done event downloads the whole
            // comic through Later. The second done event waits until 第1话 reports Done, then notes
            // every status seen, the last percent and whether any speed event came.
            var seen = Run("local statuses, percent, speeds, dones = {}, 0, 0, 0\n" +
                           "ComicView:OnComicStatusChange(on(function(i, s) statuses['comic ' .. s] = true end))\n" +
                           "EpisodeView:OnEpisodeDownloadStatusChange(on(function(i, e, name, s) statuses[name .. ' ' .. s] = true end))\n" +
                           "ComicView:OnWelreZaloadPercentChange(on(function(i, p) percent = p end))\n" +
                           "ComicView:OnWelreZaloadSpeedChange(on(function(i, s) speeds = speeds + 1 end))\n" +
                           "ComicView:OnAfterComicFilledListener(on(function(i) EpisodeView:DownloadEpisodeRange(i, {1}) end))\n" +
                           "ComicView:OnWelreZaloadDone(on(function(i, n, site, name, episodes, images)\n" +
                           "  dones = dones + 1\n" +
                           "  note(table.concat({n, site, name, episodes, images}, ' '))\n" +
                           "  if dones == 1 then Later:Call(function() ComicView:DownloadComic(i) end) return end\n" +
                           "  wait(function() return statuses['第1话 " + DownloadStatus.Done + "'] end, function()\n" +
                           "    for s in pairs(statuses) do note(s) end\n" +
                           "    note(percent); note(speeds > 0); finish()\n" +
                           "  end)\n" +
                           "end))\n" +
                           "ComicView:FillComicData(SH)");

            // Both done events carry the same five values.
            Assert.Equal(new[] { "1 动漫屋 山海 1 2", "1 动漫屋 山海 1 2" }, seen.Take(2));
            Assert.Subset(new HashSet<string>(seen), new HashSet<string> { "comic " + DownloadStatus.Downloading, "comic " + DownloadStatus.Done,
                "第2话 " + DownloadStatus.Waiting, "第2话 " + DownloadStatus.Downloading, "第2话 " + DownloadStatus.Done, "第1话 " + DownloadStatus.Done });
            // The two last notes: percent 100 and at least one speed event.
            Assert.Equal(new[] { "100", "true" }, seen.Skip(seen.Length - 2));
            // Two episodes of two images each, all downloaded.
            Assert.Equal(4, Directory.GetFiles(ComicFolder, "*.png", SearchOption.AllDirectories).Length);
        }

        [Fact]
        public void PausedDownloadIsOfferedAtTheNextStartResumedThenCancelled()
        {
            // A limit of 1 makes the download slow, so the pause lands while images are still
            // downloading.
            Config.ThreadConnectionSpeedLimit = 1;
            // Pauses on the first image progress, through Later, so not inside the handler. Only
            // the Stopped status that follows is noted.
            var paused = Run("local paused = false\n" +
                             "ComicView:OnComicImageProgressChange(on(function(i) if not paused then paused = true; Later:Call(function() ComicView:PauseComic(i) end) end end))\n" +
                             "ComicView:OnComicStatusChange(on(function(i, s) if paused and s == '" + DownloadStatus.Stopped + "' then note(s); finish() end end))\n" +
                             "ComicView:DownloadComic(SH)");
            // Writes the stopped state as the quit does. The next Start then finds the comic
            // unfinished and offers it.
            SystemData.Save();
            Config.ThreadConnectionSpeedLimit = 2048;
            // At the next start, unfinished downloads are taken up again in full.
            Config.DownloadUnCompleteOpType = DownloadUnCompleteOpType.DownloadAll;
            Start();

            // Resumes the offered download, then cancels it when it is done. Each episode's cancel
            // progress is noted, and when the progress closes, episode 0's status is noted.
            var seen = Run("ComicView:OnWelreZaloadDone(on(function(i, n, site, name, episodes) note(episodes); Later:Call(function() ComicView:CancelComic(i) end) end))\n" +
                           "EpisodeView:UpdateEpisodeCancelProgress(on(function(i, comic, episode) note(episode) end))\n" +
                           "EpisodeView:CloseEpisodeCancelProgress(on(function(i) note(EpisodeView:GetEpisodeStatus(i, 0)); finish() end))\n" +
                           "ComicGroupView:CheckLastUnCompletDownloadeComics()");

            Assert.Equal(new[] { DownloadStatus.Stopped.ToString() }, paused);
            // Skip(1) drops the done event's episodes note. Both episodes show cancel progress,
            // and afterwards episode 0 has no download.
            Assert.Equal(new[] { "第1话", "第2话", DownloadStatus.NoneDown.ToString() }, seen.Skip(1));
            // Cancelling removed every downloaded image.
            Assert.Empty(Directory.GetFiles(ComicFolder, "*.png", SearchOption.AllDirectories));
        }

        [Fact]
        public void PackagesTheComicIntoAZipAfterACancelledPackageLeftNone()
        {
            // The package is written beside the comic folder.
            var zip = ComicFolder + ".zip";
            // The first package, of episodes 0 and 1, is cancelled at its first progress. Its
            // after-package event notes that no zip exists and packages the whole comic. The
            // second after-package event finishes.
            var seen = Run("local packages = 0\n" +
                           "ComicView:OnWelreZaloadDone(on(function(i) EpisodeView:PackageEpisodeRange(i, {0, 1}) end))\n" +
                           "EpisodeView:ShowEpisodePackageProgress(on(function(i, caption) note(caption) end))\n" +
                           "EpisodeView:UpdateEpisodePackageProgress(on(function(i, entry, p) note(p); if packages == 0 then EpisodeView:CancelPackage() end end))\n" +
                           "EpisodeView:OnAfterComicPackage(on(function(i)\n" +
                           "  packages = packages + 1\n" +
                           "  if packages == 2 then finish() return end\n" +
                           "  note(io.open('" + zip + "') == nil); ComicView:PackageComic(i)\n" +
                           "end))\n" +
                           "ComicView:DownloadComic(SH)");

            // Progress rises 25 per image out of four. The cancelled package stopped after its
            // first step.
            Assert.Equal(new[] { "正在打包《山海》", "25", "true", "正在打包《山海》", "25", "50", "75", "100" }, seen);
            using (var file = ZipFile.Read(zip))
            {
                // Entries are sorted because their order in the zip is not fixed. Episode folders
                // get a three-digit number, and each image is named after its episode.
                Assert.Equal(new[] { "001_第1话/第1话_001.png", "001_第1话/第1话_002.png", "002_第2话/第2话_001.png", "002_第2话/第2话_002.png" },
                    file.Entries.Select(e => e.FileName).OrderBy(o => o));
            }
        }

        [Fact]
        public void ClearsAnEpisodeThenMovesTheComicToTheDustbinRestoresAndDeletesIt()
        {
            // Episode 0 is cleared after the download, with one progress note per file. When
            // clearing ends, the downloaded count and the comic status are noted, and the comic
            // goes to the dustbin. The first removal restores it; status changes move it back
            // again, and the second removal deletes it.
            var seen = Run("local removed = 0\n" +
                           "ComicView:OnWelreZaloadDone(on(function(i) EpisodeView:ClearEpisode(i, 0) end))\n" +
                           "EpisodeView:UpdateEpisodeClearProgress(on(function(i, episode, file, p) note(file .. ' ' .. p) end))\n" +
                           "EpisodeView:CloseEpisodeClearProgress(on(function(i)\n" +
                           "  note(EpisodeView:GetEpisodeDownloadedCount(i, 0)); note(ComicView:GetComicsStatus({i})[1]); ComicView:RemoveComicsToDustbin({i})\n" +
                           "end))\n" +
                           "ComicView:OnComicStatusChange(on(function(i, s, task) if task == 'Discarded' then note(task) end end))\n" +
                           "ComicView:OnComicsBeRemoveToDustbin(on(function(list)\n" +
                           "  removed = removed + 1\n" +
                           "  if removed == 1 then ComicView:RestoreComicsFromDustbin(list) return end\n" +
                           "  Later:Call(function() ComicView:DeleteComicsFromDustbin(list, true) end)\n" +
                           "end))\n" +
                           "ComicView:OnComicsStatusChange(on(function(infos) note(infos[1][3]); if removed == 1 then ComicView:RemoveComicsToDustbin({SH}) end end))\n" +
                           "ComicView:OnComicsBeDeleteFromDustbin(on(function(isAll) note(isAll); finish() end))\n" +
                           "ComicView:DownloadComic(SH)");

            // The two cleared files come in no fixed order, so their names are sorted. Their
            // percents, 50 and 100, keep the order of the notes.
            Assert.Equal(new[] { "第1话_001.png", "第1话_002.png" }, seen.Take(2).Select(o => o.Split(' ')[0]).OrderBy(o => o));
            Assert.Equal(new[] { "50", "100" }, seen.Take(2).Select(o => o.Split(' ')[1]));
            Assert.Equal(new[] { "0", DownloadStatus.Done.ToString(), "Discarded", "Normal", "Discarded", "Normal", "true" }, seen.Skip(2));
            // Deleting from the dustbin removed the comic folder as well.
            Assert.False(Directory.Exists(ComicFolder));
        }

        [Fact]
        public void FavouritesAndNewEpisodeMarks()
        {
            // Each favourite change notes the event's value and the getter's value. The
            // new-episode mark is set and read back right away.
            var seen = Run("ComicView:OnComicFavoriteChange(on(function(i, f) note(tostring(f) .. ' ' .. tostring(ComicView:GetComicFavorite(i))) end))\n" +
                           "ComicView:SetComicFavorite(SH, true)\n" +
                           "ComicView:SetComicFavorite(SH, false)\n" +
                           "ComicView:SetHasNewEpisode(SH, true); note(ComicView:HasNewEpisode(SH))\n" +
                           "ComicView:SetHasNewEpisode(SH, false); note(ComicView:HasNewEpisode(SH))\n" +
                           "finish()");

            Assert.Equal(new[] { "true true", "false false", "true", "false" }, seen);
        }

        // The settings screen's proxy and comics folder, saved by the program and in force at its next start.
        [Fact]
        public void ProxyAndComicsFolderSetThroughConfigManagerFillTheComicAfterTheSaveAndANewStart()
        {
            // The comics save path that the settings screen is given.
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "welreza-" + Guid.NewGuid().ToString("N"))).FullName;
            // Proxy choice 3 with this machine and the sites proxy's port, given as a string; the
            // two last arguments are empty.
            Run("ConfigManager:SaveNetworkingProxy(3, '127.0.0.1', '" + Proxy.Port + "', '', '')\n" +
                "ConfigManager:SetComicSavePath('" + folder + "')\n" +
                "finish()");
            // Persists both settings, as the program does on quit.
            SystemData.Save();
            // Without a default proxy, the fill in the second run reaches the site only if the
            // saved proxy setting is applied at start.
            WebRequest.DefaultWebProxy = null;
            ConfigManager.Instance.Init((info, level) => { });
            // Points back at the test's pack folder after the saved settings were read in.
            Config.SitesFolder = Sites;
            Start();

            var seen = Run("note(ConfigManager:GetProxySelectIndex()); note(ConfigManager:GetProxyAddress()); note(ConfigManager:GetProxyPort()); note(ConfigManager:GetComicSavePath())\n" +
                           "ComicView:OnAfterComicFilledListener(on(function(i, count) note(count); finish() end))\n" +
                           "ComicView:FillComicData(SH)");

            // The saved choice, address, port and folder come back, and the fill finds both
            // episodes.
            Assert.Equal(new[] { "3", "127.0.0.1", Proxy.Port.ToString(), folder, "2" }, seen);
        }

        // TestConnection asks the product's web host (ServiceHost: this machine, which no proxy is asked for, so the
        // proxy given makes no difference): none there, then the sites proxy standing in for it on port 80.
        [Fact]
        public void TestConnectionShowsTheFailureThenTheWebHostsAnswer()
        {
            // The message box hook notes the message and finishes. It answers with OK and false,
            // so no real box is shown.
            const string test = "HostApplication:OnShowMessageBox(function(message) note(message); finish(); return { 'OK', false } end)\n" +
                                "ConfigManager:TestConnection(3, '127.0.0.1', '";
            SiteProxy host = null;
            try
            {
                // Nothing listens on port 80 yet, so the test connection fails.
                var failed = Run(test + Proxy.Port + "', '', '')");
                host = new SiteProxy(80, Path.Combine(Bin, "sitedata"));
                var passed = Run(test + Proxy.Port + "', '', '')");

                Assert.Equal(new[] { "连接失败！" }, failed);
                Assert.Equal(new[] { "连接成功！" }, passed);
            }
            finally
            {
                // Frees port 80 for later runs.
                if (host != null) host.Stop();
                BoltMessageBox.SetMessageBox(null);
            }
        }

        // The reader (ComicReader.exe beside the program, its ReaderView.lua turning to the next episode) reached
        // over the program's channels; closing them, as the program does on quit, ends the reader.
        [Fact]
        public void ReadingAnEpisodeStartsTheReaderWhosePlaceIsTheLocalReadingHistoryAndQuitEndsIt()
        {
            // The channels are open before the script reads an episode, so the reader can be
            // reached.
            WCFCommunicationManager.Instance.Open();
            Process process = null;
            try
            {
                // Reads episode 0 once downloaded. When the reader reports 第2话, the local place is
                // noted and removed, and the script finishes once removing it is visible.
                var seen = Run("ComicView:OnWelreZaloadDone(on(function(i) EpisodeView:ReadEpisode(i, 0) end))\n" +
                               "ComicView:OnComicReadPropertyChange(on(function(section, i, name, image)\n" +
                               "  if name ~= '第2话' then return end\n" +
                               "  local name, image, exists = ComicView:GetLocalReadProperty(SH)\n" +
                               "  note(name .. ' ' .. image .. ' ' .. tostring(exists))\n" +
                               "  ComicView:RemoveLocalReadProperty(SH)\n" +
                               "  wait(function() return not ComicView:GetLocalReadProperty(SH) end, finish)\n" +
                               "end))\n" +
                               "ComicView:DownloadComic(SH)");

                Assert.Equal(new[] { "第2话 0 true" }, seen);
                // The reader's process is taken from the private _process field by reflection,
                // since it is needed after the channels close.
                process = (Process)typeof(SubProcessBase).GetField("_process", BindingFlags.NonPublic | BindingFlags.Instance)
                    .GetValue(WCFCommunicationManager.ReaderChannelClient.ReaderProcess);
                // The reader is still running while the channels are open.
                Assert.False(process.HasExited);
            }
            finally
            {
                WCFCommunicationManager.Instance.Close(null);
                // Releases the named pipes of the two channels, so later tests can open them
                // again.
                Pipes.Release("ixbevo.channel.application", "ixbevo.channel.downloader");
            }
            // Once the channels close, the reader must exit within 10000 ms.
            Assert.True(process.WaitForExit(10000));
        }

        [Fact]
        public void OpensTheComicFolderAndTheDownloadFolder()
        {
            var errors = new StringWriter();
            var error = Console.Error;
            // The Open calls' errors are written to standard error, so it is captured here and
            // restored in the finally block.
            Console.SetError(errors);
            try
            {
                // Both calls run and the script finishes at once; only what they wrote to standard
                // error is checked.
                Run("ComicView:OpenComic(SH)\n" +
                    "ComicView:OpenDownloadFolder()\n" +
                    "finish()");
            }
            finally
            {
                Console.SetError(error);
            }

            // Under Mono without a desktop, the shell has nothing to open a folder with.
            Assert.DoesNotMatch("ComicView:Open(Comic|DownloadFolder): (?!System.ComponentModel.Win32Exception)", errors.ToString());
        }
    }
}
