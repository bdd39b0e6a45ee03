/*
 * Lists the installed site packs (CdpFile entries) as rows in listBox, keyed by site name in
 * dataRowsDict, and lets the user pick which sites to load, check for pack updates and download
 * them. The constructor builds the rows; OnLoad snapshots row states, marks them Checking and
 * starts CheckAllItemsUpdate on a thread-pool thread. The list box's per-row check and update
 * events also run on pool threads. Pool threads change the UI through SafeUpdate, which marshals
 * to the UI thread and does nothing once isClosing is set. OK saves the selection to Config;
 * Cancel either exits the application during startup or trims Config and loads sites.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using WelreZa.Plugin;
using System.IO;
using System.Threading;
using WelreZa.Configuration;
using WelreZa.Utilities;
using WelreZa.Core.Model;
using WelreZa.UI.Controllers;
using WelreZa.UI.Next;

namespace WelreZa.UI
{
    public partial class SiteManagerForm : Form
    {
        #region 成员

        /// <summary>
        /// Site name to row. One row per name; ResetListBoxDataRows keeps only the first row for a
        /// duplicate name, although every row is still added to the list box.
        /// </summary>
        private Dictionary<string, NCDownloadItemDataRow> dataRowsDict;
        /// <summary>
        /// Snapshots of Status and OperateStatus taken by InitializeChecking, only for rows whose
        /// operate status passes ValidStatus. They are read by RollBackChecking and by
        /// CheckAllItemsUpdate. Entries are overwritten per key and never removed.
        /// </summary>
        private Dictionary<string, string> dataRowsStatusBeforeCheckAll;
        private Dictionary<string, DownloadItemStatus> dataRowsOperateStatusBeforeCheckAll;

        /// <summary>
        /// loadOnClose decides whether OK loads the selected sites. appLoading makes Cancel and
        /// UpdateApplication exit the whole application.
        /// </summary>
        private bool loadOnClose,
            appLoading;

        private SitePackUpdateClient UpdateClient
        {
            // Read through SystemData.SiteManager on every access rather than cached.
            get { return UI.Controllers.SystemData.SiteManager.UpdateClient; }
        }

        private AutoResetEvent waiter = new AutoResetEvent(false);
        private object locker = new object();

        #endregion

        #region 构造函数

        public SiteManagerForm(bool loadOnClose)
        {
            // InitializeComponent must run before Initialize, because Initialize configures the
            // designer-created controls.
            this.loadOnClose = loadOnClose;
            InitializeComponent();

            Initialize();
        }

        #endregion

        #region 属性

        /// <summary>
        /// Set by the caller. When true, cancelling the dialog exits the application instead of
        /// loading sites.
        /// </summary>
        public bool AppLoading
        {
            get
            {
                return appLoading;
            }
            set
            {
                appLoading = value;
            }
        }

        #endregion

        #region 界面事件处理

        private void DisableCommands()
        {
            btnOK.Enabled = false;
        }

        private void EnableCommands()
        {
            btnOK.Enabled = true;
        }

        private void dataRow_StatusChanged(NCDownloadItemDataRow row, string status)
        {
            // Status changes raised while rows are built and first marked Checking are ignored.
            // Recounting starts once OnLoad has set loaded.
            if (!loaded)
            {
                return;
            }

            UpdateSubtitle();
        }

        private void listBox_ItemCheckUpdateEvent(NCDownloadItemDataRow dataRow, Action<DownloadCheckEventArg> action)
        {
            // OK stays disabled until the result callback below runs. If action is null, nothing
            // in this method re-enables OK.
            DisableCommands();

            ThreadPool.QueueUserWorkItem((o) =>
                {
                    // The outcomes, in order: null info means a connection message with status
                    // "已是最新"; HasNewVersion with a RequiredVersion above the assembly version of
                    // Comic gives UnSupport; any other new version gives "发现新版"; otherwise the
                    // result is IsLatest with "已是最新". Any exception, including a malformed version
                    // string, ends in "已是最新" too.
                    DownloadCheckEventArg arg = null;
                    try
                    {
                        arg = new DownloadCheckEventArg();
                        SafeUpdate(() => { dataRow.Status = "检查中.."; System.Windows.Forms.Application.DoEvents(); });
                        // Column 0 holds the site name, as every row constructor in this class
                        // fills it.
                        string siteName = dataRow.Datas[0];
                        SitePackItemUpdateInfo updateInfo = UpdateClient.QueryItemUpdateInfo(siteName);
                        if (updateInfo != null)
                        {
                            if (updateInfo.HasNewVersion)
                            {
                                arg.IsLatest = false;
                                Version updateVersion = new Version(updateInfo.RequiredVersion);
                                Version applicationVersion = typeof(Comic).Assembly.GetName().Version;
                                // Example: RequiredVersion "2.1.0" against an application version
                                // of 2.0.5 gives CompareTo > 0, so this build cannot load the new
                                // pack.
                                if (updateVersion.CompareTo(applicationVersion) > 0)
                                {
                                    arg.UnSupport = true;
                                    // A Waiting row has no local file; those rows are the
                                    // server-only packs that CheckAllItemsUpdate adds.
                                    if (dataRow.OperateStatus == DownloadItemStatus.Waiting)
                                    {
                                        arg.StatusText = "新站点包";
                                    }
                                    else
                                    {
                                        arg.StatusText = "发现新版";
                                    }
                                }
                                else
                                {
                                    arg.StatusText = "发现新版";
                                }
                            }
                            else
                            {
                                arg.IsLatest = true;
                                arg.StatusText = "已是最新";
                            }
                        }
                        else
                        {
                            MessageBox.Show("无法连接更新服务器，检查失败！");
                            arg.StatusText = "已是最新";
                        }
                    }
                    catch
                    {
                        MessageBox.Show("出现未知错误，检查失败！");
                        arg.StatusText = "已是最新";
                    }
                    if (action != null)
                    {
                        SafeUpdate(() =>
                        {
                            // The callback runs on the UI thread together with re-enabling OK, so
                            // the list box sees the result before commands come back.
                            action(arg);
                            EnableCommands();
                            System.Windows.Forms.Application.DoEvents();
                        });
                    }
                    SafeUpdate(() =>
                        {
                            UpdateSubtitle();

                        });
                });
        }

        /// <summary>
        /// Downloads and installs one pack on a pool thread. The progress and error callbacks come
        /// from the list box and are used to report back to the row. progress(0) is called directly
        /// on the pool thread, not through SafeUpdate.
        /// </summary>
        private void listBox_ItemUpdateEvent(NCDownloadItemDataRow dataRow, Action<int> progress, Action error)
        {
            ThreadPool.QueueUserWorkItem((o) =>
            {
                progress(0);
                SafeUpdate(() =>
                    {
                        // 正在更新..
                        this.Cursor = System.Windows.Forms.Cursors.AppStarting;
                        DisableCommands();
                    });

                string siteName = dataRow.Datas[0];

                // The update info is fetched here, outside the try. A null result makes the
                // RequiredVersion access below throw, and the catch turns that into the error
                // path.
                SitePackItemUpdateInfo updateInfo = UpdateClient.GetItemUpdateInfo(siteName);
                try
                {
                    Version updateVersion = new Version(updateInfo.RequiredVersion);
                    Version applicationVersion = Config.Version;
                    // Compared against Config.Version here, whereas the per-row check compares
                    // against the assembly version of Comic.
                    if (updateVersion.CompareTo(applicationVersion) > 0)
                    {
                        // 需要更新应用程序
                        string tip = GetUnSupportVersionTip(siteName);
                        // Declining the prompt still ends in error(), so the row leaves its
                        // updating state either way.
                        if (MessageBox.Show(tip, "站点包更新提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
                        {
                            this.UpdateApplication();
                        }
                        SafeUpdate(() =>
                            {
                                UpdateSubtitle();
                                error();

                                EnableCommands();
                                this.Cursor = System.Windows.Forms.Cursors.Default;
                            });
                        return;
                    }
                }
                catch
                {
                    SafeUpdate(() =>
                    {
                        UpdateSubtitle();
                        error();

                        EnableCommands();
                        this.Cursor = System.Windows.Forms.Cursors.Default;
                    });
                    return;
                }

                // Reported progress is shifted down by one and clamped at 0, for example 1→0,
                // 50→49 and 100→99. Only ProcessDownloadedItem reports 100, after the pack is
                // installed. Both callbacks do nothing once the form is closing.
                UpdateClient.DownloadItem(siteName, (int percentage) =>
                {
                    if (!isClosing)
                    {
                        SafeUpdate(() =>
                            {
                                var shown = percentage - 1;
                                shown = shown > 0 ? shown : 0;
                                progress(shown);
                            });
                    }
                }, (bool finished, string savePath) =>
                {
                    if (!isClosing)
                    {
                        ProcessDownloadedItem(dataRow, siteName, finished, savePath, progress, error);

                        SafeUpdate(() =>
                        {
                            EnableCommands();
                            this.Cursor = System.Windows.Forms.Cursors.Default;
                        });
                    }
                });
            });
        }

        private void cbChooseAll_CheckedChanged(object sender, EventArgs e)
        {
            // Guard pairing. dataRowSelectedChanging marks the programmatic Checked change made by
            // dataRow_SelectedChanged, which must not be pushed back onto the rows.
            // cbChooseAllChanging stops the rows' SelectedChanged events, raised by the loop
            // below, from recomputing this box.
            if (dataRowSelectedChanging)
            {
                return;
            }
            cbChooseAllChanging = true;
            if (cbChooseAll.Checked && SystemData.SiteManager.CDPFiles.Count() == 0)
            {
                // Unchecking re-enters this handler with Checked false. It finds no CdpFile-backed
                // rows to change and clears cbChooseAllChanging before the message box shows.
                cbChooseAll.Checked = false;
                MessageBox.Show("没有可用的站点包！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                cbChooseAllChanging = false;
                return;
            }
            listBox.BeginUpdate();
            foreach (NCDownloadItemDataRow item in listBox.Items)
            {
                // Only rows backed by an installed CdpFile are toggled. Server-only "新站点包" rows
                // keep their own selection.
                if (SystemData.SiteManager.CDPFiles.Any(f => f.Header.SiteName == item.Datas[0]))
                {
                    item.Selected = cbChooseAll.Checked;
                }
            }
            listBox.EndUpdate();
            cbChooseAllChanging = false;
        }

        private void llbCheckUpdate_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            CheckAllItemsUpdate();
        }

        private void llbImportSitePack_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // A cancelled or empty file dialog skips the refresh and the re-check.
            if (!ImportSitePackToSiteFolds())
            {
                return;
            }

            // Rescans the sites folder so that imported files become CdpFiles. The next
            // CheckAllItemsUpdate then adds rows for them.
            UI.Controllers.SystemData.SiteManager.RefreshCdpAndSites(WelreZa.Configuration.Config.SitesFolder);
            CheckAllItemsUpdate();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // OK is ignored until OnLoad has finished. Enter also routes here through
            // ProcessCmdKey.
            if (!loaded)
            {
                return;
            }
            btnCancel.Enabled = false;
            // isClosing is set before the selection check so that background SafeUpdate calls stop
            // touching the form. It is reset if the user must pick again.
            isClosing = true;
            if (listBox.SelectedItemCount == 0)
            {
                MessageBox.Show(this, "请至少选择一个网站", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                btnCancel.Enabled = true;
                isClosing = false;
                return;
            }
            SaveSitePackToConfig();
            this.Visible = false;
            // Loading runs synchronously on the UI thread with a busy cursor, after the form is
            // hidden.
            if (loadOnClose)
            {
                this.Cursor = Cursors.AppStarting;
                SystemData.SiteManager.LoadSelectedSites();
                this.Cursor = Cursors.Default;
            }
            // Setting DialogResult closes a modal form. OnClosing then sees isClosing already set
            // and skips the cancel path.
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
        }
        private void btnCancel_Click(object sender, EventArgs e)
        {
            Console.WriteLine("Canceling...");
            // Before load, cancel does nothing. A close triggered through OnClosing then proceeds
            // without touching Config.
            if (!loaded)
            {
                return;
            }
            btnOK.Enabled = false;
            isClosing = true;
            // During application startup, cancelling quits the program. Errors from closing the
            // logger are swallowed so that Exit still runs.
            if (appLoading)
            {
                try
                {
                    SystemData.UserActivitiesLogger.Close();
                }
                catch
                {
                }

                Application.Exit();
            }
            else
            {
                // Config is trimmed before LoadSelectedSites, so loading uses the pruned list.
                UpdateSitesToLoad();
                SystemData.SiteManager.LoadSelectedSites();
                this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            }
        }

        #endregion

        #region 私有方法

        /// <summary>
        /// Marshals action to the form's UI thread with Invoke, which blocks the pool thread until
        /// the action runs. Once isClosing is set, it drops the action. Every exception, including
        /// those thrown by action itself, is swallowed, so failures inside wrapped UI code are
        /// silent.
        /// </summary>
        private void SafeUpdate(Action action)
        {
            try
            {
                if (isClosing)
                {
                    return;
                }
                if (this != null && this.InvokeRequired)
                {
                    this.Invoke(new Action(() =>
                        {
                            if (action != null)
                            {
                                action();
                            }
                        }));
                }
                else
                {
                    if (action != null)
                    {
                        action();
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Same as the other overload, but it marshals through ctl's own thread instead of the
        /// form's. CheckAllItemsUpdate uses it to create rows on the list box's thread.
        /// </summary>
        private void SafeUpdate(System.Windows.Forms.Control ctl, Action action)
        {
            try
            {
                if (isClosing)
                {
                    return;
                }
                if (ctl.InvokeRequired)
                {
                    ctl.Invoke(new Action(() =>
                    {
                        if (action != null)
                        {
                            action();
                        }
                    }));
                }
                else
                {
                    if (action != null)
                    {
                        action();
                    }
                }
            }
            catch
            {
            }
        }
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);
            // A close started other than by OK or Cancel, such as the title-bar button, goes
            // through the cancel logic.
            if (!isClosing)
            {
                btnCancel_Click(this, e);
            }
        }
        /// <summary>
        /// This override is empty and does not call base.OnShown, so handlers subscribed to Shown
        /// are not raised.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
        }
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Pumps pending messages so the form can paint before the checking state is applied.
            Application.DoEvents();

            if (!hasChecking)
            {
                // Snapshot and Checking marks are applied synchronously here. For that reason
                // CheckAllItemsUpdate is told not to repeat them.
                InitializeChecking();
                CheckAllItemsUpdate(true);
                hasChecking = true;
                // OK is enabled right away, but the background check disables it when it starts
                // and re-enables it when it finishes.
                btnOK.Enabled = true; 
            }

            loaded = true;
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
            System.Drawing.Bitmap banner = WelreZa.UI.Resource.banner;
            // The banner is drawn at the top-right, 5 pixels down, on each background paint.
            e.Graphics.DrawImage(banner, this.ClientRectangle.Width - banner.Width, 5, banner.Width, banner.Height);
        }
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Enter and Escape are intercepted at form level, so they trigger OK or Cancel
            // whichever control has focus.
            if (keyData == Keys.Enter)
            {
                btnOK_Click(this, new EventArgs());
                return true;
            }
            else if (keyData == Keys.Escape)
            {
                btnCancel_Click(this, new EventArgs());
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// 初始化
        /// </summary>
        private void Initialize()
        {
            // OK stays disabled until OnLoad runs.
            btnOK.Enabled = false;

            lbTitle.ForeColor = System.Drawing.Color.Green;
            lbUpdateTip.Text = "没有可用的更新";
            lbUpdateTip.ForeColor = NCColorTable.Instance.UpdateTipAll;

            dataRowsDict = new Dictionary<string, NCDownloadItemDataRow>();
            dataRowsStatusBeforeCheckAll = new Dictionary<string, string>();
            dataRowsOperateStatusBeforeCheckAll = new Dictionary<string, DownloadItemStatus>();

            listBox.ItemHeight = 35;
            listBox.SetColumnCaptions(new string[] { "名称", "更新时间", "漫画数"});
            // Handlers are attached before the rows are built; each row raises these events to
            // this form.
            listBox.ItemCheckUpdateEvent += new Action<NCDownloadItemDataRow, Action<DownloadCheckEventArg>>(listBox_ItemCheckUpdateEvent);
            listBox.ItemUpdateEvent += new Action<NCDownloadItemDataRow, Action<int>, Action>(listBox_ItemUpdateEvent);
            // ResetSetCheckBox reads dataRowsDict, so it must run after the rows are built.
            ResetListBoxDataRows();
            ResetSetCheckBox();
        }

        /// <summary>
        /// 重置CheckBox控件
        /// </summary>
        private void ResetSetCheckBox()
        {
            cbDontShowAgain.Checked = Config.Instance.SiteListNotToShowAtRun;

            // The select-all box starts unchecked. Assigning false raises no event, and assigning
            // true only re-selects rows that are already selected.
            if (dataRowsDict.Count == 0)
            {
                cbChooseAll.Checked = false;
                return;
            }
            // Example: rows A, B and C all have files and C is unselected, which gives false. With
            // no file-backed rows, All over an empty set gives true.
            cbChooseAll.Checked = dataRowsDict.Where(kv => SystemData.SiteManager.CDPFiles.Any(f => f.Header.SiteName == kv.Key)).All(kv => kv.Value.Selected);
        }

        /// <summary>
        /// 重置ListBox中的数据行
        /// </summary>
        private void ResetListBoxDataRows()
        {
            // Rebuilds every row from SiteManager.Instance.CDPFiles. The columns are name, short
            // update time and comic count, and the initial selection comes from the saved
            // SitesToLoad.
            listBox.BeginUpdate();
            listBox.ClearDataRows();
            dataRowsDict.Clear();
            foreach (CdpFile cf in SiteManager.Instance.CDPFiles)
            {
                NCDownloadItemDataRow dataRow = new NCDownloadItemDataRow(IsItemLastSelected(cf.Header.SiteName),
                    new string[] { cf.Header.SiteName, StringHelper.ToUniversalShortTimeString(cf.Header.UpdateTime), cf.Header.ComicsCount.ToString() });
                dataRow.StatusChanged += new Action<NCDownloadItemDataRow, string>(dataRow_StatusChanged);
                dataRow.SelectedChanged += new Action<NCDownloadItemDataRow, bool>(dataRow_SelectedChanged);
                if (!dataRowsDict.ContainsKey(cf.Header.SiteName))
                {
                    dataRowsDict.Add(cf.Header.SiteName, dataRow);
                }
                listBox.AddDataRow(dataRow);
                // The operate status is set after the row is added to the list box.
                dataRow.OperateStatus = DownloadItemStatus.ReadyToCheck;
            }
            listBox.EndUpdate();
        }

        private bool cbChooseAllChanging = false;
        private bool dataRowSelectedChanging = false;

        private void dataRow_SelectedChanged(NCDownloadItemDataRow row, bool selected)
        {
            if (cbChooseAllChanging)
            {
                return;
            }
            dataRowSelectedChanging = true;
            // Recomputed the same way as in ResetSetCheckBox. The flag stops
            // cbChooseAll_CheckedChanged from pushing this value back onto every row.
            cbChooseAll.Checked = dataRowsDict
                    .Where(kv => SystemData.SiteManager.CDPFiles.Any(f => f.Header.SiteName == kv.Key))
                        .All(kv => kv.Value.Selected);
            dataRowSelectedChanging = false;
        }

        private string GetUnSupportVersionTip(string siteName)
        {
            return string.Format("您当前使用的版本无法载入选中的站点包《{0}》，是否立即更新软件？", siteName);
        }
        
        /// <summary>
        /// 判断某站点包是否被上次选中用于加载
        /// </summary>
        /// <param name="siteName"></param>
        /// <returns></returns>
        private bool IsItemLastSelected(string siteName)
        {
            // No saved list, or an empty one, selects every pack. Otherwise only the saved names
            // are selected; for example, saved [A] with packs A and B selects A only.
            if (Config.SitesToLoad == null)
            {
                return true;
            }
            if (Config.SitesToLoad.Count == 0)
            {
                return true;
            }
            if (Config.SitesToLoad.Contains(siteName))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 将选择的站点包设置更新到配置文件中
        /// </summary>
        private void SaveSitePackToConfig()
        {
            // Replaces the saved list with the first-column names of the selected rows. Selected
            // server-only rows are included.
            Config.SitesToLoad = listBox.SelectedItems.Select(row => row.Datas[0]).ToList();
            Config.Instance.SiteListNotToShowAtRun = cbDontShowAgain.Checked;
            Config.SaveConfig();
        }

        /// <summary>
        /// 从配置文件中删除未被选中用于加载的站点包
        /// </summary>
        private void UpdateSitesToLoad()
        {
            // Keeps only the previously saved names that still appear as rows; current selections
            // are not added. Example: saved [A, B, X] with rows A, B and C gives [A, B]. If the
            // result is empty, IsItemLastSelected later selects every pack.
            var oldSites = Config.SitesToLoad;
            Config.SitesToLoad = (from row in listBox.Items
                                           select row.Datas[0]).Where(siteName => oldSites.Contains(siteName
                                               )).ToList();
            Config.SaveConfig();
        }

        /// <summary>
        /// 导入站点包到站点包目录
        /// </summary>
        /// <returns></returns>
        private bool ImportSitePackToSiteFolds()
        {
            // Returns false only when the dialog is cancelled or returns no files. It returns true
            // even if every file fails validation.
            if (openCdpDialog.ShowDialog(this) != System.Windows.Forms.DialogResult.OK || openCdpDialog.FileNames == null || openCdpDialog.FileNames.Length == 0)
            {
                return false;
            }
            foreach (var fileName in openCdpDialog.FileNames)
            {
                // This is the file name with its extension, not the pack header's SiteName. It is
                // used both as the copy target name and in the messages.
                string siteName = Path.GetFileName(fileName);
                // Each file is validated by CdpLoader. The done callback copies it into
                // SitesFolder, overwriting an existing file. The error callback reports a bad
                // format, and the version callback offers to update the application.
                CdpLoader.LoadFromFile(fileName,
                (done) =>
                {
                    string newFileName = Path.Combine(Config.SitesFolder, siteName);
                    FileHelper.Copy(fileName, newFileName, true);
                    MessageBox.Show("站点包：《" + siteName + "》导入成功!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                },
                (error) =>
                    {
                        MessageBox.Show("您选择的站点包：《" + siteName + "》格式错误， 未能导入!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }, (version) =>
                    {
                        string tip = GetUnSupportVersionTip(siteName);
                        if (MessageBox.Show(tip, "站点包更新提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
                        {
                            this.UpdateApplication();
                        }
                    });
            }
            SafeUpdate(() =>
            {
                UpdateSubtitle();
            });
            return true;
        }

        /// <summary>
        /// Only rows in these three states get a snapshot. Rows already in another state, such as
        /// Checking, keep the Checking mark after a rollback.
        /// </summary>
        private bool ValidStatus(DownloadItemStatus status)
        {
            if (status == DownloadItemStatus.Downloadable ||
                status == DownloadItemStatus.ReadyToCheck || 
                status == DownloadItemStatus.Waiting)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Makes the automatic check in OnLoad run only once per form instance.
        /// </summary>
        private bool hasChecking;
        /// <summary>
            /// 初始化检查更新
        /// </summary>
        private void InitializeChecking()
        {
            // Every row is marked Checking, but only valid states are recorded, so rollback
            // restores just those rows.
            listBox.BeginUpdate();
            foreach (KeyValuePair<string, NCDownloadItemDataRow> item in dataRowsDict)
            {
                if (ValidStatus(item.Value.OperateStatus))
                {
                    dataRowsStatusBeforeCheckAll[item.Key] = item.Value.Status;
                    dataRowsOperateStatusBeforeCheckAll[item.Key] = item.Value.OperateStatus;
                }
                item.Value.OperateStatus = DownloadItemStatus.Checking;
            }
            listBox.EndUpdate();
            Application.DoEvents();
        }
        /// <summary>
        /// 回撤检查更新操作
        /// </summary>
        private void RollBackChecking()
        {
            // Restores rows that have a snapshot and leaves the others as they are. It is used
            // when the update server cannot be reached.
            listBox.BeginUpdate();
            foreach (KeyValuePair<string, NCDownloadItemDataRow> kv in dataRowsDict)
            {
                if (dataRowsOperateStatusBeforeCheckAll.ContainsKey(kv.Key))
                {
                    kv.Value.OperateStatus = dataRowsOperateStatusBeforeCheckAll[kv.Key];
                }
                if (dataRowsStatusBeforeCheckAll.ContainsKey(kv.Key))
                {
                    kv.Value.Status = dataRowsStatusBeforeCheckAll[kv.Key];
                }
            }
            listBox.EndUpdate();
            Application.DoEvents();
        }
        /// <summary>
        /// loaded becomes true at the end of OnLoad and enables OK, Cancel and status tracking.
        /// isClosing, set by OK or Cancel, turns SafeUpdate and the download callbacks into no-ops.
        /// </summary>
        private bool loaded,
            isClosing;

        private void UpdateSubtitle()
        {
            if (dataRowsDict == null || dataRowsDict.Count == 0)
            {
                return;
            }
            // Counts rows whose status contains "发现更新" or "新站点包". Example: two "发现更新" rows and one
            // "新站点包" row give "共3个站点包有更新".
            int count = dataRowsDict.Where(r => r.Value.Status.Contains("发现更新") || r.Value.Status.Contains("新站点包")).Count();
            lbUpdateTip.Text = string.Format("共{0}个站点包有更新", count);
            Application.DoEvents();
        }

        /// <summary>
        /// 检查所有站点更新
        /// </summary>
        private void CheckAllItemsUpdate(bool hasInitializing = false)
        {
            // Callers that already ran InitializeChecking on the UI thread pass true, as OnLoad
            // does.
            if (!hasInitializing)
            {
                SafeUpdate(() =>
                    {
                        InitializeChecking();
                    });
            }

            // The whole check runs on a pool thread, and every UI change goes through SafeUpdate.
            // OK is disabled for the duration.
            ThreadPool.QueueUserWorkItem((o) =>
            {
                SafeUpdate(() =>
                {
                    this.Cursor = Cursors.AppStarting;
                    btnOK.Enabled = false;
                });

                foreach (CdpFile cf in SiteManager.Instance.CDPFiles)
                {
                    string siteName = cf.Header.SiteName;
                    // Existing rows get refreshed date and count columns. Packs without a row,
                    // such as freshly imported ones, get a new selected-by-config row instead.
                    if (dataRowsDict.ContainsKey(siteName))
                    {
                        NCDownloadItemDataRow dataRow = dataRowsDict[siteName];
                        dataRow.SetData(1, StringHelper.ToUniversalShortTimeString(cf.Header.UpdateTime));
                        dataRow.SetData(2, cf.Header.ComicsCount.ToString());
                    }
                    else
                    {
                        SafeUpdate(listBox, () =>
                        {
                            NCDownloadItemDataRow newRow = new NCDownloadItemDataRow(IsItemLastSelected(cf.Header.SiteName),
                            new string[] { cf.Header.SiteName, StringHelper.ToUniversalShortTimeString(cf.Header.UpdateTime), cf.Header.ComicsCount.ToString() });

                            newRow.StatusChanged += new Action<NCDownloadItemDataRow, string>(dataRow_StatusChanged);
                            newRow.SelectedChanged += new Action<NCDownloadItemDataRow, bool>(dataRow_SelectedChanged);

                            dataRowsDict.Add(cf.Header.SiteName, newRow);
                            listBox.AddDataRow(newRow);

                            newRow.OperateStatus = DownloadItemStatus.ReadyToCheck;
                        });
                    }
                }
                // A null result is treated as an unreachable server. That path rolls back the
                // snapshot and restores the cursor and OK.
                List<SitePackItemUpdateInfo> items = UpdateClient.QueryItemUpdateInfos();
                if (items == null)
                {
                    MessageBox.Show("无法连接更新服务器，检查失败!");
                    SafeUpdate(() =>
                    {
                        try
                        {
                            RollBackChecking();

                            this.Cursor = Cursors.Default;
                            btnOK.Enabled = true;
                        }
                        catch (Exception)
                        {
                        }
                    });
                    EndUpdateListBox();
                    return;
                }

                // Keyed by Name so that each site has one server result.
                var updateItems = items.ToDictionary(ev => ev.Name);

                SafeUpdate(() =>
                {
                    listBox.BeginUpdate();
                });

                // Every name the server returned is recorded, including names the loop skips. The
                // final pass then resets only the rows the server never mentioned.
                List<string> updatedSiteNames = new List<string>();
                foreach (var kv in updateItems)
                {
                    string siteName = kv.Key;
                    SitePackItemUpdateInfo updateItem = kv.Value;

                    updatedSiteNames.Add(siteName);
                    // A pack with both a row and an installed file becomes Downloadable with
                    // "发现更新", or ReadyToCheck with "已是最新".
                    if (dataRowsDict.ContainsKey(siteName) &&
                        SiteManager.Instance.CDPFiles.Any(file => file.Header.SiteName == siteName))
                    {
                        NCDownloadItemDataRow dataRow = dataRowsDict[siteName];

                        if (updateItem.HasNewVersion)
                        {
                            SafeUpdate(() =>
                            {
                                dataRow.OperateStatus = DownloadItemStatus.Downloadable;
                                dataRow.Status = "发现更新";
                            });
                        }
                        else
                        {
                            SafeUpdate(() =>
                                {
                                    dataRow.OperateStatus = DownloadItemStatus.ReadyToCheck;
                                    dataRow.Status = "已是最新";
                                });
                        }
                    }
                    else if (updateItem.HasNewVersion)
                    {
                        // This is a server-only pack with a new version. The row is unselected and
                        // has empty date and count columns.
                        NCDownloadItemDataRow dataRow = new NCDownloadItemDataRow(false, new string[] { siteName, "", "" });
                        dataRow.StatusChanged += new Action<NCDownloadItemDataRow, string>(dataRow_StatusChanged);
                        dataRow.SelectedChanged += new Action<NCDownloadItemDataRow, bool>(dataRow_SelectedChanged);
                        SafeUpdate(() =>
                        {
                            // The key is checked again on the UI thread. A row that already exists
                            // without a file, for example one added as "新站点包" by an earlier check,
                            // gets its snapshot restored instead of being added twice.
                            if (!dataRowsDict.ContainsKey(updateItem.Name))
                            {
                                dataRowsDict.Add(updateItem.Name, dataRow);
                                listBox.AddDataRow(dataRow);
                                dataRow.OperateStatus = DownloadItemStatus.Waiting;
                                dataRow.Status = "新站点包";
                            }
                            else
                            {
                                if (dataRowsDict.ContainsKey(updateItem.Name))
                                {
                                    dataRow = dataRowsDict[updateItem.Name];
                                }
                                if (dataRowsOperateStatusBeforeCheckAll.ContainsKey(updateItem.Name))
                                {
                                    dataRow.OperateStatus = dataRowsOperateStatusBeforeCheckAll[updateItem.Name];
                                }
                                if (dataRowsStatusBeforeCheckAll.ContainsKey(updateItem.Name))
                                {
                                    dataRow.Status = dataRowsStatusBeforeCheckAll[updateItem.Name];
                                }
                            }
                        });
                    }
                }

                // Rows the server did not list are shown as up to date.
                foreach (var kv in dataRowsDict)
                {
                    if (!updatedSiteNames.Contains(kv.Key))
                    {
                        var dataRow = kv.Value;
                        SafeUpdate(() =>
                        {
                            dataRow.Status = "已是最新";
                            dataRow.OperateStatus = DownloadItemStatus.ReadyToCheck;
                        });
                    }
                }
                // Closes the BeginUpdate issued above through the UI thread.
                EndUpdateListBox();
                SafeUpdate(() =>
                {
                    // The subtitle is recounted only after all row statuses are final.
                    UpdateSubtitle();
                    this.Cursor = Cursors.Default;
                    btnOK.Enabled = true;
                });
            });
        }

        private void EndUpdateListBox()
        {
            // Runs EndUpdate on the list box's own thread. It is also called on the failure path
            // above.
            SafeUpdate(() =>
            {
                if (listBox.InvokeRequired)
                {
                    listBox.Invoke(new Action(() => { listBox.EndUpdate(); }));
                }
                else
                {
                    listBox.EndUpdate();
                }
            });
        }

        private void UpdateApplication()
        {
            SettingsForm.UpdateApplication();
            // During startup the application exits after starting the update.
            if (this.AppLoading)
            {
                Application.Exit();
            }
        }

        /// <summary>
        /// Completes a download. An unfinished download or any failure calls error(). A finished
        /// one is validated with CdpLoader; on success the pack is installed and the row's columns
        /// are refreshed from the installed CdpFile, then progress is set to 100. The subtitle is
        /// recounted in every case.
        /// </summary>
        private void ProcessDownloadedItem(NCDownloadItemDataRow dataRow, string siteName, bool finished, string savePath, Action<int> progress, Action error)
        {
            if (finished)
            {
                try
                {
                    CdpLoader.LoadFromFile(savePath, (done) =>
                    {
                        SafeUpdate(() =>
                            {
                                UpdateClient.InstallItem(siteName);
                                CdpFile file = SystemData.SiteManager.GetCdpFile(siteName);
                                dataRow.SetData(2, file.Header.ComicsCount.ToString());
                                dataRow.SetData(1, StringHelper.ToUniversalShortTimeString(file.Header.UpdateTime));
                                progress(100);
                            });
                    },
                    (loadError) =>
                    {
                        SafeUpdate(() =>
                            {
                                error();
                            });
                        string tip = "站点包：" + siteName + "无效，未导入。";
                        string caption = "错误";
                        MessageBox.Show(tip, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }, (version) =>
                    {
                        SafeUpdate(() =>
                        {
                            error();
                        });
                        // Unlike the import path, this prompt includes the version reported by the
                        // loader.
                        string tip = "该站点包：" + siteName + " 仅支持" + version + "以上版本的漫画下载器，是否立即更新漫画下载器？";
                        string caption = "站点包更新提示";
                        if (MessageBox.Show(tip, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
                        {
                            UpdateApplication();
                        }
                    });
                }
                catch
                {
                    SafeUpdate(() =>
                    {

                        error();
                    });
                }
                finally
                {
                    // Runs even when loading throws, so the update count reflects the new row
                    // state.
                    SafeUpdate(() =>
                    {
                        UpdateSubtitle();
                    });
                }
            }
            else
            {
                SafeUpdate(() =>
                    {
                        error();
                        UpdateSubtitle();
                    });
            }
        }
        #endregion
    }
}
