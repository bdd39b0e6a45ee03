/*
 * Callback signature that takes a WorkItemsGroup and returns nothing.
 */
namespace WelreZa.Core.Thread.Delegates
{
    public delegate void WorkItemsGroupIdleHandler(WorkItemsGroup group);
}
