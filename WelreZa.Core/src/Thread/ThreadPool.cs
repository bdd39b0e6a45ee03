/*
 * Schedules work through two priority queues: one of work item groups and one of runners that
 * execute their items. Internal methods hand out runners (ProvideWorkItemRunner,
 * ProvideConflictedWorkItemRunner) and groups with pending work (ProvideWorkItemGroup), take
 * groups back (EnqueueWorkItemGroup), and drop finished runners (RemoveWorkItemRunner), which
 * raises Idle when none remain. New runners are created only while fewer than ConcurrencyLimit
 * exist; after that, existing runners are reused. Stop stops every queued group and runner and
 * raises Cancel, and the statistic methods print queue state to the console when EnableStatistic
 * is on.
 */
using System;
using System.Collections;
using System.Linq;
using System.Threading;
using WelreZa.Utilities;
namespace WelreZa.Core.Thread
{
    public sealed class ThreadPool
    {
        #region Fileds
        /// <summary>
        /// The base work item limit for the first runner a normal group gets; each later runner
        /// gets two more (see ProvideWorkItemRunner).
        /// </summary>
        private const int RunnerWorkItemLimit = 3;
        private readonly int _concurrencyLimit;
        private readonly string _name;
        /// <summary>
        /// These counters are printed by StatisticThreadPoolInfomation; this class does not change
        /// them itself.
        /// </summary>
        internal int queuedWorkItemInGroups;
        internal int completedWorkItemInGroups;
        internal int queuedWorkItemInRunners;
        internal int completedWorkItemInRunners;

        /// <summary>
        /// Both queues double as the lock objects that guard them, and code that changes either
        /// queue takes that lock first.
        /// </summary>
        private readonly PriorityUniqueQueue<WorkItemsGroup> _workItemGroups = new PriorityUniqueQueue<WorkItemsGroup>();
        private readonly PriorityUniqueQueue<WorkItemRunner> _workItemRunners = new PriorityUniqueQueue<WorkItemRunner>();
        #endregion

        #region Event
        public event Action Idle;
        public event Action Cancel;
        #endregion

        #region Property
        public int ConcurrencyLimit
        {
            get
            {
                return _concurrencyLimit;
            }
        }
        public int Concurrency
        {
            get
            {
                lock (_workItemRunners)
                    return _workItemRunners.Count;
            }
        }
        public int WorkItemGroupsCount
        {
            get
            {
                lock (_workItemGroups)
                    return _workItemGroups.Count;
            }
        }

        /// <summary>
        /// Gates only the two console statistic methods at the bottom and has no effect on
        /// scheduling.
        /// </summary>
        private bool _enableStatistic = true;
        public bool EnableStatistic
        {
            get
            {
                return _enableStatistic;
            }
            set
            {
                _enableStatistic = value;
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// The limit is stored as given, with no check, and caps how many runners the Provide
        /// methods create.
        /// </summary>
        public ThreadPool(int concurrencyLimit, string name)
        {
            _concurrencyLimit = concurrencyLimit;
            _name = name;
        }
        #endregion

        #region Create WorkItemGroup

        /// <summary>
        /// 創建一個衝突組
        /// </summary>
        /// <returns></returns>
        public WorkItemsGroup CreateWorkItemsConflictedGroup()
        {
            // A conflicted group is fixed at concurrency 1 and Highest priority, whereas the other
            // overloads default to Normal.
            return new WorkItemsGroup(this, 1, true)
            {
                Priority = ThreadPriority.Highest
            };
        }

        /// <summary>
        /// 創建一個小組, 预设并發數為 1
        /// </summary>
        /// <returns></returns>
        public WorkItemsGroup CreateWorkItemsGroup()
        {
            return CreateWorkItemsGroup(1);
        }

        /// <summary>
        /// 创建并發數可指定的組
        /// </summary>
        /// <param name="concurrency"></param>
        /// <returns></returns>
        public WorkItemsGroup CreateWorkItemsGroup(int concurrency)
        {
            return CreateWorkItemsGroup(concurrency, ThreadPriority.Normal);
        }

        /// <summary>
        /// 创建并發數可指定的組
        /// </summary>
        /// <param name="concurrency"></param>
        /// <param name="priority"></param>
        /// <returns></returns>
        public WorkItemsGroup CreateWorkItemsGroup(int concurrency, ThreadPriority priority)
        {
            return new WorkItemsGroup(this, concurrency, false)
                {
                    Priority = priority
                };
        }
        #endregion

        #region Queue workitem

        /// <summary>
        /// 添加單獨的workitem
        /// </summary>
        /// <param name="action"></param>
        public void QueueWorkItem(Action action)
        {
            if (action == null) return;
            // The action goes straight to Thread.RunImmediately without touching the group or
            // runner queues, so it is neither limited by ConcurrencyLimit nor counted in
            // Concurrency.
            Thread.RunImmediately(t => { action(); });
        }

        /// <summary>
        /// 喬為workitem安排一個小組
        /// </summary>
        /// <param name="group"></param>
        /// <param name="action"></param>
        public void QueueWorkItem(WorkItemsGroup group, Action action)
        {
            if (group == null || action == null) return;
            group.QueueWorkItem(action);
        }
        #endregion

        #region Stop
        /// <summary>
        /// 停止所有小組與Runner
        /// </summary>
        public void Stop()
        {
            // The two locks are taken one after the other, never nested, and Cancel is raised only
            // after both are released.
            lock (_workItemGroups)
            {
                foreach (var group in _workItemGroups)
                    group.Stop();
            }

            lock (_workItemRunners)
            {
                foreach (var runner in _workItemRunners)
                    runner.Stop();
            }

            if (Cancel != null)
                Cancel();
        }
        #endregion

        #region Provide WorkGroup/WorkItemRunner
        /// <summary>
        /// 為工作小組提供 能干活的 WorkItemRunner
        /// </summary>
        /// <returns></returns>
        internal WorkItemRunner ProvideWorkItemRunner(bool conflicdGroup)
        {
            WorkItemRunner runner;
            int workItemLimit;

            // 此LOCK很重要
            lock (_workItemRunners)
            {
                // Checking the count and enqueueing the new runner under one lock keeps two
                // callers from both seeing room and going past ConcurrencyLimit.
                if (_workItemRunners.Count < _concurrencyLimit)
                {
                    // A normal group's runner gets a limit that rises with the runner count before
                    // it is added. With ConcurrencyLimit 5, only normal groups asking and no
                    // runner removed, the runners get 3, 5, 7, 9 and 11 in turn.
                    workItemLimit = conflicdGroup ? 1 : RunnerWorkItemLimit + _workItemRunners.Count * 2; // 若是衝突組, 則只能安排一个Runner
                    runner = new WorkItemRunner(this, workItemLimit);

                    _workItemRunners.Enqueue(runner);
                }
                else
                {
                    // Once the limit is reached, an existing runner is reused: after Sort, the
                    // first runner in queue order that is not full is taken.
                    _workItemRunners.Sort();
                    // Find can return null when every runner is full, and null is then returned
                    // to the caller.
                    runner = _workItemRunners.Find(r => !r.IsWorkItemsFulled);
                    // A reused runner handed to a conflicted group has its WorkItemLimit lowered
                    // to 1, whatever it was created with.
                    if(conflicdGroup && runner != null)
                        runner.WorkItemLimit = 1;
                }
            }

            return runner;
        }

        internal WorkItemRunner ProvideConflictedWorkItemRunner()
        {
            WorkItemRunner runner;
            // 此LOCK很重要
            lock (_workItemRunners)
            {
                // Uses the same check-then-create under the lock as ProvideWorkItemRunner, but a
                // new runner here always gets limit 1.
                if (_workItemRunners.Count < _concurrencyLimit)
                {
                    runner = new WorkItemRunner(this, 1); 
                   
                    _workItemRunners.Enqueue(runner);
                }
                else
                {
                    _workItemRunners.Sort();
                    // When no more runners may be created, only a non-full runner whose limit is
                    // exactly 1 qualifies. Unlike ProvideWorkItemRunner, finding none throws
                    // instead of returning null.
                    runner = _workItemRunners.Find(r => !r.IsWorkItemsFulled && r.WorkItemLimit==1);
                    if (runner == null)
                        throw new Exception("can not provide a confilicted workitemrunner");
                }
            }

            return runner;
        }

        /// <summary>
        /// 返回當前一個待辦的工作小組
        /// </summary>
        /// <returns></returns>
        internal WorkItemsGroup ProvideWorkItemGroup()
        {
            WorkItemsGroup group;

            // 此LOCK 很重要
            lock (_workItemGroups)
            {
                // Groups with no pending work are dequeued and not put back, so they leave the
                // queue until EnqueueWorkItemGroup adds them again. For example, with idle group A
                // ahead of pending group B, A is dropped and B is returned. The loop ends at the
                // first null from Dequeue, which is then returned.
                do
                {
                    group = _workItemGroups.Dequeue();
                } while (group != null && !group.HasPendingWorkItem);

                // The group handed out is enqueued again, so it stays in rotation for later calls.
                if (group != null) _workItemGroups.Enqueue(group);
            }
            return group;
        }

        /// <summary>
        /// 小組處理完後放入池中
        /// </summary>
        /// <param name="group"></param>
        internal void EnqueueWorkItemGroup(WorkItemsGroup group)
        {
            // 此LOCK很重要
            lock (_workItemGroups)
            {
                _workItemGroups.Enqueue(group);
            }
        }

        /// <summary>
        /// 干完了活的 Runner 將要被刪除
        /// </summary>
        /// <param name="runner"></param>
        internal void RemoveWorkItemRunner(WorkItemRunner runner)
        {
            // The check runs before the lock and throws while the runner still holds work items,
            // leaving the queue unchanged.
            if (runner.WorkItemCount > 0)
                throw new Exception("待删除的Runner之WorkItems不为零.");
            lock (_workItemRunners)
            {
                _workItemRunners.Remove(runner);
                
                // Idle is raised while the runner lock is held, so other threads asking for
                // runners wait until the handlers return.
                if (_workItemRunners.Count == 0 && Idle != null)
                    Idle();
            }
        }
        #endregion

        internal void DebugWorkItemRunner()
        {
            if (!EnableStatistic)  return;
            lock (_workItemRunners)
            {
                // Busy runners are counted under the lock and shown against the total as {1} /
                // {2}, for example 2 / 5 when two of five runners hold work items.
                int hasItemSizeRunner = _workItemRunners.Count(runner => runner.WorkItemCount > 0);
                ConsoleHelper.Invoke(() =>
                {
                    ConsoleHelper.WriteLineWithColor(ConsoleColor.Green, "\n──────────────────────────────────");
                    ConsoleHelper.WriteLineWithColor(ConsoleColor.Green, "★线程池:{0}\n★Runners统计信息({1} / {2}):", _name, hasItemSizeRunner, _workItemRunners.Count);
                    ConsoleHelper.WriteLineWithColor(ConsoleColor.Green, "──────────────────────────────────");
                    foreach (var runner in _workItemRunners)
                    {
                        // Runners holding work items print in DarkGreen and idle ones in Green.
                        ConsoleHelper.WriteLineWithColor(runner.WorkItemCount > 0 ? ConsoleColor.DarkGreen : ConsoleColor.Green,
                                        "->Runner({1})含有的WorkItem总数: {0}",
                                        runner.WorkItemCount, runner.ID);
                    }
                    ConsoleHelper.WriteLineWithColor(ConsoleColor.Green, "──────────────────────────────────\n");
                });
           
            }
        }

        internal void StatisticThreadPoolInfomation()
        {
            if (!EnableStatistic) return;
            ConsoleHelper.Action action = null;
            // With no runners, the four counters are printed; otherwise the per-runner listing
            // from DebugWorkItemRunner replaces them, so the counters show only when the pool has
            // no runners.
            if (_workItemRunners.Count == 0)
            {
                action = () =>
                {
                    ConsoleHelper.WriteLineWithColor(ConsoleColor.Green, "\n──────────────────────────────────");
                    ConsoleHelper.WriteLineWithColor(ConsoleColor.Green, "★线程池:{0} 统计信息:", this._name);
                    ConsoleHelper.WriteLineWithColor(ConsoleColor.Green, "──────────────────────────────────");
                    ConsoleHelper.WriteLineWithColor(ConsoleColor.Green, "①QueuedWorkItemCountInGroup    :   {0}", queuedWorkItemInGroups);
                    ConsoleHelper.WriteLineWithColor(ConsoleColor.Green, "②CompletedWorkItemCountInGroup :   {0}", completedWorkItemInGroups);
                    ConsoleHelper.WriteLineWithColor(ConsoleColor.Green, "③QueuedWorkItemCountInRunner   :   {0}", queuedWorkItemInRunners);
                    ConsoleHelper.WriteLineWithColor(ConsoleColor.Green, "④CompletedWorkItemCountInRunner:   {0}", completedWorkItemInRunners);
                    ConsoleHelper.WriteLineWithColor(ConsoleColor.Green, "──────────────────────────────────\n");
                };
            }
            else
            {
                DebugWorkItemRunner();
            }

            if (action != null)
                ConsoleHelper.Invoke(action);
        }
    }
}
