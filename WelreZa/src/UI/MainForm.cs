/*
 * Connects the download client's events and three child controls (comic list, episode list and
 * comic view) to one window, and keeps the status strip and tray icon up to date. The constructor
 * builds the designer controls and attaches every handler. Load then hides the form and runs Init,
 * which fills the controls behind a loading form and finally shows the window and sets isLoaded.
 * Download events are wrapped in UIUpdator.Run, and their handlers refresh counters and rebind
 * lists. Data loaded for a comic is bound only while that same comic instance is still the
 * selected one. Closing asks for confirmation, then saves the current selection and episode order
 * to Config.
 */
using WelreZa.Configuration;
using WelreZa.Configuration.Enum;
using WelreZa.Configuration.Property;
using WelreZa.Core.Log;
using WelreZa.Core.Model;
using WelreZa.Download;
using WelreZa.Download.Extension;
using WelreZa.UI.Control;
using WelreZa.UI.Controllers;
using WelreZa.UI.Forms;
using WelreZa.Utilities;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace WelreZa.UI
{
    public sealed partial class MainForm : Form
    {
        /// <summary>
        /// Set to true only by ShowForm at the end of Init, so ToggleVisible ignores tray clicks
        /// until the first load has finished.
        /// </summary>
        private Boolean isLoaded;

        /// <summary>
        /// Created and shown by Init and closed at the end of Init's second delegate, once the
        /// controls have been filled.
        /// </summary>
        public LoadingForm LoadingForm
        {
            get;
            set;
        }


        /// <summary>
        /// InitializeComponent must run first, because SetForm and the event binding use the
        /// designer-created controls. Handlers are attached here, before Load triggers Init.
        /// </summary>
        public MainForm()
        {
            InitializeComponent();
            InitializeConsole();

            comicListControl1.SetForm(this);
            BindControlEvents();

            ProfilingHelper.End("StartApplication");
            SystemData.UserActivitiesLogger.Startup();
        }

        /// <summary>
        /// Any exception from these console calls is swallowed, for example when the process has no
        /// console, so a missing console never stops the form. The buffer size is set before the
        /// window size, because the window cannot be wider than the buffer.
        /// </summary>
        private void InitializeConsole()
        {
            try
            {
                Console.Title = "WelreZa.Debug.Message-2012";
                Console.BufferWidth = 100;
                Console.BufferHeight = 1000;
                Console.SetWindowSize(99, 30);
            }
            catch { }
        }

        #region Init

        /// <summary>
        /// The first delegate prepares the loading form and the second fills the controls. A
        /// failure in any of the three comic-list steps is logged, and the remaining steps in that
        /// try block are skipped. Episode order and the comic view are still initialised
        /// afterwards, and the window is still shown.
        /// </summary>
        private void Init()
        {
            LoadingForm = new LoadingForm(this);
            LoadingForm.Show();

            UIUpdator.Run("mainform.init", this, () =>
            {
                LoadingForm.Init();
            }, () =>
            {
                ProfilingHelper.Start("Main.Init");

                try
                {
                    ProfilingHelper.Start("comicListControl1.InitComics");
                    comicListControl1.InitComics();
                    ProfilingHelper.End("comicListControl1.InitComics");

                    ProfilingHelper.Start("comicListControl1.SetCheckComics");
                    comicListControl1.SetCheckComics(Config.LastSelectedComicBlockType);
                    ProfilingHelper.End("comicListControl1.SetCheckComics");

                    ProfilingHelper.Start("comicListControl1.SetSelectedComic");
                    comicListControl1.SetSelectedComic(Config.LastSelectedComic);
                    ProfilingHelper.End("comicListControl1.SetSelectedComic");
                }
                catch (Exception e)
                {
                    Logger.LogException("MainForm.Init", e);
                }

                ProfilingHelper.Start("episodeListContorl1.SetRadioBoxs");
                episodeListContorl1.SetRadioBoxs(Config.EpisodesOrder);
                ProfilingHelper.End("episodeListContorl1.SetRadioBoxs");

                ProfilingHelper.Start("comicViewControl1.InitSoftWindow");
                comicViewControl1.InitSoftWindow();
                ProfilingHelper.End("comicViewControl1.InitSoftWindow");

                ProfilingHelper.End("Main.Init");

                // ShowForm is the only place that sets isLoaded, so the window counts as loaded
                // only after this point.
                LoadingForm.Close();
                this.ShowForm();
            }, false);
        }

        #endregion

        #region Bind Event

        /// <summary>
        /// Download-client handlers are bound before the control handlers. Each group attaches its
        /// own lambdas, so calling this twice would run every handler twice.
        /// </summary>
        private void BindControlEvents()
        {
            BindDownloadManageEvents();
            BindComicListControlEvents();
            BindEpisodeListEvents();
            BindComicViewEvents();
        }

        private void BindDownloadManageEvents()
        {
            BindWelreZaloaderEvents();
            BindEpisodeDownloaderEvents();
            BindImageDownloaderEvents();
        }

        private void BindImageDownloaderEvents()
        {
            SystemData.DownloadClient.Events.ImageDownloaderBeforeStartEvent += item =>
            {
                UIUpdator.Run("mainform.imagedownload.start", this, () =>
                {
                    comicViewControl1.BindDownloadStatus();

                    // Null is passed for the comic counter, so only the episode and image labels
                    // get callbacks here.
                    SystemData.DownloadClient.QueryAllCounter(null, UpdateEpisodeStatus, UpdateImageStatus);
                    UpdateStatusBar(String.Format("开始下载 图片：{0}", item.Image.GetFileName()));
                });
            };
            SystemData.DownloadClient.Events.ImageDownloaderProgressChangedEvent += item =>
            {
                UIUpdator.Run("mainform.imagedownload.change", this, () =>
                {
                    SystemData.DownloadClient.QuerySpeed(1, (Double speed) =>
                    {
                        // The "###0.0" format always keeps one decimal place, for example 12.345
                        // shows as "12.3" and 0.04 shows as "0.0".
                        tsslDownloadingStatus.Text = String.Format("速度：{0} k/s ", speed.ToString("###0.0"));
                    });
                });
            };
            SystemData.DownloadClient.Events.ImageDownloaderAfterStopEvent += item => { };
            SystemData.DownloadClient.Events.ImageDownloaderDoneEvent += item =>
            {
                // The episode's downloaded count is raised by one on the model before the UI work
                // is queued, for example from 4 to 5. The episode progress handler later
                // overwrites it with the client's own done count.
                Int32 count = item.Image.Episode.GetDownloadedImageCount();
                item.Image.Episode.SetDownloadedImageCount(++count);

                UIUpdator.Run("mainform.imagedownload.done", this, () =>
                {
                    UpdateStatusBar(String.Format("完成下载 图片：{0}", item.Image.GetFileName()));

                    comicViewControl1.BindDownloadStatus();
                });
            };
            SystemData.DownloadClient.Events.ImageDownloaderErrorEvent += (item, err) =>
            {
                Logger.LogException(String.Format("ImageDownloader Exception, Image:{0}", item.Image.PageUrl), err);
            };
        }

        /// <summary>
        /// Episode-level events create the folder, track the download status and keep the episode
        /// list in step with the download.
        /// </summary>
        private void BindEpisodeDownloaderEvents()
        {
            SystemData.DownloadClient.Events.EpisodeDownloaderBeforeStartEvent += item =>
            {
                UIUpdator.Run("mainform.episodedownload.start", this, () =>
                {
                    // The folder and the Downloading status are set before the list is rebound, so
                    // the rebound rows already show the new status.
                    item.Episode.CreateDirectoryIfNotExit();
                    item.Episode.SetDownloadStatus(WelreZa.Configuration.Enum.DownloadStatus.Downloading);
                    UpdateStatusBar(String.Format("开始下载 剧集：{0}", item.Episode.Name));

                    Console.WriteLine("%1");
                    // The selected indexes are saved first, the list is rebound, and then the
                    // selection is restored. Without this, SetEpisodes would lose the rows the
                    // user had picked.
                    episodeListContorl1.UpdateLastSelectedIndexs();
                    BindEpisodeListData(comicViewControl1.Comic);
                    episodeListContorl1.ResetToLastSelectedIndexs();
                });
            };
            SystemData.DownloadClient.Events.EpisodeDownloaderProgressChangedEvent += item =>
            {
                UIUpdator.Run("mainform.episodedownload.change", this, () =>
                {
                    try
                    {
                        comicViewControl1.BindDownloadStatus();

                        SystemData.DownloadClient.QueryAllCounter(null, UpdateEpisodeStatus, UpdateImageStatus);
                        // Done and total counts from the client are written back onto the episode
                        // model, which corrects the per-image increment made in the image done
                        // handler.
                        SystemData.DownloadClient.QueryEpisodeCounter(item.Episode, (doneCount, totalCount) =>
                        {
                            item.Episode.SetDownloadedImageCount(doneCount);
                            item.Episode.SetTotalImageCount(totalCount);
                        });
                    }
                    catch (Exception e)
                    {
                        Logger.LogException("Mainform.Episodedownload.Change", e);
                    }
                });
            };

            SystemData.DownloadClient.Events.EpisodeDownloaderAfterStopEvent += item => { };
            SystemData.DownloadClient.Events.EpisodeDownloaderDoneEvent += item =>
            {
                item.Episode.SetDownloadStatus(WelreZa.Configuration.Enum.DownloadStatus.Downloaded);
                // The recorded last episode only moves forward. If episode 9 is recorded and
                // episode 7 finishes, 9 stays. An equal index records the name again. The last
                // download time is updated in every case.
                if (item.Episode.Index >= item.Episode.Comic.GetLastDownloadEpisodeIndex())
                {
                    item.Episode.Comic.SetLastDownloadEpisodeIndex(item.Episode.Index);
                    item.Episode.Comic.SetLastDownloadEpisodeName(item.Episode.Name);
                }
                item.Episode.Comic.SetLastDownloadTime(DateTime.Now);

                UIUpdator.Run("mainform.episodedownload.done", this, () =>
                {
                    Console.WriteLine("%2");
                    UpdateStatusBar(String.Format("完成下载 剧集：{0}", item.Episode.Name));

                    comicViewControl1.BindDownloadStatus();

                    episodeListContorl1.UpdateLastSelectedIndexs();
                    BindEpisodeListData(comicViewControl1.Comic);
                    episodeListContorl1.ResetToLastSelectedIndexs();

                    SystemData.DownloadClient.QueryAllCounter(null, UpdateEpisodeStatus, UpdateImageStatus);
                });

                SystemData.UserActivitiesLogger.EpisodeDown(item.Episode);
            };
            SystemData.DownloadClient.Events.EpisodeDownloaderErrorEvent += (item, err) =>
            {
                Logger.LogException(String.Format("EpisodeDownloader Exception, Episode:{0}", item.Episode.PageUrl), err);
            };
        }

        /// <summary>
        /// Comic-level events update the comic counter, the status text and the comic view. Stop,
        /// done and error all clear the speed label.
        /// </summary>
        private void BindWelreZaloaderEvents()
        {
            SystemData.DownloadClient.Events.WelreZaloaderBeforeStartEvent += item =>
            {
                // The selected episodes are marked as downloading directly, before the status text
                // update is queued.
                episodeListContorl1.SetSelctedEpisodesStatusAsDownloading();

                UIUpdator.Run("mainform.welrezaload.start", this, () =>
                {
                    UpdateStatusBar(String.Format("开始下载 漫画：{0}", item.Comic.GetShowName()));
                });
            };
            SystemData.DownloadClient.Events.WelreZaloaderProgressChangedEvent += item =>
            {
                UIUpdator.Run("mainform.welrezaload.change", this, () =>
                {
                    comicViewControl1.BindDownloadStatus();

                    // Only the comic counter callback is passed here; the episode and image
                    // callbacks are null.
                    SystemData.DownloadClient.QueryAllCounter(UpdateComicStatus, null, null);
                });
            };
            SystemData.DownloadClient.Events.WelreZaloaderAfterStopEvent += item =>
            {
                UIUpdator.Run("mainform.welrezaload.stop", this, () =>
                {
                    UpdateStatusBar(String.Format("暂停下载 漫画：{0}", item.Comic.GetShowName()));

                    comicViewControl1.BindDownloadStatus();
                    comicViewControl1.Bind();

                    SystemData.DownloadClient.QueryAllCounter(UpdateComicStatus, null, null);

                    tsslDownloadingStatus.Text = "";
                });
            };
            SystemData.DownloadClient.Events.WelreZaloaderDoneEvent += item =>
            {
                UIUpdator.Run("mainform.welrezaload.done", this, () =>
                {
                    if (Config.PromptWhileDownloadDone)
                    {
                        (new DownloadDoneForm(item.Comic, item.DoneEpisodeCount, item.DoneImageCount)).Show();
                    }

                    UpdateStatusBar(String.Format("完成下载 漫画：{0}", item.Comic.GetShowName()));
                    // The tick difference is in 100-nanosecond units. Bytes are divided by 1024
                    // twice to give megabytes, for example 5,242,880 bytes prints as 5.
                    Console.WriteLine("用时:{0},下载:{1}", item.EndTime().Ticks - item.StartTime().Ticks, item.BytesRecived() / 1024 / 1024);

                    comicViewControl1.BindDownloadStatus();
                    comicViewControl1.Bind();

                    SystemData.DownloadClient.QueryAllCounter(UpdateComicStatus, null, null);

                    tsslDownloadingStatus.Text = "";

                    SystemData.UserActivitiesLogger.WelreZa(item.Comic);
                });
            };
            SystemData.DownloadClient.Events.WelreZaloaderErrorEvent += (item, err) =>
            {
                UIUpdator.Run("mainform.welrezaload.stop", this, () =>
                {
                    UpdateStatusBar(String.Format("下载错误 漫画：{0}", item.Comic.GetShowName()));

                    comicViewControl1.BindDownloadStatus();
                    comicViewControl1.Bind();

                    SystemData.DownloadClient.QueryAllCounter(UpdateComicStatus, null, null);

                    tsslDownloadingStatus.Text = "";
                });
                // The exception is logged after the UI reset has been queued.
                Logger.LogException(String.Format("WelreZaloader Exception, Comic:{0}", item.Comic.PageUrl), err);
            };
        }

        #endregion

        #region control event bind

        /// <summary>
        /// Each selection change disables the comic view's commands. They are enabled again on each
        /// exit path: no comic selected, no network, or the idle callback after loading.
        /// </summary>
        private void BindComicListControlEvents()
        {
            comicListControl1.SelectedComicChangedEvent += c =>
            {
                comicViewControl1.DisableCommands();
                if (c == null)
                {
                    comicViewControl1.EnableCommands();
                    return;
                }

                // Without a network connection, loading indicators are hidden and the default
                // cover is shown instead of fetching data.
                if (!DownloadHelper.IsInternetConnetionAvailable())
                {
                    MessageBox.Show("网络不可用，请检查网络连接！", "提示");

                    episodeListContorl1.HideLoading();
                    comicViewControl1.HideLoading();
                    comicViewControl1.SetDefaultCover();
                    comicViewControl1.EnableCommands();
                    return;
                }

                UIUpdator.Run("mainform.comiclistcontrol.selectedchange", this, () =>
                {
                    episodeListContorl1.ShowLoading();
                    comicViewControl1.ShowLoading();
                });


                // The first delegate returns true once another comic has been selected, so GetData
                // can tell that this load is stale. The second receives the filled comic and binds
                // it. The third runs when loading has stopped and clears the loading state.
                c.GetData(q => !ReferenceEquals(q, comicListControl1.SelectedComic), f =>
                {
                    UIUpdator.Run("mainform.comiclistcontrol.selectedchange.comic.episodefilled", this, () =>
                    {
                        Console.WriteLine("%3");
                        BindEpisodeListData(f);
                        BindComicViewData(f);
                    });
                }, i =>
                {
                    UIUpdator.Run("mainform.comiclistcontrol.selectedchange.comic.idle", this, () =>
                    {
                        episodeListContorl1.HideLoading();
                        comicViewControl1.HideLoading();
                        comicViewControl1.EnableCommands();
                    });
                });
            };
        }

        /// <summary>
        /// Refresh reloads the selected comic's episodes and uses the same staleness check as a
        /// selection change.
        /// </summary>
        private void BindEpisodeListEvents()
        {
            episodeListContorl1.RefreshEvent += () =>
            {
                var comic = comicListControl1.SelectedComic;
                if (comic == null)
                {
                    return;
                }

                UIUpdator.Run("mainform.episodelistcontrol.refresh", this, () =>
                {
                    episodeListContorl1.ShowLoading();
                });

                comic.Refresh(q => !ReferenceEquals(q, comicListControl1.SelectedComic), f =>
                {
                    UIUpdator.Run("mainform.episodelistcontrol.refresh.comic.episodefilled", this, () =>
                    {
                        Console.WriteLine("%4");
                        // This binds the captured comic, not f. BindEpisodeListData still drops it
                        // if the selection has changed since.
                        BindEpisodeListData(comic);
                    });

                }, i =>
                {
                    UIUpdator.Run("mainform.episodelistcontrol.refresh.comic.idle", this, () =>
                    {
                        episodeListContorl1.HideLoading();
                    });
                });
            };
        }

        private void BindComicViewEvents()
        {
            // Any status other than Favorite becomes Favorite, and Favorite becomes Normal.
            comicViewControl1.FavouriteClickedEvent += c =>
            {
                var oldFavorite = c.GetLocalFavorite();
                if (oldFavorite == ComicFavoriteStatus.Favorite)
                {
                    c.SetLocalFavorite(ComicFavoriteStatus.Normal);
                }
                else
                {
                    c.SetLocalFavorite(ComicFavoriteStatus.Favorite);
                }
                SystemData.UserActivitiesLogger.Collect(c);
            };

            // The selected episodes are registered with the download manager before starting. The
            // stop handler reads the same list back from the manager, not from the list control.
            comicViewControl1.StartClickedEvent += c =>
            {
                var episodes = episodeListContorl1.SelectedEpisodes;
                SystemData.DownloadManager.SetDownloadingEpisodes(c, episodes);
                SystemData.DownloadClient.Start(c, episodes);
            };

            comicViewControl1.StopClickedEvent += c =>
            {
                var episodes = SystemData.DownloadManager.GetDownloadingEpisodes(c);
                SystemData.DownloadClient.Stop(c, episodes);
            };

            // After a delete, the episode list re-checks which episodes still exist on disk and
            // then rebinds.
            comicViewControl1.DeleteClickEvent += c =>
            {
                episodeListContorl1.CheckEpisodesExit();
                episodeListContorl1.Bind();
            };
        }

        #endregion

        #region bind to control functions

        /// <summary>
        /// This is a reference check on the exact instance, so a late result for a comic the user
        /// has since left is dropped.
        /// </summary>
        private void BindEpisodeListData(Comic comic)
        {
            if (ReferenceEquals(comic, comicListControl1.SelectedComic))
            {
                episodeListContorl1.SetEpisodes(comic.Episodes);
            }
        }

        /// <summary>
        /// Same guard as BindEpisodeListData, so the view never shows a comic other than the
        /// selected one.
        /// </summary>
        private void BindComicViewData(Comic comic)
        {
            if (ReferenceEquals(comic, comicListControl1.SelectedComic))
            {
                comicViewControl1.SetComic(comic);
            }
        }

        #endregion

        #region Update Satus

        private void UpdateStatusBar(String text)
        {
            tsslDownloadStatus.Text = text;
        }

        private void UpdateComicStatus(Int32 done, Int32 total)
        {
            tsslComicStatus.Text = String.Format("漫画：{0}/{1}", done, total);
        }

        private void UpdateEpisodeStatus(Int32 done, Int32 total)
        {
            tsslEpisodeStatus.Text = String.Format("章节：{0}/{1}", done, total);
        }

        private void UpdateImageStatus(Int32 done, Int32 total)
        {
            tsslImageStatus.Text = String.Format("图片：{0}/{1}", done, total);
        }

        /// <summary>
        /// The character is prepended to the current text. If the old text is longer than 20
        /// characters, the result is cut to its first 10. For example, a 21-character text plus the
        /// tip becomes 10 characters, while a 20-character text plus the tip keeps all 21.
        /// </summary>
        private void UpdateDownloadingStatus(Char tip)
        {
            String text = String.Format("{0}{1}", tip, tsslDownloadingStatus.Text);
            if (tsslDownloadingStatus.Text.Length > 20)
            {
                text = text.Substring(0, 10);
            }
            tsslDownloadingStatus.Text = text;
        }

        #endregion

        #region Form Visible 

        /// <summary>
        /// Called when the window is minimized. WindowState stays Minimized, which is the condition
        /// ToggleVisible checks on a tray click.
        /// </summary>
        private void HideToSystemBar()
        {
            SystemData.UserActivitiesLogger.Hide();
            this.Hide();
            this.ShowInTaskbar = false;
        }

        /// <summary>
        /// The window state is reset to Normal after showing. If nothing is selected, the last
        /// comic saved in Config is selected again.
        /// </summary>
        private void ShowFromSystemBar()
        {
            SystemData.UserActivitiesLogger.Show();
            this.Show();
            this.Activate();
            this.WindowState = FormWindowState.Normal;
            this.ShowInTaskbar = true;

            if (comicListControl1.SelectedComic == null)
            {
                comicListControl1.SetSelectedComic(Config.LastSelectedComic);
            }
        }

        /// <summary>
        /// This only ever shows the window, and only after loading has finished and while
        /// minimized. Hiding happens through minimizing.
        /// </summary>
        private void ToggleVisible()
        {
            if (isLoaded && this.WindowState == FormWindowState.Minimized)
            {
                ShowFromSystemBar();
            }
        }

        #endregion

        #region Form Selected Menu

        /// <summary>
        /// Removes every item between the "downloading" header and the first separator. The removal
        /// always happens at s + 1 because later items shift down. For example, s = 3 and e = 6
        /// removes two items, both at index 4.
        /// </summary>
        private void ClearMenu()
        {
            Int32 s = notifyIconMenu.Items.IndexOf(downloadingComicToolStripMenuItem);
            Int32 e = notifyIconMenu.Items.IndexOf(toolStripSeparator1);
            for (Int32 i = s + 1; i < e; i++)
            {
                notifyIconMenu.Items.RemoveAt(s + 1);
            }
        }

        /// <summary>
        /// The list is cleared before rebuilding, so repeated right-clicks never duplicate entries.
        /// Each comic is inserted just before the separator, so the menu follows the order of
        /// DownloadingComics. Entries are disabled because they only display names.
        /// </summary>
        private void ResolveMenu()
        {
            this.ClearMenu();
            foreach (var comic in SystemData.SiteManager.DownloadingComics)
            {
                var item = new ToolStripMenuItem { Text = comic.Name, Enabled = false };
                Int32 ie = notifyIconMenu.Items.IndexOf(toolStripSeparator1);
                if (ie >= 0 && ie <= notifyIconMenu.Items.Count)
                {
                    notifyIconMenu.Items.Insert(ie, item);
                }
            }
        }

        #endregion

        #region Base

        /// <summary>
        /// Used during Load so the window stays hidden while Init fills the controls.
        /// </summary>
        private void HidenForm()
        {
            this.Hide();
            this.ShowInTaskbar = false;
        }

        /// <summary>
        /// Sets isLoaded, which enables tray-click restoring.
        /// </summary>
        private void ShowForm()
        {
            this.Show();

            isLoaded = true;
            this.ShowInTaskbar = true;
        }

        #endregion

        #region Event Handle

        /// <summary>
        /// The title is taken from Config, and the window is hidden until Init finishes and calls
        /// ShowForm.
        /// </summary>
        private void MainForm_Load(Object sender, EventArgs e)
        {
            this.Text = Config.FormTitle;
            HidenForm();
            Init();
        }

        /// <summary>
        /// A left click restores the window. A right click rebuilds the downloading-comic entries
        /// of the tray menu.
        /// </summary>
        private void notifyIcon_MouseClick(Object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                ToggleVisible();
            }

            if (e.Button == MouseButtons.Right)
            {
                ResolveMenu();
            }
        }

        private void mainFormToolStripMenuItem_Click(Object sender, EventArgs e)
        {
            ShowFromSystemBar();
        }

        private void officalSiteToolStripMenuItem_Click(Object sender, EventArgs e)
        {
            // The current Config.Version is passed as a query value.
            UriHelper.GoTo("http://comics.example/?v=" + Config.Version);
        }

        private void OpenFolderToolStripMenuItem_Click(Object sender, EventArgs e)
        {
            // Hands the base folder path to the shell, which opens it in the system's file
            // browser.
            System.Diagnostics.Process.Start(Config.BasePath);
        }

        private void settingsToolStripMenuItem_Click(Object sender, EventArgs e)
        {
            comicViewControl1.ShowSettings();
        }

        /// <summary>
        /// Close goes through OnClosing, so exiting from the tray still asks for confirmation.
        /// </summary>
        private void exitToolStripMenuItem_Click(Object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The tray icon is cleared and hidden first, so it does not stay in the notification area
        /// after exit. Selection, episode order and config are then saved. Any failure there is
        /// swallowed, so base.OnClosed always runs.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            Hide();
            ShowInTaskbar = false;
            notifyIcon.Icon = null;
            notifyIcon.Visible = false;
            try
            {
                Config.LastSelectedComicBlockType = comicListControl1.SelectedType;
                Config.LastSelectedComic = comicListControl1.SelectedComic;
                Config.EpisodesOrder = episodeListContorl1.SelectedOrder;
                Config.SaveConfigAndProperty();

                SystemData.UserActivitiesLogger.Close();
            }
            catch { }
            base.OnClosed(e);
        }

        /// <summary>
        /// Answering No cancels the close, whichever way it was started.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            var result = MessageBox.Show(this, "确定退出漫画下载器？", "关闭提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (result == DialogResult.No)
            {
                e.Cancel = true;
            }
            base.OnClosing(e);
        }

        /// <summary>
        /// Minimizing sends the window to the tray instead of the taskbar.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            if (this.WindowState == FormWindowState.Minimized)
            {
                HideToSystemBar();
            }
        }


        #endregion
    }
}
