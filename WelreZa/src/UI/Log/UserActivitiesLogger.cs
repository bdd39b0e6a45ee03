/*
 * Records what the user does (startup, showing, hiding and closing, searches, opening comics,
 * favorites, and finished episode and comic downloads) and sends each record to a remote log
 * service. The constructor fixes the user number once and builds a factory that puts it on every
 * log. Most methods queue their work on the given WorkItemsGroup so the caller does not wait on
 * the network; Close sends on the caller's thread instead. Comic and episode logs need ids from a
 * separate id service; these are requested once and then kept on the model objects. Search keeps
 * its keys until the next Browse, which takes them all and attaches them to its log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelreZa.Configuration;
using WelreZa.Configuration.Property;
using WelreZa.Configuration.ThriftWrapper;
using WelreZa.Core.Thread;
using WelreZa.Core.Thread.Delegates;
using WelreZa.UI.Controller;
using IxbeVo.Api.Thrift.Logger;
using IxbeVo.Api.Thrift.Serivce;

namespace WelreZa.UI.Log
{
    public class UserActivitiesLogger : IDisposable
    {
        public UserActivitiesLogger(WorkItemsGroup group)
        {
            ThreadGroup = group;
            LogServiceClient = new LogServiceWrapper();
            IdServiceClient = new IDServiceWrapper();
            IdDataFactory = new IDDataFactory();

            // Fetch a user number once, when none is stored. Any failure is swallowed, leaving the
            // id at zero or below, and every log below is then dropped by its UserID check.
            if (Config.User.UserId <= 0)
            {
                try
                {
                    UserIDRequest request = IdDataFactory.GetUserIDRequest();
                    Config.User.UserId = IdServiceClient.GetUserID(request);
                }
                catch
                {
                }
            }
            // Made once the user number is known, so this run's logs carry it.
            LogDataFactory = new LogDataFactory(Config.User.UserId, Config.Version.ToString(), Resource.PublishedSite);
        }

        private LogDataFactory LogDataFactory { get; set; }

        private LogServiceWrapper LogServiceClient { get; set; }

        private IDServiceWrapper IdServiceClient { get; set; }

        private IDDataFactory IdDataFactory { get; set; }

        private WorkItemsGroup ThreadGroup { get; set; }

        public void Dispose()
        {
            LogServiceClient.Dispose();
        }

        public void Startup()
        {
            ThreadGroup.QueueWorkItem(() =>
            {
                StartupLog startupLog = LogDataFactory.NewStartupLog();

                if (startupLog.UserID <= 0)
                {
                    return;
                }

                LogServiceClient.Startup(startupLog);
            });
        }

        /// <summary>
        /// Unlike Show and Hide, this builds and sends the log on the calling thread, so the call
        /// waits for the service. An exception from the service reaches the caller, because nothing
        /// here catches it.
        /// </summary>
        public void Close()
        {
            StatusLog statusLog = LogDataFactory.NewStatusLog(StatusAction.CLOSE);

            if (statusLog.UserID <= 0)
            {
                return;
            }

            LogServiceClient.Status(statusLog);
        }

        public void Show()
        {
            Status(StatusAction.SHOW);
        }

        public void Hide()
        {
            Status(StatusAction.HIDDEN);
        }

        /// <summary>
        /// Shared by Show and Hide. The action is captured by the queued lambda, and the status log
        /// is built only when the work item runs.
        /// </summary>
        void Status(StatusAction action)
        {
            ThreadGroup.QueueWorkItem(() =>
            {
                StatusLog statusLog = LogDataFactory.NewStatusLog(action);

                if (statusLog.UserID <= 0)
                {
                    return;
                }

                LogServiceClient.Status(statusLog);
            });
        }

        /// <summary>
        /// Searches made since the last Browse, in the order they were made. Search adds to this
        /// list and Browse empties it, and both do so outside their work items, on the thread that
        /// calls them.
        /// </summary>
        List<SearchResult> searchKeys = new List<SearchResult>();

        public void Search(string searchKey, int resultCount)
        {
            if (string.IsNullOrEmpty(searchKey))
            {
                return;
            }

            // The key is recorded before the work is queued, so a Browse that follows at once
            // already sees it, even if this search's own log has not been sent yet.
            SearchAndNotClicked(searchKey, resultCount);

            ThreadGroup.QueueWorkItem(() =>
            {
                SearchLog searchLog = LogDataFactory.NewSearchLog(searchKey, resultCount);

                if (searchLog.UserID <= 0)
                {
                    return;
                }

                LogServiceClient.Search(searchLog);
            });
        }

        void SearchAndNotClicked(string keyword, int resultCount)
        {
            searchKeys.Add(new SearchResult
                               {
                                   SearchKey = keyword,
                                   ResultCount = resultCount
                               });
        }

        public void Browse(Core.Model.Comic comic, int resultIndex)
        {
            // A Browse with no pending searches logs nothing at all, so only comics reached from a
            // search produce browse logs.
            if (searchKeys == null || searchKeys.Count == 0)
            {
                return;
            }

            // The pending keys are copied and cleared on the calling thread, and the work item
            // gets its own array. Example: searching "a" and then "b" before a Browse sends both
            // keys with that browse, and a second Browse right after it sends nothing. The keys
            // are used up even if the log is later dropped for lack of a comic id or user number.
            SearchResult[] keys = null;
            keys = new SearchResult[searchKeys.Count];
            searchKeys.CopyTo(keys);
            searchKeys.Clear();

            ThreadGroup.QueueWorkItem(() =>
            {
                FillComicId(comic);
                // A value of zero or below after filling means the id service gave no usable id,
                // so the log is skipped. The next call for this comic will ask the service again.
                if (comic.GetLogId() <= 0)
                {
                    return;
                }

                BrowseLog log = LogDataFactory.NewBrowseLog(comic.GetLogId(), new List<SearchResult>(keys), resultIndex);

                if (log.UserID <= 0)
                {
                    return;
                }

                LogServiceClient.Browse(log);
            });
        }


        public void Collect(Core.Model.Comic comic)
        {
            ThreadGroup.QueueWorkItem(() =>
            {
                FillComicId(comic);
                if (comic.GetLogId() <= 0)
                {
                    return;
                }

                // The favorite state is read when the work item runs, not when Collect is called,
                // so the logged SET or UNSET shows the comic's state at that later moment.
                CollectStatus collectStatus = comic.GetLocalFavorite() == Configuration.Enum.ComicFavoriteStatus.Favorited ? CollectStatus.SET : CollectStatus.UNSET;
                CollectLog log = LogDataFactory.NewCollectLog(comic.GetLogId(), collectStatus);

                if (log.UserID <= 0)
                {
                    return;
                }

                LogServiceClient.Collect(log);
            });
        }

        public void EpisodeDown(Core.Model.Episode episode)
        {
            ThreadGroup.QueueWorkItem(() =>
                                          {
                                              FillEpisodeId(episode);
                                              if (episode.Comic.GetLogId() <= 0 || episode.GetLogId() <= 0)
                                              {
                                                  return;
                                              }

                                              // The episode log is sent from inside this callback,
                                              // using the timing and size figures that the
                                              // download client supplies.
                                              SystemData.DownloadManager.DownloadClient.QueryEpisodeDoneLog(episode, delegate(long beginTime, long costTime, int avgSpeed, int pictureCount, int pictureSize)
                                              {
                                                  EpisodeDownLog log = LogDataFactory.NewEpisodeDownLog(episode.GetLogId(), beginTime, costTime,
                                                                                 avgSpeed, pictureCount,
                                                                                 pictureSize);
                                                  // The log is built first and then dropped when the
                                                  // download reports zero picture bytes, so empty
                                                  // downloads are never sent.
                                                  if (pictureSize == 0)
                                                  {
                                                      return;
                                                  }

                                                  if (log.UserID <= 0)
                                                  {
                                                      return;
                                                  }

                                                  LogServiceClient.EpisodeDown(log);
                                              });
                                          });
        }

        /// <summary>
        /// Works the same way as EpisodeDown, but for a whole comic. The download client's callback
        /// adds an episode count to the figures.
        /// </summary>
        public void WelreZa(Core.Model.Comic comic)
        {
            ThreadGroup.QueueWorkItem(() =>
            {
                FillComicId(comic);
                if (comic.GetLogId() <= 0)
                {
                    return;
                }


                SystemData.DownloadManager.DownloadClient.QueryComicDoneLog(comic, delegate(long beginTime, long costTime, int episodeCount, int avgSpeed, int pictureCount, int pictureSize)
                {
                    WelreZaLog log = LogDataFactory.NewWelreZaLog(comic.GetLogId(), beginTime, costTime, episodeCount, avgSpeed, pictureCount, pictureSize);
                    if (pictureSize == 0)
                    {
                        return;
                    }

                    if (log.UserID <= 0)
                    {
                        return;
                    }

                    LogServiceClient.WelreZa(log);
                });
            });
        }

        /// <summary>
        /// Fills the comic id first, because the episode request carries the comic's id. A positive
        /// result is stored with SetLogId, so later calls skip the service. A result of zero or
        /// below is stored as well, which means the next call asks again.
        /// </summary>
        void FillEpisodeId(Core.Model.Episode episode)
        {
            int episodeId = episode.GetLogId();
            if (episodeId > 0)
            {
                return;
            }

            FillComicId(episode.Comic);
            var episodeRequest = IdDataFactory.GetEpisodeIDRequest(episode.Comic.GetLogId(), episode.Name,
                                                 episode.PageUrl.ToString(), episode.Index, episode.IsPaid);

            episodeId = IdServiceClient.GetEpisodeID(episodeRequest);

            episode.SetLogId(episodeId);
        }

        void FillComicId(Core.Model.Comic comic)
        {
            int comicId = comic.GetLogId();
            if (comicId > 0)
            {
                return;
            }

            List<string> names = null;
            // Aliases and tags are sent as null rather than as empty lists when the comic has
            // none.
            if (comic.Aliases != null && comic.Aliases.Count > 0)
            {
                names = comic.Aliases.Select(o => o.Name.ToString()).ToList();
            }

            List<Tag> tags = null;
            if (comic.Tags != null && comic.Tags.Count > 0)
            {
                // Each tag's numeric type is cast directly to the service's TagType enum.
                tags = comic.Tags.Select(o => IdDataFactory.GetTag(o.Name, (TagType)o.Type)).ToList();
            }

            var comicRequest = IdDataFactory.GetComicIDRequest(comic.Site.Id, comic.Name.ToString(), names, comic.Author,
                                                      comic.Introduction, comic.PageUrl.ToString(),
                                                      comic.CoverImageUrl.ToString(), tags);

            // Exceptions from the id service are not caught here. They pass up to the work item
            // that called this method.
            comicId = IdServiceClient.GetComicID(comicRequest);

            comic.SetLogId(comicId);
        }

    }
}
