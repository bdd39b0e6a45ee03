/*
 * Static hub for the desktop host. Run stores the UI engine, hooks process exit, builds the tray
 * bar, then hands control to the engine's message loop. Other code routes work onto the UI thread
 * through Invoke, which drops actions while IsClosing is true. Window operations are delegate
 * fields assigned from outside and only called here. Quit and QuitAndShutDown close the WCF layer
 * and save data in its callback, and IsQuitSuccess tells the ProcessExit handler whether that save
 * already happened.
 */
using System;
using System.Diagnostics;
using WelreZa.Configuration;
using WelreZa.Controller.Communication.WCF;
using WelreZa.Controller.Manager;
using IxbeVo.Api;
using IxbeVo.Api.WCF;
using WelreZa.UI.Controller;
using WelreZa.UI.New.Controller.SubModule;
using WelreZa.Utilities;

namespace WelreZa.UI
{
    public static class HostApplication
    {
        /// <summary>
        /// Guards _isClosing so that reads and writes from different threads go through one lock.
        /// </summary>
        private static readonly object Locker = new object();
        private static NotifyBar _notifyBar;
        private static IUIEngine _uiEngine;

        private static bool IsClosing
        {
            get
            {
                lock (Locker)
                {
                    return _isClosing;
                }
            }
            set
            {
                lock (Locker)
                {
                    _isClosing = value;
                }
            }
        }

        /// <summary>
        /// Set true only inside the WCF close callbacks of Quit and QuitAndShutDown; the
        /// ProcessExit handler reads it to avoid saving and closing a second time.
        /// </summary>
        private static bool IsQuitSuccess { get; set; }
        public static event Action BeginAsyncTaskEvent;
        public static event Action EndAsyncTaskEvent;
        #region Run

        private static bool _isClosing;

        /// <summary>
        /// _uiEngine must be set before InitNotifyBar, because the tray lambdas call Invoke, which
        /// dereferences _uiEngine; Run then blocks inside the engine's message loop.
        /// </summary>
        public static void Run(IUIEngine uiEngine)
        {
            _uiEngine = uiEngine;
            InitAppDomain();
            InitNotifyBar();

            //启动UI消息引擎，已经执行权交给win32消息分配器
            _uiEngine.Run();
        }

        #endregion

        #region Common

        public static IUIEngine Engine
        {
            get
            {
                return _uiEngine;
            }
        }

        public static bool InvokeRequired
        {
            get
            {
                return _uiEngine.InvokeRequired;
            }
        }

        public static void Invoke(Action action)
        {
            // While closing, the action is silently discarded, and the caller gets no signal that
            // it did not run.
            if (IsClosing) return;
            _uiEngine.Invoke(action);
        }

        public static void BeginAsyncTask()
        {
            // The handlers run on the UI thread through Invoke; with no subscriber nothing is
            // queued at all.
            if (BeginAsyncTaskEvent != null)
            {
                Invoke(() => BeginAsyncTaskEvent());
            }
        }

        public static void EndAsyncTask()
        {
            if (EndAsyncTaskEvent != null)
            {
                Invoke(() => EndAsyncTaskEvent());
            }
        }
        #endregion
        /// <summary>
        /// Filled in by the window code; HostApplication calls these but does not create or own the
        /// windows.
        /// </summary>
        public static Action ToggleMainWndVisible;
        public static Action ShowMainWnd;
        public static Action HideMainWnd;
        public static Action ShowSetting;
        public static Action ShowAppStartingCursor;
        public static Action ShowNormalCursor;
        #region 需消息循环的操作

        /// <summary>
        /// Hides the window rather than minimizing it, and does nothing if HideMainWnd was never
        /// assigned.
        /// </summary>
        public static void Min()
        {
            if (HideMainWnd != null) HideMainWnd();
        }

        public static void Quit()
        {

            Invoke(() =>
            {
                // Reset first, so that if the process ends before the WCF close callback runs, the
                // ProcessExit handler still saves the data.
                IsQuitSuccess = false;
                HideMainWnd();
                _notifyBar.Close();
                // Saving and exiting wait for the WCF close to finish; Environment.Exit then
                // raises ProcessExit, where IsQuitSuccess being true skips a repeat save.
                WCFCommunicationManager.Instance.Close(() =>
                    {
                        SystemData.Save();
                        IsQuitSuccess = true;
                        Environment.Exit(0);
                    });
            });
        }

        public static bool CheckCloseMainWnd()
        {
            // Item1 of the returned tuple is the dialog result; the question text depends on
            // whether reading is in progress.
            var result = BoltMessageBox.Show(CloseQuestion, "关闭提示", BoltMessageBoxButtons.OKCancel,
                                             BoltMessageBoxIcon.Question).Item1;
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                Quit();
                // True means quitting was started, not finished, since Quit proceeds
                // asynchronously through Invoke and the close callback.
                return true;
            }
            return false;
        }

        public static void DownloadApp(Action<int> progress, Action done, Action error)
        {
        }

        public static void QuitAndShutDown()
        {
            // Same sequence as Quit, but it ends with an operating-system shutdown instead of
            // Environment.Exit.
            Invoke(() =>
            {
                IsQuitSuccess = false;
                HideMainWnd();
                _notifyBar.Close();
                WCFCommunicationManager.Instance.Close(() =>
                {
                    SystemData.Save();
                    IsQuitSuccess = true;
                    OperatingSystemExtension.ShutDown();
                });
            });
        }
        public static Action<IntPtr> OnSetReader { get; set; }
        public static void DockReader(IntPtr reader)
        {
            // Hands the window handle to OnSetReader through ActionExtension.UICall.
            ActionExtension.UICall(OnSetReader, reader);
        }

        public static void Show()
        {
            ActionExtension.UICall(ShowMainWnd);
        }

        /// <summary>
        /// 显示已有客户端实例
        /// </summary>
        public static void ShowExistInstance()
        {
            (new ApplicationChannelClient()).ShowExistInstanceSync();
        }

        #endregion

        #region UpdateTip

        public static void ShowUpdateNotifyTip(ApplicationUpdateInfo updateInfo)
        {
            // A null updateInfo means there is no newer version; the tip is also suppressed when
            // the config turns it off.
            if (updateInfo == null) return; //暂无版本更新
            if (!Config.EnableSoftwareUpdateTip) return;
            Invoke(() =>
                {
                    var title = string.Format("发现新版:{0}，点此更新！", updateInfo.Version);
                    // Passed to ShowBubbleTip; given the NotifyIcon, it asks with the update box,
                    // downloads only on Yes, and disposes that icon either way.
                    Action<System.Windows.Forms.NotifyIcon> action = notifybar =>
                            {
                                var text = string.Format("千寻漫画盒{0}版本发布了，是否立即更新？", updateInfo.Version);
                                var msg = updateInfo.Description;
                                var result = BoltMessageBox.ShowUpdateBox(text, msg);
                                if (result == System.Windows.Forms.DialogResult.Yes) SafeDownloadUpdate();
                                notifybar.Dispose();
                            };
                    _notifyBar.ShowBubbleTip("千寻漫画盒 版本更新", title,
                                             title, action);
                });
        }

        public static void SafeDownloadUpdate()
        {
            SafeUpdator.DownloadUpdate();
        }

        public static void SafeInstanllUpdate()
        {
            SafeUpdator.InstanllUpdate();
        }

        #endregion

        private static void InitAppDomain()
        {
            // Runs on every process exit, including the Environment.Exit issued by Quit.
            AppDomain.CurrentDomain.ProcessExit += (s, e) =>
                {
                    try
                    {
                        // Only when no quit path completed: saves, then closes WCF with no
                        // callback.
                        if (!IsQuitSuccess)
                        {
                            SystemData.Save();
                            WCFCommunicationManager.Instance.Close(null);
                        }
                    }
                    finally
                    {
                        // Runs even if saving throws; _notifyBar may still be null, because this
                        // handler is attached before InitNotifyBar runs.
                        SystemData.UserActivitiesLogger.Close();
                        if (_notifyBar != null) _notifyBar.Close();
                    }
                };
        }

        private static void InitNotifyBar()
        {
            _notifyBar = new NotifyBar()
                             {
                                 OpenBasePath = () =>
                                     {
                                         try
                                         {
                                             // Starting the folder can throw, for example if it is
                                             // missing; the error box is shown through Invoke on
                                             // the UI thread.
                                             Process.Start(Config.ComicsFolder);
                                         }
                                         catch (Exception)
                                         {
                                             Invoke(() => BoltMessageBox.Show("打开目录失败!"));
                                         }
                                     },
                                 GoOfficialSite = () => UriHelper.GoTo("http://comics.example/?v=" + Config.Version),
                                 Quit = Quit,
                                 ToggleViewVisible = () => Invoke(ToggleMainWndVisible),
                                 ShowFromSystemBar = () =>
                                     {
                                         // Reads HostApplication's field when clicked, so the
                                         // window code may assign it after the tray bar is built.
                                         if (ShowMainWnd == null) return;
                                         ShowMainWnd();
                                     },
                                 ShowSetting = () =>
                                     {
                                         // As above, this is HostApplication.ShowSetting read at
                                         // click time, not the NotifyBar member being initialized.
                                         if (ShowSetting == null) return;
                                         ShowSetting();
                                     }

                             };

            BoltMessageBox.MessageBoxShowChange += show=>
                {
                    // While any message box is open, the tray's main-window and settings entries
                    // are disabled; they are re-enabled when it closes.
                    _notifyBar.SetMainFormEnable(!show);
                    _notifyBar.SetSettingEnable(!show);
                };

        }

        public static string CloseQuestion
        {
            get
            {
                // Picks the stronger warning when the reader process has started.
                return WCFCommunicationManager.ReaderChannelClient.ReaderProcess.IsStarted ? "你正在阅读漫画，确定要退出千寻漫画盒？" : "您确定要退出千寻漫画盒?";
            }
        }
    }
}
