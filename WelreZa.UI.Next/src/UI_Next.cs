/*
 * Holds one row of a download list: a selection flag, status text, an operation status and an
 * array of column strings. Each setter raises its matching event only when the stored value
 * actually changes, so listeners see real transitions. A nested comparer orders rows by a chosen
 * string key, comparing runs of digits by numeric value, so rows can be sorted naturally,
 * ascending or descending. The Windows Forms entry point that opens MainForm and an event argument
 * carrying an index sit alongside.
 */
namespace WelreZa.UI.Next {
    using WelreZa.UI.WF;
    using WelreZa.Utilities;
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    public class NCDownloadItemDataRow
    {
        #region events
        /// <summary>
        /// Raised by SetData with the column index and the new value.
        /// </summary>
        internal event Action<NCDownloadItemDataRow, int, string> DataChanged;
        public event Action<NCDownloadItemDataRow, bool> SelectedChanged;
        public event Action<NCDownloadItemDataRow, string> StatusChanged;
        internal event Action<NCDownloadItemDataRow, DownloadItemStatus> DownloadStatusChanged;
        #endregion

        #region values
        bool selected;
        /// <summary>
        /// Column count captured in the constructor, and the bound SetData checks against.
        /// </summary>
        int length;
        string[] datas;
        string statusText;
        DownloadItemStatus downloadStatus;
        public bool Selected {
            get { return this.selected; }
            set
            {
                // Assigning the current value raises nothing, so handlers may set Selected again
                // without looping.
                if (value != this.selected)
                {
                    this.selected = value;
                    if (this.SelectedChanged != null)
                        this.SelectedChanged(this, value);
                }
            }
        }
        public string Status
        {
            get { return this.statusText; }
            set
            {
                // String != compares contents, so assigning an equal string with different
                // identity raises no event.
                if (value != this.statusText)
                {
                    this.statusText = value;
                    if (this.StatusChanged != null)
                        this.StatusChanged(this, value);
                }
            }
        }
        public DownloadItemStatus OperateStatus
        {
            get { return this.downloadStatus; }
            set
            {
                if (value != this.downloadStatus)
                {
                    this.downloadStatus = value;
                    if (this.DownloadStatusChanged != null)
                        this.DownloadStatusChanged(this, value);
                }
            }
        }
        public string[] Datas
        {
            get { return this.datas; }
            // Replacing the array here leaves length unchanged, so SetData keeps checking against
            // the count given at construction.
            internal set { this.datas = value; }
        }

        public object Tag { get; set; }
        #endregion

        public void SetData(int index, string value)
        {
            // Valid indexes are 0 to length minus one; a row built with three values accepts 0, 1
            // or 2.
            if (index < 0 || index >= this.length)
                throw new ArgumentOutOfRangeException("index out of range:NCDownloadItemDataRow.SetData(int index, string value);");
            if (value != this.datas[index])
            {
                this.datas[index] = value;
                if (this.DataChanged != null)
                    this.DataChanged(this, index, value);
            }
        }
        /// <summary>
        /// The returned comparer can be passed to List.Sort to order rows by the string keySelector
        /// picks.
        /// </summary>
        public static System.Collections.Generic.IComparer<NCDownloadItemDataRow> GetDataCompre(Func<NCDownloadItemDataRow, string> keySelector, bool increasing)
        {
            return new DataCompre(keySelector, increasing);
        }

        public class DataCompre : IComparer<NCDownloadItemDataRow> {
            Func<NCDownloadItemDataRow, string> keySelector;
            bool increasing;
            /// <summary>
            /// Walks both strings in step, comparing digit runs by magnitude without parsing them,
            /// so very long numbers cannot overflow.
            /// </summary>
            int internalCOmpare(object x, object y) {
                if (x == null || y == null)
                    throw new ArgumentException("Parameters can't be null");
                string xStr =( x as string), yStr =( y as string);
                char[] xC = xStr.ToCharArray();
                char[] yC = yStr.ToCharArray();
                int xi = 0; int yi = 0;
                
                while (xi < xC.Length && yi < yC.Length) {
                    if (Char.IsDigit(xC[xi]) && Char.IsDigit(yC[yi])) {
                        string xo = "";
                        while (xi < xC.Length && Char.IsDigit(xC[xi])) {
                            xo += xC[xi];
                            xi++;
                        }
                        string yo = "";
                        while (yi < yC.Length && Char.IsDigit(yC[yi])) {
                            yo += yC[yi];
                            yi++;
                        }
                        // Leading zeros are dropped and the longer remaining run is larger; for
                        // "file9" against "file10" the runs "9" and "10" have lengths 1 and 2,
                        // giving -1.
                        string xt = xo.TrimStart('0'), yt = yo.TrimStart('0');
                        int xov = xt.Length, yov = yt.Length;
                        if (xov == yov) {
                            // With equal lengths, the ordinal result's sign decides, because yov
                            // becomes 0.
                            xov = string.CompareOrdinal(xt, yt);
                            yov = 0;
                        }
                        if (xov > yov)
                            return 1;
                        else if (xov < yov)
                            return -1;
                        // Equal runs such as "007" and "7" fall through here with both indexes
                        // already past their runs.
                        continue;
                    }
                    // Non-digit characters compare by UTF-16 code value, so the order is
                    // case-sensitive.
                    if (xC[xi] > yC[yi])
                        return 1;
                    else if (xC[xi] < yC[yi])
                        return -1;
                    else {
                        xi++;
                        yi++;
                    }
                }
                // Once one string is exhausted, the whole array lengths break the tie; "a01"
                // against "a1" returns 1.
                if (xC.Length == yC.Length)
                    return 0;
                else if (xC.Length > yC.Length)
                    return 1;
                else
                    return -1;
                    
            }
            public DataCompre(Func<NCDownloadItemDataRow, string> keySelector, bool increasing) {
                this.keySelector = keySelector;
                this.increasing = increasing;
            }
            public int Compare(NCDownloadItemDataRow x, NCDownloadItemDataRow y) {
                int i = internalCOmpare(this.keySelector(x), this.keySelector(y));
                // Descending order is produced by negating the ascending result.
                if (!this.increasing)
                    return i * -1;
                else
                    return i;
            }
        }

        public NCDownloadItemDataRow(bool selected,params string[] datas) {
            // The params array is stored as given, and a null array throws at datas.Length.
            this.datas = datas;
            this.length = datas.Length;
            this.selected = selected;
        }
    }
    /// <summary>
    /// 视图类的入口点
    /// </summary>
    static class Program {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main() {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Blocks on the message loop until MainForm closes.
            Application.Run(new MainForm());
        }
    }
    /// <summary>
    /// 当光标发生位移时
    /// 事件标识节点
    /// </summary>
    public class ItemMouseLeaveEventArgs : EventArgs {
        /// <summary>
        /// 光标位移时所在位置的节点标识
        /// </summary>
        public int Index { get; private set; }
        /// <summary>
        /// 构造ItemMouseLeaveEventArgs
        /// </summary>
        /// <param name="index">标识</param>
        public ItemMouseLeaveEventArgs(int index) {
            Index = index;
        }
    }
}
