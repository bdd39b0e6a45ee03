using System;
using WelreZa.Core.Model;
using WelreZa.Download;
using WelreZa.UI.New.Controller.Interface;

namespace WelreZa.UI{

    /// <summary>
    /// Process-wide singleton. The private constructor prevents other instances.
    /// </summary>
    public sealed class DownloadManager: IManager {
        public static DownloadManager Instance = new DownloadManager();
		private DownloadManager() {
        }

		/// <summary>
		/// Always returns the shared download client instance.
		/// </summary>
		public IWelreZaloadClient DownloadClient { get { return WelreZaloadClient.Instance; } }

		#region IManager implementation

		/// <summary>
		/// Only reports a progress message. The progress delegate must not be null.
		/// </summary>
		public void Init (Action<string> progress)
		{
			progress ("开始初始化下载设置...");
		}

		#endregion
    }
}
