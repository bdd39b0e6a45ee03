/*
 * Singleton that exposes the shared download client and records, per comic, which episodes a
 * download session began with, stored as episode IDs on the comic itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelreZa.Configuration.Property;
using WelreZa.Core.Model;
using WelreZa.Download;
using WelreZa.UI.New.Controller.Interface;

namespace WelreZa.UI{

    public sealed class DownloadManager: IManager {
        public static DownloadManager Instance = new DownloadManager();
		private DownloadManager() {
        }

		public IWelreZaloadClient DownloadClient { get { return WelreZaloadClient.Instance; } }

		#region IManager implementation

		public void Init (Action<string> progress)
		{
			progress ("开始初始化下载设置...");
		}

		#endregion

		#region The episodes a comic's download was started with (012's MainForm): its session episodes
		public void SetDownloadingEpisodes(Comic comic, IEnumerable<Episode> episodes)
		{
			comic.SetSessionEpisodeIndexs(episodes.Select(o => o.GetEpisodeID()).ToList());
		}

		public IEnumerable<Episode> GetDownloadingEpisodes(Comic comic)
		{
			var indexs = comic.GetSessionEpisodeIndexs();
			// The result follows comic.Episodes order rather than the order given to
			// SetDownloadingEpisodes, and ToList fixes the selection at call time.
			return comic.Episodes.Where(o => indexs.Contains(o.GetEpisodeID())).ToList();
		}
		#endregion
    }
}
