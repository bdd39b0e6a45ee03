/*
 * Contract for a pool that runs Action work items on their own or in WorkItemsGroup instances,
 * optionally with a concurrency and a thread priority, and offers an Idle event, StopAll and a
 * statistics switch.
 */
using System;
using System.Threading;
using WelreZa.Core.Thread;

namespace WelreZa.Core.Interfaces
{
    public interface IThreadPool
    {
        event Action Idle;
        WorkItemsGroup CreateGroup();
        WorkItemsGroup CreateGroup(int concurrency);
        WorkItemsGroup CreateGroup(int concurrency, ThreadPriority priority);
        void QueueWorkItem(Action action);
        void QueueWorkItem(WorkItemsGroup group, Action action);
        void StopAll();
        bool EnableStatistic { get; set; }
    }
}
