/*
 * Carries one snapshot of download progress: bytes received so far, total bytes expected and a
 * percentage. The setters are internal, so code outside this assembly can only set the values
 * through the constructor and can otherwise only read them.
 */
namespace WelreZa.Download
{
    public class DownloadProgressChangeEventArg
    {
        #region 字段
        private long _bytesRecived;
        private long _totalBytesToRecive;
        private double _progressPercentage;
        #endregion

        #region 属性
        public long BytesRecived
        {
            get { return _bytesRecived; }
            internal set { _bytesRecived = value; }
        }

        public long TotalBytesToRecive
        {
            get { return _totalBytesToRecive; }
            internal set { _totalBytesToRecive = value; }
        }

        public double ProgressPercentage
        {
            get { return _progressPercentage; }
            internal set { _progressPercentage = value; }
        }
        #endregion

        #region 构造函数
        public DownloadProgressChangeEventArg()
        {
        }

        /// <summary>
        /// Stores the three values as given. Nothing checks that received bytes stay within the
        /// total or that the percentage matches them.
        /// </summary>
        public DownloadProgressChangeEventArg(long bytesRecived, long totalBytesToRecive, double progressPercentage)
        {
            _bytesRecived = bytesRecived;
            _totalBytesToRecive = totalBytesToRecive;
            _progressPercentage = progressPercentage;
        }
        #endregion
    }
}
