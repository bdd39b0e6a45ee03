/*
 * A single-concurrency work item group that calls Stop before each new item is queued.
 */
namespace WelreZa.Core.Thread
{
	public sealed class WorkItemConflictedGroup : WorkItemsGroup
	{

		internal WorkItemConflictedGroup(ThreadPool pool)
			: base(pool, 1)
		{
		}

		protected override void OnBeforeQueueWorkItem()
		{
			base.OnBeforeQueueWorkItem();
			Stop();
		}

	}


}
