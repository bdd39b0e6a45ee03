using System;
using System.Threading;

namespace WelreZa.Core.Thread
{
    /// <summary>
    /// Represents a work item. It has a callback to run when the work item is dispatched,
    /// and callbacks to run when it fails, completes or is removed.
    /// </summary>
    internal sealed class WorkItem: Interfaces.IPriority
    {
        public ThreadPriority Priority { get => _priority; set => _priority = value; }
        ThreadPriority _priority = ThreadPriority.Normal;

        internal WorkItem(
            WorkItemsGroup group,
            Action action,
            Action error,
            Action removing)
        {
            this.WorkItemsGroup = group;
            this.Action = action;
            this.Error = error;
            this.Removing = removing;
        }

        /// <summary>
        /// Executes the work item.
        /// </summary>
        internal void Run()
        {
            // Error runs only when the action throws; the exception itself is swallowed and never
            // reaches the runner thread.
            try
            {
                if (this.Action != null)
                {
                    // Sleep(0) gives up the rest of the time slice to other ready threads before
                    // the action starts.
                    System.Threading.Thread.Sleep(0);
                    this.Action();
                }
            }
            catch (Exception)
            {
                if(Error != null) Error();
            }
            finally
            {
                if(Complete != null) Complete();
                if (this.CompleteWithSender != null) this.CompleteWithSender(this);
            }
        }

        /// <summary>
        /// Runs only the Removing callback; Complete is not raised for an item that is dropped
        /// without running.
        /// </summary>
        internal void PerformanceRemoving()
        {
            if (this.Removing != null) this.Removing();

        }

        /// <summary>
        /// Called when the work item is completed.
        /// </summary>
        internal event Action<WorkItem> CompleteWithSender;

        /// <summary>
        /// Called when the work item is completed.
        /// </summary>
        internal event Action Complete;

        /// <summary>
        /// Called when the work item is error.
        /// </summary>
        internal event Action Error;

        /// <summary>
        /// Called when the work item is removing.
        /// </summary>
        internal event Action Removing;

        /// <summary>
        /// Gets or sets the work items group this work item is associated with.
        /// </summary>
        internal WorkItemsGroup WorkItemsGroup { get; set; }

        /// <summary>
        /// Gets or sets the work items runner this work item is associated with.
        /// </summary>
        internal WorkItemRunner WorkItemRunner { get; set; }

        /// <summary>
        /// get or set action
        /// </summary>
        internal Action Action { get; set; }
    }

}
