/*
 * Collects work items and spreads them over up to ConcurrencyLimit runners taken from the thread
 * pool. QueueWorkItem wraps an action in a WorkItem, queues it here, registers the group with the
 * pool, picks a runner and starts it. TryFillRunner moves pending items into a runner until the
 * runner refuses one, and runners whose queues run dry call it again through the pool. Each
 * completed item updates the shared counters and raises Idle once completed items reach queued
 * ones. Stop closes the group, drops pending items here and in its runners, and raises Cancel;
 * Reset reopens it.
 */
using WelreZa.Core.Interfaces;
using WelreZa.Utilities;
using System;
using System.Threading;

namespace WelreZa.Core.Thread
{
    public sealed class WorkItemsGroup: IPriority
    {
        public ThreadPriority Priority { get => _priority; set => _priority = value; }
        ThreadPriority _priority = ThreadPriority.Normal;

        private readonly ThreadPool _threadPool;

        /// <summary>
        /// Pending items not yet handed to a runner. Its lock is taken inside the _workItemRunners
        /// lock in TryFillRunner.
        /// </summary>
        private readonly PriorityUniqueQueue<WorkItem> _workItems = new PriorityUniqueQueue<WorkItem>();
        /// <summary>
        /// Runners currently holding this group's items. A runner leaves when it dequeues its last
        /// item of the group or when the group stops. When both locks are held, this one is taken
        /// before _workItems.
        /// </summary>
        private readonly PriorityUniqueQueue<WorkItemRunner> _workItemRunners = new PriorityUniqueQueue<WorkItemRunner>();
        private readonly int _concurrencyLimit = 1;

        private int _queuedWorkItemCount = 0;
        private int _completedWorkItemCount = 0;

        /// <summary>
        /// Keeps each change to the group and pool counters together with the Idle check, so
        /// workItem_Complete compares a consistent pair.
        /// </summary>
        private readonly object _counterLock = new object();

        /// <summary>
        /// While true, TryEnqueueWorkItem refuses items. Stop sets it and Reset clears it.
        /// </summary>
        private bool _isFixed = false;

        /// <summary>
        /// When set, each new item first stops the group, so the newest item replaces everything
        /// still waiting.
        /// </summary>
        private readonly bool _isConflicted = false;

        /// <summary>
        /// Guards _isFixed apart from the queue lock, because IsFixed is read inside the _workItems
        /// lock.
        /// </summary>
        private readonly object _fixedLocker = new object();

        public int ConcurrencyLimit => _concurrencyLimit;

        /// <summary>
        /// Gets the number of runners currently working for this group.
        /// </summary>
        public int Concurrency
        {
            get
            {
                int value;
                lock (_workItemRunners)
                {
                    value = _workItemRunners.Count;
                }
                return value;
            }
        }

        public bool HasPendingWorkItem
        {
            get
            {
                bool value;
                lock (_workItems)
                {
                    value = _workItems.Count > 0;
                }
                return value;
            }
        }

        /// <summary>
        /// Gets the number of work items waiting in the queue.
        /// </summary>
        public int WorkItemCount
        {
            get
            {
                int value;
                lock (_workItems)
                {
                    value = _workItems.Count;
                }
                return value;
            }
        }

        /// <summary>
        /// Represents a Name for the group
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets the number of queued work items.
        /// </summary>
        public int QueuedWorkItemCount => _queuedWorkItemCount;

        /// <summary>
        /// Gets the number of work items that have been processed so far. 
        /// This field is used for statistical purposes and is not guaranteed to be accurate.
        /// </summary>
        public int CompletedWorkItemCount => _completedWorkItemCount;


        public ThreadPool ThreadPool => _threadPool;

        private bool IsFixed
        {
            get
            {
                bool value;
                lock (_fixedLocker)
                {
                    value = _isFixed;
                }

                return value;
            }
            set
            {
                lock (_fixedLocker)
                {
                    _isFixed = value;
                }
            }
        }


        #region Events

        public event Action <WorkItemsGroup>Idle;

        public event Action Cancel;

        #endregion

        internal WorkItemsGroup(ThreadPool pool, int concurrency, bool conflicted)
        {
            _threadPool = pool;
            _concurrencyLimit = concurrency;
            _isConflicted = conflicted;
            // The group starts open, so items can be queued right away.
            Reset();
        }

        public void QueueWorkItemImmediately(Action action)
        {
            // Bypasses this group's queue, concurrency limit and counters, and hands the action
            // straight to the pool.
            ThreadPool.QueueWorkItem(action);
        }

        public void QueueWorkItem(Action action)
        {
            QueueWorkItem(action, null, null, null);
        }

        public void QueueWorkItem(Action action, Action complete)
        {
            this.QueueWorkItem(action, complete, null, null);
        }

        public void QueueWorkItem(Action action, Action complete, Action error)
        {
            this.QueueWorkItem(action, complete, error, null);
        }

        public void QueueWorkItem(Action action, Action complete, Action error, Action removed)
        {
            // A null action only prints a red warning; nothing is queued or counted.
            if (action == null)
            {
                ConsoleHelper.WriteLineWithColor(ConsoleColor.Red, "Queue an null action!");
                return;
            }

            // A conflicted group drops all waiting items and raises Cancel before it takes the new
            // one.
            if (_isConflicted)
            {
                Stop();
                Reset();
            }

            WorkItem workItem = new WorkItem(this, action, error, removed);

            // Counted before the enqueue attempt, so workItem_Complete compares against a total
            // that already includes this item.
            lock (_counterLock)
            {
                Interlocked.Increment(ref _queuedWorkItemCount);
                Interlocked.Increment(ref _threadPool.queuedWorkItemInGroups);
            }
            // complete is attached to the item's own Complete event, which is raised after the
            // action whether or not it threw.
            if(complete != null) workItem.Complete += complete;
            // The enqueue is refused only while the group is stopped.
            if (TryEnqueueWorkItem(workItem))
            {
                // Registering with the pool lets runners that run dry find this group through the
                // pool.
                _threadPool.EnqueueWorkItemGroup(this);

                // The runner may be a new one from the pool or an existing non-full runner of this
                // group. It may also be null, which TryFillRunner accepts and answers with false.
                WorkItemRunner runner = ProvideWorkItemRunner();
                TryFillRunner(runner);
                _threadPool.DebugWorkItemRunner();
                if (runner != null)
                {
                    // A started runner keeps pulling work from groups through the pool until none
                    // can supply any.
                    runner.Run();
                }
            }

        }

        public void Reset()
        {
            IsFixed = false;
        }

        public void Stop() {
            Stop(false);

        }

        private void Stop(bool abort)
        {
            // Set first, so nothing new gets in while the queues are emptied.
            IsFixed = true;
            int cleared;
            lock (_workItems)
            {
                // 清除掉WorkItem队列中剩余的任务
                cleared = _workItems.Count;
                _workItems.Clear();
            }
            lock (_workItemRunners)
            {
                // The public Stop passes false, so shared runners only lose this group's items and
                // keep working for others. Abort would stop each runner entirely.
                foreach (WorkItemRunner runner in _workItemRunners)
                {
                    if (abort)
                    {
                        runner.Stop();
                    }
                    else
                    {
                        cleared += runner.RemoveWorkItemsByGroup(this);
                    }
                }
                _workItemRunners.Clear();
            }
            // Items dropped without running never complete, so they leave the queued count.
            lock (_counterLock)
            {
                // Example: with 5 queued, 2 pending here and 2 in runners, cleared is 4 and the
                // queued total drops to 1.
                Interlocked.Add(ref _queuedWorkItemCount, -cleared);
                Interlocked.Add(ref _threadPool.queuedWorkItemInGroups, -cleared);
            }
            // Raised after the counters are lowered, whether or not anything was pending.
            if (Cancel != null) Cancel();
        }

 
        private WorkItemRunner ProvideWorkItemRunner()
        {
            WorkItemRunner runner;
            lock (_workItemRunners)
            {
                // Below the limit the pool supplies a runner, given the conflicted flag. At the
                // limit, only an existing runner with room is reused.
                if (_workItemRunners.Count < _concurrencyLimit)
                {
                    runner = _threadPool.ProvideWorkItemRunner(_isConflicted);
                }
                else
                {
                    runner = _workItemRunners.Find(r => !r.IsWorkItemsFulled);
                }
            }
            return runner;
        }

        /// <summary>
        /// Queue a work item to the group
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private bool TryEnqueueWorkItem(WorkItem item)
        {
            bool isSuccessful = false;
            lock (_workItems)
            {
                // Checked under the queue lock, so an item either gets in before Stop clears the
                // queue or is refused.
                if (!IsFixed)
                {
                    // The group learns of each completion through this handler, which unsubscribes
                    // itself.
                    item.CompleteWithSender += workItem_Complete;
                    _workItems.Enqueue(item);
                    isSuccessful = true;
                }
            }

            return isSuccessful;
        }

        private WorkItem DequeueWorkItem()
        {
            WorkItem item;
            lock (_workItems)
            {
                item = _workItems.Dequeue();
            }

            return item;
        }

        private void workItem_Complete(WorkItem item)
        {
            // Unsubscribing first means a WorkItem that runs again is not counted twice.
            item.CompleteWithSender -= workItem_Complete;

            lock (_counterLock)
            {
                Interlocked.Increment(ref _completedWorkItemCount);
                Interlocked.Increment(ref _threadPool.completedWorkItemInGroups);
                int completed = Interlocked.CompareExchange(ref _completedWorkItemCount, 0, 0);
                int total = Interlocked.CompareExchange(ref _queuedWorkItemCount, 0, 0);
                // Example: 3 queued and 3 completed raises Idle. Using >= also covers a total that
                // Stop lowered below the completed count.
                if (completed >= total)
                {
                    // Handlers run on the runner's thread while _counterLock is held.
                    if(Idle != null) Idle(this);
                }
            }

        }

        /// <summary>
        /// Moves pending items into runner in priority order until it refuses one. Returns true
        /// when at least one moved, and then records runner as working for this group. Called from
        /// QueueWorkItem and by a runner whose queue ran dry.
        /// </summary>
        internal bool TryFillRunner(WorkItemRunner runner)
        {
            if (runner == null)
            {
                return false;
            }

            bool isSuccessful = false;

            lock (_workItemRunners)
            {
                lock (_workItems) 
                {
                    WorkItem item = _workItems.Dequeue();
                    while (item != null)
                    {
                        // Example: an empty runner with a limit of 2 and three pending items takes
                        // two; the third is refused and the loop stops.
                        if (runner.TryEnqueueWorkItem(item))
                        {
                            _workItemRunners.Enqueue(runner);
                            isSuccessful = true;
                        }
                        else
                        {
                            // A closed or full runner refuses the item, and putting it back keeps
                            // it for another runner.
                            _workItems.Enqueue(item);
                            break;
                        }
                        item = _workItems.Dequeue();
                    }
                }
                if (isSuccessful) _workItemRunners.Enqueue(runner);
            }

            return isSuccessful;
        }

        /// <summary>
        /// Called by a runner when its last item from this group leaves its queue.
        /// </summary>
        internal void RemoveRunner(WorkItemRunner runner)
        {
            lock (_workItemRunners)
            {
                _workItemRunners.Remove(runner);
            }
        }
    }
}
