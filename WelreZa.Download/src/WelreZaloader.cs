/*
 * Downloads one comic by creating an episode downloader for each of its episodes and starting them
 * from a single work item queued on the shared work group. When the configuration asks for
 * episodes in order, that loop blocks on an auto-reset event after each start; an episode's done
 * or error event, a stop, or switching the setting off releases it. Pause and resume reuse the
 * stop and start paths. Episodes can be added while running, and disposing detaches the
 * configuration listener.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelreZa.Core.Model;
using System.Threading;
using WelreZa.Core.Thread;
using WelreZa.Configuration;

namespace WelreZa.Download
{
    /// <summary>
    /// 漫画下载类
    /// 
    /// 漫画下载特定步骤的实现
    /// 包括设置，启动，暂停，继续，停止，清理线程
    /// 实际下载工作是交给其子节点
    /// 并将线程的操作信息反馈到界面，方便控制线程和显示结果
    /// </summary>
    public sealed class WelreZaloader : IDownloadable, IDisposable, IDownloadBranch<WelreZaloader, EpisodeDownloader>
    {
        #region constructor

        public WelreZaloader(Comic comic, List<Episode> episodes, WorkItemsGroup workgroup)
        {
            _comic = comic;
            _episodes = episodes;
            _workGroup = workgroup;

            _properties = new DownloadProperties(this);
            _events = new DownloadEvents(this);
            _branch = new DownloadBranch<WelreZaloader, EpisodeDownloader>(this);

            // 根据下载配置，判断线程的处理方式：
            // 1 下载完一个集数后才开始下载下一集
            // 2 不按集数下载顺序，开始下载所有集数
            _orderChangedHandler = delegate(bool order) 
            {
                if (!order)
                {
                    _asyncWait.Set();
                }
            };
            // The handler refers to instance fields, so the configuration singleton holds this
            // object until Dispose removes it.
            Config.Instance.DownloadEpisodeByOrderChanged += _orderChangedHandler;

            // Control requests arrive as calls to the event object, which dispatches them to these
            // handlers.
            _events.StartAction = this._events_SartAction;
            _events.PauseAction = this._events_PauseAction;
            _events.ResumeAction = this._events_ResumeAction;
            _events.StopAction = this._events_StopAction;
        }

        ~WelreZaloader()
        {            
            this.Dispose(false);
        }

        #endregion


        #region Method - 事件响应

        /// <summary>
        /// 下载线程执行方法
        /// 根据子节点（分集下载）生成线程，并开启线程 下载实际漫图
        /// 根据下载配置，判断线程的处理方式：
        /// 1 下载完一个集数后才开始下载下一集
        /// 2 不按集数下载顺序，开始下载所有集数
        /// </summary>
        private void _events_SartAction(IDownloadable downloader)
        {
            // 主线程做为下载线程
            // 主线程然后等待所有子线程的完成
            this.WorkGroup.QueueWorkItemImmediately(() =>
            {                                
                // Each start resets the group and rebuilds every episode downloader from
                // _episodes, so a start after a stop begins from fresh downloaders.
                this.WorkGroup.Reset();
                this._branch.Clear();
                // 创建每集的下载线程，但不马上执行
                foreach (var episode in _episodes)
                {                    
                    EpisodeDownloader episodeDownloader = new EpisodeDownloader(this, episode);
                    episodeDownloader.Events.DoneEvent += delegate(IDownloadable d)
                    {
                        // The setting is read when the episode finishes, not when it was queued,
                        // so a change made mid-run applies to the next episode.
                        if (IsWaitBetweenEpisode())
                        {
                            this._asyncWait.Set();
                        }
                    };
                    // A failed episode releases the wait too, so the next one still starts.
                    episodeDownloader.Events.ErrorEvent += (d, e) =>
                    {
                        if (IsWaitBetweenEpisode())
                        {
                            this._asyncWait.Set();
                        }
                    };
                    this._branch.AddItem(episodeDownloader);
                }
                
                // 开启各集数的下载线程，释放信号说明该集数已经下载，根据下载配置判断是否开始下载下一集
                foreach (var episodeDownloader in this._branch)
                {
                    // A stop wakes the wait below; this check then ends the loop instead of
                    // starting another episode.
                    if (this.IsStop())
                        break;
                    episodeDownloader.DownloadStart();
                    // Example with three episodes in order: episode one starts, WaitOne blocks
                    // until its done or error event sets the event, then episode two starts. Since
                    // the event is auto-reset, a set that comes before WaitOne stays signalled,
                    // and the following wait returns at once.
                    if (IsWaitBetweenEpisode())
                    {
                        _asyncWait.WaitOne();
                    }
                }
            });            
        }

        private bool IsStop()
        {
            return _properties.IsStatus(DownloadStatus.Stopping) || _properties.IsStatus(DownloadStatus.Stopped);
        }

        /// <summary>
        /// Reads the live configuration on every call rather than caching it.
        /// </summary>
        private bool IsWaitBetweenEpisode()
        {
            return Config.DownloadEpisodeByOrder;
        }

        private void _events_StopAction(IDownloadable downloader)
        {
            // 停止所有的下载线程
            this.WorkGroup.Stop();
            // After the group is stopped, each episode is told to stop as well.
            foreach (EpisodeDownloader episodeDownloader in this._branch)
            {
                episodeDownloader.DownloadStop();
            }
            // Wakes the start loop if it is blocked so it can observe the stopping status and
            // exit.
            if (IsWaitBetweenEpisode())
            {
                this._asyncWait.Set();
            }
        }

        /// <summary>
        /// Pausing goes through the same stop path as DownloadStop.
        /// </summary>
        private void _events_PauseAction(IDownloadable downloader)
        {
            this._events.Stop();
        }

        /// <summary>
        /// Resuming goes through Start, so the start handler rebuilds the episode downloaders.
        /// </summary>
        private void _events_ResumeAction(IDownloadable downloader)
        {
            this._events.Start();
        }

        #endregion

        #region Method - 实现 IDownloadable
        /// <summary>
        /// 线程下载属性
        /// </summary>
        public DownloadProperties Properties
        {
            get { return _properties; }
        }
        /// <summary>
        /// 线程下载事件
        /// </summary>
        public DownloadEvents Events
        {
            get { return _events; }
        }
        /// <summary>
        /// 下载启动
        /// </summary>
        public void DownloadStart()
        {
            this._events.Start();
        }
        /// <summary>
        /// 下载暂停
        /// </summary>
        public void DownloadPause()
        {
            this._events.Pause();
        }
        /// <summary>
        /// 下载继续
        /// </summary>
        public void DownloadResume()
        {
            this._events.Resume();
        }
        /// <summary>
        /// 下载停止
        /// </summary>
        public void DownloadStop()
        {
            this._events.Stop();
        }
        #endregion

        #region Method - 实现 IDownloadBranch<WelreZaloader, EpisodeDownloader>
        public DownloadBranch<WelreZaloader, EpisodeDownloader> Branch
        {
            get { return _branch; }
        }
        #endregion

        #region IDisposable members
        /// <summary>
        /// Call the destructor
        /// </summary>
        public void Close()
        {
            this.Dispose();
        }
        /// <summary>
        /// Destructor
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Destructor
        /// </summary>
        /// <param name="disposing"></param>
        private void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose or Close calls harmless.
            if (this.disposed) return;
            this.disposed = true;
            // The configuration handler is removed only on explicit disposal; the finalizer passes
            // false and leaves it alone.
            if (disposing)
                Config.Instance.DownloadEpisodeByOrderChanged -= _orderChangedHandler;
        }

        #endregion

        #region Property - Comic

        public Comic Comic
        {
            get { return _comic; }
        }

        #endregion

        #region Property - Episodes

        public IEnumerable<Episode> Episodes
        {
            // Yields lazily from the live list, so callers cannot reach the list itself to change
            // it.
            get 
            {
                foreach (var episode in _episodes)
                {
                    yield return episode;
                }
            }
        }

        #endregion

        #region Method - TryAddEpisodes

        /// <summary>
        /// Adds and starts the episodes not yet in this download. Refused (false) unless the
        /// download is running and its episode downloaders have been built.
        /// </summary>
        public bool TryAddEpisodes(IEnumerable<Episode> episodes)
        {
            lock (_episodes)
            {
                // Refuses when not downloading, when the download is fixed, or before the start
                // work item has built any episode downloaders.
                if (!_properties.IsStatus(DownloadStatus.Downloading) || _properties.IsFixed || _branch.ItemCount == 0)
                {
                    return false;
                }
                // Episodes already present are skipped using the episode's equality. The filter is
                // copied to a list before _episodes is changed.
                foreach (var episode in episodes.Where(e => !_episodes.Contains(e)).ToList())
                {
                    _episodes.Add(episode);
                    EpisodeDownloader episodeDownloader = new EpisodeDownloader(this, episode);
                    this._branch.AddItem(episodeDownloader);
                    // New episodes start at once and do not join the ordered wait of the start
                    // loop.
                    episodeDownloader.DownloadStart();
                }
                // Returns true even if every supplied episode was already present and nothing was
                // added.
                return true;
            }
        }

        #endregion

        #region Property - DownloadingEpisodeTotalSpeed

        public double DownloadingEpisodeTotalSpeed
        {
            get 
            {
                // Only episodes currently downloading count; with none, the sum is zero.
                return Branch.Where(ed => ed.Properties.Status == DownloadStatus.Downloading).Sum(ed => ed.DownloadingImageTotalSpeed);
            }
        }

        #endregion


        #region Property - DoneEpisodeCount

        /// <summary>
        /// 已完成的集数
        /// </summary>
        public int DoneEpisodeCount
        {
            get { return _branch.DownloadedCount; }
        }

        public int DoneImageCount
        {
            get 
            { 
                // Adds up the downloaded-item count of each episode's own branch across all
                // episodes.
                return _branch.Sum(ed => ed.Branch.DownloadedCount); 
            }
        }

        #endregion

        #region Property - WorkGroup

        internal WorkItemsGroup WorkGroup
        {
            get { return _workGroup; }
        }

        #endregion
        /// <summary>
        /// 线程控制
        /// </summary>
        private EventWaitHandle _asyncWait = new AutoResetEvent(false);
        /// <summary>
        /// 下载顺序配置变更的响应
        /// </summary>
        private Action<bool> _orderChangedHandler;
        
        /// <summary>
        /// 漫画类成员：相关属性，包括线程状态等
        /// </summary>
        private DownloadProperties _properties;
        /// <summary>
        /// 漫画类成员：触发方法（包括下载开始、暂停、恢复和停止）
        /// </summary>
        private DownloadEvents _events;
        /// <summary>
        /// 状态标志
        /// </summary>
        private bool disposed = false;
        /// <summary>
        /// 漫画类成员： 漫画所关联的集数的下载线程组
        /// </summary>
        private DownloadBranch<WelreZaloader, EpisodeDownloader> _branch;
        /// <summary>
        /// 漫画类成员： 线程组状态管理，强制终止漫画下载的所有相关线程的操作，如关闭漫画下载框，或者手动终止漫画下载
        /// </summary>
        private WorkItemsGroup _workGroup;
        /// <summary>
        /// 本漫画副本，只读形式
        /// </summary>
        private Comic _comic;
        /// <summary>
        /// 包含的集数
        /// </summary>
        private List<Episode> _episodes;
    }
}
