/*
 * Aggregates child download items: counts by status, times, speed and sizes are recomputed from
 * Items on every read rather than stored. Status derives one state from those counts, and
 * completion reported by a child only takes effect here once every child has finished or failed,
 * after which it propagates further up. Add and Remove wire the child to this item and its task,
 * then raise the change event before the added or removed event.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;

#endregion

namespace WelreZa.Core.Interfaces
{
    /// <summary>
    /// 继承自父项
    /// 并重写项管理部分
    /// </summary>
    public abstract class DownloadMultiItem : DownloadItem
    {
        #region Properties

        public List<DownloadItem> Items { get; set; }

        /// <summary>
        /// 获取子项数量
        /// </summary>
        public int ItemCount
        {
            get { return Items.Count; }
        }

        /// <summary>
        /// 获取初始化中项的数量
        /// </summary>
        public int InitializationCount
        {
            // Each count walks the whole list, so Status, which reads several of them, makes
            // several passes per call.
            get { return Items.Count(o => o.Status == DownloadStatus.NotInitial); }
        }

        /// <summary>
        /// 获取已下载（包括错误项）项的数量
        /// </summary>
        public int DownloadedWithErrorCount
        {
            get
            {
                return Items.Count(
                    o => o.Status == DownloadStatus.Downloaded || o.Status == DownloadStatus.Error);
            }
        }

        /// <summary>
        /// 获取已下载的项的数量
        /// </summary>
        public int DownloadedCount
        {
            get { return Items.Count(o => o.Status == DownloadStatus.Downloaded); }
        }

        /// <summary>
        /// 获取下载中项的数量
        /// </summary>
        public int DownloadingCount
        {
            get { return Items.Count(o => o.Status == DownloadStatus.Downloading); }
        }

        /// <summary>
        /// 获取等待下载项的数量
        /// </summary>
        public int PendingCount
        {
            get { return Items.Count(o => o.Status == DownloadStatus.Pending); }
        }

        /// <summary>
        /// 获取下载错误项的数量
        /// </summary>
        public int ErrorCount
        {
            get { return Items.Count(o => o.Status == DownloadStatus.Error); }
        }

        /// <summary>
        /// 获取暂停的项的数量
        /// </summary>
        public int PausedCount
        {
            get { return Items.Count(o => o.Status == DownloadStatus.Paused); }
        }

        /// <summary>
        /// 获取结束项的数量
        /// </summary>
        public int StoppedCount
        {
            get { return Items.Count(o => o.Status == DownloadStatus.Stopped); }
        }

        #endregion

        #region Access                                      //

        /// <summary>
        /// 获取或设置开始时间
        /// 取其最小值
        /// </summary>
        public override DateTime StartTime
        {
            // Min throws on an empty Items list, so reading this needs at least one child.
            get { return Items.Min(o => o.StartTime); }
        }

        /// <summary>
        /// 获取或设置完成时间，
        /// 如值取最大值
        /// </summary>
        public override DateTime DoneTime
        {
            get
            {
                // Max only runs when Status is Downloaded, which needs at least one child, so an
                // empty list never reaches it.
                return Status == DownloadStatus.Downloaded
                           ? Items.Max(o => o.DoneTime)
                           : DateTime.MinValue;
            }
        }

        public override double Speed
        {
            get { return Items.Sum(o => o.Speed); }
        }

        /// <summary>
        /// 获取和设置已经使用大小
        /// </summary>
        public override double TotalSpaceUsage
        {
            get { return Items.Sum(o => o.TotalSpaceUsage); }
        }

        /// <summary>
        /// 获取或设置已经下载大小
        /// </summary>
        public override double DownloadedSpaceUsage
        {
            get { return Items.Sum(o => o.DownloadedSpaceUsage); }
        }

        /// <summary>
        /// 获取当前的状态
        /// 1.当前每一项的数目都大于等于初始化状态
        /// 2.当前等待下载的数目等于项的数目
        /// 3.当前下载完成的数目等于项的数目
        /// 4.当前状态为暂停的数目等于项的数目
        /// 5.当前状态为停止的数目等于项的数目
        /// 6.当前下载错误项的数目
        /// </summary>
        public override DownloadStatus Status
        {
            get
            {
                // Order matters: children Downloaded, Error, Downloaded give Downloaded, since
                // errors count as finished; children Pending, Downloading, Downloaded reach the
                // Downloading check; children Paused and Downloading match nothing and fall
                // through to Error.
                if (ItemCount == 0 || ItemCount == InitializationCount) return DownloadStatus.NotInitial;
                if (ItemCount == DownloadedCount + ErrorCount) return DownloadStatus.Downloaded;
                if (ItemCount == PendingCount) return DownloadStatus.Pending;
                // A NotInitial child mixed with others still counts toward Downloading, e.g. one
                // NotInitial plus one Downloaded gives 0+0+1+1 = 2 = ItemCount.
                if (ItemCount == PendingCount + DownloadingCount + DownloadedCount + InitializationCount)
                    return DownloadStatus.Downloading;
                if (ItemCount == PausedCount) return DownloadStatus.Paused;
                if (ItemCount == StoppedCount) return DownloadStatus.Stopped;
                return DownloadStatus.Error;
            }
        }

        #endregion

        #region Event

        /// <summary>
        /// 当前项目添加时发生
        /// </summary>
        public event Action<IDownloadable> OnAddedEvent;

        /// <summary>
        /// 当前项目移除时发生
        /// </summary>
        public event Action<IDownloadable> OnRemovedEvent;

        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public DownloadMultiItem()
        {
            Items = new List<DownloadItem>();
        }

        #region Method

        /// <summary>
        /// 添加子项
        /// </summary>
        /// <param name="item"></param>
        public void Add(DownloadItem item)
        {
            // The child's own task field is set here, so its Task does not depend on the Parent
            // fallback; Parent is still needed for done propagation in DownloadItem.OnDone.
            item.Task = Task;
            item.Parent = this;
            Items.Add(item);
            // The change event fires after the list is updated, so its handlers see the new count.
            onChange(this);
            OnAdded(item);
        }

        /// <summary>
        /// 移除子项
        /// </summary>
        /// <param name="item"></param>
        public void Remove(DownloadItem item)
        {
            Items.Remove(item);
            onChange(this);
            OnRemoved(item);
        }

        /// <summary>
        /// Unlike Remove, clearing raises neither the change event nor the removed event.
        /// </summary>
        public void Clear()
        {
            Items.Clear();
        }

        #endregion

        #region Event Method

        protected virtual void OnAdded(IDownloadable item)
        {
            if (OnAddedEvent != null)
                OnAddedEvent(item);
        }

        protected virtual void OnRemoved(IDownloadable item)
        {
            if (OnRemovedEvent != null)
                OnRemovedEvent(item);
        }

        /// <summary>
        /// Ignores completion until every child is Downloaded or Error; the status the base writes
        /// is not read back here, since Status is recomputed from the children.
        /// </summary>
        protected override void OnDone(IDownloadable item)
        {
            if (Status != DownloadStatus.Downloaded) return;
            base.OnDone(item);
        }

        #endregion
    }
}
