/*
 * Downloads one episode by splitting it into one ImageDownloader per image. Start, pause, resume
 * and stop requests go through a DownloadEvents object whose action delegates are wired to the
 * handlers here. Start queues a work item on the parent's work group that loads the episode data,
 * rebuilds the branch of child downloaders and starts each one. Pause stops every child, and
 * resume reruns the whole start path.
 */
using System;
using System.Linq;
using WelreZa.Download.Extension;
using WelreZa.Core.Thread;
using WelreZa.Core.Model;
using WelreZa.Utilities;

namespace WelreZa.Download
{
  public sealed class EpisodeDownloader : IDownloadable, IDisposable, IDownloadBranch<EpisodeDownloader, ImageDownloader>
  {
    private bool disposed = false;

    private DownloadEvents _events;
    private DownloadProperties _properties;
    private DownloadBranch<EpisodeDownloader, ImageDownloader> _branch;
    private Episode _episode;
    private WelreZaloader _parent;

		internal WorkItemsGroup WorkGroup { get { return _parent.WorkGroup; } }

    /// <summary>
    /// Adds up Speed() over the current children, so it reads 0 while the branch is empty.
    /// </summary>
    public double DownloadingImageTotalSpeed { get { return this.Branch.Sum(imd => imd.Speed()); } }
    public Episode Episode { get { return _episode; } }
    public WelreZaloader Parent { get { return _parent; } }

    public EpisodeDownloader(WelreZaloader parent, Episode episode)
    {
      _parent = parent;
      _episode = episode;
      _properties = new DownloadProperties(this);
      _events = new DownloadEvents(this);
      _branch = new DownloadBranch<EpisodeDownloader, ImageDownloader>(this);

      // Wiring these delegates routes the public DownloadStart, DownloadPause, DownloadResume and
      // DownloadStop calls into the handlers below.
      _events.StartAction = _events_StartAction;
      _events.PauseAction = _events_PauseAction;
      _events.ResumeAction = _events_ResumeAction;
      _events.StopAction = _events_StopAction;
    }

    ~EpisodeDownloader()
    {
      this.Dispose(false);
    }

    void _events_StartAction(IDownloadable downloader)
    {
      this.WorkGroup.QueueWorkItem(() =>
      {
        try
        {
          Episode.GetData();
          // Clearing first keeps a resume, which reruns this handler, from leaving the previous
          // run's downloaders beside the new ones.
          this._branch.Clear();
          foreach (Image img in Episode.Images)
          {
            this._branch.AddItem(new ImageDownloader(this, img));
          }
          // download images of current episode
          foreach (ImageDownloader imageDownloader in this._branch)
          {
            imageDownloader.DownloadStart();
          }
        }
        catch (Exception ex)
        {
          // Failures in the queued work are caught and reported through Error and the console, so
          // they do not escape the work item.
          this._events.Error(ex);

          System.Console.WriteLine(ex.ReadableException(false));
        }
      });
    }

    void _events_StopAction(IDownloadable downloader)
    {
      foreach (ImageDownloader imageDownloader in this._branch)
      {
        imageDownloader.DownloadStop();
      }
    }

    void _events_PauseAction(IDownloadable downloader)
    {
      // Pause is the same as stop here, so resuming later builds fresh image downloaders instead
      // of continuing the old ones.
      this._events_StopAction(downloader);
    }

    void _events_ResumeAction(IDownloadable downloader)
    {
      this._events_StartAction(downloader);
    }

    #region IDownloadable Members

    public DownloadProperties Properties
    {
      get { return _properties; }
    }

    public DownloadEvents Events
    {
      get { return _events; }
    }

    public void DownloadStart()
    {
      _events.Start();
    }

    public void DownloadPause()
    {
      _events.Pause();
    }

    public void DownloadResume()
    {
      _events.Resume();
    }

    public void DownloadStop()
    {
      _events.Stop();
    }

    public DownloadBranch<EpisodeDownloader, ImageDownloader> Branch
    {
      get { return _branch; }
    }

    #endregion

    public void Close()
    {
      this.Dispose();
    }

    #region IDisposable Members

    public void Dispose()
    {
      this.Dispose(true);
      // Skips the finalizer once disposal has been done explicitly.
      GC.SuppressFinalize(this);
    }

    private void Dispose(bool disposing)
    {
      // Returns early so that repeated calls from Close, Dispose or the finalizer do nothing after
      // the first.
      if (this.disposed)
        return;
      
      this.disposed = true;
    }

    #endregion
  }
}
