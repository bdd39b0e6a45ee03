/*
 * Passes a download's lifecycle to two groups of listeners: internal actions that the download
 * code assigns directly, and public events for outside subscribers. Within each notification the
 * internal action runs first. Start, Pause, Resume and Stop first check the downloader's Status.
 * They then run a Before notification, the operation action and an After notification, and send
 * any exception to Error. Done, Error and AfterStop share the downloader's IsFixed flag: once one
 * of them has set it, all three return without notifying. Every notification passes the downloader
 * given to the constructor.
 */
using WelreZa.Download.Exceptions;
using System;
using WelreZa.Download.Extension;
namespace WelreZa.Download
{
	public class DownloadEvents
	{
		/// <summary>
		/// Assigned only in the constructor and passed to every action and event.
		/// </summary>
		private IDownloadable _downloader;

		public event Action<IDownloadable> DoneEvent;
		public event Action<IDownloadable, Exception> ErrorEvent;
		public event Action<IDownloadable> ProgressChangedEvent;
		public event Action<IDownloadable> StatusChangedEvent;
		public event Action<IDownloadable> BeforeStartEvent;
		public event Action<IDownloadable> BeforeResumeEvent;
		public event Action<IDownloadable> BeforePauseEvent;
		public event Action<IDownloadable> BeforeStopEvent;
		public event Action<IDownloadable> AfterStartEvent;
		public event Action<IDownloadable> AfterPauseEvent;
		public event Action<IDownloadable> AfterResumeEvent;
		public event Action<IDownloadable> AfterStopEvent;

		/// <summary>
		/// Run by the private On methods between the matching Before and After notifications; a
		/// null action makes that step do nothing.
		/// </summary>
		internal Action<IDownloadable> StartAction;
		internal Action<IDownloadable> PauseAction;
		internal Action<IDownloadable> ResumeAction;
		internal Action<IDownloadable> StopAction;
		/// <summary>
		/// Pre actions run before the public event of the same notification, so internal handling
		/// sees each change before outside subscribers do.
		/// </summary>
		internal Action<IDownloadable> PreDoneAction;
		internal Action<IDownloadable> PreErrorAction;
		internal Action<IDownloadable, DownloadProgressChangeEventArg> PreProgressChangeAction;
		internal Action<IDownloadable> PreBeforeStartAction;
		internal Action<IDownloadable> PreBeforePauseAction;
		internal Action<IDownloadable> PreBeforeResumeAction;
		internal Action<IDownloadable> PreBeforeStopAction;
		internal Action<IDownloadable> PreAfterStartAction;
		internal Action<IDownloadable> PreAfterPauseAction;
		internal Action<IDownloadable> PreAfterResumeAction;
		internal Action<IDownloadable> PreAfterStopAction;


		/// <summary>
		/// Raised after the public Done and Error events, so internal subscribers are the last to
		/// be told.
		/// </summary>
		internal event Action<IDownloadable> AfterDoneEvent;
		internal event Action<IDownloadable, Exception> AfterErrorEvent;


		internal DownloadEvents(IDownloadable downloader)
		{
			_downloader = downloader;
		}

		/// <summary>
		/// Only the internal action receives the progress argument; public subscribers get just the
		/// downloader.
		/// </summary>
		internal void ProgressChanged(DownloadProgressChangeEventArg arg)
		{
			if (this.PreProgressChangeAction != null)
			{
				this.PreProgressChangeAction.Invoke(_downloader, arg);
			}
			if (this.ProgressChangedEvent != null)
			{
				this.ProgressChangedEvent.Invoke(_downloader);
			}
		}

		/// <summary>
		/// Has no internal counterpart; only public subscribers are told of status changes.
		/// </summary>
		internal void StatusChanged()
		{
			if (this.StatusChangedEvent != null)
			{
				this.StatusChangedEvent.Invoke(_downloader);
			}
		}

		/// <summary>
		/// Every Before and After method uses the same order: internal Pre action, then the public
		/// event. An exception from either reaches the caller, and Start, Pause, Resume and Stop
		/// turn it into Error.
		/// </summary>
		internal void BeforeStart()
		{
			if (this.PreBeforeStartAction != null)
			{
				this.PreBeforeStartAction.Invoke(_downloader);
			}
			if (this.BeforeStartEvent != null)
			{
				this.BeforeStartEvent.Invoke(_downloader);
			}
		}

		internal void BeforePause()
		{
			if (this.PreBeforePauseAction != null)
			{
				this.PreBeforePauseAction.Invoke(_downloader);
			}
			if (this.BeforePauseEvent != null)
			{
				this.BeforePauseEvent.Invoke(_downloader);
			}
		}

		internal void BeforeResume()
		{
			if (this.PreBeforeResumeAction != null)
			{
				this.PreBeforeResumeAction.Invoke(_downloader);
			}
			if (this.BeforeResumeEvent != null)
			{
				this.BeforeResumeEvent.Invoke(_downloader);
			}
		}

		internal void BeforeStop()
		{
			if (this.PreBeforeStopAction != null)
			{
				this.PreBeforeStopAction.Invoke(_downloader);
			}
			if (this.BeforeStopEvent != null)
			{
				this.BeforeStopEvent.Invoke(_downloader);
			}
		}

		internal void AfterStart()
		{
			if (this.PreAfterStartAction != null)
			{
				this.PreAfterStartAction.Invoke(_downloader);
			}
			if (this.AfterStartEvent != null)
			{
				this.AfterStartEvent.Invoke(_downloader);
			}
		}

		internal void AfterPause()
		{
			if (this.PreAfterPauseAction != null)
			{
				this.PreAfterPauseAction.Invoke(_downloader);
			}
			if (this.AfterPauseEvent != null)
			{
				this.AfterPauseEvent.Invoke(_downloader);
			}
		}

		internal void AfterResume()
		{
			if (this.PreAfterResumeAction != null)
			{
				this.PreAfterResumeAction.Invoke(_downloader);
			}
			if (this.AfterResumeEvent != null)
			{
				this.AfterResumeEvent.Invoke(_downloader);
			}
		}

		internal void AfterStop()
		{
			if (this._downloader.Properties.IsFixed)
			{
				return;
			}
			// Set before any handler runs, so a handler that calls Done, Error or AfterStop again
			// returns at once instead of notifying twice.
			this._downloader.Properties.IsFixed = true;
			if (this.PreAfterStopAction != null)
			{
				this.PreAfterStopAction.Invoke(_downloader);
			}
			if (this.AfterStopEvent != null)
			{
				this.AfterStopEvent.Invoke(_downloader);
			}
		}

		/// <summary>
		/// Order is internal PreDoneAction, then the public DoneEvent, then the internal
		/// AfterDoneEvent.
		/// </summary>
		internal void Done()
		{
			if (this._downloader.Properties.IsFixed)
			{
				return;
			}
			this._downloader.Properties.IsFixed = true;
			if (this.PreDoneAction != null)
			{
				this.PreDoneAction.Invoke(_downloader);
			}
			if (this.DoneEvent != null)
			{
				this.DoneEvent.Invoke(_downloader);
			}

			if (this.AfterDoneEvent != null)
			{
				this.AfterDoneEvent.Invoke(_downloader);
			}
		}

		internal void Error(Exception e)
		{
			if (this._downloader.Properties.IsFixed)
			{
				return;
			}
			this._downloader.Properties.IsFixed = true;
			if (this.PreErrorAction != null)
			{
				// PreErrorAction is not given the exception; only ErrorEvent and AfterErrorEvent
				// receive it.
				this.PreErrorAction.Invoke(_downloader);
			}
			if (this.ErrorEvent != null)
			{
				this.ErrorEvent.Invoke(_downloader, e);
			}
			if (this.AfterErrorEvent != null)
			{
				this.AfterErrorEvent.Invoke(_downloader, e);
			}
		}

		private void OnStart()
		{
			if (this.StartAction != null)
			{
				this.StartAction.Invoke(_downloader);
			}
		}

		private void OnPause()
		{
			if (this.PauseAction != null)
			{
				this.PauseAction.Invoke(_downloader);
			}
		}

		private void OnResume()
		{
			if (this.ResumeAction != null)
			{
				this.ResumeAction.Invoke(_downloader);
			}
		}

		private void OnStop()
		{
			if (this.StopAction != null)
			{
				this.StopAction.Invoke(_downloader);
			}
		}

		/// <summary>
		/// Dispatches on Status. Downloading does nothing; Downloaded reports Done instead of
		/// starting again; Paused is passed to Resume; any other status runs the full start
		/// sequence.
		/// </summary>
		internal void Start()
		{
			if (_downloader.Properties.Status == DownloadStatus.Downloading)
			{
				return;
			}
			if (_downloader.Properties.Status == DownloadStatus.Downloaded)
			{
				Done();
				return;
			}
			if (_downloader.Properties.Status == DownloadStatus.Paused)
			{
				// Resume calls Start only for a status other than Paused, so this hand-off cannot
				// come back here.
				this.Resume();
				return;
			}
			// A throw from a Before handler, the action or an After handler skips the remaining
			// steps and is reported once through Error.
			try
			{
				BeforeStart();
				OnStart();
				AfterStart();
			}
			catch (Exception e)
			{
				Error(e);
			}
		}

		/// <summary>
		/// Only a Downloading download can be paused; any other status is ignored without notice.
		/// </summary>
		internal void Pause()
		{
			if (_downloader.Properties.Status != DownloadStatus.Downloading)
			{
				return;
			}
			try
			{
				BeforePause();
				OnPause();
				AfterPause();
			}
			catch (Exception e)
			{
				Error(e);
			}
		}

		/// <summary>
		/// A download that is not Paused is passed to Start, which then starts it, reports it done
		/// or ignores it.
		/// </summary>
		internal void Resume()
		{
			if (_downloader.Properties.Status != DownloadStatus.Paused)
			{
				this.Start();
				return;
			}
			try
			{
				this.BeforeResume();
				this.OnResume();
				this.AfterResume();
			}
			catch (Exception e)
			{
				this.Error(e);
			}
		}

		/// <summary>
		/// Only a Downloading download can be stopped; a Paused one is left unchanged by this
		/// method.
		/// </summary>
		internal void Stop()
		{
			if (this._downloader.Properties.Status != DownloadStatus.Downloading)
			{
				return;
			}
			try
			{
				this.BeforeStop();
				this.OnStop();
				this.AfterStop();
			}
			catch (Exception e)
			{
				// If an AfterStop handler throws, IsFixed is already set, so this call returns
				// without notifying.
				this.Error(e);
			}
		}
	}
}
