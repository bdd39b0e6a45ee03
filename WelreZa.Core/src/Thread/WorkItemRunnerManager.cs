/*
 * Hands out WorkItemRunner instances. It creates a new runner, each with its own thread, while
 * fewer runners are queued than the concurrency limit, and otherwise reuses one from the priority
 * queue. Runners are returned through EnqueueRunner. A runner is dropped from the queue when it
 * reports that its thread is done.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using WelreZa.Core.Thread.Delegates;

namespace WelreZa.Core.Thread
{
    public class WorkItemRunnerManager
    {
        /// <summary>
        /// Default value, replaced by the constructor argument.
        /// </summary>
        private int _concurrencyLimit = 5;
        private PriorityUniqueQueue<WorkItemRunner> _workItemsRunner = new PriorityUniqueQueue<WorkItemRunner>();

        public WorkItemRunnerManager(int concurrency)
        {
            _concurrencyLimit = concurrency;
        }

        private int Concurrency { get; set; }

        public event WelreZa.Core.Thread.Delegates.Action<WelreZa.Core.Thread.Thread, Exception> OnError;

        public WorkItemRunner ProvideWorkItemsRunner()
        {
            // Counts queued runners only. With limit 5 and 3 queued, a new runner is created and
            // the queued ones stay. With 5 queued, one is dequeued instead.
            if (_workItemsRunner.Count < _concurrencyLimit)
            {
                return CreateWorkItemsRunner();
            }
            else
            {
                return DequeueRunner();
            }
        }

        private WorkItemRunner CreateWorkItemsRunner()
        {
            var thread = CreateThread();
            var runner = new WorkItemRunner(thread);
            // Lets the manager drop the runner from the queue once its thread finishes.
            runner.OnThreadDone += runner_OnThreadDone;
            return runner;
        }

        private void runner_OnThreadDone(WorkItemRunner obj)
        {
            RemoveRunner(obj);
            // Detaching the handler means the finished runner no longer references this manager.
            obj.OnThreadDone -= runner_OnThreadDone;
        }

        private void RemoveRunner(WorkItemRunner runner)
        {
            lock (_workItemsRunner)
            {
                _workItemsRunner.Remove(runner);
            }
        }

        private WorkItemRunner DequeueRunner()
        {
            WorkItemRunner item = null;
            lock (_workItemsRunner)
            {
                item = _workItemsRunner.Dequeue();
            }
            return item;
        }

        public void EnqueueRunner(WorkItemRunner runner)
        {
            lock (_workItemsRunner)
            {
                _workItemsRunner.Enqueue(runner);
            }
        }

        public bool IsIdle
        {
            get
            {
                lock (_workItemsRunner)
                {
                    return (_workItemsRunner.Count == 0);
                }
            }
        }

        private Thread CreateThread()
        {
            var thread = new WelreZa.Core.Thread.Thread(null);
            // Copies the manager's current OnError handlers; handlers subscribed to the manager
            // later do not reach this thread.
            thread.OnError += OnError;
            return thread;
        }

        public void Stop()
        {
            WorkItemRunner runner;
            // The loop ends only when DequeueRunner returns null, and each runner it takes is
            // stopped.
            while ((runner = DequeueRunner()) != null)
            {
                runner.Stop();
            }
        }

        public void Debug(string line)
        {
        }
    }
}
