/*
 * Declares an update window as a chain of stages: checking, check done, downloading and
 * installing. Each stage's SwitchToNextFrame returns the next stage's interface. All stages share
 * the text, quit and SafeUpdate members of IUpdateFrame. IUpdateView merges the four stages so
 * that one object can serve each of them in turn.
 */
using System;
using WelreZa.Updator;

namespace WelreZa.UI.Updator
{
    public interface ICheckingFrame<T> : IUpdateFrame where T : IUpdateFrame
    {
        event System.Action<T> InitEvent;

        event System.Action<T> CheckUpdateEvent;

        ICheckDoneFrame<T> SwitchToNextFrame();
    }


    public interface ICheckDoneFrame<T> : IUpdateFrame where T : IUpdateFrame
    {
        event System.Action<T> DownloadImmediatelyEvent;

        IDownloadingFrame<T> SwitchToNextFrame();
    }


    public interface IDownloadingFrame<T> : IUpdateFrame where T : IUpdateFrame
    {
        event System.Action<T> CancelDownloadEvent;

        event System.Action<T> InstallImmediatelyEvent;
        /// <summary>
        /// index and count describe progress through a batch of files; the presenter passes the
        /// counts from the group's callbacks, and while cancelling it passes count minus index so
        /// the view counts down.
        /// </summary>
        void SetDownloadProcessStep(int index, int count, string fileName, string fullFileName);
        IInstallingFrame<T> SwitchToNextFrame();
    }

    public interface IInstallingFrame<T> : IUpdateFrame where T : IUpdateFrame
    {
        void SetInstallProcessStep(int index, int count, string fileName, string fullFileName);
    }

    public interface IUpdateFrame
    {
        void SetTitle(string title);
        void SetSubTitle(string subtitle);
        void SetDescription(string description);
        void SetStatusInfo(string status);
        void SetQuiting();

        void SafeUpdate(WelreZa.Updator.Action action);
        void Quit();
    }

    /// <summary>
    /// The view the presenter drives: one window serving every frame in turn.
    /// </summary>
    public interface IUpdateView<T> : ICheckingFrame<T>, ICheckDoneFrame<T>, IDownloadingFrame<T>, IInstallingFrame<T> where T : IUpdateFrame
    {
    }
}
