/*
 * Runs the updator executable as a child process against a local update server (ServerHost over a
 * temporary server folder) and an application channel hosted in this process by the class fixture.
 * The fixture is shared by the class, but xUnit builds a new test object per test, so each test
 * gets fresh folders, notice list, start count and a new `sleep` process. The constructor rewires
 * the provider's delegates to answer from that test's root and to record notifications. Killing
 * the sleep process is how most tests make the updator end. Some tests call the update classes,
 * the update window or SafeUpdator in process instead. `Until` polls every wait.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using IxbeVo.Api.WCF;
using IxbeVo.Communication;
using WelreZa.Controller.Communication.WCF;
using WelreZa.Plugin;
using WelreZa.Stubs.Servers;
using WelreZa.UI.Updator;
using Xunit;

namespace WelreZa.Tests.Updator
{
    /// <summary>
    /// The updator (QXPlatform.exe) run against the servers of stubs/servers and a stand-in of the
    /// main program's application channel; the "main program" is a sleep process the updator follows.
    /// </summary>
    public class UpdatorProgramTests : IClassFixture<UpdatorProgramTests.MainProgram>
    {
        /// <summary>
        /// Opened once for the tests of the class (its name released after, see Pipes).
        /// </summary>
        public class MainProgram : WCFServiceBase<IApplicationChannel, ApplicationChannel, ApplicationChannelProvider>, IDisposable
        {
            /// <summary>
            /// The one provider whose delegates answer the channel's calls; the test constructor
            /// sets them again before each test, so one test clearing them does not reach the next.
            /// </summary>
            public readonly ApplicationChannelProvider Provider = new ApplicationChannelProvider();

            public MainProgram()
            {
                Open();
                // Mono's pipe listener makes its socket just after Open returns.
                Thread.Sleep(1000);
            }

            protected override string Url { get { return "net.pipe://localhost/ixbevo.channel.application"; } }
            protected override ApplicationChannelProvider Dependency { get { return Provider; } }
            /// <summary>
            /// The host is closed before its pipe name is released.
            /// </summary>
            public void Dispose() { Close(); Pipes.Release("ixbevo.channel.application"); }
        }

        public UpdatorProgramTests(MainProgram main)
        {
            provider = main.Provider;
            // Counts how often the updator asks for the PID; the self-update test expects 2, one
            // for each updator start.
            provider.GetApplicationPID = () => { starts++; return app.Id; };
            // Path and root both answer with the same temporary root folder.
            provider.GetApplicationPath = provider.GetApplicationRoot = () => root;
            // CreateDirectory also returns an existing folder, so repeated calls give the same
            // path.
            provider.GetApplicationTemp = () => Directory.CreateDirectory(Path.Combine(root, "temp")).FullName;
            provider.GetApplicationVersion = () => "1.0";
            provider.GetDotNetVersion = () => "4.0";
            // The installed packs: dm5 with hash h1, so a server dm5 with another hash is reported
            // as an update and any other server pack as new.
            provider.GetSitePackInfos = () => new Dictionary<string, string> { { "dm5", "h1" } };
            provider.NotifyNewApplicationVersion = info => notices.Add("app " + info.Version);
            provider.NotifyNewSitePacks = packs => notices.Add("new " + string.Join(",", packs.Select(p => p.Name)));
            // Names are sorted so the notice text does not depend on the order the packs arrive
            // in.
            provider.NotifyUpdateSitePacks = packs => notices.Add("update " + string.Join(",", packs.Select(p => p.Name).OrderBy(n => n)));
        }

        readonly ApplicationChannelProvider provider;
        string server = NewFolder(), root = NewFolder();
        List<string> notices = new List<string>();
        int starts;
        /// <summary>
        /// Its Id is the PID handed to the updator; RunUpdator kills it if a test has not.
        /// </summary>
        Process app = Process.Start("sleep", "120");

        [Fact]
        public void CheckAppUpdateAnswersWithTheServersNewestVersion()
        {
            // The provider reports version 1.0, so a 2.0 folder on the server is the newer
            // version.
            File.WriteAllText(Write(server, "update/app/2.0/a.dll"), "new");
            RunUpdator(updator =>
            {
                Assert.Equal("2.0", CheckAppUpdate().Version);
                Until(() => notices.Contains("app 2.0"));
                // With the folder gone the server holds nothing newer than 1.0.
                Directory.Delete(Path.Combine(server, "update/app/2.0"), true);
                Assert.False(CheckAppUpdate().HasNewVersion);
                // The update window closes with the main program.
                app.Kill();
                Assert.True(updator.WaitForExit(10000));
            });
        }

        [Fact]
        public void NewAndUpdatedSitePacksAreInstalledAndReported()
        {
            Pack("u17", "h");
            Pack("dm5", "h2");
            RunUpdator(updator =>
            {
                // The two notices come in no fixed order, hence the sort below.
                Until(() => notices.Count == 2);
                Assert.Equal(new[] { "new u17", "update dm5" }, notices.OrderBy(n => n));
                // The installed dm5 must match the server's file byte for byte.
                Assert.Equal(File.ReadAllBytes(Path.Combine(server, "update/sites/dm5.cdp")), File.ReadAllBytes(Path.Combine(root, "data/site/dm5.cdp")));
                Assert.True(File.Exists(Path.Combine(root, "data/site/u17.cdp")));
                // The updator ends with the main program.
                app.Kill();
                Assert.True(updator.WaitForExit(10000));
            });
        }

        [Fact]
        public void APackWhoseDownloadFailsLeavesTheInstalledPack()
        {
            File.WriteAllText(Write(root, "data/site/dm5.cdp"), "old");
            // The object is not kept, so only what its constructor does matters to the steps
            // below.
            new WelreZa.Updator.New.ApplicationInfo(root, Directory.CreateDirectory(Path.Combine(root, "temp")).FullName, root, 0, "1.0", "4.0");
            // Nothing is expected to listen on port 1 of the loopback address, so the download
            // fails.
            var pack = new IxbeVo.Api.Thrift.Updator.SitePackInfoResult { Name = "dm5", FileName = "dm5.cdp", Url = "http://127.0.0.1:1/dm5.cdp" };
            var errors = new List<Exception>();
            // Each pack downloaded is installed, as the updator does.
            new WelreZa.Updator.New.SitePackUpdateGroup(new List<IxbeVo.Api.Thrift.Updator.SitePackInfoResult> { pack })
                .DownloadItems(null, (item, index, count) => item.Install(null), errors.Add);

            // Assert.Single also checks that exactly one error was reported.
            Assert.IsType<System.Net.WebException>(Assert.Single(errors));
            Assert.Equal("old", File.ReadAllText(Path.Combine(root, "data/site/dm5.cdp")));
        }

        [Fact]
        public void TheUpdatorEndsWhenTheProgramQuitsDuringItsAsks()
        {
            // Gone once it has given its PID, the program answers no more asks.
            provider.GetApplicationPID = () => { int id = app.Id; app.Kill(); return id; };
            // The chained assignment clears all five delegates at once.
            provider.GetApplicationTemp = provider.GetApplicationRoot = provider.GetApplicationPath = provider.GetApplicationVersion = provider.GetDotNetVersion = null;
            provider.GetSitePackInfos = null;
            RunUpdator(updator => Assert.True(updator.WaitForExit(20000) && updator.ExitCode == 0));
        }

        [Fact]
        public void TheUpdatorUpdatesItselfThroughTheGasketAndStartsAgain()
        {
            // A newer updator version on the server whose file replaces the root's x.dat once the
            // updator has updated itself.
            File.WriteAllText(Write(server, "update/updator/9.0/x.dat"), "new");
            File.WriteAllText(Path.Combine(root, "x.dat"), "old");
            RunUpdator(updator =>
            {
                Assert.True(updator.WaitForExit(30000));
                // The restarted updator asks for the PID again, raising the count from 1 to 2.
                Until(() => starts == 2);
                Assert.Equal("new", File.ReadAllText(Path.Combine(root, "x.dat")));
                Assert.False(CheckAppUpdate().HasNewVersion);
                app.Kill();
                // Query gives false once no updator answers, so this waits until the restarted one
                // has gone.
                Until(() => !new UpdatorChannelClient().Query(channel => channel.CheckAppUpdate()));
            });
        }

        [Fact]
        public void TheWindowDownloadsAndInstallsTheApplicationUpdate()
        {
            File.WriteAllText(Write(server, "update/app/2.0/sub/a.dll"), "new");
            File.WriteAllText(Write(root, "sub/a.dll"), "old");
            // This test does not use RunUpdator, so it starts and stops the server itself.
            var host = new ServerHost(server);
            // The local version 1.0 and the server's address and port make the 2.0 folder above an
            // available update.
            Config.LocalInfo = new WelreZa.Updator.LocalInfo("privatia.welreza", Directory.CreateDirectory(Path.Combine(root, "temp")).FullName, root, root,
                app.Id, 0, "127.0.0.1", ServerHost.UpdatePort, "1.0", "1.0", new Dictionary<string, string>());
            // The window as Program.Main opens it, here: installed, it restarts the application path, a folder here,
            // so the start fails instead of ending this process.
            // On this thread, as the other windows of the tests (Mono's windows stop answering after a window of
            // another thread has run); the clicks come from another.
            var form = new UpdateForm();
            new UpdatePresentation<UpdateForm>(form);
            Exception failed = null;
            var user = new Thread(() =>
            {
                try
                {
                    // Single throws unless the window has exactly one button; any such failure
                    // lands in `failed`.
                    Until(() => form.IsHandleCreated && form.Controls.OfType<Button>().Single().Visible);
                    // PerformClick must run on the window's thread, hence Invoke.
                    form.Invoke(new MethodInvoker(form.Controls.OfType<Button>().Single().PerformClick));
                    // Downloaded, the window queues the install and shows this; a close queued now runs after it.
                    Until(() => form.Controls.OfType<Label>().Any(l => l.Text == "正在安装新版WelreZa"));
                }
                catch (Exception e)
                {
                    failed = e;
                }
                // The close is queued even after a failure, so Application.Run below returns.
                form.BeginInvoke(new MethodInvoker(form.Close));
            });
            user.Start();
            try
            {
                Application.Run(form);
                Assert.True(user.Join(10000));
                Assert.Null(failed);
                // Installing the update ends the main program.
                Assert.True(app.HasExited);
                Assert.Equal("new", File.ReadAllText(Path.Combine(root, "sub/a.dll")));
            }
            finally
            {
                host.Stop();
            }
        }

        [Fact]
        public void SafeUpdateIsStartedWithStepVersionsAndProgramInBase64()
        {
            // A shell script written in SafeUpdate.exe's place records its arguments in the `args`
            // file.
            string safeUpdate = Path.Combine(Application.StartupPath, "SafeUpdate.exe"), args = Path.Combine(root, "args");
            File.WriteAllText(safeUpdate, "#!/bin/sh\necho \"$@\" > " + args + "\n");
            // Without the execute bit the script could not be started as a process.
            Process.Start("chmod", "+x " + safeUpdate).WaitForExit();
            try
            {
                WelreZa.UI.SafeUpdator.DownloadUpdate();
                Until(() => File.Exists(args) && File.ReadAllText(args).Length > 0);
                // Base64 text holds no spaces, so splitting on spaces keeps each argument whole.
                string[] parts = File.ReadAllText(args).Trim().Split(' ');
                Assert.Equal("1", parts[0]);
                Assert.Equal(WelreZa.Configuration.Config.Version.ToString(), Decode(parts[1]));
                // Expected as a fixed string rather than read from the running program.
                Assert.Equal("3.5.0.0", Decode(parts[2]));
                Assert.Equal(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, AppDomain.CurrentDomain.FriendlyName), Decode(parts[3]));
            }
            finally
            {
                // Only the script is removed; the arguments file stays in the root folder.
                File.Delete(safeUpdate);
            }
        }

        /// <summary>
        /// Creates the site pack folder, starts the server and the updator, then runs the test.
        /// Teardown always kills whatever is still running.
        /// </summary>
        void RunUpdator(Action<Process> test)
        {
            Directory.CreateDirectory(Path.Combine(root, "data/site"));
            var host = new ServerHost(server);
            var updator = Process.Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "QXPlatform.exe"), "privatia.welreza");
            try
            {
                test(updator);
            }
            finally
            {
                if (!app.HasExited) app.Kill();
                if (!updator.HasExited) updator.Kill();
                // Waiting here keeps the server up until the updator is gone and stops one updator
                // from overlapping the next test's.
                updator.WaitForExit();
                host.Stop();
            }
        }

        static ApplicationUpdateInfo CheckAppUpdate()
        {
            ApplicationUpdateInfo info = null;
            // Retries until the updator's channel answers; `info` is set inside the call.
            Until(() => new UpdatorChannelClient().Query(updator => info = updator.CheckAppUpdate()));
            return info;
        }

        void Pack(string site, string hash)
        {
            // The file is a 4-byte little-endian length followed by the header, so a 40-byte
            // header makes a 44-byte file.
            byte[] header = CdpLoader.EncodeHeader(new CdpHeader { SiteName = site, Hash = hash, CoreVersion = "1.0" });
            using (var writer = new BinaryWriter(File.Create(Write(server, "update/sites/" + site + ".cdp"))))
            {
                writer.Write(header.Length);
                writer.Write(header);
            }
        }

        /// <summary>
        /// Makes the file's parent folder and returns the path; the callers write the file.
        /// </summary>
        static string Write(string folder, string file)
        {
            string path = Path.Combine(folder, file);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            return path;
        }

        static string Decode(string base64)
        {
            return System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(base64));
        }

        static void Until(Func<bool> done)
        {
            // At most 300 sleeps of 100 ms, about 30 seconds; the final assert checks the
            // condition once more.
            for (int i = 0; i < 300 && !done(); i++) Thread.Sleep(100);
            Assert.True(done());
        }

        static string NewFolder()
        {
            // A folder under the system temp path named by a fresh GUID in 32 hex digits without
            // hyphens.
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
        }
    }

    /// <summary>
    /// The updator started as the program quit: the program's pipe is left behind and nobody answers on it.
    /// </summary>
    public class UpdatorOfAGoneProgramTests
    {
        [Fact]
        public void TheUpdatorEndsWhenTheProgramLeftItsPipeBehind()
        {
            // A plain file at the application pipe's path, with no listener behind it.
            string pipe = Path.Combine(Path.GetTempPath(), "CoreFxPipe_ixbevo.channel.application");
            File.WriteAllText(pipe, "");
            var updator = Process.Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "QXPlatform.exe"), "privatia.welreza");
            try
            {
                // The updator must give up on the unanswered pipe within 30 seconds.
                Assert.True(updator.WaitForExit(30000));
            }
            finally
            {
                if (!updator.HasExited) updator.Kill();
                // Removed so that later tests can open the real pipe at this path.
                File.Delete(pipe);
            }
        }
    }
}
