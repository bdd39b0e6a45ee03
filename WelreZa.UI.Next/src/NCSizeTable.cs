/*
 * Supplies the system's vertical scroll bar width through one shared static instance; the private
 * constructor blocks outside creation.
 */
namespace WelreZa.UI.Next {
    using System.Windows.Forms;

    public class NCSizeTable {

        public virtual int AutoScrollWidth {
            get {
                return SystemInformation.VerticalScrollBarWidth;
            }
        }

        private NCSizeTable() {
        }

        public static NCSizeTable Instance = new NCSizeTable();
    }
}
