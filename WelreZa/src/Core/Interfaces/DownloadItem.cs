/*
 * Places a download item in a parent tree: an item without its own task borrows its parent's, its
 * save folder comes from that task, and finishing an item re-runs the done handler on each
 * ancestor under a lock on the task.
 */
#region

using WelreZa.Core.Interfaces;

#endregion

namespace WelreZa.Core.Interfaces
{
    /// <summary>
    /// 所有下载项都应继承此类
    /// </summary>
    public abstract class DownloadItem : Downloadable
    {
        #region Properties

        /// <summary>
        /// 获取或设置当前项的来源任务
        /// </summary>
        public virtual DownloadTask Task
        {
            get { return _task ?? (Parent == null ? null : Parent.Task); }
            set { _task = value; }
        }

        private DownloadTask _task;

        /// <summary>
        /// 获取或设置当前项的父项
        /// </summary>
        public virtual DownloadItem Parent { get; set; }

        public override string SaveFolder
        {
            get { return Task.SaveFolder; }
        }

        #endregion

        protected override void OnDone(IDownloadable item)
        {
            lock (Task)
            {
                base.OnDone(item);

                var parent = item as DownloadItem;
                if (parent == null) return;
                if (parent.Parent == null) return;
                // Monitor locks are re-entrant, so this nested call taking the same task lock
                // again does not block.
                parent.Parent.OnDone(parent.Parent);
            }
        }
    }
}
