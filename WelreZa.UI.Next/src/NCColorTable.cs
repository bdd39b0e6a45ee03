namespace WelreZa.UI.Next {
    using System.Drawing;

    /// <summary>
    /// A single shared instance of the list colours; each can be overridden.
    /// </summary>
    public class NCColorTable {

        public virtual Color ListBoxText { get { return Color.FromArgb(51, 51, 51); } }

        public virtual Color ListBoxBorder { get { return Color.FromArgb(210, 210, 210); } }

        public virtual Color UpdateNew { get { return Color.FromArgb(255, 102, 0); } }

        public virtual Color UpdateFaild { get { return Color.Red; } }

        public virtual Color UpdateTipAll { get { return Color.FromArgb(255, 102, 0); } }

        private NCColorTable() {
        }

        public static NCColorTable Instance = new NCColorTable();
    }
}
