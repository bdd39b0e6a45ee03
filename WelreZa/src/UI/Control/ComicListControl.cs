/*
 * A WinForms control that lists comics in a virtual list box, with a search box and three radio
 * buttons choosing all comics, downloaded ones or favorites. InitComics copies the site manager's
 * comics into three group lists, and Bind filters the checked group by the search text into
 * _currentComics, which the draw, tooltip, selection and key handlers all index by row. Switching
 * groups saves the outgoing group's selected comic and scroll position and restores the incoming
 * group's. Typing restarts a 300 ms one-shot timer whose handler rebinds and reselects the
 * previous comic. A counter keeps the loading icon up until HideLoading has matched each
 * ShowLoading, and SetForm must run before the sites button is clicked.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Timers;
using System.Windows.Forms;
using WelreZa.UI.Next;
using WelreZa.Configuration;
using WelreZa.Configuration.Enum;
using WelreZa.Configuration.Property;
using WelreZa.Core.Model;
using WelreZa.Utilities;
using WelreZa.UI.Controllers;
using WelreZa.Download.Extension;
using WelreZa.UI.Properties;
using ComicListRadioType = WelreZa.Configuration.Enum.ComicBlockType;

namespace WelreZa.UI.Control
{
    public sealed class ComicListControl : UserControl
    {
        #region Component Designer generated code
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox gbComic;
        private WelreZa.UI.Next.NCSearchTextBox tbSearch;
        private System.Windows.Forms.Button btnSites;
        private System.Windows.Forms.RadioButton rbCommon;
        private System.Windows.Forms.RadioButton rbAll;
        private WelreZa.UI.Next.NCVListBox lbComic;
        private System.Windows.Forms.RadioButton rbMarked;
        private System.Windows.Forms.PictureBox pbListLoading;
        private System.Windows.Forms.ToolTip ttComicName;

        /// <summary>
        /// Disposes the designer container, which holds the tooltip, then lets the base class
        /// dispose the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// lbComic.Count starts at 1 here and is replaced on the first Bind; rbAll starts checked,
        /// so All is the default group.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ComicListControl));
            this.gbComic = new System.Windows.Forms.GroupBox();
            this.pbListLoading = new System.Windows.Forms.PictureBox();
            this.rbMarked = new System.Windows.Forms.RadioButton();
            this.lbComic = new WelreZa.UI.Next.NCVListBox();
            this.btnSites = new System.Windows.Forms.Button();
            this.rbCommon = new System.Windows.Forms.RadioButton();
            this.rbAll = new System.Windows.Forms.RadioButton();
            this.tbSearch = new WelreZa.UI.Next.NCSearchTextBox();
            this.ttComicName = new System.Windows.Forms.ToolTip(this.components);
            this.gbComic.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbListLoading)).BeginInit();
            this.SuspendLayout();
            // 
            // gbComic
            // 
            this.gbComic.Controls.Add(this.pbListLoading);
            this.gbComic.Controls.Add(this.rbMarked);
            this.gbComic.Controls.Add(this.lbComic);
            this.gbComic.Controls.Add(this.btnSites);
            this.gbComic.Controls.Add(this.rbCommon);
            this.gbComic.Controls.Add(this.rbAll);
            this.gbComic.Controls.Add(this.tbSearch);
            this.gbComic.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.gbComic.Location = new System.Drawing.Point(4, 2);
            this.gbComic.Name = "gbComic";
            this.gbComic.Size = new System.Drawing.Size(200, 265);
            this.gbComic.TabIndex = 0;
            this.gbComic.TabStop = false;
            this.gbComic.Text = "漫画列表";
            // 
            // pbListLoading
            // 
            this.pbListLoading.BackColor = System.Drawing.SystemColors.Control;
            this.pbListLoading.ErrorImage = null;
            this.pbListLoading.Image = ((System.Drawing.Image)(resources.GetObject("pbListLoading.Image")));
            this.pbListLoading.InitialImage = null;
            this.pbListLoading.Location = new System.Drawing.Point(176, 0);
            this.pbListLoading.Name = "pbListLoading";
            this.pbListLoading.Size = new System.Drawing.Size(16, 16);
            this.pbListLoading.TabIndex = 6;
            this.pbListLoading.TabStop = false;
            // 
            // rbMarked
            // 
            this.rbMarked.AutoSize = true;
            this.rbMarked.Location = new System.Drawing.Point(96, 44);
            this.rbMarked.Name = "rbMarked";
            this.rbMarked.Size = new System.Drawing.Size(47, 16);
            this.rbMarked.TabIndex = 5;
            this.rbMarked.TabStop = true;
            this.rbMarked.Text = "收藏";
            this.rbMarked.UseVisualStyleBackColor = true;
            this.rbMarked.CheckedChanged += new System.EventHandler(this.rbMarked_CheckedChanged);
            // 
            // lbComic
            // 
            this.lbComic.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.lbComic.BackColor = System.Drawing.Color.White;
            this.lbComic.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.lbComic.Count = 1;
            this.lbComic.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.lbComic.FormattingEnabled = true;
            this.lbComic.ItemHeight = 16;
            this.lbComic.Location = new System.Drawing.Point(6, 66);
            this.lbComic.Name = "lbComic";
            this.lbComic.Size = new System.Drawing.Size(188, 192);
            this.lbComic.TabIndex = 4;
            this.lbComic.SelectedIndexChanged += new System.EventHandler(this.lbComic_SelectedIndexChanged);
            this.lbComic.MouseMove += new System.Windows.Forms.MouseEventHandler(this.lbComic_MouseMove);
            // 
            // btnSites
            // 
            this.btnSites.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnSites.Location = new System.Drawing.Point(6, 42);
            this.btnSites.Name = "btnSites";
            this.btnSites.Size = new System.Drawing.Size(40, 20);
            this.btnSites.TabIndex = 3;
            this.btnSites.Text = "站点";
            this.btnSites.UseVisualStyleBackColor = true;
            this.btnSites.Click += new System.EventHandler(this.btnSites_Click);
            // 
            // rbCommon
            // 
            this.rbCommon.AutoSize = true;
            this.rbCommon.Location = new System.Drawing.Point(145, 44);
            this.rbCommon.Name = "rbCommon";
            this.rbCommon.Size = new System.Drawing.Size(47, 16);
            this.rbCommon.TabIndex = 2;
            this.rbCommon.Text = "下载";
            this.rbCommon.UseVisualStyleBackColor = true;
            this.rbCommon.CheckedChanged += new System.EventHandler(this.rbCommon_CheckedChanged);
            // 
            // rbAll
            // 
            this.rbAll.AutoSize = true;
            this.rbAll.Checked = true;
            this.rbAll.Location = new System.Drawing.Point(49, 44);
            this.rbAll.Name = "rbAll";
            this.rbAll.Size = new System.Drawing.Size(47, 16);
            this.rbAll.TabIndex = 1;
            this.rbAll.TabStop = true;
            this.rbAll.Text = "全部";
            this.rbAll.UseVisualStyleBackColor = true;
            this.rbAll.CheckedChanged += new System.EventHandler(this.rbAll_CheckedChanged);
            // 
            // tbSearch
            // 
            this.tbSearch.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.None;
            this.tbSearch.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
            this.tbSearch.BackColor = System.Drawing.SystemColors.Window;
            this.tbSearch.BorderColor = System.Drawing.Color.Gray;
            this.tbSearch.BorderWidth = 1;
            this.tbSearch.ClearIcon = Resources.clear;
            this.tbSearch.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.tbSearch.FocusBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(143)))), ((int)(((byte)(171)))), ((int)(((byte)(227)))));
            this.tbSearch.InitText = "使用中文、拼音、缩写搜索漫画";
            this.tbSearch.Location = new System.Drawing.Point(6, 18);
            this.tbSearch.Name = "tbSearch";
            this.tbSearch.SearchIcon = Resources.search;
            this.tbSearch.SelectionStart = 0;
            this.tbSearch.Size = new System.Drawing.Size(188, 21);
            this.tbSearch.TabIndex = 0;
            this.tbSearch.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tbSearch_KeyDown);
            this.tbSearch.TextChanged += new System.EventHandler(this.tbSearch_TextChanged);
            // 
            // ComicListControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gbComic);
            this.Name = "ComicListControl";
            this.Size = new System.Drawing.Size(206, 271);
            this.gbComic.ResumeLayout(false);
            this.gbComic.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbListLoading)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

        #region Private Member
        /// <summary>
        /// System.Timers.Timer raises Elapsed off the UI thread by default, so timer_Elapsed wraps
        /// its work in UIUpdator.Run.
        /// </summary>
        readonly System.Timers.Timer _delay_search_timer = new System.Timers.Timer(300);

        private MainForm MainForm = null;

        /// <summary>
        /// Read only by Update: while true, Update skips its HideLoading call.
        /// </summary>
        private bool _isAnalysingComicList;

        /// <summary>
        /// Nesting depth of ShowLoading calls not yet matched by HideLoading; kept at zero or
        /// above.
        /// </summary>
        private int _loadingCount;

        /// <summary>
        /// Lets lbComic_MouseMove ignore repeated events at the same point, so the tooltip is not
        /// reset without real movement.
        /// </summary>
        private Point _lastMousePosition;
        #endregion

        #region Members
        /// <summary>
        /// Unfiltered list of the checked group, set by the Comics getter; Bind uses its count as
        /// the total in the group box title.
        /// </summary>
        private List<Comic> _comics;

        /// <summary>
        /// Filtered list on screen; list box row N is element N here, so it is replaced only in
        /// Bind, just before lbComic.Count.
        /// </summary>
        private List<Comic> _currentComics;
        // current GroupBox
        private ComicListRadioType _lastCheckComicsType;
        /// <summary>
        /// Group checked now, while _lastCheckComicsType holds the one checked before the latest
        /// switch and decides which slot UpdateLastSelectedComic writes.
        /// </summary>
        private ComicListRadioType _currentCheckComicsType;

        /// <summary>
        /// 保存最后选择的Comic,切换GroupBox之前调用
        /// </summary>
        private Comic _lastSelectedComicInAll;
        private Comic _lastSelectedComicInCommon;
        private Comic _lastSelectedComicInMarked;
        /// <summary>
        /// 保存最后ScrollTop
        /// </summary>
        private int _lastTopIndexInAll;
        private int _lastTopIndexInCommon;
        private int _lastTopIndexInMarked;

        /// <summary>
        /// Every read picks the checked group's list, runs SiteManager.Search with the search text
        /// and logs the query with its result count. If no radio is checked, _comics keeps its
        /// previous value; a null group list yields null.
        /// </summary>
        private List<Comic> Comics {
            get {
                if (rbAll.Checked) {
                    _comics = AllComics;
                }
                else if (rbCommon.Checked) {
                    _comics = CommonComics; ;
                }
                else if (rbMarked.Checked) {
                    _comics = MarkedComics;
                }

                if (_comics != null) {
                    var result = SystemData.SiteManager.Search(_comics, tbSearch.Text);

                    SystemData.UserActivitiesLogger.Search(tbSearch.Text, result.Count);
                    return result;
                }

                return null;
            }
        }

        /// <summary>
        /// Set by InitComics, which turns a null source into an empty list.
        /// </summary>
        List<Comic> AllComics {
            get;
            set;
        }

        List<Comic> CommonComics {
            get;
            set;
        }

        List<Comic> MarkedComics {
            get;
            set;
        }

        /// <summary>
        /// 独立接口向Config保存这个值时，在此interface中应该返回此值。
        /// </summary>
        public ComicListRadioType SelectedType {
            // Falls back to All when no radio is checked.
            get {
                if (rbAll.Checked) {
                    return ComicListRadioType.All;
                }
                if (rbMarked.Checked) {
                    return ComicListRadioType.Favorite;
                }
                if (rbCommon.Checked) {
                    return ComicListRadioType.Download;
                }

                return ComicListRadioType.All;
            }
        }

        /// <summary>
        /// _currentComics is captured first; comic stays null unless the delegate ran before Run
        /// returned and the selected index lies inside the list.
        /// </summary>
        public Comic SelectedComic
        {
            get {
                Comic comic = null;

                List<Comic> cl = _currentComics;
                UIUpdator.Run("comiclistcontrol.getselectedcomic", this, () =>
                {
                    if (lbComic.SelectedIndex >= 0 && lbComic.SelectedIndex < cl.Count) {
                        comic = cl[lbComic.SelectedIndex];
                    }
                });

                return comic;
            }
        }
        #endregion

        #region Comic List Radio Group Logic
        /// <summary>
        /// Called after the new radio is checked, so the old current group moves into
        /// _lastCheckComicsType and the current one is read from the radios.
        /// </summary>
        void UpdateLastCheckComicsType()
        {
            _lastCheckComicsType = _currentCheckComicsType;

            if (rbAll.Checked) {
                _currentCheckComicsType = ComicListRadioType.All;
            }
            else if (rbCommon.Checked) {
                _currentCheckComicsType = ComicListRadioType.Download;
            }
            else if (rbMarked.Checked) {
                _currentCheckComicsType = ComicListRadioType.Favorite;
            }
        }

        void UpdateLastSelectedComic()
        {
            switch (_lastCheckComicsType) {
                case ComicListRadioType.All:
                    // _currentComics still holds the old group's filtered list here, because
                    // InitComics has not rebound yet, so the selected index still points into the
                    // right list.
                    _lastSelectedComicInAll = GetSelectedComic(_currentComics);
                    _lastTopIndexInAll = lbComic.TopIndex;
                    break;
                case ComicListRadioType.Download:
                    _lastSelectedComicInCommon = GetSelectedComic(_currentComics);
                    _lastTopIndexInCommon = lbComic.TopIndex;
                    break;
                // Covers Favorite and any other value.
                default:
                    _lastSelectedComicInMarked = GetSelectedComic(_currentComics);
                    _lastTopIndexInMarked = lbComic.TopIndex;
                    break;
            }
        }

        Comic GetCurrentGroupLastSelectedComic()
        {
            Comic comic;

            switch (_currentCheckComicsType) {
                case ComicListRadioType.All:
                    comic = _lastSelectedComicInAll;
                    break;
                case ComicListRadioType.Download:
                    comic = _lastSelectedComicInCommon;
                    break;
                default:
                    comic = _lastSelectedComicInMarked;
                    break;
            }

            return comic;
        }

        int GetCurrentGroupLastTopIndex()
        {
            int index;

            switch (_currentCheckComicsType) {
                case ComicListRadioType.All:
                    index = _lastTopIndexInAll;
                    break;
                case ComicListRadioType.Download:
                    index = _lastTopIndexInCommon;
                    break;
                default:
                    index = _lastTopIndexInMarked;
                    break;
            }

            return index;
        }

        /// <summary>
        /// An empty list returns null without touching the list box.
        /// </summary>
        Comic GetSelectedComic(List<Comic> comics)
        {
            if (comics.Count == 0)
                return null;

            Comic comic = null;

            UIUpdator.Run("comiclistcontrol.LastSelectedComic", this, () =>
            {
                if (lbComic.SelectedIndex >= 0 && lbComic.SelectedIndex < comics.Count) {
                    comic = comics[lbComic.SelectedIndex];
                }
            });

            return comic;
        }
        #endregion

        /// <summary>
        /// 切換Comic時, 會call back上層, 讓上層決定如何處理.
        /// </summary>
        /// <param name="comic"></param>
        public delegate void SelectComicEventHandler(
            Comic comic);

        public event SelectComicEventHandler SelectedComicChangedEvent;

        public ComicListControl()
        {
            // ProfilingHelper brackets the designer setup and the timer setup so each can be timed
            // on its own.
            ProfilingHelper.Start("ComicListControl 1");
            InitializeComponent();
            ProfilingHelper.End("ComicListControl 1");

            ProfilingHelper.Start("ComicListControl 2");
            InitSearchTimer();
            ProfilingHelper.End("ComicListControl 2");

            lbComic.BorderStyle = BorderStyle.Fixed3D;
            // The list box is virtual, so each row's text comes from lbComic_DrawItem.
            lbComic.DrawItemEvent += lbComic_DrawItem;
        }

        /// <summary>
        /// 在主程式加入此Control時需要呼叫此方法以取得Form指標。
        /// </summary>
        public void SetForm(MainForm mainForm)
        {
            this.MainForm = mainForm;
        }

        #region Data Binding
        /// <summary>
        /// 将Comics List放入到AllComics List,Marked List里面
        /// </summary>
        public void InitComics()
        {
            var comics = SystemData.SiteManager.AllComics;

            // ToList gives the control its own list object, and a null source becomes an empty
            // list, so the filters below never see null.
            if (comics != null)
                AllComics = comics.ToList();
            else
                AllComics = new List<Comic>();

            // 上次浏览或下载时间由大到小排序
            CommonComics = AllComics.FindComicWithProperty(o => o.DownloadStatus != DownloadStatus.NotStarted)
                                             .OrderByDescending(o => o.GetLastDownloadTime())
                                             .ToList();

            // Favorites keep the order of AllComics.
            MarkedComics = AllComics.FindComicWithProperty(o => o.Favorite == ComicFavoriteStatus.Yes).ToList();

            Bind();
        }

        /// <summary>
        /// 顯示表示資料讀取中的圖示。
        /// </summary>
        public void ShowLoading()
        {
            // The sites button is disabled while anything is loading, so a site reload cannot
            // start over another load.
            _loadingCount++;

            pbListLoading.Visible = true;
            btnSites.Enabled = false;
        }

        /// <summary>
        /// 隱藏表示資料讀取中的圖示。
        /// </summary>
        public void HideLoading()
        {
            // Example: two ShowLoading calls make the count 2; the first HideLoading leaves 1 and
            // the icon stays, the second reaches 0 and hides it. An extra call at 0 keeps it at 0.
            if (_loadingCount > 0)
                _loadingCount--;
            if (_loadingCount != 0)
                return;

            pbListLoading.Visible = false;
            btnSites.Enabled = true;
        }

        /// <summary>
        /// 將控制項的漫畫選擇設定為下一部.
        /// </summary>
        public void SelectNext()
        {
            if (lbComic.Count <= 0)
                return;

            var cl = _currentComics;
            // Wraps around: with 5 rows and row 4 selected, (4+1)%5 gives row 0; with no selection
            // (-1) it also gives row 0.
            int index = (lbComic.SelectedIndex + 1) % cl.Count;
            if (index >= 0)
                lbComic.SelectedIndex = index;
            else
                lbComic.SelectedIndex = 0;
        }

        /// <summary>
        /// 讓控制項把指定的漫畫設為選取.
        /// </summary>
        /// <param name="comic">
        /// 要選取的漫畫.
        /// </param>
        public void SetSelectedComic(Comic comic)
        {
            if (lbComic.Count <= 0)
            {
                return;
            }
            // A null comic or null PageUrl selects the first row.
            if (comic == null || comic.PageUrl == null)
            {
                lbComic.SelectedIndex = 0;
                return;
            }

            var cl = _currentComics;
            // Matches by PageUrl rather than by object, so a comic held in Config or taken from
            // another group still finds its row; with no match the first row is selected.
            var match = cl.FirstOrDefault(o => o.PageUrl.Equals(comic.PageUrl));
            var matchIndex = cl.IndexOf(match);
            if (matchIndex >= 0)
                lbComic.SelectedIndex = matchIndex;
            else
                lbComic.SelectedIndex = 0;
        }

        /// <summary>
        /// 根据配置来选择Radio状态
        /// </summary>
        /// <param name="value"></param>
        public void SetCheckComics(ComicListRadioType value)
        {
            // Checking a radio fires the CheckedChanged handlers; the fields are set afterwards,
            // so both end up naming the requested group whatever the handlers did.
            if (value == ComicListRadioType.All) {
                rbAll.Checked = true;
                _lastCheckComicsType = ComicListRadioType.All;
            }
            else if (value == ComicListRadioType.Download) {
                rbCommon.Checked = true;
                _lastCheckComicsType = ComicListRadioType.Download;
            }
            else if (value == ComicListRadioType.Favorite) {
                rbMarked.Checked = true;
                _lastCheckComicsType = ComicListRadioType.Favorite;
            }
            _currentCheckComicsType = _lastCheckComicsType;
        }

        /// <summary>
        /// 將漫畫清單資料綁定到此控制項上，set Marked,Common也会调用此方法。
        /// </summary>
        public void Bind()
        {
            ShowLoading();


            // Reading Comics runs the search; _currentComics is set before lbComic.Count so
            // drawing never indexes a stale list.
            _currentComics = Comics;


            lbComic.Count = _currentComics.Count;
            // Example: 12 matches among 340 comics in the group give the title suffix (12/340).
            gbComic.Text = string.Format("漫画列表({0}/{1})", _currentComics.Count, _comics.Count);

            HideLoading();
        }
        #endregion

        #region Search
        /// <summary>
        /// 初始化延迟搜寻的计时器
        /// </summary>
        void InitSearchTimer()
        {
            _delay_search_timer.Elapsed += timer_Elapsed;
            // One-shot: each Start fires Elapsed once. The timer stays off until the first
            // keystroke.
            _delay_search_timer.AutoReset = false;
            _delay_search_timer.Enabled = false;
        }

        /// <summary>
        /// 等待片刻後才開始搜尋.
        /// </summary>
        void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            UIUpdator.Run("comiclistcontrol.timerelapsed", this, () =>
            {
                // The selection is saved before Bind changes which comic sits on each row, then
                // found again by PageUrl; if the search filtered it out, the first row is
                // selected.
                Config.LastSelectedComic = SelectedComic;
                Bind();

                SetSelectedComic(Config.LastSelectedComic);
            });
        }
        #endregion

        /// <summary>
        /// 按下了站点按钮后的动作。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void btnSites_Click(object sender, EventArgs e)
        {
            // ShowDialog blocks until the site dialog closes, so the selection saved here is from
            // before any site change.
            Config.LastSelectedComic = SelectedComic;

            var smForm = new SiteManagerForm(false);
            smForm.Shown += smForm_Shown;
            smForm.ShowDialog(MainForm);

            MainForm.Activate();

            ShowLoading();

            // The first delegate reloads the selected sites; the second rebuilds the group lists,
            // restores the remembered comic and balances the ShowLoading above.
            UIUpdator.Run("comicList.siteUpdateItem", this, () =>
            {
                SystemData.SiteManager.LoadSelectedSites();
            },
            () =>
            {
                InitComics();
                SetSelectedComic(Config.LastSelectedComic);

                HideLoading();
            }, false);
        }

        void smForm_Shown(object sender, EventArgs e)
        {
            // DoEvents lets the dialog paint before the synchronous refresh, which runs under the
            // AppStarting cursor.
            Application.DoEvents();
            this.Cursor = Cursors.AppStarting;

            SystemData.SiteManager.RefreshCdpAndSites(Config.SitesFolder);

            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Favorite switches are still handled, because the All and Download handlers also fire
        /// when their own radio is unchecked.
        /// </summary>
        void rbMarked_CheckedChanged(object sender, EventArgs e)
        {
        }

        void rbAll_CheckedChanged(object sender, EventArgs e)
        {
            // Skipped while the Download radio is checked; rbCommon_CheckedChanged covers that
            // case.
            if (!rbCommon.Checked) {
                UpdateLastCheckComicsType();
                UpdateLastSelectedComic();

                Config.LastSelectedComic = GetCurrentGroupLastSelectedComic();

                InitComics();
                SetSelectedComic(Config.LastSelectedComic);
                // TopIndex is restored last, because SetSelectedComic may scroll the list to bring
                // the selected row into view.
                lbComic.TopIndex = GetCurrentGroupLastTopIndex();
            }
        }

        void rbCommon_CheckedChanged(object sender, EventArgs e)
        {
            // Skipped while the All radio is checked; rbAll_CheckedChanged covers that case. The
            // steps match it.
            if (!rbAll.Checked) {
                UpdateLastCheckComicsType();
                UpdateLastSelectedComic();

                Config.LastSelectedComic = GetCurrentGroupLastSelectedComic();

                InitComics();
                SetSelectedComic(Config.LastSelectedComic);
                lbComic.TopIndex = GetCurrentGroupLastTopIndex();
            }
        }

        /// <summary>
        /// 将控制项的选取项目变为资料中的Comic物件.
        /// </summary>
        void lbComic_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Logs the browse with the row index, then tells the listener; SelectedComic is read
            // once for each.
            SystemData.UserActivitiesLogger.Browse(SelectedComic, lbComic.SelectedIndex);

            if (SelectedComicChangedEvent != null)
                SelectedComicChangedEvent(SelectedComic);
        }

        void lbComic_DrawItem(object sender, NCDrawItemEventArgs e)
        {
            var cl = _currentComics;

            string txt = "";
            // An index outside _currentComics draws blank text instead of throwing.
            if (cl.Count > e.Index && e.Index >= 0)
            {
                txt = cl[e.Index].GetShowName();
            }
            lbComic.DefaultDrawItem(e, txt);
        }

        #region Others
        void lbComic_MouseMove(object sender, MouseEventArgs e)
        {
            if (_lastMousePosition == e.Location)
                return;

            _lastMousePosition = e.Location;

            int index = -1;
            var cl = _currentComics;
            if (cl != null && cl.Count > 0)
            {
                if (lbComic.ItemHeight != 0)
                {
                    // Row under the cursor: with Y = 40 and ItemHeight 16 this gives 2, plus
                    // TopIndex 10 gives row 12.
                    index = e.Y / lbComic.ItemHeight;
                    index += lbComic.TopIndex;
                }

                if (index >= 0 && index < cl.Count)
                {
                    Comic com = cl[index];
                    // Tooltip text is the comic name followed by the site name in brackets.
                    ttComicName.SetToolTip(lbComic, string.Format("{1}[{0}]", com.Site.Name, com.Name));
                }
                else
                {
                    ttComicName.Hide(lbComic);
                }
            }
        }

        void tbSearch_TextChanged(object sender, EventArgs e)
        {
            // Stop then Start restarts the 300 ms countdown, so the search runs only once typing
            // pauses.
            _delay_search_timer.Stop();
            _delay_search_timer.Start();
        }

        void tbSearch_KeyDown(object sender, KeyEventArgs e)
        {
            var comlist = lbComic;
            if (comlist.Count == 0)
            {
                return;
            }

            // Up and Down in the search box move the list selection, stopping at the first and
            // last rows; Handled keeps the key from reaching the text box.
            if (e.KeyCode == Keys.Up && (comlist.SelectedIndex != 0))
            {
                comlist.SelectedIndex -= 1;
                e.Handled = true;
            }
            if (e.KeyCode == Keys.Down && (comlist.SelectedIndex != comlist.Count - 1))
            {
                comlist.SelectedIndex += 1;
                e.Handled = true;
            }
        }

        public void Update()
        {
            // With a window handle the work goes through UIUpdator.Run; without one it runs
            // directly on the calling thread.
            if (this.IsHandleCreated)
            {
                UIUpdator.Run("comiclistcontrol.update.ishandlecreated", this, () =>
                {
                    if (!_isAnalysingComicList)
                        HideLoading();

                    Bind();
                    SetSelectedComic(Config.LastSelectedComic);
                }, true);
            }
            else
            {
                if (!_isAnalysingComicList)
                    HideLoading();

                Bind();
                SetSelectedComic(Config.LastSelectedComic);
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            var s = gbComic.Size;
            // Keeps the list box 12 px narrower and 68 px shorter than the group box, e.g. a
            // 200×265 group box gives a 188×197 list.
            lbComic.Size = new System.Drawing.Size(s.Width - 12, s.Height - 68);
        }
        #endregion
    }
}
