/*
 * Launches a separate ComicReader.exe process and talks to it over a local named-pipe WCF channel.
 * ResetComicIndex records the comic, then either starts the reader or, when another process
 * already holds the reader mutex, tells the running reader to switch comic. Refresh and star-count
 * requests go through Query, which opens a fresh channel for each call and drops errors unless a
 * handler is passed. GetCurrentEpisodeIndex uses the blocking SynQuery instead. Both skip the call
 * when ApplicationChannelServer reports the reader closed. The IsComicReaderStarting flag is set
 * on launch, cleared by the process Exited event, and guarded by _locker, which CloseReader also
 * takes.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.ServiceModel;
using System.Text;
using WelreZa.Channel;
using WelreZa.Configuration;
using WelreZa.Core.Thread;

namespace IxbeVo.Channel
{
  public class ComicReaderChannelClient
  {
    private const string ServiceUrl = "net.pipe://localhost/privatia.channel.read";

    private const string ComicReader = "ComicReader.exe";

    private const string ReaderMutexName = "Global\\4266da1d-d4f7-4798-bc48-0799f6bedac6";

    private readonly object _locker = new object();
    /// <summary>
    /// Backs IsComicReaderStarting. The process Exited handler writes it from another thread, hence
    /// the lock.
    /// </summary>
    private bool _isComicReaderStarting;

    public int CurrentReadComicIndex { get; private set; }

    public bool IsComicReaderStarting
    {
      get
      {
        lock (_locker)
        {
          return _isComicReaderStarting;
        }
      }
      private set
      {
        lock (_locker)
        {
          _isComicReaderStarting = value;
        }
      }
    }

    public void ResetComicIndex(int comicIndex, string comicName)
    {
      CurrentReadComicIndex = comicIndex;
      StartReader(comicIndex, comicName);
    }

    public void RefreshEpisode(EpisodeDownloadInfo info)
    {
      Query(channel => channel.RefreshEpisode(info));
    }

    public void RefreshImage(int comicIndex, int episodeIndex, int imageIndex)
    {
      Query(channel => channel.RefreshImage(comicIndex, episodeIndex, imageIndex));
    }

    public void ResetComicStarCount(int comicIndex, int count)
    {
      Query(channel => channel.ResetComicStarCount(comicIndex, count));
    }

    private System.Diagnostics.Process readerProcess;

    public int GetCurrentEpisodeIndex(int comicIndex)
    {
      // Stays -1 when the reader is not starting, the channel is closed, or the call fails,
      // because SynQuery swallows the exception when no error handler is given.
      int episodeIndex = -1;
      if (IsComicReaderStarting)
      {
        SynQuery(client =>
        {
          episodeIndex = client.GetCurrentEpisodeIndex(comicIndex);
        });
      }

      return episodeIndex;
    }

    public void CloseReader()
    {
      lock (_locker)
      {
        if (readerProcess != null)
        {
          try
          {
            // Kill can throw, for example if the process has already exited. The failure is
            // ignored and the reference is cleared either way.
            readerProcess.Kill();
          }
          catch
          {
          }
          readerProcess = null;
        }
      }
    }

    private void StartReader(int comicIndex, string comicName)
    {
      using (var m = new System.Threading.Mutex(false, ReaderMutexName))
      {
        // With a zero timeout, failing to own the named mutex means another process holds it, so
        // the new index is sent to the running reader instead of starting a second one.
        if (!m.WaitOne(0, false))
        {
          Query(channel => channel.ResetComicIndex(comicIndex));
          return;
        }
        // Ownership was only a probe, so it is released before the launch.
        m.ReleaseMutex();

        // Arguments are the index, then the comic name and Config.ReaderFolder, each encoded as
        // Base64 of its UTF-8 bytes and separated by spaces, so spaces inside them cannot split
        // arguments. For example, comic 3 named "ab" gives "3 YWI= " followed by the folder's
        // Base64.
        var process = new Process()
        {
          EnableRaisingEvents = true,
          StartInfo = new ProcessStartInfo
          {
            FileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ComicReader),
            Arguments = comicIndex + " "
              + Convert.ToBase64String(Encoding.UTF8.GetBytes(comicName)) + " "
              + Convert.ToBase64String(Encoding.UTF8.GetBytes(Config.ReaderFolder))
          }
        };
        // Exited only fires because EnableRaisingEvents is set above. Clearing the flag stops
        // GetCurrentEpisodeIndex from querying a reader that has ended.
        process.Exited += (s, e) => IsComicReaderStarting = false;
        process.Start();
        readerProcess = process;
        IsComicReaderStarting = true;
      }
    }

    private void Query(Action<IComicReaderChannel> query , Action<Exception> error = null)
    {
      if (query == null)
        return;

      if (!ApplicationChannelServer.Instance.IsReaderOpen)
        return;

      Thread.RunImmediately(t =>
      {
        try
        {
          // A new binding and ChannelFactory are built for each call and disposed after the query,
          // so no channel state is kept between requests.
          var namePipeBiding = new NetNamedPipeBinding();
          var namePipeAddress = new EndpointAddress(ServiceUrl);
          using (var serverProxy = new ChannelFactory<IComicReaderChannel>(namePipeBiding, namePipeAddress))
          {
            var client = serverProxy.CreateChannel();
            query(client);
          }
        }
        catch (Exception e)
        {
          if (error != null)
          {
            error(e);
          }
        }
      });
    }

    /// <summary>
    /// Same as Query, but it runs on the caller's thread, so values the delegate captures are set
    /// by the time it returns.
    /// </summary>
    private void SynQuery(Action<IComicReaderChannel> query, Action<Exception> error = null)
    {
      if (query == null)
        return;

      if (!ApplicationChannelServer.Instance.IsReaderOpen)
        return;

      try
      {
        var namePipeBiding = new NetNamedPipeBinding();
        var namePipeAddress = new EndpointAddress(ServiceUrl);
        using (var serverProxy = new ChannelFactory<IComicReaderChannel>(namePipeBiding, namePipeAddress))
        {
          var client = serverProxy.CreateChannel();
          query(client);
        }
      }
      catch (Exception e)
      {
        if (error != null)
        {
          error(e);
        }
      }
    }
  }
}
