/*
 * Shows download rows in a list box panel, pairing each NCDownloadItemDataRow with an
 * NCDownloadItem widget that draws it and handles its clicks. The dataRows list holds display
 * order, so row index i is drawn and hit-tested through dataRows[i], while the items dictionary
 * finds the widget for a row. Changes flow both ways: row events update the widget, and widget
 * events update the row or are raised again as panel events carrying the row. Column captions must
 * be set before rows are added, because each row needs one value per text column. Header clicks
 * sort dataRows, and the direction alternates on each click.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Design;

namespace WelreZa.UI.Next
{
    [ToolboxItem(true), ToolboxBitmap(typeof(ListBox))]
    public class NCVDownloadListBoxPanel : NCVListBoxPanel
    {
        /// <summary>
        /// Holds one widget per row; ItemCount is set from this dictionary's count, not from
        /// dataRows.
        /// </summary>
        Dictionary<NCDownloadItemDataRow, NCDownloadItem> items = new Dictionary<NCDownloadItemDataRow, NCDownloadItem>();
        NCDownloadHeadItem headItem = new NCDownloadHeadItem();

        /// <summary>
        /// Sets the display order. Adding the same row twice puts it here twice but creates only
        /// one widget, so ItemCount counts it once.
        /// </summary>
        List<NCDownloadItemDataRow> dataRows = new List<NCDownloadItemDataRow>();
        /// <summary>
        /// These events pass on the row, not the widget, and hand the widget's callbacks to the
        /// handler unchanged.
        /// </summary>
        public event Action<NCDownloadItemDataRow, Action<DownloadCheckEventArg>> ItemCheckUpdateEvent;
        public event Action<NCDownloadItemDataRow,Action<int>, Action> ItemUpdateEvent;
        public event Action<NCDownloadItemDataRow> ItemStopEvent;
        public event Action<NCDownloadItemDataRow> ItemSelectedStatusChangedEvent;
        public NCVDownloadListBoxPanel()
        {
            ItemHeight = 40;
            HeadHeight = 40;
            DrawHead += new PaintEventHandler(listBox_DrawHead);
            DrawItemEvent += new Action<object, NCDrawItemEventArgs>(listBox_DrawItemEvent);
            ItemMouseDown += new EventHandler<ItemMouseEventArgs>(listBox_ItemMouseDown);
            ItemMouseMove += new EventHandler<ItemMouseEventArgs>(listBox_ItemMouseMove);
            ItemMouseLeave += new EventHandler<ItemMouseLeaveEventArgs>(listBox_ItemMouseLeave);
            ItemMouseUp += new EventHandler<ItemMouseEventArgs>(listBox_ItemMouseUp);
            headItem.ColumnClicked += new ColumnClickEventHandler(headItem_ColumnDobleClicked);
        }

        public int TextColumnCount { get { return headItem.ColumnCount; } }
        /// <summary>
        /// Both selection queries are evaluated lazily over dataRows, so they reflect later changes
        /// and must not be enumerated while rows are added or removed.
        /// </summary>
        public int SelectedItemCount { get { return dataRows.Where(row => row.Selected).Count(); } }
        public IEnumerable<NCDownloadItemDataRow> SelectedItems { get { return dataRows.Where(row=>row.Selected); } }
        public IEnumerable<NCDownloadItemDataRow> Items { get { return dataRows; } }
        /// <summary>
        /// Gives the direction for the next sort and is flipped after every sort, whichever column
        /// was clicked.
        /// </summary>
        bool increasing = true;
        public void SetColumnCaptions(params string[] captions)
        {
            // Each caption serves as both the column name and its text; AddDataRow and
            // dataRow_DataChanged look labels up by that name.
            foreach(var c in captions) {
                headItem.AddTextLabel(c, c);
            }
        }
        public void AddDataRow(bool selected, params string[] datas)
        {
            AddDataRow(new NCDownloadItemDataRow(selected, datas));
        }
        public void AddDataRow(NCDownloadItemDataRow dataRow)
        {
            // The check runs before any handler is attached, so a rejected row is left untouched.
            if (dataRow.Datas.Length != TextColumnCount) {
                throw new Exception("dataRow.Datas.Length must be equal to TextColomnCount!");
            }
            dataRow.SelectedChanged += new Action<NCDownloadItemDataRow, bool>(dataRow_SelectedChanged);
            dataRow.StatusChanged += new Action<NCDownloadItemDataRow, string>(dataRow_StatusChanged);
            dataRow.DownloadStatusChanged += new Action<NCDownloadItemDataRow, DownloadItemStatus>(dataRow_DownloadStatusChanged);
            dataRow.DataChanged += new Action<NCDownloadItemDataRow, int, string>(dataRow_DataChanged);
            dataRows.Add(dataRow);
            if (!items.ContainsKey(dataRow)) {
        
                var item = new NCDownloadItem();
                item.Checked = dataRow.Selected;
                int i = 0;
                // Label i is keyed by the name of header column i. For example, with captions
                // "Name" and "Size", Datas[1] goes to the label named "Size".
                foreach (var data in dataRow.Datas) {
                    item.AddTextLabel(headItem.GetColumnNameAt(i), data);
                    i++;
                }
                item.Events.UpdateEvent += new Action<DownloadItemWidget, Action<int>, Action>(downloadItem_UpdateEvent);
                item.Events.StopEvent += new Action<DownloadItemWidget>(downloadItem_StopEvent);
                item.Events.CheckUpdateEvent += new Action<DownloadItemWidget, Action<DownloadCheckEventArg>>(downloadItem_CheckEvent);
                item.Events.CheckStatusChangedEvent += new Action<DownloadItemWidget, bool>(downloadItem_CheckStatusChangedEvent);
                item.Events.StatusChangedEvent += new Action<DownloadItemWidget, string>(downloadItem_StatusChangedEvent);
                item.Events.DownloadStatusChangedEvent += new Action<DownloadItemWidget, DownloadItemStatus>(downloadItem_DownloadStatusChangedEvent);
                item.Events.LabelChangedEvent += new Action<DownloadItemWidget, int, string>(downloadItem_LabelChangedEvent);
                items.Add(dataRow, item);
            }


            ItemCount = items.Count;
        }

        public void AddDataRows(params NCDownloadItemDataRow[] dataRows)
        {
            foreach (var dataRow in dataRows) {
                AddDataRow(dataRow);
            }
        }

        /// <summary>
        /// Removing handlers with new delegate instances works because delegates compare equal when
        /// their target and method match. A row with no widget only loses its handlers.
        /// </summary>
        public void RemoveDataRow(NCDownloadItemDataRow dataRow, bool removeFromDataRows = true)
        {
            dataRow.SelectedChanged -= new Action<NCDownloadItemDataRow, bool>(dataRow_SelectedChanged);
            dataRow.StatusChanged -= new Action<NCDownloadItemDataRow, string>(dataRow_StatusChanged);
            dataRow.DownloadStatusChanged -= new Action<NCDownloadItemDataRow, DownloadItemStatus>(dataRow_DownloadStatusChanged);
            dataRow.DataChanged -= new Action<NCDownloadItemDataRow, int, string>(dataRow_DataChanged);

            if (items.ContainsKey(dataRow)) {
                var item = items[dataRow];
                item.Events.UpdateEvent -= new Action<DownloadItemWidget, Action<int>, Action>(downloadItem_UpdateEvent);
                item.Events.StopEvent -= new Action<DownloadItemWidget>(downloadItem_StopEvent);
                item.Events.CheckUpdateEvent -= new Action<DownloadItemWidget, Action<DownloadCheckEventArg>>(downloadItem_CheckEvent);
                item.Events.CheckStatusChangedEvent -= new Action<DownloadItemWidget, bool>(downloadItem_CheckStatusChangedEvent);
                item.Events.StatusChangedEvent -= new Action<DownloadItemWidget, string>(downloadItem_StatusChangedEvent);
                item.Events.DownloadStatusChangedEvent -= new Action<DownloadItemWidget, DownloadItemStatus>(downloadItem_DownloadStatusChangedEvent);
                item.Events.LabelChangedEvent -= new Action<DownloadItemWidget, int, string>(downloadItem_LabelChangedEvent);
                items.Remove(dataRow);
            }


            ItemCount = items.Count;
            // ClearDataRows passes false because removing from dataRows while it iterates that
            // list would throw; it clears the list afterwards. Only the first occurrence of the
            // row is removed.
            if(removeFromDataRows)
                dataRows.Remove(dataRow);
        }

        public void ClearDataRows()
        {
            foreach (var dataRow in dataRows) {
                RemoveDataRow(dataRow, false);
            }
            dataRows.Clear();
        }

        int orderIndex = 0;
        /// <summary>
        /// Maps the clicked column to a sort key: 0 uses the selection, 1 to TextColumnCount use
        /// Datas[orderIndex - 1], TextColumnCount + 1 uses Status, and TextColumnCount + 2 uses
        /// OperateStatus. With three text columns, column 2 sorts on Datas[1] and column 5 on
        /// OperateStatus.
        /// </summary>
        void SortDownloadItem()
        {
            IComparer<NCDownloadItemDataRow> comparer;
            comparer = null;
            if (orderIndex == 0)
                comparer = ComparisonFactory<NCDownloadItemDataRow>.CreateComparer(r => !r.Selected, increasing);
            else if (orderIndex == TextColumnCount + 2)
                comparer = ComparisonFactory<NCDownloadItemDataRow>.CreateComparer(r => r.OperateStatus, increasing);
            else if (orderIndex == TextColumnCount + 1)
                comparer = ComparisonFactory<NCDownloadItemDataRow>.CreateComparer(r => r.Status, increasing);
            else if(orderIndex>0 && orderIndex < TextColumnCount+1)
                comparer = NCDownloadItemDataRow.GetDataCompre(r=>r.Datas[orderIndex-1], increasing);
            dataRows.Sort(comparer);

            increasing = !increasing;
        }

        /// <summary>
        /// Scans the dictionary for the widget by reference, so the cost grows with the row count.
        /// The result is null when the widget is not mapped.
        /// </summary>
        NCDownloadItemDataRow GetDataRow(DownloadItemWidget sender)
        {
            return items.Where(pair => pair.Value == sender).Select(pair=>pair.Key).FirstOrDefault();
        }

        /// <summary>
        /// Returns null for an index outside dataRows or for a row with no widget; every draw and
        /// mouse handler skips in that case.
        /// </summary>
        NCDownloadItem GetDownloadItem(int index)
        {
            if (index < 0 || index >= dataRows.Count())
                return null;
            var dataRow = dataRows[index];
            if(items.ContainsKey(dataRow))
                return items[dataRow];
            return null;
        }
        void headItem_ColumnDobleClicked(object sender, ColumnClickEventArgs e)
        {
            BeginUpdate();
            // The column index is kept in a field because SortDownloadItem reads it to choose the
            // key.
            orderIndex = e.Column;
            SortDownloadItem();
            EndUpdate();
        }

        void downloadItem_CheckEvent(DownloadItemWidget sender, Action<DownloadCheckEventArg> arg)
        {
            // Handlers run synchronously, so the busy cursor shows only while they run. The
            // handler receives the widget's callback to report the result of the check.
            Cursor = Cursors.AppStarting;
            if (ItemCheckUpdateEvent != null) {
                var dataRow = GetDataRow(sender);
                ItemCheckUpdateEvent(dataRow, arg);
            }
            Cursor = Cursors.Default;
        }
        void downloadItem_UpdateEvent(DownloadItemWidget sender, Action<int> action, Action error)
        {
            if (ItemUpdateEvent != null) {
                var dataRow = GetDataRow(sender);
                ItemUpdateEvent(dataRow, action, error);
            }
        }

        void downloadItem_StopEvent(DownloadItemWidget sender)
        {
            if (ItemStopEvent != null) {
                var dataRow = GetDataRow(sender);
                ItemStopEvent(dataRow);
            }
        }

        void downloadItem_CheckStatusChangedEvent(DownloadItemWidget sender, bool ischecked)
        {
            var dataRow = this.GetDataRow(sender);
            // The row's own SelectedChanged handler, dataRow_SelectedChanged, writes the value
            // back to item.Checked.
            dataRow.Selected = ischecked;
            if (ItemSelectedStatusChangedEvent != null) {
                ItemSelectedStatusChangedEvent(dataRow);
            }
        }
        void downloadItem_LabelChangedEvent(DownloadItemWidget sender, int index, string text)
        {
            var dataRow = GetDataRow(sender);
            dataRow.SetData(index, text);
        }

        void downloadItem_DownloadStatusChangedEvent(DownloadItemWidget sender, DownloadItemStatus downloadStatus)
        {
            var dataRow = GetDataRow(sender);
            dataRow.OperateStatus = downloadStatus;
        }

        void downloadItem_StatusChangedEvent(DownloadItemWidget sender, string status)
        {
            var dataRow = GetDataRow(sender);
            dataRow.Status = status;
        }


        void listBox_DrawItemEvent(object sender, NCDrawItemEventArgs e)
        {

            if (e.Selected) {
                var s = e.Bounds;
                // A selected row gets a 5-pixel solid bar at its left edge and a 122-pixel
                // horizontal gradient right after it. With bounds at X = 0, the bar covers 0 to 4
                // and the gradient 5 to 126; the rest of the row is not filled here.
                Rectangle rect = new Rectangle(s.X + 5, e.Bounds.Y, 122, e.Bounds.Height);
                Rectangle rect_l = new Rectangle(s.X, e.Bounds.Y, 5, e.Bounds.Height);

                Color barColor = Color.FromArgb(255, 198, 0);
                Color gradientStart = Color.FromArgb(255, 235, 125);
                Color gradientEnd = Color.White;
                using (SolidBrush brush = new SolidBrush(barColor)) {
                    e.Graphics.FillRectangle(brush, rect_l);
                }
                using (LinearGradientBrush brush = new LinearGradientBrush(rect, gradientStart, gradientEnd, LinearGradientMode.Horizontal)) {
                    e.Graphics.FillRectangle(brush, rect);
                }
            } else {
                // Unselected rows are cleared across their full width before the widget draws over
                // them.
                e.Graphics.FillRectangle(SystemBrushes.Window, e.Bounds);
            }
            var item = GetDownloadItem(e.Index);
            if (item == null)
                return;
            // The widget draws last, on top of the background painted above.
            item.DrawWidget(sender, new PaintEventArgs(e.Graphics, e.Bounds));
        }

        void listBox_ItemMouseUp(object sender, ItemMouseEventArgs e)
        {
            var item = GetDownloadItem(e.Index);
            if (item == null)
                return;
            item.MouseUp(sender, e);
        }

        void listBox_ItemMouseLeave(object sender, ItemMouseLeaveEventArgs e)
        {
            var item = GetDownloadItem(e.Index);
            if (item == null)
                return;
            item.MouseLeave(sender, e);
        }

        void listBox_ItemMouseMove(object sender, ItemMouseEventArgs e)
        {
            var item = GetDownloadItem(e.Index);
            if (item == null)
                return;
            item.MouseMove(sender, e);
        }

        void listBox_ItemMouseDown(object sender, ItemMouseEventArgs e)
        {
            var item = GetDownloadItem(e.Index);
            if (item == null)
                return;
            item.MouseDown(sender, e);
        }

        void listBox_DrawHead(object sender, PaintEventArgs e)
        {
            // The header is given the control and the current clip rectangle on every paint before
            // it draws.
            headItem.Control = this;
            headItem.Envolop = e.ClipRectangle;
            headItem.DrawWidget(sender, e);
        }

        void dataRow_DataChanged(NCDownloadItemDataRow dataRow, int dataIndex, string value)
        {
            // These row handlers ignore rows that have no widget.
            if (!items.ContainsKey(dataRow))
                return;
            var item = items[dataRow];
            // Finds the label through the column name at dataIndex, the same key AddDataRow used
            // when it created the labels.
            item.SetTextLabel(headItem.GetColumnNameAt(dataIndex), value);
        }

        void dataRow_SelectedChanged(NCDownloadItemDataRow dataRow, bool selected)
        {
            if (!items.ContainsKey(dataRow))
                return;
            var item = items[dataRow];
            item.Checked = selected;
        }

        void dataRow_DownloadStatusChanged(NCDownloadItemDataRow dataRow, DownloadItemStatus downloadStatus)
        {
            if (!items.ContainsKey(dataRow))
                return;
            var item = items[dataRow];
            item.ItemStatus = downloadStatus;
        }

        void dataRow_StatusChanged(NCDownloadItemDataRow dataRow, string statusText)
        {
            if (!items.ContainsKey(dataRow))
                return;
            var item = items[dataRow];
            // Status text reaches the widget through SetStatusInfoWithourEvent;
            // downloadItem_StatusChangedEvent carries status the other way, from the widget into
            // dataRow.Status.
            item.SetStatusInfoWithourEvent(statusText);
        }

        protected override void OnListBoxScrollBarVisbleChanged(bool visible)
        {
            base.OnListBoxScrollBarVisbleChanged(visible);
            // Passes on whether the scroll bar is visible, so the header can adjust the space at
            // its right edge.
            headItem.ClipRightSpace(visible);
        }
    }
}
