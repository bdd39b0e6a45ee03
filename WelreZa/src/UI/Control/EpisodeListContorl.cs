/*
 * Shows a set of episodes as a checked list sorted by Index, ascending or descending by the radio
 * buttons. Bind rebuilds both the list rows and _shown in the same order, so a ticked row's
 * position maps straight to its episode. Ticks can be saved and restored by episode Index rather
 * than by row, so they survive a reorder. ShowLoading and HideLoading nest through a counter.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using WelreZa.Configuration.Enum;
using WelreZa.Configuration.Property;
using WelreZa.Core.Model;
using WelreZa.Download.Extension;

namespace WelreZa.UI.Control
{
    /// <summary>
    /// MainForm's middle pane: the selected comic's episodes to tick for download ("#" downloaded,
    /// "*" downloading), in the chosen order, with a refresh button that raises RefreshEvent.
    /// </summary>
    public sealed class EpisodeListContorl : UserControl
    {
        private readonly RadioButton rbAscending = new RadioButton { Bounds = new Rectangle(3, 3, 50, 20), Text = "正序" };
        /// <summary>
        /// Descending starts checked, so the first Bind lists the highest Index first.
        /// </summary>
        private readonly RadioButton rbDescending = new RadioButton { Bounds = new Rectangle(56, 3, 50, 20), Text = "倒序", Checked = true };
        private readonly Button btnRefresh = new Button { Bounds = new Rectangle(160, 1, 50, 23), Text = "刷新" };
        private readonly Label lblLoading = new Label { Bounds = new Rectangle(108, 6, 50, 18), Text = "载入中", Visible = false };
        private readonly CheckedListBox clbEpisodes = new CheckedListBox { Bounds = new Rectangle(3, 26, 207, 255), CheckOnClick = true };
        private List<Episode> _episodes = new List<Episode>();
        private List<Episode> _shown = new List<Episode>();
        private List<int> _lastSelectedIndexs = new List<int>();
        private int _loadingCount;

        public event Action RefreshEvent;

        public EpisodeListContorl()
        {
            Size = new Size(213, 284);
            Controls.AddRange(new System.Windows.Forms.Control[] { rbAscending, rbDescending, btnRefresh, lblLoading, clbEpisodes });
            // The two radios share this container, so ticking either one flips rbAscending; this
            // single handler covers both switches. Setting an already-checked radio fires nothing,
            // so there is no extra rebind.
            rbAscending.CheckedChanged += (s, e) => Bind();
            btnRefresh.Click += (s, e) => { if (RefreshEvent != null) RefreshEvent(); };
        }

        public Order SelectedOrder
        {
            get { return rbAscending.Checked ? Order.Ascending : Order.Descending; }
        }

        public IEnumerable<Episode> SelectedEpisodes
        {
            // CheckedIndices are row positions, valid in _shown only because Bind fills both in
            // the same order; ToList keeps the result fixed if a later Bind replaces _shown.
            get { return clbEpisodes.CheckedIndices.Cast<int>().Select(i => _shown[i]).ToList(); }
        }

        public void SetRadioBoxs(Order order)
        {
            (order == Order.Ascending ? rbAscending : rbDescending).Checked = true;
        }

        public void SetEpisodes(List<Episode> episodes)
        {
            // A null list becomes empty, so Bind and CheckEpisodesExit never loop over null.
            _episodes = episodes ?? new List<Episode>();
            Bind();
        }

        public void Bind()
        {
            // For example, Indexes 1, 3, 2 give 3, 2, 1 under Descending.
            _shown = (SelectedOrder == Order.Ascending ? _episodes.OrderBy(o => o.Index) : _episodes.OrderByDescending(o => o.Index)).ToList();
            clbEpisodes.BeginUpdate();
            clbEpisodes.Items.Clear();
            foreach (var episode in _shown)
                clbEpisodes.Items.Add(episode.GetEpisodeListViewName());
            clbEpisodes.EndUpdate();
        }

        public void UpdateLastSelectedIndexs()
        {
            // Saves Index values, not row positions, because rows move when the order changes.
            _lastSelectedIndexs = SelectedEpisodes.Select(o => o.Index).ToList();
        }

        public void ResetToLastSelectedIndexs()
        {
            // Rows whose Index was saved get ticked and all others are unticked. For example,
            // ticks on Index 5 and 2 follow those episodes to their new rows after a reorder.
            for (int i = 0; i < _shown.Count; i++)
                clbEpisodes.SetItemChecked(i, _lastSelectedIndexs.Contains(_shown[i].Index));
        }

        public void SetSelctedEpisodesStatusAsDownloading()
        {
            foreach (var episode in SelectedEpisodes)
                episode.SetDownloadStatus(DownloadStatus.Downloading);
        }

        /// <summary>
        /// After the comic's files were deleted: each episode's status as its folder now says.
        /// </summary>
        public void CheckEpisodesExit()
        {
            foreach (var episode in _episodes)
                episode.RefreshDownloadStatus();
        }

        public void ShowLoading()
        {
            _loadingCount++;
            lblLoading.Visible = true;
        }

        public void HideLoading()
        {
            _loadingCount = Math.Max(0, _loadingCount - 1);
            // Two ShowLoading calls and one HideLoading keep the label visible. The Math.Max above
            // stops an extra HideLoading from driving the count below zero.
            lblLoading.Visible = _loadingCount > 0;
        }
    }
}
