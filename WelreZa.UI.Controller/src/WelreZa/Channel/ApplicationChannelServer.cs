/*
 * Singleton that hosts the application's named-pipe WCF service, keeps the updater process running
 * and holds the download service and the comic reader client. Run starts the host on another
 * thread through RunImmediately and then runs the download channel. The host thread opens the
 * service, sets IsApplicationChannelRunning, launches the updater, then blocks on an
 * AutoResetEvent until Close signals it. KillUpdator tells the updater the application is closing,
 * kills its process and then calls Close. The flags these threads share are read and written under
 * one lock.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading;
using System.Windows.Forms;
using IxbeVo;
using WelreZa.Channel;
using WelreZa.Core.Extension;
using WelreZa.Core.Thread;
using WelreZa.UI;
using WelreZa.UI.Core.Controls;
using IxbeVo.Channel;
using Application = System.Windows.Forms.Application;
using Guard = WelreZa.Utilities.Guard;
using Version = WelreZa.Core.Version.Version;

namespace WelreZa.Channel
{
    public sealed class ApplicationChannelServer
    {
        /// <summary>
        /// Resolved against the application's base directory; without its extension it is also the
        /// process name used to find leftover updaters.
        /// </summary>
        public static readonly string UpdatorProcessName = @"QXPlatform.exe";

        /// <summary>
        /// The only instance, since the constructor is private.
        /// </summary>
        public static ApplicationChannelServer Instance = new ApplicationChannelServer();

        private readonly object _locker = new object();
        private bool _forceKillUpdator = false;
        private bool _isUpdatorChannelRunning = false;
        private bool _isApplicationChannelRunning = false;

        /// <summary>
        /// Id of the last updater launched; -1 until StartUpdator has started one.
        /// </summary>
        private int _updatorPid = -1;

        /// <summary>
        /// While true, the Exited handler stops relaunching the updater; KillUpdator sets it just
        /// before the kill.
        /// </summary>
        public bool ForceKillUpdator
        {
            get
            {
                bool value;
                lock (_locker)
                {
                    value = _forceKillUpdator;

                }
                return value;
            }
            set
            {
                lock (_locker)
                {
                    _forceKillUpdator = value;
                }
            }
        }

        public bool IsUpdatorChannelRunning
        {
            get
            {
                bool value;
                lock (_locker)
                {
                    value = _isUpdatorChannelRunning;
                }
                return value;
            }
            set
            {
                lock (_locker)
                {
                    _isUpdatorChannelRunning = value;
                }
            }
        }

        public bool IsApplicationChannelRunning
        {
            get
            {
                bool value;
                lock (_locker)
                {
                    value = _isApplicationChannelRunning;
                }
                return value;
            }
            set
            {
                lock (_locker)
                {
                    _isApplicationChannelRunning = value;
                }
            }
        }

        public bool IsReaderOpen { get { return ReadClient.IsComicReaderStarting; } }

        /// <summary>
        /// Starts unsignalled: the host thread waits on it and Close sets it so the host can close.
        /// </summary>
        private readonly AutoResetEvent _waitor = new AutoResetEvent(false);


        private readonly WelreZaloadChannelService _downloadChannel = new WelreZaloadChannelService();

        public WelreZaloadChannelService DownloadChannel { get { return _downloadChannel; } }

        private readonly ComicReaderChannelClient _readClient = new ComicReaderChannelClient();
        public ComicReaderChannelClient ReadClient { get { return _readClient; } }

        private ApplicationChannelServer()
        {

        }

        /// <summary>
        /// RunUIUpdateServer blocks until Close, so it must not run on the caller's thread.
        /// </summary>
        public void Run()
        {
            WelreZa.Core.Thread.Thread.RunImmediately(t => RunUIUpdateServer());
            DownloadChannel.Run();
        }

        public void Close()
        {
            // An AutoResetEvent set with no host waiting would stay signalled, and the next host
            // would close as soon as it opened.
            if (!IsApplicationChannelRunning) return;
            _waitor.Set();
        }

        private void StartUpdator()
        {
            // The Global\ prefix makes the mutex name visible across all sessions on the machine.
            using (var m = new Mutex(false, @"Global\107bfcbe-84d3-4c4e-a247-0a2022dc46c3"))
            {
                // If another thread or process holds the mutex, a zero timeout returns false at
                // once and no updater is launched.
                if (!m.WaitOne(0, false)) return;

                var fileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, UpdatorProcessName);

                // Exited is raised only when EnableRaisingEvents is true.
                var process = new Process
                {
                    EnableRaisingEvents = true,
                    StartInfo = { FileName = fileName, Arguments = "privatia.welreza" }
                };

                // Relaunches the updater each time it exits, unless ForceKillUpdator was set
                // first.
                process.Exited += (s, e) =>
                {
                    if (!ForceKillUpdator)
                    {
                        StartUpdator();
                    }
                };

                process.Start();
                // Kept so KillUpdator can target this exact process.
                _updatorPid = process.Id;
            }
        }

        /// <summary>
        /// With the updater channel up, the kill happens in the callback of
        /// NotifyApplicationClosing; either way Close runs and then complated, which may be null.
        /// </summary>
        public void KillUpdator(Action complated)
        {
            if (Instance._isUpdatorChannelRunning)
            {
                var channel = UpdatorChannelClient.Instance;
                channel.NotifyApplicationClosing(() =>
                    {
                        try
                        {
                            var proc = Process.GetProcessById(_updatorPid);
                            // Set before Kill so the Exited handler raised by the kill does not
                            // start a new updater.
                            ForceKillUpdator = true;
                            proc.Kill();
                            proc.WaitForExit();
                        }
                        catch
                        {
                            // Reached when the saved id matches no process (GetProcessById throws)
                            // or the kill fails; every process with the updater's name is then
                            // killed.
                            Process[] processes = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(UpdatorProcessName));
                            if (processes.Length > 0)
                                foreach (Process proc in processes)
                                {
                                    proc.Kill();
                                    proc.WaitForExit();
                                }
                        }
                        Instance._isUpdatorChannelRunning = false;
                        Instance.Close();
                        if (complated != null)
                            complated();
                    });
            }
            else
            {
                Instance.Close();
                if (complated != null)
                    complated();
            }
        }

        public void CloseReader() { ReadClient.CloseReader(); }

        private void RunUIUpdateServer()
        {
            // The empty relative address passed to AddServiceEndpoint puts the endpoint exactly at
            // this base address.
            var baseAddress = new Uri("net.pipe://localhost/welreza.application");
            var type = typeof(ApplicationChannel);
            var contractType = typeof(IApplicationChannel);

            using (var host = new ServiceHost(type, baseAddress))
            {
                var binding = new NetNamedPipeBinding();
                host.AddServiceEndpoint(contractType, binding, string.Empty);
                host.Open();
                // Set only after Open succeeds, so Close does nothing until the host is accepting
                // calls.
                IsApplicationChannelRunning = true;
                // The updater starts only once the host is listening.
                StartUpdator();
                _waitor.WaitOne();
                host.Close();
            }

            // Cleared after the host is closed, so a later Close returns early.
            IsApplicationChannelRunning = false;
        }

    }
}
