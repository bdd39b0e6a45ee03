/*
 * Holds a download check's result flags and status text; new instances start as latest and
 * supported, with HasError false by default.
 */
namespace WelreZa.UI.Next {

    public class DownloadCheckEventArg {
        public bool IsLatest {
            get;
            set;
        }

        public bool UnSupport {
            get;
            set;
        }

        public string StatusText {
            get;
            set;
        }

        public bool HasError {
            get;
            set;
        }

        public DownloadCheckEventArg() {
            IsLatest = true;
            UnSupport = false;
        }
    }
}
