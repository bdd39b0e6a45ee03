/*
 * Base state machine for anything downloadable: DownloadStart, DownloadPause, DownloadResume and
 * DownloadStop check the current Status, call a subclass hook, then move through protected On
 * methods that set the stored status and time and raise the matching event. A hook that throws
 * turns the item to Error and raises ErrorEvent instead of the next event. Start and resume treat
 * their hook returning normally as completion and call OnDone. Status and the time and size
 * properties are virtual, so subclasses may compute them instead of using the stored fields.
 */
using System;
using WelreZa.Core.Model;
using WelreZa.Core.Thread;

namespace WelreZa.Core.Interfaces
{
    /// <summary>
    /// 所有可被下载的内容应继承此接口
    /// </summary>
    public abstract class Downloadable : IDownloadable
    {
        #region Filed                                       //

        private string _saveFolder;// 保存路径
        private Uri _sourceUrl; // 资源地址
        private DateTime _startTime; // 开始时间
        private DateTime _doneTime; // 完成时间

        private double _totalSpaceUsage; // 磁盘使用量
        private double _downloadSpaceUsage; // 已下载大小

        private double _speed; // 下载速度

        private DownloadStatus _status; // 当前状态

        #endregion

        #region Abstract Member                             //

        /// <summary>
        /// 线程池，子项的线程处理应由父级线程池进行维护
        /// </summary>
        internal abstract IThreadPool ThreadPool { get; }

        internal abstract WorkItemsGroup WorkGroup { get; }

        /// <summary>
        /// 被要求下载时进行的操作
        /// </summary>
        protected abstract void OnDownloadStart();

        /// <summary>
        /// 被要求暂停时进行的操作
        /// </summary>
        protected abstract void OnDownloadPause();

        /// <summary>
        /// 被要求继续下载时进行的操作
        /// </summary>
        protected abstract void OnDownloadResume();

        /// <summary>
        /// 被要求停止时进行的操作
        /// </summary>
        protected abstract void OnDownloadStop();

        #endregion

        #region Properties                                  //

        /// <summary>
        /// Virtual so an item can take its folder from elsewhere; DownloadItem reads it from its
        /// task.
        /// </summary>
        public virtual string SaveFolder
        {
            get { return _saveFolder; }
            set { _saveFolder = value; }
        }

        /// <summary>
        /// 获取或设置当前资源的原始地址
        /// </summary>
        public virtual Uri SourceUrl
        {
            get { return _sourceUrl; }
            set { _sourceUrl = value; }
        }

        /// <summary>
        /// StartTime and DoneTime have no setters; only OnStart, OnResume and OnDone change the
        /// stored values.
        /// </summary>
        public virtual DateTime StartTime
        {
            get { return _startTime; }
        }

        public virtual DateTime DoneTime
        {
            get { return _doneTime; }
        }

        /// <summary>
        /// 获取已占用磁盘空间
        /// MB
        /// </summary>
        public virtual double TotalSpaceUsage
        {
            get { return _totalSpaceUsage; }
        }

        /// <summary>
        /// 获取已下载大小
        /// MB
        /// </summary>
        public virtual double DownloadedSpaceUsage
        {
            get { return _downloadSpaceUsage; }
        }

        /// <summary>
        /// 获取当前下载的速度
        /// </summary>
        public virtual double Speed
        {
            get { return _speed; }
        }

        public virtual DownloadStatus Status
        {
            get { return _status; }
        }

        #endregion

        #region Event                                       //

        // 处理全部完成
        public event Action<IDownloadable> DoneEvent;

        // 发生错误
        public event WelreZa.Core.Thread.Delegates.Action<IDownloadable, Exception> ErrorEvent;

        // 开始时事件
        public event Action<IDownloadable> StartEvent;

        // 暂停时事件
        public event Action<IDownloadable> PauseEvent;

        // 恢复发生时事件
        public event Action<IDownloadable> ResumeEvent;

        // 结束时发生的事件
        public event Action<IDownloadable> StopEvent;

        public event Action<IDownloadable> ProgressChangeEvent;

        /// <summary>
        /// 项发生变化时
        /// </summary>
        public event Action<IDownloadable> ChangeEvent;

        #endregion

        #region Public Method                               //

        /// <summary>
        /// 下载
        /// </summary>
        public virtual void DownloadStart()
        {
            // A paused item is resumed rather than restarted; Resume only calls back into Start
            // when the item is not paused, so the two do not bounce back and forth.
            if (Status == DownloadStatus.Paused)
            {
                DownloadResume();
                return;
            }

            if (Status == DownloadStatus.Downloading) return;
            OnStart(this);

            // With the stored status OnStart just set this is never Downloaded; it matters when
            // Status is overridden, e.g. a multi-item whose children have all finished reports
            // Downloaded and skips the hook.
            if (Status == DownloadStatus.Downloaded)
            {
                OnDone(this);
                return;
            }
            // Exceptions from the hook are caught here and reported through OnError, so callers of
            // DownloadStart do not receive them.
            try
            {
                OnDownloadStart();
            }
            catch (Exception e)
            {
                OnError(this, e);
                return;
            }
            // For a multi-item this OnDone is ignored unless every child has already finished or
            // failed.
            OnDone(this);
        }

        /// <summary>
        /// 暂停
        /// </summary>
        public virtual void DownloadPause()
        {
            // Pausing is only allowed from Downloading; if the hook throws, OnPause is skipped and
            // the item ends in Error, not Paused.
            if (Status != DownloadStatus.Downloading) return;
            try
            {
                OnDownloadPause();
                OnPause(this);
            }
            catch (Exception e)
            {
                OnError(this, e);
            }
        }

        /// <summary>
        /// 继续
        /// </summary>
        public virtual void DownloadResume()
        {
            if (Status != DownloadStatus.Paused)
            {
                DownloadStart();
                return;
            }

            // OnResume runs before the hook so the item is Downloading, with a fresh StartTime,
            // while the hook works.
            OnResume(this);
            try
            {
                OnDownloadResume();
            }
            catch (Exception e)
            {
                // A failed resume returns before OnDone, leaving the item in Error.
                OnError(this, e);
                return;
            }
            OnDone(this);
        }

        /// <summary>
        /// 结束
        /// </summary>
        public virtual void DownloadStop()
        {
            // Stop, like pause, only acts while Downloading, so a paused item cannot be stopped
            // directly.
            if (Status != DownloadStatus.Downloading) return;
            try
            {
                OnDownloadStop();
                OnStop(this);
            }
            catch (Exception e)
            {
                OnError(this, e);
            }
        }

        #endregion

        #region Event Method                                //

        /// <summary>
        /// 处理全部完成时发生
        /// </summary>
        protected virtual void OnDone(IDownloadable item)
        {
            // The status is written before DoneEvent so handlers reading Status see Downloaded,
            // unless a subclass overrides Status.
            _doneTime = DateTime.Now;
            _status = DownloadStatus.Downloaded;
            if (DoneEvent != null)
                DoneEvent(item);
        }

        /// <summary>
        /// 发生错误
        /// </summary>
        protected virtual void OnError(IDownloadable item, Exception e)
        {
            // Error leaves the start and done times as they were, and DoneEvent is not raised for
            // a failed item.
            _status = DownloadStatus.Error;
            if (ErrorEvent != null)
                ErrorEvent(item, e);
        }

        /// <summary>
        /// 开始时事件
        /// </summary>
        protected virtual void OnStart(IDownloadable item)
        {
            _startTime = DateTime.Now;
            _status = DownloadStatus.Downloading;
            if (StartEvent != null)
                StartEvent(item);
        }

        /// <summary>
        /// 暂停时事件
        /// </summary>
        protected virtual void OnPause(IDownloadable item)
        {
            _status = DownloadStatus.Paused;
            if (PauseEvent != null)
                PauseEvent(item);
        }

        /// <summary>
        /// 恢复发生时事件
        /// </summary>
        protected virtual void OnResume(IDownloadable item)
        {
            // Resuming resets StartTime, so after a pause it reflects the resume moment, not the
            // first start.
            _startTime = DateTime.Now;
            _status = DownloadStatus.Downloading;
            if (ResumeEvent != null)
                ResumeEvent(item);
        }

        /// <summary>
        /// 结束时发生的事件
        /// </summary>
        protected virtual void OnStop(IDownloadable item)
        {
            _status = DownloadStatus.Stopped;
            if (StopEvent != null)
                StopEvent(item);
        }

        /// <summary>
        /// 文件进度变化时发生的事件
        /// </summary>
        /// <param name="item"></param>
        protected virtual void onProgressChange(IDownloadable item)
        {
            if (ProgressChangeEvent != null)
                ProgressChangeEvent(item);
        }

        /// <summary>
        /// 项发生变化时
        /// </summary>
        /// <param name="item"></param>
        protected virtual void onChange(IDownloadable item)
        {
            if (ChangeEvent != null)
                ChangeEvent(item);
        }

        #endregion
    }
}
