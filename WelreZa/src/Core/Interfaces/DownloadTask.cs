/*
 * Root of the item tree: a task's Task is itself, and Progress gives the percent of children
 * finished or failed.
 */
#region

using System;
using WelreZa.Core.Thread.Delegates;

#endregion

namespace WelreZa.Core.Interfaces
{
    /// <summary>
    /// 下载任务接口
    /// </summary>
    public abstract class DownloadTask : DownloadMultiItem
    {
        public double Progress
        {
            get
            {
                if (ItemCount == 0) return 0;
                // Integer division: 1 of 3 finished gives 33, not 33.3.
                return 100*(DownloadedCount + ErrorCount)/ItemCount;
            }
        }

        public override DownloadTask Task
        {
            get { return this; }
        }
    }
}
