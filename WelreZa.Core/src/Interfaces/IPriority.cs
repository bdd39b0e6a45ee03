/*
 * Gives an item a settable thread priority; PriorityUniqueQueue orders its items by it.
 */
using System.Threading;

namespace WelreZa.Core.Interfaces
{
    public interface IPriority
    {
        ThreadPriority Priority { get; set; }
    }
}
