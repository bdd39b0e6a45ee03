/*
 * Turns episode and image download events into stored download statuses, UI events and refresh
 * calls to the reader channel. VisitEpisodeDownloader and VisitImageDownloader set and save each
 * episode's status and raise the three public events for episodes the Getter can locate. They push
 * an EpisodeDownloadInfo or image refresh only when the affected comic's UUID equals the reader's
 * CurrentReadComicIndex. The OnBefore/OnAfter methods set statuses in bulk around download, pause,
 * cancel and clear operations. The cancel methods share one snapshot dictionary:
 * OnBeforeCancelEpisodes fills it, and OnStopCancelEpisodes restores from it and empties it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelreZa.Configuration.Enum;
using WelreZa.Core.Extension;
using WelreZa.Core.Model;
using WelreZa.Configuration.Property;
using WelreZa.Download;
using WelreZa.Utilities;
using IxbeVo.Api.WCF;
using WelreZa.Controller.Manager;
using WelreZa.Controller.Communication.WCF;
using DownloadStatus = WelreZa.Configuration.Enum.DownloadStatus;

namespace WelreZa.UI.Controller
{
	public sealed class EpisodeVisitor : WelreZaloadVisitorBase, IEpisodeControllerObserver
	{
		public event System.Action<int, int, int, string> EpisodeProgressChange;
		public event System.Action<int, int> EpisodeDownloadDone;
		public event System.Action<int, int, string> EpisodeDownloadStop;

		private ReaderChannelClient ReaderChannelClient
		{
			get {
				return WCFCommunicationManager.ReaderChannelClient;
			}
		}

		/// <summary>
		/// Statuses the episodes had just before the latest cancel began; it is kept so that a
		/// stopped cancel can put them back.
		/// </summary>
		private readonly Dictionary<Episode, DownloadStatus> _episodeLastStatusDict;

		#region IEpisodeControllerObserver

		/// <summary>
		/// Episodes whose GetEpisodeIndexInfo flag (Item1) is false raise no event; otherwise Item2
		/// and Item3 are passed on as the first two event arguments.
		/// </summary>
		private void OnEpisodeProgressChange(Episode episode)
		{
			var indexInfo = Getter.GetEpisodeIndexInfo(episode);
			if (!indexInfo.Item1)
			{
				return;
			}

			int progress = episode.GetDownloadProgress();
			string percentage = episode.GetDownloadPercentage();

			EpisodeProgressChange.UICall(indexInfo.Item2, indexInfo.Item3, progress, percentage);
		}

		private void OnEpisodeDownloadDone(Episode episode)
		{
			var indexInfo = Getter.GetEpisodeIndexInfo(episode);
			if (!indexInfo.Item1)
			{
				return;
			}

			EpisodeDownloadDone.UICall(indexInfo.Item2, indexInfo.Item3);
		}

		private void OnEpisodeDownloadStop(Episode episode)
		{
			var indexInfo = Getter.GetEpisodeIndexInfo(episode);
			if (!indexInfo.Item1)
			{
				return;
			}

			EpisodeDownloadStop.UICall(indexInfo.Item2, indexInfo.Item3, episode.Name);
		}

		#endregion

		public EpisodeVisitor()
		{
			_episodeLastStatusDict = new Dictionary<Episode, DownloadStatus>();
		}

		public override void VisitEpisodeDownloader(EpisodeDownloader downloader, DownloaderEventType state)
		{
			base.VisitEpisodeDownloader(downloader, state);

			var episode = downloader.Episode;
			var comic = episode.Comic;
			var downloadStatus = episode.GetDownloadStatus();
			var comicIndex = comic.UUID;

			// An empty lock only waits until any other thread holding the comic's lock releases
			// it, so an episode being deleted does not have its status changed mid-deletion.
			if (state == DownloaderEventType.ProgressChange || state == DownloaderEventType.BeforeStart)
			{
				if (downloadStatus.IsAny(DownloadStatus.Deleting))
				{
					lock (comic)
					{
					}
				}
			}

			switch (state)
			{
				case DownloaderEventType.BeforeStart:
					#region BeforeStart
					episode.SetStartedAfterRun(true);
					episode.CreateDirectoryIfNotExit();
					episode.SetDownloadStatus(DownloadStatus.Downloading);

					// The reader channel is told about the episode only when the reader currently
					// has this comic open.
					if (comicIndex == ReaderChannelClient.CurrentReadComicIndex)
					{
						ReaderChannelClient.RefreshEpisodeAsync(new EpisodeDownloadInfo() {
							ComicIndex = comicIndex,
							EpisodeIndex = episode.GetIndexInComic(),
							Downloaded = false,
							ImageCount = episode.GetTotalImageCount(),
							Status = EpisodeStatus.Start
						});
					}
					break;
					#endregion
				case DownloaderEventType.Done:
					#region Done
					// The status is set to Downloaded before the Done event is raised, so handlers
					// already see the final status; it is saved afterwards.
					episode.SetDownloadStatus(DownloadStatus.Downloaded);
					OnEpisodeDownloadDone(downloader.Episode);
					episode.SaveProperty();

					if (comicIndex == ReaderChannelClient.CurrentReadComicIndex)
					{
						ReaderChannelClient.RefreshEpisodeAsync(new EpisodeDownloadInfo() {
							ComicIndex = comicIndex,
							EpisodeIndex = episode.GetIndexInComic(),
							Downloaded = true,
							ImageCount = episode.GetTotalImageCount(),
							Status = EpisodeStatus.Done
						});
					}
					break;
					#endregion
				case DownloaderEventType.Error:
					#region Error
					episode.SetDownloadStatus(DownloadStatus.Error);
					episode.SaveProperty();
					break;
					#endregion
				case DownloaderEventType.Stop:
					#region Stop
					// A Stop event becomes the Stop status only when IsNot passes for NoneDown and
					// Deleting, so an episode being cancelled or never downloaded keeps its status
					// and raises no stop event.
					if (downloadStatus.IsNot(DownloadStatus.NoneDown, DownloadStatus.Deleting))
					{
						episode.SetDownloadStatus(DownloadStatus.Stop);
						OnEpisodeDownloadStop(episode);
						episode.SaveProperty();
					}
					break;
					#endregion
			}
		}

		public override void VisitImageDownloader(ImageDownloader downloader, DownloaderEventType state)
		{
			base.VisitImageDownloader(downloader, state);

			// Each finished image raises one progress event for its episode and, if the reader
			// shows this comic, refreshes that single image by comic, episode and image index.
			if (state == DownloaderEventType.Done)
			{
				OnEpisodeProgressChange(downloader.Image.Episode);

				var image = downloader.Image;
				var episode = image.Episode;
				var comic = episode.Comic;

				if (comic.UUID == ReaderChannelClient.CurrentReadComicIndex)
				{
					ReaderChannelClient.RefreshImageAsync(comic.UUID, episode.GetIndexInComic(), image.Index);
				}
			}
		}

		/// <summary>
		/// When the network goes away, every Waiting or Downloading episode of every comic is set
		/// to Stop; comics and episodes are handled in parallel, so SetDownloadStatus may be called
		/// from several threads at once.
		/// </summary>
		public override void VisitNetworkDisabled(IEnumerable<Comic> comics)
		{
			comics.ForEachInParallel(comic => {
				comic.Episodes.ForEachInParallel(episode => {
					var status = episode.GetDownloadStatus();
					if (status.IsAny(DownloadStatus.Waiting, DownloadStatus.Downloading))
					{
						episode.SetDownloadStatus(DownloadStatus.Stop);
					}
				});
			});
		}

        public void OnBeforeDownloadEpisodes(IEnumerable<Episode> episodes)
		{
			foreach (var episode in episodes)
			{
				episode.SetDownloadStatus(DownloadStatus.Waiting);
			}
		}

		public void OnBeforePauseEpisodes(IEnumerable<Episode> episodes)
		{
			foreach (var episode in episodes)
			{
				episode.SetDownloadStatus(DownloadStatus.Stopping);
			}
		}

		public void OnAfterPauseEpisodes(IEnumerable<Episode> episodes)
		{
			foreach (var episode in episodes)
			{
				episode.SetDownloadStatus(DownloadStatus.Stop);
			}
		}

		/// <summary>
		/// The snapshot is cleared first, so only the latest cancel batch can be restored;
		/// Dictionary.Add throws if the same episode appears twice in the list.
		/// </summary>
		public void OnBeforeCancelEpisodes(IEnumerable<Episode> episodes)
		{
			_episodeLastStatusDict.Clear();
			foreach (var episode in episodes)
			{
				_episodeLastStatusDict.Add(episode, episode.GetDownloadStatus());
				// The status is forced to Deleting, and the saved copy keeps the previous value.
				episode.SetDownloadStatusForce(DownloadStatus.Deleting, false);
			}
		}

		/// <summary>
		/// Only episodes present in the snapshot are restored; others passed in keep their current
		/// status, and the snapshot is emptied either way.
		/// </summary>
		public void OnStopCancelEpisodes(IEnumerable<Episode> episodes)
		{
			var matchedEpisodes = episodes.Where(episode => _episodeLastStatusDict.ContainsKey(episode));
			foreach (var episode in matchedEpisodes)
			{
				episode.SetDownloadStatus(_episodeLastStatusDict[episode]);
			}

			_episodeLastStatusDict.Clear();
		}

		public void OnAfterCancelEpisodes(IEnumerable<Episode> episodes)
		{
			foreach (var episode in episodes)
			{
				// After a cancel the episode is forced back to NoneDown and its downloaded image
				// count reset to 0.
				episode.SetDownloadStatusForce(DownloadStatus.NoneDown, true);
				episode.SetDownloadedImageCount(0, false);
			}
		}

		/// <summary>
		/// An episode that was Downloaded becomes Deleted, and any other becomes NoneDown; in both
		/// cases the image count drops to 0 and an open reader gets a Clear refresh.
		/// </summary>
		public void OnAfterClearEpisodes(IEnumerable<Episode> episodes)
		{
			foreach (var episode in episodes)
			{
				if (episode.GetDownloadStatus().IsAny(DownloadStatus.Downloaded))
				{
					episode.SetDownloadStatus(DownloadStatus.Deleted);
				}
				else
				{
					episode.SetDownloadStatus(DownloadStatus.NoneDown);
				}

				episode.SetDownloadedImageCount(0, false);

				if (episode.Comic.UUID == ReaderChannelClient.CurrentReadComicIndex)
				{
					ReaderChannelClient.RefreshEpisodeAsync(new EpisodeDownloadInfo() {
						ComicIndex = episode.Comic.UUID,
						EpisodeIndex = episode.GetIndexInComic(),
						Downloaded = false,
						ImageCount = episode.GetTotalImageCount(),
						Status = EpisodeStatus.Clear
					});
				}
			}
		}

		public void OnNewEpisodesAllOperate(Comic comic)
		{
		}
	}
}
