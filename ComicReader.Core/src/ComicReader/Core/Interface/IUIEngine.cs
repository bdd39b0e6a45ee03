using System;

namespace ComicReader.Core.Interface
{
    /// <summary>
    /// The interface engine the reader runs on; Invoke runs an action on its thread.
    /// </summary>
    public interface IUIEngine
    {
        void Run();

        void Invoke(Action action);

        bool InvokeRequired { get; }
    }
}
