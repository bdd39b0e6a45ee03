/*
 * Serves the download channel on a named-pipe endpoint and builds the delegate provider that
 * DownloadChannel forwards to. Most delegates point straight at the comic or episode controller,
 * while reading-info fetch and read-position updates pass through small adapters here.
 * FetchComicReadInfo turns a comic and its saved reading property into a ComicReadInfo snapshot.
 */
using System;
using System.Linq;

using IxbeVo.Api.WCF;
using IxbeVo.Communication;
using WelreZa.Configuration.Property;
using WelreZa.Configuration.Enum;
using WelreZa.Core.Extension;
using WelreZa.UI;
using WelreZa.UI.Controller;
namespace WelreZa.Controller.Communication.WCF {

	public class DownloadChannelService : WCFServiceBase<IDownChannel,DownloadChannel,DownloadChannelProvider> {
		readonly DownloadChannelProvider _downloadChannelProvider;

		ComicController ComicController {
			get{ return  SystemData.ComicManager.ComicController; }
		}

		EpisodeController EpisodeController {
			get{ return  SystemData.ComicManager.EpisodeController; }
		}

		protected override string Url {
			get { return @"net.pipe://localhost/ixbevo.channel.downloader"; }
		}

		protected override DownloadChannelProvider Dependency {
			get { return _downloadChannelProvider; }
        }

        public DownloadChannelService () {
			// ComicController and EpisodeController are read once here, so the bound method groups
			// keep the controller instances SystemData held at construction.
			_downloadChannelProvider=new DownloadChannelProvider () {
				FetchComicReadInfo = FetchComicReadInfo,
				GetComicScore = ComicController.GetComicScore,
				GetComicScoreStarCount = ComicController.GetComicStarCount,
				SendComicReadInfo = SetComicReadProperty,
				SendComicScoreStarCount = ComicController.SetComicStarCount,
				DownloadEpisode=EpisodeController.DownloadEpisodeIfIdle,
				DockReader=HostApplication.DockReader,
				Show=HostApplication.Show,
			};
        }

		void SetComicReadProperty(int comicIndex, int sectionId, int episodeIndex,int imageIndex) {
			// The trailing argument is always null because the channel operation carries only four
			// values.
			ComicController.SetComicReadProperty(comicIndex, sectionId, episodeIndex, imageIndex, null);
		}

		ComicReadInfo FetchComicReadInfo(int comicIndex, int sectionId) {
		    ComicReadInfo readInfo = null;
			// readInfo stays null unless the callback has run by return and the comic has a read
			// property for the section.
			ComicController.FillComicDataUnConflicted(comicIndex, comic => {

                // SectionId.Cloud picks the cloud property; any other section id picks the local
                // one.
                var readProperty = sectionId == SectionId.Cloud ? comic.GetCloudReadProperty() : comic.GetLocalReadProperty();
                if(readProperty == null)
                    return;

                var episodeInfos=comic.Episodes.Select(e=>{
		            // Episodes without a PageUrl take their index from the name, the rest from
		            // their position in the comic.
		            return new EpisodeReadInfo(e.PageUrl==null?e.GetIndexInComicByName():e.GetIndexInComic(),
		                	e.GetTotalImageCount(),e.GetPath(),e.GetDownloadStatus().IsAny(DownloadStatus.Complete|DownloadStatus.Count))
		                	;
		        }).ToList();
		        readInfo = new ComicReadInfo {ComicName = comic.Name,
		        	CurrentEpisodeIndex=comic.Episodes.FindIndex(e=>e.Name==readProperty.EpisodeName),
		        	CurrentImageIndex=readProperty.ImageID,
		        	EpisodeInfos=episodeInfos,
		        };
		    });
            return readInfo;
		}
    }
}
