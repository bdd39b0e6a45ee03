/*
 * Contract for a named, prioritised queue that reports a concurrency value and can accept threads.
 */
using WelreZa.Core.Thread;

namespace WelreZa.Core.Interfaces
{
    public interface IQueueForThread : IPriority
    {
        string Name { get; }
        int Concurrency { get; }
        bool TryAddThread(WelreZa.Core.Thread.Thread thread);
    }
}
