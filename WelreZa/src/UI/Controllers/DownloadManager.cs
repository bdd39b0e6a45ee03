/*
 * Keeps one downloader task per comic and passes the events of that task, its episode downloaders
 * and their image downloaders on as this class's public events. Download and Stop look a comic's
 * task up in Tasks. On first use the task is built with its own work group from the shared thread
 * pool and its events are hooked. As a task reports added children, welreZaloader_Added hooks each
 * episode and image downloader to private handlers that log a line and raise the matching public
 * event. The status methods pass counts from the tasks in Tasks to callbacks supplied by the
 * caller rather than returning them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelreZa.Core.Interfaces;
using WelreZa.Core.Model;
using System.Drawing;
using WelreZa.Core.Thread;
using WelreZa.UI.Download;
using WelreZa.Utilities.IO;
using WelreZa.Utilities;
using WelreZa.UI.Property;
using WelreZa.Utilities.Extension;
using WelreZa.Core.Thread.Delegates;
using WelreZa.UI.Extension;
using WelreZa.UI.Configuration;

namespace WelreZa.UI.Controllers
{
    /// <summary>
    /// Tasks and WorkGroups are filled together in GetTask and emptied together in RemoveTask, so
    /// each comic with a task has a work group. Both setters are public, so replacing one
    /// collection from outside breaks that pairing.
    /// </summary>
    public sealed class DownloadManager
    {
        #region Properties
        Config Config { get { return Config.Instance; } }
        /// <summary>
        /// Read from SystemData on each access, so every comic's work group is created from
        /// whatever pool SystemData holds at that moment.
        /// </summary>
        MultiThreadPool ThreadPool { get { return SystemData.ThreadPool; } } 
        #endregion

        #region Events
        /// <summary>
        /// Each level (comic task, episode, image) has Start, Change, Stop, Done and Error events.
        /// The Change events fire for both the source's ChangeEvent and its ProgressChangeEvent, so
        /// a listener cannot tell which of the two happened.
        /// </summary>
        public event Action<WelreZaloader> WelreZaloaderStartEvent;
        public event Action<WelreZaloader> WelreZaloaderChangeEvent;
        public event Action<WelreZaloader> WelreZaloaderStopEvent;
        public event Action<WelreZaloader> WelreZaloaderDoneEvent;
        public event Action<WelreZaloader, Exception> WelreZaloaderErrorEvent;
        public event Action<EpisodeDownloader> EpisodeDownloaderStartEvent;
        public event Action<EpisodeDownloader> EpisodeDownloaderChangeEvent;
        public event Action<EpisodeDownloader> EpisodeDownloaderStopEvent;
        public event Action<EpisodeDownloader> EpisodeDownloaderDoneEvent;
        public event Action<EpisodeDownloader, Exception> EpisodeDownloaderErrorEvent;
        public event Action<ImageDownloader> ImageDownloaderStartEvent;
        public event Action<ImageDownloader> ImageDownloaderChangeEvent;
        public event Action<ImageDownloader> ImageDownloaderStopEvent;
        public event Action<ImageDownloader> ImageDownloaderDoneEvent;
        public event Action<ImageDownloader, Exception> ImageDownloaderErrorEvent;
        #endregion

        #region Constructors
        public DownloadManager()
        {
            Tasks = new List<WelreZaloader>();
            WorkGroups = new Dictionary<Comic, WorkItemsGroup>();
        } 
        #endregion

        #region Properties
        /// <summary>
        /// Searched linearly by comic with == in GetTask and GetWelreZaloadingStatus, so it holds
        /// at most one task per comic as long as it is only changed through this class.
        /// </summary>
        public List<WelreZaloader> Tasks { get; set; } 
        public Dictionary<Comic, WorkItemsGroup> WorkGroups { get; set; } 
        #endregion
         
        #region Methods
        public void Download(IEnumerable<Episode> episodes)
        {
            // Count() walks the whole sequence and First() starts it again, so a lazily built
            // sequence is enumerated more than once.
            if (episodes == null || episodes.Count() == 0)
            {
                return;
            }
             
            // Only the first episode's comic picks the task. Episodes of other comics in the same
            // call are passed to that task unchecked.
            var comic = episodes.First().Comic;

            // SetItems runs before DownloadStart, so the task starts with this list. A second
            // Download for a comic already in Tasks reuses the same task and work group.
            var task = GetTask(comic, episodes); 
            task.DownloadStart(); 
        }

        public void Stop(Comic comic)
        {
            // A comic with no episodes returns here even if Tasks holds a task for it.
            if (comic == null || comic.Episodes == null || comic.Episodes.Count == 0)
            {
                return;
            }

            // GetTask returns the comic's existing task or builds and registers a new one.
            var task = GetTask(comic);
            if(task == null)
            {
                return;
            } 

            // The task leaves Tasks and WorkGroups before it is stopped. From this point
            // GetWelreZaloadingStatus reports None for the comic, and a later Download builds a
            // new task with a new work group. The handlers attached in GetTask stay subscribed, so
            // stop notices raised by DownloadStop still reach the listeners.
            RemoveTask(task);
            task.DownloadStop(); 
        } 
 
        /// <summary>
        /// The callback receives finished episodes (errors included), episode count, finished
        /// images (errors included) and image count. For example, a task with 2 episodes of 10
        /// images, one episode finished and 15 images finished, gives update(1, 2, 15, 20).
        /// </summary>
        public void GetDownloadStatus(Comic comic, Action<int, int, int, int> update)
        {
            // GetTask builds and registers a task when the comic has none, so this query can add
            // entries to Tasks and WorkGroups.
            var task = GetTask(comic); 

            if(task == null)
            {
                return;
            } 

            if (update != null)
            {
                update(task.DownloadedWithErrorCount, task.ItemCount,
                    task.Items.Sum(o => (o as DownloadMultiItem).DownloadedWithErrorCount),
                    task.Items.Sum(o => (o as DownloadMultiItem).ItemCount));
            }
        }
         
        /// <summary>
        /// Each counter is called only when it is non-null, with the finished count first and the
        /// total second, summed over every task in Tasks.
        /// </summary>
        public void GetTotalDownloadStatus(Action<int, int> comicCounter, Action<int, int> episodeCounter, Action<int, int> imageCounter)
        {
            if (comicCounter != null)
            {
                // Tasks whose comic is null or has an empty name are left out of both numbers. The
                // total also skips tasks with no items. For example, three named tasks with 4, 0
                // and 2 items, one of them Completed, give comicCounter(1, 2).
                comicCounter(Tasks.Count(o => o.Comic != null && string.IsNullOrEmpty(o.Comic.Name) == false && o.Status == DownloadStatus.Completed), 
                    Tasks.Count(o => o.Comic != null && string.IsNullOrEmpty(o.Comic.Name) == false && o.ItemCount > 0));
            }

            if (episodeCounter != null)
            {
                // For example, tasks with 3 and 5 episodes, of which 2 and 5 are finished, give
                // episodeCounter(7, 8).
                episodeCounter(Tasks.Sum(o => o.DownloadedWithErrorCount), Tasks.Sum(o => o.ItemCount));
            }

            if (imageCounter != null)
            {
                // Items that are not DownloadMultiItem add 0 here, so images are counted only for
                // episode-level items.
                imageCounter(Tasks.Sum(o => o.Items.Sum(oo => oo is DownloadMultiItem ? ((DownloadMultiItem)oo).DownloadedWithErrorCount : 0)), 
                    Tasks.Sum(o => o.Items.Sum(oo => oo is DownloadMultiItem ? ((DownloadMultiItem)oo).ItemCount : 0)));
            } 
        } 


        /// <summary>
        /// Unlike GetTask, this lookup never creates a task. A comic without one reports None.
        /// </summary>
        public DownloadStatus GetWelreZaloadingStatus(Comic comic)
        {
            var task = Tasks.FirstOrDefault(o => o.Comic == comic);
            if (task == null)
            {
                return DownloadStatus.None;
            }
            else
            {
                return task.Status;
            }
        }
        #endregion

        #region Private Methods

        void RemoveTask(WelreZaloader task)
        {
            Tasks.Remove(task);
            // Removing the work group along with the task means the next GetTask for this comic
            // creates a new group as well as a new task.
            WorkGroups.Remove(task.Comic);
        }

        /// <summary>
        /// Always goes through GetTask(comic), so the episodes reach either the existing task or a
        /// newly built one.
        /// </summary>
        WelreZaloader GetTask(Comic comic, IEnumerable<Episode> episodes)
        {
            var task = GetTask(comic);

            task.SetItems(episodes);

            return task;
        }

        WelreZaloader GetTask(Comic comic)
        { 

            var task = Tasks.FirstOrDefault(o => o.Comic == comic); 

            if (task == null)
            {
                // Reached only when no task exists, so each new task gets the comic's group from
                // WorkGroups, creating it if missing.
                var group = GetWorkItemsGroup(comic);

                task = new WelreZaloader(comic, group);
                // ChangeEvent and ProgressChangeEvent share one handler. OnAddedEvent is how child
                // downloaders get hooked as the task adds them.
                task.StartEvent += welreZaloader_Start;
                task.ChangeEvent += welreZaloader_Change;
                task.ProgressChangeEvent += welreZaloader_Change;
                task.StopEvent += welreZaloader_Stop;
                task.DoneEvent += welreZaloader_Done;
                task.ErrorEvent += welreZaloader_Error;
                task.OnAddedEvent += welreZaloader_Added;
                // The task enters Tasks only after its handlers are attached.
                Tasks.Add(task);
            }

            return task;
        }

        WorkItemsGroup GetWorkItemsGroup(Comic comic)
        { 
            // At most one group per comic. An existing entry is reused rather than replaced.
            if (WorkGroups.ContainsKey(comic) == false)
            {
                var group = ThreadPool.CreateGroup(3);
                WorkGroups.Add(comic, group);
            }

            return WorkGroups[comic];
        }  

        #region Comic Event
        void welreZaloader_Start(IDownloadable item)
        {
            var downloader = item as WelreZaloader;
            if (downloader == null)
            {
                return;
            }

            // This sets the comic's own status (a UI.Enum.DownloadStatus), which is separate from
            // task.Status read by GetWelreZaloadingStatus.
            downloader.Comic.SetDownloadStatus(UI.Enum.DownloadStatus.Downloading);

            Debug.Line("Comic Start: " + downloader.Comic.Name);

            if (WelreZaloaderStartEvent != null)
            {
                WelreZaloaderStartEvent(downloader);
            }
        }

        void welreZaloader_Change(IDownloadable item)
        {
            var downloader = item as WelreZaloader;
            if (downloader == null)
            {
                return;
            }

            // Change events only log and forward. The comic's status is left as it is.
            Debug.Line("Comic Change: " + downloader.Comic.Name);

            if (WelreZaloaderChangeEvent != null)
            {
                WelreZaloaderChangeEvent(downloader);
            }
        }

        void welreZaloader_Stop(IDownloadable item)
        {
            var downloader = item as WelreZaloader;
            // A stopped task marks its comic Stopped before listeners are told.
            downloader.Comic.SetDownloadStatus(UI.Enum.DownloadStatus.Stopped);

            if (downloader == null)
            {
                return;
            }

            Debug.Line("Comic Stop: " + downloader.Comic.Name);

            if (WelreZaloaderStopEvent != null)
            {
                WelreZaloaderStopEvent(downloader);
            }
        }
         
        void welreZaloader_Done(IDownloadable item)
        {
            var downloader = item as WelreZaloader;
            // A finished task marks its comic Done before listeners are told.
            downloader.Comic.SetDownloadStatus(UI.Enum.DownloadStatus.Done);

            if (downloader == null)
            {
                return;
            }

            Debug.Line("Comic Done: " + downloader.Comic.Name);

            if (WelreZaloaderDoneEvent != null)
            {
                WelreZaloaderDoneEvent(downloader);
            }
        }

        void welreZaloader_Error(IDownloadable item, Exception err)
        {
            var downloader = item as WelreZaloader;
            if (downloader == null)
            {
                return;
            }

            // Errors log the message, source and stack trace, then forward the exception
            // unchanged. The comic's status is not touched here.
            Debug.Line("Comic Error On: " + downloader.Comic.Name);
            Debug.Line("Message: {0}", err.Message);
            Debug.Line("Source: {0}", err.Source);
            Debug.Line("StackTrace: {0}", err.StackTrace);

            if (WelreZaloaderErrorEvent != null)
            {
                WelreZaloaderErrorEvent(downloader, err);
            }
        }
        #endregion

        #region Episode Event
        void welreZaloader_Added(IDownloadable obj)
        {
            // Objects that are neither EpisodeDownloader nor ImageDownloader get no handlers.
            if (obj is EpisodeDownloader)
            {
                // The episode's own OnAddedEvent is routed back into this handler, so image
                // downloaders that an episode adds get the image handlers. Items a comic task adds
                // arrive here through the handler attached in GetTask.
                var downloader = obj as EpisodeDownloader;
                downloader.StartEvent += episodeDownloader_Start;
                downloader.ChangeEvent += episodeDownloader_Change;
                downloader.ProgressChangeEvent += episodeDownloader_Change;
                downloader.StopEvent += episodeDownloader_Stop;
                downloader.DoneEvent += episodeDownloader_Done;
                downloader.ErrorEvent += episodeDownloader_Error;
                (obj as EpisodeDownloader).OnAddedEvent += welreZaloader_Added;
            }
            else if (obj is ImageDownloader)
            {
                // No OnAddedEvent is hooked for images, so nothing below the image level is
                // followed.
                var downloader = obj as ImageDownloader;
                downloader.StartEvent += imageDownloader_Start;
                downloader.ChangeEvent += imageDownloader_Change;
                downloader.ProgressChangeEvent += imageDownloader_Change;
                downloader.StopEvent += imageDownloader_Stop;
                downloader.DoneEvent += imageDownloader_Done;
                downloader.ErrorEvent += imageDownloader_Error;
            }
        }

        /// <summary>
        /// Episode handlers only log the episode name and forward the event. None of them changes
        /// the comic's status.
        /// </summary>
        void episodeDownloader_Start(IDownloadable item)
        {
            var downloader = item as EpisodeDownloader;
            if (downloader == null)
            {
                return;
            }

            Debug.Line("Episode Start: " + downloader.Episode.Name);

            if (EpisodeDownloaderStartEvent != null)
            {
                EpisodeDownloaderStartEvent(downloader);
            }
        }

        /// <summary>
        /// Reached for both ChangeEvent and ProgressChangeEvent of the episode.
        /// </summary>
        void episodeDownloader_Change(IDownloadable item)
        {
            var downloader = item as EpisodeDownloader;
            if (downloader == null)
            {
                return;
            }

            Debug.Line("Episode Change: " + downloader.Episode.Name);

            if (EpisodeDownloaderChangeEvent != null)
            {
                EpisodeDownloaderChangeEvent(downloader);
            }
        }

        void episodeDownloader_Stop(IDownloadable item)
        {
            var downloader = item as EpisodeDownloader;
            if (downloader == null)
            {
                return;
            }

            Debug.Line("Episode Stop: " + downloader.Episode.Name);

            if (EpisodeDownloaderStopEvent != null)
            {
                EpisodeDownloaderStopEvent(downloader);
            }
        }

        void episodeDownloader_Done(IDownloadable item)
        {
            var downloader = item as EpisodeDownloader;
            if (downloader == null)
            {
                return;
            }

            Debug.Line("Episode Done: " + downloader.Episode.Name);

            if (EpisodeDownloaderDoneEvent != null)
            {
                EpisodeDownloaderDoneEvent(downloader);
            }
        }

        /// <summary>
        /// Logs the same three exception details as the comic-level handler before forwarding.
        /// </summary>
        void episodeDownloader_Error(IDownloadable item, Exception err)
        {
            var downloader = item as EpisodeDownloader;
            if (downloader == null)
            {
                return;
            }

            Debug.Line("Episode Error On: " + downloader.Episode.Name);
            Debug.Line("Message: {0}", err.Message);
            Debug.Line("Source: {0}", err.Source);
            Debug.Line("StackTrace: {0}", err.StackTrace);

            if (EpisodeDownloaderErrorEvent != null)
            {
                EpisodeDownloaderErrorEvent(downloader, err);
            }
        }
        #endregion

        #region Image Event
        /// <summary>
        /// Image handlers log the image's file name from GetFileName and forward the event
        /// unchanged.
        /// </summary>
        void imageDownloader_Start(IDownloadable item)
        {
            var downloader = item as ImageDownloader;
            if (downloader == null)
            {
                return;
            }

            Debug.Line("Image Start: " + downloader.Image.GetFileName());

            if (ImageDownloaderStartEvent != null)
            {
                ImageDownloaderStartEvent(downloader);
            }
        }

        /// <summary>
        /// Reached for both ChangeEvent and ProgressChangeEvent of the image.
        /// </summary>
        void imageDownloader_Change(IDownloadable item)
        {
            var downloader = item as ImageDownloader;
            if (downloader == null)
            {
                return;
            }

            Debug.Line("Image Change: " + downloader.Image.GetFileName());

            if (ImageDownloaderChangeEvent != null)
            {
                ImageDownloaderChangeEvent(downloader);
            }
        }
        void imageDownloader_Stop(IDownloadable item)
        {
            var downloader = item as ImageDownloader;
            if (downloader == null)
            {
                return;
            }

            Debug.Line("Image Stop: " + downloader.Image.GetFileName());

            if (ImageDownloaderStopEvent != null)
            {
                ImageDownloaderStopEvent(downloader);
            }
        }

        void imageDownloader_Done(IDownloadable item)
        {
            var downloader = item as ImageDownloader;
            if (downloader == null)
            {
                return;
            }

            Debug.Line("Image Done: " + downloader.Image.GetFileName());

            if (ImageDownloaderDoneEvent != null)
            {
                ImageDownloaderDoneEvent(downloader);
            }
        }

        /// <summary>
        /// Logs message, source and stack trace for the image before raising
        /// ImageDownloaderErrorEvent with the same exception.
        /// </summary>
        void imageDownloader_Error(IDownloadable item, Exception err)
        {
            var downloader = item as ImageDownloader;
            if (downloader == null)
            {
                return;
            }

            Debug.Line("Image Error On: " + downloader.Image.GetFileName());
            Debug.Line("Message: {0}", err.Message);
            Debug.Line("Source: {0}", err.Source);
            Debug.Line("StackTrace: {0}", err.StackTrace);

            if (ImageDownloaderErrorEvent != null)
            {
                ImageDownloaderErrorEvent(downloader, err);
            }
        }
        #endregion

        #endregion
    }
}
