/*
 * Runs the whole program with a Lua view that reports back, in two ways. Engine runs a view from
 * another folder in this process through HostApplication. Start launches WelreZa.exe under mono
 * from a copied folder, and Printed follows its output lines. The tests cover start-up through a
 * saved proxy with progress messages and the tray, a second instance handing over to the first,
 * and a confirmed close that saves settings. Afterwards the in-process test releases the
 * communication channel and the pipe names it used.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using IxbeVo.UI.Core.Bolt;
using IxbeVo.UI.Core.XLBolt;
using WelreZa.Configuration;
using WelreZa.Controller.Manager;
using WelreZa.Stubs.Sites;
using WelreZa.Tests.Lua;
using WelreZa.UI;
using WelreZa.UI.Controller;
using WelreZa.UI.New;
using Xunit;

namespace WelreZa.Tests.Main
{
    /// <summary>
    /// The main program started with a view script in place of the skin: in this process through
    /// HostApplication, or as WelreZa.exe from a copy of this folder.
    /// </summary>
    [Collection("Config")]
    public class MainTests
    {
        static readonly string Bin = Path.GetDirectoryName(new Uri(typeof(MainTests).Assembly.CodeBase).LocalPath);

        /// <summary>
        /// The engine of the program, running the view of another folder with the test's Probe too.
        /// </summary>
        sealed class Engine : IUIEngine
        {
            /// <summary>
            /// The folder whose MainView.lua the engine runs. It must be set before Run.
            /// </summary>
            public string Folder;

            public void Run()
            {
                // Blocks until the interface message loop ends. The callback registers the
                // program's classes and the Probe.
                XLBolt.Instance().Run(Folder, "MainView", () => { BoltUIEngine.Register(); LuaBaseClass<Probe, LuaProbe>.Register(); }, true);
            }

            public void Invoke(Action action)
            {
                XLBolt.Instance().Invoke(action);
            }

            public bool InvokeRequired
            {
                // True on any thread other than XLBolt's interface thread, which tells callers to
                // go through Invoke.
                get { return Thread.CurrentThread.ManagedThreadId != XLBolt.Instance().ManagerdThreadID; }
            }
        }

        /// <summary>
        /// WelreZa.exe run from a copy of this folder (without the updator) whose MainView.lua is the
        /// example with the lines added.
        /// </summary>
        static Process Start(string folder, string lines)
        {
            Directory.CreateDirectory(folder);
            // Every file is copied except QXPlatform.exe, overwriting any left from before.
            foreach (var file in Directory.GetFiles(Bin).Where(o => !o.EndsWith("QXPlatform.exe")))
                File.Copy(file, Path.Combine(folder, Path.GetFileName(file)), true);
            // The lines are appended to the copied MainView.lua, so they run after the example's
            // own code.
            File.AppendAllText(Path.Combine(folder, "MainView.lua"), lines);
            // Standard output is redirected so Printed can read it. The caller disposes the
            // process and makes sure it ends.
            return Process.Start(new ProcessStartInfo("mono", "WelreZa.exe") { WorkingDirectory = folder, UseShellExecute = false, RedirectStandardOutput = true });
        }

        /// <summary>
        /// Reads the program's output up to the line; false if the output ends or stalls for a minute first.
        /// </summary>
        static bool Printed(Process program, string line)
        {
            // Lines are read asynchronously so a silent program can time out. Wait gives up after
            // 60 seconds, and a null result means the output has ended.
            for (var read = program.StandardOutput.ReadLineAsync(); read.Wait(60000) && read.Result != null; read = program.StandardOutput.ReadLineAsync())
            {
                if (read.Result == line) return true;
            }
            return false;
        }

        /// <summary>
        /// Deletes what the program left (under MONO_IOMAP the folder "C:\Comics", the default
        /// comics folder, made in the program's folder, cannot be deleted).
        /// </summary>
        static void Delete(string folder)
        {
            try
            {
                // The delete is recursive. An IOException is swallowed, so a leftover folder never
                // decides the test's outcome.
                Directory.Delete(folder, true);
            }
            catch (IOException)
            {
            }
        }

        [Fact]
        public void StartLoadsWithProgressThroughTheSavedProxyAndShowsTheTray()
        {
            // Port 0 lets the proxy pick its port, which is read back from proxy.Port. Pages are
            // served from the sitedata folder.
            var proxy = new SiteProxy(0, Path.Combine(Bin, "sitedata"));
            Config.Init();
            // The proxy settings are saved before the program starts, so start-up has to pick them
            // up from the saved config.
            Config.ProxySelectIndex = 3;
            Config.ProxyAddress = "127.0.0.1";
            Config.ProxyPort = proxy.Port.ToString();
            Config.SitesToLoad = null;
            Config.SaveConfig();
            // The dm5 site dll goes into the sites folder. The progress messages later report it
            // loaded with 0 comics.
            File.Copy(Path.Combine(Bin, "WelreZa.Site.Dm5.dll"), Path.Combine(Config.SitesFolder, "WelreZa.Site.Dm5.dll"), true);
            // Clearing the default proxy means the later GetProxy check can only pass if the
            // program set it.
            WebRequest.DefaultWebProxy = null;
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
            // The script subscribes to the loading events before SystemData:Init and records them
            // in order, so the expected list begins with "start" and ends with "finish".
            File.WriteAllText(Path.Combine(folder, "MainView.lua"),
                "local seen = {}\n" +
                "SystemData:StartLoading(function() table.insert(seen, 'start') end)\n" +
                "SystemData:Loading(function(info) table.insert(seen, info) end)\n" +
                "SystemData:FinishLoading(function() table.insert(seen, 'finish') end)\n" +
                "SystemData:Init()\n" +
                "Probe:Record(table.concat(seen, '|'))");
            LuaProbe.Seen.Clear();

            // If the script never reaches Record, the loop is quit after 30 seconds.
            using (new System.Threading.Timer(o => XLBolt.Instance().HostForm.BeginInvoke(new Action(Application.ExitThread)), null, 30000, Timeout.Infinite))
            {
                HostApplication.Run(new Engine { Folder = folder });
            }
            // Frees the channel and the two pipe names used by the program, so later hosts in this
            // process can listen on their own.
            WCFCommunicationManager.Instance.Close(null);
            Pipes.Release("ixbevo.channel.application", "ixbevo.channel.downloader");

            var seen = ((string)LuaProbe.Seen[0]).Split('|');
            Assert.Equal(new[] { "start", "finish" }, new[] { seen.First(), seen.Last() });
            Assert.Contains("已加载站点动漫屋(0部漫画)", seen);
            // The program's proxy must map a dm5 address to the local proxy port.
            Assert.Equal(new Uri("http://127.0.0.1:" + proxy.Port + "/"), WebRequest.DefaultWebProxy.GetProxy(new Uri("http://www.dm5.com/")));
            // A real download through that proxy must return the list page containing 山海.
            Assert.Contains("山海", new WebClient { Encoding = System.Text.Encoding.UTF8 }.DownloadString("http://www.dm5.com/manhua-list/"));
            // The tray icon is reached through private fields: HostApplication's static
            // _notifyBar, then that object's _notifyIcon.
            var bar = typeof(HostApplication).GetField("_notifyBar", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            var icon = (NotifyIcon)bar.GetType().GetField("_notifyIcon", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(bar);
            Assert.True(icon.Visible);
            Assert.Equal(new[] { "打开漫画目录", "打开官方网站", "", "显示主界面", "设置", "退出" }, icon.ContextMenuStrip.Items.Cast<ToolStripItem>().Select(o => o.Text));
        }

        [Fact]
        public void SecondStartShowsTheRunningOneAndEnds()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            using (var first = Start(folder, ""))
            {
                try
                {
                    // The first instance must print "loaded" before the second starts, so the
                    // second finds it already running.
                    Assert.True(Printed(first, "loaded"));
                    using (var second = Process.Start(new ProcessStartInfo("mono", "WelreZa.exe") { WorkingDirectory = folder, UseShellExecute = false }))
                    {
                        // The second instance must end on its own within 30 seconds. The first
                        // then prints that it is showing its main window.
                        Assert.True(second.WaitForExit(30000));
                    }
                    Assert.True(Printed(first, "show the main window"));
                }
                finally
                {
                    // Cleanup runs whatever the assertions do: kill the first instance if it is
                    // still running, wait for it to exit, then remove the copy.
                    if (!first.HasExited) first.Kill();
                    first.WaitForExit();
                    Delete(folder);
                }
            }
        }

        [Fact]
        public void CloseMainWndConfirmedSavesTheSettingsAndEnds()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            using (var program = Start(folder, "Application:CloseMainWnd()\n"))
            {
                // The confirmation dialog's text is printed together with the answer chosen, and
                // OK confirms the close.
                var asked = Printed(program, "[关闭提示] 您确定要退出千寻漫画盒? -> OK");
                var ended = program.WaitForExit(60000);
                // Only a hung program is killed. ExitCode is read later and needs the process to
                // have ended.
                if (!ended) program.Kill();

                // The config file in the copy's data folder shows the settings were saved. It is
                // checked before the folder is deleted.
                var saved = File.Exists(Path.Combine(folder, "data", "config", "Config"));
                Delete(folder);

                // One combined assertion runs after the cleanup, so the folder is gone whichever
                // condition fails.
                Assert.True(asked && ended && program.ExitCode == 0 && saved);
            }
        }
    }
}
