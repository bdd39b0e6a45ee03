/*
 * Thrift client wrapper for the vote service. Host and port are read from Config when the wrapper
 * is constructed, and every call goes through the base class's ThreadSafeProcess. SendComicVoteLog
 * and GetComicAvgScores run on the thread pool and swallow errors, while SynGetComicAvgScores
 * blocks the caller.
 */
using IxbeVo.Api.Thrift.Logger;
using IxbeVo.Api.Thrift.Vote;
using WelreZa.Configuration;
using WelreZa.Configuration.ThriftWrapper;
using System;
using Thrift.Protocol;
using Thrift.Transport;

namespace WelreZa.UI.Controller
{
  public class ComicVoteServiceWrapper : ServiceWrapperBase<ComicVoteService.Client>
  {
    private string _Ip = Config.VoteApiHost;

    private int _Port = Config.VoteApiPort;

    protected override string Ip
    {
      get { return _Ip; }
    }

    protected override int Port
    {
      get { return _Port; }
    }

    protected override ComicVoteService.Client NewClient(TProtocol p)
    {
      return new ComicVoteService.Client(p);
    }

    public void SendComicVoteLog(ComicVoteLog log)
    {
      System.Threading.ThreadPool.QueueUserWorkItem(o =>
      {
        try
        {
          ThreadSafeProcess(client => client.SendComicVoteLog(log));
        }
        catch { }
      }, null);
    }

    public void GetComicAvgScores(int comicId, Action<int, string> done)
    {
      System.Threading.ThreadPool.QueueUserWorkItem(o =>
      {
        // Stays empty if the call fails; done still receives the comic id together with this empty
        // string.
        string avgScres = string.Empty;
        try
        {
          ThreadSafeProcess(client => avgScres = client.GetComicAvgScores(comicId));
        }
        catch { }
        if (done != null)
        {
          done(comicId, avgScres);
        }
      }, null);
    }

    public string SynGetComicAvgScores(int comicId)
    {
      // Any failure returns the empty string.
      string avgScres = string.Empty;
      try
      {
        ThreadSafeProcess(client => avgScres = client.GetComicAvgScores(comicId));
      }
      catch { }

      return avgScres;
    }
  }
}
