/*
 * A runner owns one thread that takes work items from its own priority queue and runs them. When
 * that queue is empty, the runner asks the thread pool for a work items group to refill it from.
 * Groups push items in through TryEnqueueWorkItem, which refuses once the runner is closed or
 * holds WorkItemLimit items. The runner counts its queued items per group, so that when the last
 * item of a group is dequeued it detaches itself from that group. Its Priority is recomputed after
 * every queue change. When no group can supply work, the runner closes, drains what is left and
 * removes itself from the pool.
 */
using WelreZa.Core.Interfaces;
using System;
using System.Collections.Generic;
using System.Threading;

namespace WelreZa.Core.Thread
{
    /// <summary>
    /// Represents a thread that processes queued work items.
    /// </summary>
    internal sealed class WorkItemRunner: IPriority
    {
        #region Fields
        private readonly ThreadPool _threadPool;

        private readonly Thread _thread;

        /// <summary>
        /// Items waiting on this runner. This object is also the lock for the queue and for closing
        /// the runner.
        /// </summary>
        private readonly PriorityUniqueQueue<WorkItem> _workItems = new PriorityUniqueQueue<WorkItem>();
        /// <summary>
        /// Per group, how many of its items sit in _workItems. A key is removed when its count
        /// reaches zero or when the group's items are removed.
        /// </summary>
        private readonly Dictionary<WorkItemsGroup, int> _workItemGroupReferenceDic = new Dictionary<WorkItemsGroup, int>();
        /// <summary>
        /// Capacity of _workItems. With the default of 1, the runner holds at most one waiting
        /// item.
        /// </summary>
        private int _workItemLimit = 1;
        private int _completedWorkItemCount = 0;
        private int _queuedWorkItemCount = 0;
        /// <summary>
        /// Open/closed flag: -1 lets TryEnqueueWorkItem accept items and 0 makes it refuse them.
        /// Nothing here sets it back to -1.
        /// </summary>
        private int _fixedWorkItems = -1;
        #endregion

        #region Properties

        public ThreadPriority Priority { get; set; } = ThreadPriority.Normal;

        internal int CompletedWorkItemCount => _completedWorkItemCount;

        internal int QueuedWorkItemCount => _queuedWorkItemCount;

        internal int WorkItemLimit
        {
            get
            {
                return _workItemLimit;
            }
            set
            {
                // Takes effect on the next TryEnqueueWorkItem or IsWorkItemsFulled check. Items
                // already queued above a lowered limit stay.
                Interlocked.Exchange(ref _workItemLimit, value);
            }
        }

        internal int WorkItemCount
        {
            get
            {
                int count;
                lock (_workItems)
                {
                    count = _workItems.Count;
                }

                return count;
            }
        }

        internal bool IsWorkItemsFulled
        {
            get
            {
                bool isFilled;
                lock (_workItems)
                {
                    // Example: with a limit of 3, three waiting items report full, so a group's
                    // ProvideWorkItemRunner skips this runner.
                    isFilled = (_workItems.Count >= _workItemLimit);
                } 
                return isFilled;
            }
        }

        internal bool IsWorkItemsEmpty
        {
            get
            {
                bool isEmpty;
                lock (_workItems)
                {
                    isEmpty = (_workItems.Count == 0);
                }
                return isEmpty;
            }
        }

        /// <summary>
        /// Gets the managedThreadId
        /// </summary>
        internal int ID
        {
            get
            {
                // Reading the thread's ID may throw. In that case -1 is returned instead of
                // passing the exception on.
                try
                {
                    return _thread.ID;
                }
                catch (Exception)
                {
                    return -1;
                }
            }
        }

        internal bool IsCanceld { get; set; }

        #endregion

        /// <summary>
        /// Initialize
        /// </summary>
        /// <param name="pool">pool</param>
        /// <param name="workItemLimit">work item total</param>
        internal WorkItemRunner(ThreadPool pool, int workItemLimit)
        {
            _threadPool = pool;
            _workItemLimit = workItemLimit;
            _thread = new Thread((Thread t) =>
            {
                // repeat until no more work can be fetched
                while (true)
                {
                    // Items come out in the queue's priority order. DequeueWorkItem also updates
                    // Priority and the per-group counts.
                    WorkItem item = DequeueWorkItem();
                    if (item != null)
                    {
                        // process next
                        item.Run();
                        // Both this runner's and the pool's completed counters go up after Run,
                        // which raises the item's complete callbacks even when its action threw.
                        Interlocked.Increment(ref _completedWorkItemCount);
                        Interlocked.Increment(ref _threadPool.completedWorkItemInRunners);
                    }
                    else
                    {
                        // The queue is empty, so ask the pool for a group and let that group
                        // refill this runner.
                        WorkItemsGroup group;
                        // empty, fetch from the thread pool
                        if ((group = _threadPool.ProvideWorkItemGroup()) != null)
                        {
                            // provide succeed, fill this runner from the group
                            if (!group.TryFillRunner(this))
                            {
                                // Filling failed. The runner closes only if nothing arrived
                                // meanwhile, and this is checked under the queue lock, so a
                                // concurrent enqueue either lands first (and the loop goes on to
                                // run it) or is refused afterwards.
                                lock (_workItems)
                                {
                                    if (_workItems.Count == 0)
                                    {
                                        Interlocked.Exchange(ref _fixedWorkItems, 0);
                                        break;
                                    }
                                }
                            }
                            // provide succeed
                            _threadPool.DebugWorkItemRunner();
                        }
                        else
                        {
                            // run the remaining items
                            lock (_workItems)
                            {
                                // No group is available. The runner closes under the queue lock,
                                // so no further item can be enqueued while the leftovers are
                                // drained below.
                                Interlocked.Exchange(ref _fixedWorkItems, 0);
                            }
                            // Once fixed, the runner takes no item, so the remaining ones run outside
                            // its lock: an item that queues work waits for the pool's lock, which
                            // another thread may hold while it reads this runner's count.
                            item = DequeueWorkItem();
                            while(item != null)
                            {
                                item.Run();
                                item = DequeueWorkItem();
                            }
                            // return empty, fetch ended.
                            break;
                        }
                    }
                }
                // Reached only after the runner has closed, through either of the breaks above.
                _threadPool.RemoveWorkItemRunner(this);

            });
        }

        #region Methods
        internal void Run()
        {
            // The start is skipped when the thread already runs, so groups can call Run after
            // every fill.
            if (!_thread.IsRunning)
            {
                _thread.Run();
            }
        }

        internal void Stop()
        {
            // Closed first, so no group can enqueue while the queue is being cleared.
            Interlocked.Exchange(ref _fixedWorkItems, 0);
            lock (_workItems)
            {
                // Each dropped item gets its removing callback instead of running.
                foreach (WorkItem item in _workItems)
                {
                    item.PerformanceRemoving();
                }
                _workItems.Clear();
            }
            lock (_workItemGroupReferenceDic)
            {
                _workItemGroupReferenceDic.Clear();
            }
            _thread.Stop();
        }

        internal bool TryEnqueueWorkItem(WorkItem item)
        {
            // A null item is refused without touching any counter.
            if (item == null)
            {
                return false;
            }
            lock (_workItems)
            {
                // CompareExchange with equal values is an atomic read of the flag, where 0 means
                // closed.
                if (Interlocked.CompareExchange(ref _fixedWorkItems, 0, 0) == 0)
                {
                    return false;
                }
                // Example: with a limit of 2 and 2 waiting items, a third is refused and false
                // lets the group keep it.
                if (_workItems.Count < _workItemLimit)
                {
                    _workItems.Enqueue(item);
                    Interlocked.Increment(ref _queuedWorkItemCount);
                    Interlocked.Increment(ref _threadPool.queuedWorkItemInRunners);
                    item.WorkItemRunner = this;
                    // The runner's priority falls as the priority total of its waiting items
                    // rises. A total of 0 gives ThreadPriority.Highest.
                    this.Priority = ThreadPriority.Highest - _workItems.PrioritySum;
                    lock (_workItemGroupReferenceDic)
                    {
                        // Example: two items of group G make G's count 2, and DequeueWorkItem
                        // counts it back down.
                        int count = 0;
                        if (_workItemGroupReferenceDic.ContainsKey(item.WorkItemsGroup))
                        {
                            count = _workItemGroupReferenceDic[item.WorkItemsGroup];
                        }
                        count++;
                        _workItemGroupReferenceDic[item.WorkItemsGroup] = count;
                    }

                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Called by the thread loop. A null return tells the loop the queue has no item.
        /// </summary>
        internal WorkItem DequeueWorkItem()
        {
            WorkItem item;
            lock (_workItems)
            {
                item = _workItems.Dequeue();
                this.Priority = ThreadPriority.Highest - _workItems.PrioritySum;
            }

            if (item == null) return null;

            WorkItemsGroup group = item.WorkItemsGroup;
            bool needToRemove = false;
            lock (_workItemGroupReferenceDic)
            {
                // Every dequeued item was counted on enqueue, but the group key may already be
                // gone if the runner stopped or the group's items were removed meanwhile.
                int count;
                if (_workItemGroupReferenceDic.TryGetValue(group, out count))
                {
                    count--;
                    _workItemGroupReferenceDic[group] = count;
                    // Example: with G's count at 2, the first dequeue leaves 1. The second reaches
                    // 0, drops the key and detaches the runner from G.
                    if (count == 0)
                    {
                        // no more workItems related with this group 
                        _workItemGroupReferenceDic.Remove(group);
                        needToRemove = true;
                    }
                }
            }
            // Detaching happens after the reference lock is released. TryFillRunner takes the
            // group's runner lock before this runner's locks, so nesting them the other way round
            // could deadlock.
            if (needToRemove)
            {
                // detach this runner from the group
                item.WorkItemsGroup.RemoveRunner(this);
            }
            return item;
        }

        /// <summary>
        /// Used when a group stops. It drops that group's waiting items from this runner, runs
        /// their removing callbacks, and returns how many went so the group can lower its queued
        /// count.
        /// </summary>
        internal int RemoveWorkItemsByGroup(WorkItemsGroup group)
        {
            int removed;
            lock (_workItems)
            {
                removed = _workItems.RemoveAll(item =>
                {
                    if (item.WorkItemsGroup == group)
                    {
                        item.PerformanceRemoving();
                        return true;
                    }
                    return false;
                });
                this.Priority = ThreadPriority.Highest - _workItems.PrioritySum;
            }
            lock (_workItemGroupReferenceDic)
            {
                _workItemGroupReferenceDic.Remove(group);
            }
            return removed;
        }
        #endregion
    }
}
