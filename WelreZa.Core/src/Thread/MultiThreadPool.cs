/*
 * Exposes three static thread pools behind the instance-based IThreadPool interface. Every
 * instance member forwards to the shared Instance pool, so all MultiThreadPool objects act on the
 * same pool and its Idle event. The other two pools only supply the static groups:
 * ConfllictedGroup, a conflicted group of concurrency 1 at Highest priority, and
 * FastWorkItemGroup, a group of concurrency 5 whose pool has statistics off.
 */
using System;
using System.Threading;

namespace WelreZa.Core.Thread
{
    public sealed class MultiThreadPool : Interfaces.IThreadPool
    {
        public static readonly ThreadPool Instance = new ThreadPool(5, "DefaultThreadPool");
        
        private static readonly ThreadPool _instance4UniqueTask = new ThreadPool(5, "FastThreadPool");
        private static readonly ThreadPool _fastPool = new ThreadPool(5, "FastThreadPool2");

        public static readonly WorkItemsGroup ConfllictedGroup;
        public static readonly WorkItemsGroup FastWorkItemGroup;

        #region Properties

        public event Action Idle
        {
            add
            {
                // Null handlers are ignored, so they never reach Instance.Idle.
                if (value == null) return;
                Instance.Idle += value;
            }
            remove
            {
                if (value == null) return;
                Instance.Idle -= value;
            }
        }

        #endregion

        #region Methods
        public WorkItemsGroup CreateGroup()
        {
            return CreateGroup(1);
        }

        public WorkItemsGroup CreateGroup(int concurrency)
        {
            return Instance.CreateWorkItemsGroup(concurrency);
        }

        public WorkItemsGroup CreateGroup(int concurrency, ThreadPriority priority)
        {
            return Instance.CreateWorkItemsGroup(concurrency, priority);
        }

        public void QueueWorkItem(Action action)
        {
            if (action == null) return;
            Instance.QueueWorkItem(action);
        }

        public void QueueWorkItem(WorkItemsGroup group, Action action)
        {
            if (group == null || action == null) return;
            group.QueueWorkItem(action);
        }

        /// <summary>
        /// Only Instance is stopped; ConfllictedGroup and FastWorkItemGroup belong to the other two
        /// pools and are not stopped here.
        /// </summary>
        public void StopAll()
        {
            Instance.Stop();
        }
        #endregion

        private bool enableStatistic = true;
        public bool EnableStatistic
        {
            get
            {
                return enableStatistic;
            }
            // The value reaches Instance and the conflicted group's pool, while _fastPool keeps
            // the false set in the static constructor.
            set
            {
                Instance.EnableStatistic = value;
                _instance4UniqueTask.EnableStatistic = value;
                enableStatistic = value;
            }
        }

        /// <summary>
        /// Static field initializers run before this body, so all three pools exist before groups
        /// are created from them.
        /// </summary>
        static MultiThreadPool()
        {
            _instance4UniqueTask.EnableStatistic = true;
            ConfllictedGroup = _instance4UniqueTask.CreateWorkItemsConflictedGroup();
            _fastPool.EnableStatistic = false;
            FastWorkItemGroup = _fastPool.CreateWorkItemsGroup(5);
        }
    }
}
