/*
 * Draws one row of a download list inside a host control and runs its check-and-update cycle. The
 * row owns a check box, an operate button, a status label and any number of text columns, which it
 * draws and feeds mouse input to. Control and Envolop are set on each paint, and they bind those
 * parts to the host and lay them out. Clicking the button moves the row between New, Expired,
 * Checking, Updating and Latest. Each step raises events through DownloadItemEvents, so outside
 * code does the actual checking and downloading and reports back by callbacks.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace WelreZa.UI.Next
{
    public abstract class DownloadItemWidget
    {
        /// <summary>
        /// One shared set of names, texts, sizes and colors. Colors are read from
        /// NCTableFactory.ColorTable once, when Instance is created, and are kept as values.
        /// </summary>
        private class DefaultSettings
        {
            public readonly string CheckName = "选择";
            public readonly string OperateName = "操作";
            public readonly string StatusName = "状态";
            
            public readonly int LabelMargin = 5;
            public readonly int StatusWidth = 60;
            public readonly int OperateWidth = 60;

            public readonly Padding Margin = new Padding(5, 5, 5, 5);

            public readonly Color LabelTextNormal = NCTableFactory.ColorTable.ListBoxText;
            public readonly Color StatusLatestColor = Color.Green;
            public readonly Color StatusNewColor = NCTableFactory.ColorTable.UpdateNew;
            public readonly Color StatusFaildColor = NCTableFactory.ColorTable.UpdateFaild;
            public readonly Color StatusCheckingColor = NCTableFactory.ColorTable.UpdateNew;
            public readonly Color StatusUpdatingColor = Color.Green;
            public readonly Color StatausExpiredColor = NCTableFactory.ColorTable.UpdateNew;

            public readonly string StatusExpiredText = "发现更新";
            public readonly string StatusNewText = "发现更新";
            public readonly string StatusLatestText = "已是最新";
            public readonly string StatusUpdateFailedText = "更新失败";
            public readonly string StatusCheckingText = "检查中..";
            public readonly string StatusReCheckingText = "重新检查";
            public readonly string OperateStopText = "停止";
            public readonly string OperateDownloadText = "立即下载";
            public readonly string StatusUnSupportText = "新版不可用";

            public static DefaultSettings Instance = new DefaultSettings();

            private DefaultSettings() { }
        }

        /// <summary>
        /// Paints the row background into the whole item bounds before the child widgets are drawn.
        /// </summary>
        protected abstract void OnPaint(object sender, PaintEventArgs paintEventArgs);
        /// <summary>
        /// Runs after every child has been drawn and only while Enable is false, so its output lies
        /// on top of the row.
        /// </summary>
        protected abstract void OnPaintDisable(Graphics graphics, PaintEventArgs paintEventArgs);

        private DefaultSettings settings = DefaultSettings.Instance;
        private Boolean isLatest = false;
        /// <summary>
        /// Check box state saved on entering Updating and put back by PauseUpdate.
        /// </summary>
        private Boolean isLastChecked = false;
        /// <summary>
        /// Item bounds in host-control coordinates; while this is empty, Invalidate does nothing.
        /// </summary>
        private Rectangle envolop = new Rectangle();
        private Control control = null;
        private Boolean visiable = true;
        private DownloadItemStatus downloadStatus = DownloadItemStatus.New;
        private DownloadItemEvents<DownloadItemWidget> downloadEvents = null;
        private Boolean enable = true;
        /// <summary>
        /// Last reported download percent, shown again when the row re-enters Updating.
        /// </summary>
        private int updatePercent = 0;
        /// <summary>
        /// Set from the last check result; while it is true, ResolveCheckBoxEnable keeps the check
        /// box disabled.
        /// </summary>
        private Boolean unsupport = false;

        /// <summary>
        /// Child widgets are created once in the constructor; only their properties change
        /// afterwards.
        /// </summary>
        protected readonly NCCheckBox checkBox = null;
        protected readonly NCButton operateButton = null;
        protected readonly Dictionary<String, NCLabel> textLabels = null;
        protected readonly NCLabel statusLabel = null;
        public DownloadItemWidget()
        {
            this.checkBox = new NCCheckBox() { Name = settings.CheckName };
            this.operateButton = new NCButton() { Name = settings.OperateName };
            this.statusLabel = new NCLabel() { Name = settings.StatusName, ForeColor = settings.StatusLatestColor };
            this.textLabels = new Dictionary<string, NCLabel>();
            this.downloadEvents = new DownloadItemEvents<DownloadItemWidget>(this);
            
            this.operateButton.Click += operateButton_Click;
            this.checkBox.CheckStatusChanged += checkBox_CheckStatusChanged;
            // Runs SetLatestStatus, so a new row starts as Latest rather than New, with the check
            // box and the button enabled. This must come after downloadEvents is created, because
            // setting StatusInfo raises StatusChanged through it.
            this.IsLatest = true;
        }

        public bool Visable
        {
            get { return visiable; }
            set { visiable = value; Invalidate(); }
        }

        /// <summary>
        /// Enable repaints only on a real change. While it is false, DrawWidget adds the disabled
        /// overlay and every mouse handler returns early.
        /// </summary>
        public bool Enable { get { return enable; } set { if (value != enable) { enable = value; Invalidate(); } } }
        /// <summary>
        /// Setting true moves the row to Latest and false moves it to Expired; either way the
        /// matching Set*Status method runs and resets the status text.
        /// </summary>
        public bool IsLatest { get { return isLatest; } set { isLatest = value; if (isLatest) { this.ItemStatus = DownloadItemStatus.Latest; } else { this.ItemStatus = DownloadItemStatus.Expired; } } }

        public Rectangle Envolop
        {
            get { return envolop; }
            set
            {
                // Every assignment re-runs the layout, and DrawWidget assigns this on each paint.
                envolop = value;
                UpdateLayout();
            }
        }

        public Control Control
        {
            get { return control; }
            set
            {
                // Rebinding happens only when the host changes, so repeated paints from the same
                // control skip it.
                if (value != control)
                {
                    control = value;
                    BindSubWidget();
                }
            }
        }

        public DownloadItemStatus ItemStatus {
            get {
                return downloadStatus;
            }
            // Each of the five handled values goes to its Set*Status method, which stores the
            // value and restyles the children. Any other value is ignored, and the status stays as
            // it was.
            internal set {
                switch (value)
                {
                    case DownloadItemStatus.New:
                        SetNewStatus(value);
                        break;
                    case DownloadItemStatus.Expired:
                        SetExpiredStatus(value);
                        break;
                    case DownloadItemStatus.Latest:
                        SetLatestStatus(value);
                        break;
                    case DownloadItemStatus.Updating:
                        SetUpdatingStatus(value);
                        break;
                    case DownloadItemStatus.Checking:
                        SetCheckingStatus(value);
                        break;
                    default:
                        break;
                }
            }
        }

        public DownloadItemEvents<DownloadItemWidget> Events
        {
            get
            {
                return downloadEvents;
            }
        }

        public Boolean Checked
        {
            get { return checkBox.Cheked; }
            set { checkBox.Cheked = value; }
        }

        public string StatusInfo { get { return statusLabel.Text; }
            // Raises StatusChanged with the new text; SetStatusInfoWithourEvent changes the text
            // without raising it.
            internal set
            {
                statusLabel.Text = value;
                downloadEvents.StatusChanged(value);
            }
        }

        internal void SetStatusInfoWithourEvent(string text)
        {
            this.statusLabel.Text = text;
        }

        public NCLabel GetTextLabelByName(string name)
        {
            if (textLabels.ContainsKey(name))
            {
                return textLabels[name];
            }
            return null;
        }

        /// <summary>
        /// Adds a text column. Its index is the column count before the add, so the first label
        /// reports index 0 through LabelChanged. A name already in use makes Dictionary.Add throw.
        /// The label is bound to the current host, and BindSubWidget rebinds it if the host
        /// changes.
        /// </summary>
        public void AddTextLabel(string name, string text)
        {
            var label = new NCLabel() { Name = name, ForeColor = settings.LabelTextNormal, Text = text };
            int labelIndex = textLabels.Count;
            label.TextChanged += new Action<string>((string t) => { this.downloadEvents.LabelChanged(labelIndex, t); });
            label.Control = this.Control;
            textLabels.Add(name, label);
            this.Invalidate();
        }

        /// <summary>
        /// Unknown names are ignored; a known label gets the new text, and its color is reset to
        /// the normal label color.
        /// </summary>
        public void SetTextLabel(string name, string text)
        {
            if (textLabels.ContainsKey(name))
            {
                var label = textLabels[name];
                label.Text = text;
                label.ForeColor = settings.LabelTextNormal;
            }
        }

        public int ColumnCount
        {
            get
            {
                return textLabels.Count;
            }
        }

        /// <summary>
        /// Asks the host to repaint only the item's bounds; with no host or with empty bounds it
        /// does nothing.
        /// </summary>
        public void Invalidate()
        {
            if (control != null)
            {
                if (!envolop.IsEmpty)
                {
                    control.Invalidate(envolop);
                }
            }
        }

        /// <summary>
        /// Points every child, text labels included, at the current host, then lays them out if the
        /// bounds are known.
        /// </summary>
        private void BindSubWidget()
        {
            this.checkBox.Control = this.Control;
            this.operateButton.Control = this.Control;
            this.statusLabel.Control = this.Control;
            foreach (var i in textLabels)
            {
                var label = i.Value;
                label.Control = this.Control;
            }

            if (!Envolop.IsEmpty)
            {
                UpdateLayout();
            }
        }

        /// <summary>
        /// Lays the row out inside the margins: a square check box as tall as the row on the left,
        /// the operate button at the right edge, the status label LabelMargin to the left of the
        /// button, and the text columns sharing the space between. Example: bounds (0,0,400,40)
        /// with margin 5 give (5,5,390,30). The check box is (5,5,30,30) and ends at 35, the button
        /// starts at 335 and the status label at 270. Two columns get (270-35)/2 = 117 each, at x
        /// 35 and 152.
        /// </summary>
        private void UpdateLayout()
        {
            var noMargin = Envolop.Clip(settings.Margin);

            var checkX = noMargin.X;
            var checkY = noMargin.Y;
            var checkWidth = noMargin.Height;
            var checkHeight = noMargin.Height;
            checkBox.Envolop = new Rectangle(checkX, checkY, checkWidth, checkHeight);

            var operateX = noMargin.Right - settings.OperateWidth;
            var operateY = noMargin.Y;
            var operateWidth = settings.OperateWidth;
            var operateHeight = noMargin.Height;
            operateButton.Envolop = new Rectangle(operateX, operateY, operateWidth, operateHeight);

            var statusX = operateX - settings.LabelMargin - settings.StatusWidth;
            var statusY = noMargin.Y;
            var statusWidth = settings.StatusWidth;
            var statusHeight = noMargin.Height;
            statusLabel.Envolop = new Rectangle(statusX, statusY, statusWidth, statusHeight);

            var columns = textLabels.Count;
            // With no columns the middle is left empty, which also avoids a division by zero.
            if (columns > 0)
            {
                var loc = 0;
                var interval = ((statusLabel.Envolop.X - checkBox.Envolop.Right) / columns);
                foreach(var i in textLabels)
                {
                    var label = i.Value;
                    var x = checkBox.Envolop.Right + loc * interval;
                    var y = noMargin.Y;
                    var w = interval;
                    var h = noMargin.Height;

                    label.Envolop = new Rectangle(x, y, w, h);
                    ++loc;
                }
            }
        }

        /// <summary>
        /// Disables the check box and the button while a check runs and leaves the button text
        /// unchanged. Application.DoEvents lets pending window messages run before control returns
        /// to the caller.
        /// </summary>
        private void SetCheckingStatus(DownloadItemStatus status)
        {
            this.checkBox.Enable = false;

            this.downloadStatus = status;
            this.StatusInfo = settings.StatusCheckingText;
            this.statusLabel.ForeColor = settings.StatusCheckingColor;
            this.operateButton.Enable = false;
            this.operateButton.LinkedLabelStyle = true;
            Application.DoEvents();
        }

        /// <summary>
        /// Saves and then clears the check box state, shows the last known percent and turns the
        /// button into a stop button.
        /// </summary>
        private void SetUpdatingStatus(DownloadItemStatus status)
        {
            this.downloadStatus = status;

            this.checkBox.Enable = false;

            isLastChecked = this.checkBox.Cheked;
            this.checkBox.Cheked = false;
            this.StatusInfo = string.Format("{0}%", updatePercent);
            this.statusLabel.ForeColor = settings.StatusUpdatingColor;
            this.operateButton.Enable = true;
            this.operateButton.Text = settings.OperateStopText;
            this.operateButton.LinkedLabelStyle = false;
            Application.DoEvents();
        }

        /// <summary>
        /// Enables the check box and offers a re-check on the button.
        /// </summary>
        private void SetLatestStatus(DownloadItemStatus status)
        {
            this.downloadStatus = status;
            this.checkBox.Enable = true;
            this.StatusInfo = settings.StatusLatestText;
            this.statusLabel.ForeColor = settings.StatusLatestColor;
            this.operateButton.Enable = true;
            this.operateButton.Text = settings.StatusReCheckingText;
            this.operateButton.LinkedLabelStyle = true;
            Application.DoEvents();
        }

        private void SetExpiredStatus(DownloadItemStatus status)
        {
            this.downloadStatus = status;
            this.checkBox.Enable = true;
            this.StatusInfo = settings.StatusExpiredText;
            this.statusLabel.ForeColor = settings.StatausExpiredColor;
            this.operateButton.Enable = true;
            this.operateButton.Text = settings.OperateDownloadText;
            this.operateButton.LinkedLabelStyle = false;
            Application.DoEvents();
        }

        /// <summary>
        /// Same as Expired, except that the check box stays disabled.
        /// </summary>
        private void SetNewStatus(DownloadItemStatus status)
        {
            this.downloadStatus = status;
            this.checkBox.Enable = false;
            this.StatusInfo = settings.StatusNewText;
            this.statusLabel.ForeColor = settings.StatusNewColor;
            this.operateButton.Enable = true;
            this.operateButton.Text = settings.OperateDownloadText;
            this.operateButton.LinkedLabelStyle = false;
            Application.DoEvents();
        }

        /// <summary>
        /// Shows the failure text and offers a re-check. ResolveCheckBoxEnable runs before the
        /// status is stored, so it decides from the status the row had when the failure arrived.
        /// </summary>
        private void SetUpdateFaildStatus(DownloadItemStatus status)
        {
            ResolveCheckBoxEnable();

            this.downloadStatus = status;
            this.StatusInfo = settings.StatusUpdateFailedText;
            this.statusLabel.ForeColor = settings.StatusFaildColor;
            this.operateButton.Text = settings.StatusReCheckingText;
            this.operateButton.Enable = true;
            this.operateButton.LinkedLabelStyle = true;
            Application.DoEvents();
        }

        /// <summary>
        /// Allows selection only when the row is not New and the last check did not mark it
        /// unsupported.
        /// </summary>
        private void ResolveCheckBoxEnable()
        {
            checkBox.Enable = (downloadStatus != DownloadItemStatus.New) && (!unsupport);
        }

        /// <summary>
        /// Returns the row to Latest and raises DownloadStatusChanged. The saved check state is
        /// restored only if it was checked. StopEvent is raised after the status change, and
        /// ResolveCheckBoxEnable then disables the check box again if the row is unsupported.
        /// </summary>
        private void PauseUpdate()
        {
            this.ItemStatus = DownloadItemStatus.Latest;
            downloadEvents.DownloadStatusChanged(ItemStatus);
            if (isLastChecked)
            {
                this.checkBox.Cheked = isLastChecked;
            }
            downloadEvents.UpdatePause();

            ResolveCheckBoxEnable();
        }

        /// <summary>
        /// Moves the row to Checking and hands the subscriber a callback for the result. A non-null
        /// result selects Latest or Expired, records UnSupport, raises DownloadStatusChanged and
        /// can replace the status text. A null result shows the failure state.
        /// </summary>
        private void CheckUpdate()
        {
            this.ItemStatus = DownloadItemStatus.Checking;
            downloadEvents.DownloadStatusChanged(ItemStatus);
            downloadEvents.CheckUpdate((DownloadCheckEventArg result) =>
            {
                if (result != null)
                {  
                    if (result.IsLatest)
                    {
                        this.ItemStatus = DownloadItemStatus.Latest;
                    }
                    else
                    {
                        this.ItemStatus = DownloadItemStatus.Expired;
                    }
                    // The Latest and Expired setters enable the check box unconditionally; the
                    // ResolveCheckBoxEnable call below then applies this flag.
                    this.unsupport = result.UnSupport;
                    downloadEvents.DownloadStatusChanged(ItemStatus);
                    // A null StatusText keeps the text set by the status change.
                    if(result.StatusText != null)
                    {
                        this.StatusInfo = result.StatusText;
                    }
                }
                else
                {
                    SetUpdateFaildStatus(DownloadItemStatus.Checking);
                }
                ResolveCheckBoxEnable();
            });
        }

        /// <summary>
        /// Reads the check state before Updating clears it, so that the callbacks below can restore
        /// it.
        /// </summary>
        private void StartUpdate()
        {
            Boolean lastCheckStatus = this.Checked;
            this.ItemStatus = DownloadItemStatus.Updating;
            downloadEvents.DownloadStatusChanged(ItemStatus);
            // Each progress report shows the percent, and a report of exactly 100 moves the row to
            // Latest. The check state is restored only while the check box is enabled, which
            // happens once the row leaves Updating. Example: 40 shows "40%" and keeps the box
            // cleared; 100 switches to Latest, enables the box and puts the saved check back.
            downloadEvents.Update((int percentage) => {
                // Any exception from the refresh or from Invoke is swallowed, so a failed report
                // leaves the row as it was.
                try
                {
                    var refresh = new Action(() =>
                    {
                        this.StatusInfo = string.Format("{0}%", percentage);
                        this.statusLabel.ForeColor = settings.StatusUpdatingColor;
                        this.updatePercent = percentage;
                        if (percentage == 100)
                        {
                            this.ItemStatus = DownloadItemStatus.Latest;
                            downloadEvents.DownloadStatusChanged(ItemStatus);
                        }
                        if (checkBox.Enable)
                        {
                            this.Checked = lastCheckStatus;
                        }
                        Application.DoEvents();
                    });
                    // Runs refresh on the host control's UI thread when called from another thread.
                    if (this.Control != null && this.Control.InvokeRequired)
                    {
                        this.Control.Invoke(refresh);
                    }
                    else
                    {
                        refresh();
                    }
                }catch{}
            }, () => {
                SetUpdateFaildStatus(DownloadItemStatus.Checking);
                if (checkBox.Enable)
                {
                    this.Checked = lastCheckStatus;
                }
                
                Application.DoEvents();
            });
        }

        private void checkBox_CheckStatusChanged(bool isChecked)
        {
            downloadEvents.CheckStatusChanged(isChecked);
        }

        /// <summary>
        /// Maps the stored status to the button's action. A failed check or download leaves the
        /// status at Checking with the button enabled, so a click re-runs the check.
        /// </summary>
        private void operateButton_Click()
        {
            switch (downloadStatus)
            {
                case DownloadItemStatus.New:
                case DownloadItemStatus.Expired:
                    StartUpdate();
                    break;
                case DownloadItemStatus.Checking:
                case DownloadItemStatus.Latest:
                    CheckUpdate();
                    break;
                case DownloadItemStatus.Updating:
                    PauseUpdate();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Takes the clip rectangle of e as the item's bounds, so the host must paint each row with
        /// a clip rectangle equal to that row's area. The sender, cast to Control, becomes the
        /// host; it is null when the sender is not a Control. Each child is drawn with its own
        /// bounds as the clip, and the disabled overlay comes last.
        /// </summary>
        public void DrawWidget(object sender, PaintEventArgs e)
        {
            if (!this.Visable) { return; }

            this.Envolop = e.ClipRectangle;
            this.Control = sender as Control;

            var graphics = e.Graphics;
            var clipRect = this.Envolop;
            OnPaint(sender, new PaintEventArgs(graphics, clipRect));
            
            checkBox.DrawWidget(sender, new PaintEventArgs(graphics, checkBox.Envolop));
            operateButton.DrawWidget(sender, new PaintEventArgs(graphics, operateButton.Envolop));
            statusLabel.DrawWidget(sender, new PaintEventArgs(graphics, statusLabel.Envolop));
            foreach (var i in textLabels)
            {
                var label = i.Value;
                label.DrawWidget(sender, new PaintEventArgs(graphics, label.Envolop));
            }

            if (!Enable)
            {
                OnPaintDisable(e.Graphics, new PaintEventArgs(graphics, Envolop));
            }
        }

        /// <summary>
        /// Forwards a press to the check box and the button only when it lands inside the row; the
        /// text and status labels get no mouse input.
        /// </summary>
        public void MouseDown(object sender, ItemMouseEventArgs e)
        {
            if (!this.Visable) { return; }
            if (!Enable) { return; }

            if (Envolop.Contains(e.Location))
            {
                checkBox.MouseDown(sender, e);
                operateButton.MouseDown(sender, e);
            }
        }

        /// <summary>
        /// Forwards without testing Envolop, so the check box and the button receive every move
        /// while the row is visible and enabled.
        /// </summary>
        public void MouseMove(object sender, ItemMouseEventArgs e)
        {
            if (!this.Visable) { return; }
            if (!Enable) { return; }

            checkBox.MouseMove(sender, e);
            operateButton.MouseMove(sender, e);
        }

        public void MouseLeave(object sender, ItemMouseLeaveEventArgs e)
        {
            if (!this.Visable) { return; }
            if (!Enable) { return; }

            checkBox.MouseLeave(sender, e);
            operateButton.MouseLeave(sender, e);
        }

        public void MouseUp(object sender, ItemMouseEventArgs e)
        {
            if (!this.Visable) { return; }
            if (!Enable) { return; }

            checkBox.MouseUp(sender, e);
            operateButton.MouseUp(sender, e);
        }
    }
}
