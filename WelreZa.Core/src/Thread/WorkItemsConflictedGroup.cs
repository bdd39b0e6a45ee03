namespace WelreZa.Core.Thread
{
    /// <summary>
    /// WorkItemGroup that ensures group only has 1 item running at a time by stopping current item on new request
    /// </summary>
    public class WorkItemsConflictedGroup : WorkItemsGroup
    {
        /// <summary>
        /// The concurrency is fixed at 1, so at most one item from this group runs at a time.
        /// </summary>
        public WorkItemsConflictedGroup(WorkItemRunnerManager manager) : base(manager, 1)
        {
        }

        /// <summary>
        /// Always starts after stopping previous item. Throws away anything still waiting
        /// </summary>
        public override void QueueWorkItem(WelreZa.Core.Thread.Delegates.Action action)
        {
            // Stop comes before queuing so that the running item and any waiting items are
            // discarded. Only the newest request survives.
            base.Stop();
            base.QueueWorkItem(action);
        }

        /// <summary>
        /// Always starts after stopping previous item. Throws away anything still waiting
        /// </summary>
        public override void QueueWorkItem(WelreZa.Core.Thread.Delegates.Action action,
            WelreZa.Core.Thread.Delegates.Action onIdle)
        {
            // Same ordering as the single-argument overload. The onIdle callback given with an
            // earlier, discarded request is not carried over.
            base.Stop();
            base.QueueWorkItem(action, onIdle);
        }
    }
}
