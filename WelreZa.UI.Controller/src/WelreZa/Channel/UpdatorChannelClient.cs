/*
 * Single shared client for the updater's named-pipe WCF service at a fixed local address. Each
 * call hands its work to Thread.RunImmediately, which opens a new ChannelFactory and routes the
 * request through WCFExtension.Invoke. Failures are reported to an optional error callback, and
 * then the completion callback runs. Nothing is sent and no callback runs when
 * ApplicationChannelServer says the updater channel is not running, or when the query is null.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using WelreZa.Configuration;
using WelreZa.Core.Thread;
using WelreZa.UI;

namespace WelreZa.Channel
{
  public sealed class UpdatorChannelClient
  {
    public static UpdatorChannelClient Instance;
    private object propertyLocker = new object();
    private object configLocker = new object();
    private Queue<int> propertyQueue = new Queue<int>();
    private Queue<int> configQueue = new Queue<int>();

    private UpdatorChannelClient()
    {
    }

    static UpdatorChannelClient()
    {
      Instance = new UpdatorChannelClient();
    }

    public void NotifyApplicationClosing(Action complated)
    {
      QueryUpdatorChannel(updator => updator.NotifyApplicationClosing(), complated);
    }

    public void QueryAppHasNewVersion(Action<UpdateInfo> complated, Action onError)
    {
      // The check result is passed to complated inside the channel call. On failure the user sees
      // an error message box, and then onError runs.
      QueryUpdatorChannel(updator => complated(updator.CheckAppUpdate()), null, (e) =>
      {
        BoltMessageBox.Show("检查失败！", "更新提示", BoltMessageBoxButtons.OK, BoltMessageBoxIcon.Error);
        onError();
      });
    }

    private void QueryUpdatorChannel(Action<IUpdatorChannel> query, Action done, Action<Exception> error = null)
    {
      if (!ApplicationChannelServer.Instance.IsUpdatorChannelRunning)
        return;

      if (query == null)
        return;

      var namePipeBiding = new NetNamedPipeBinding();
      var namePipeAddress = new EndpointAddress("net.pipe://localhost/welreza.updator");
      Thread.RunImmediately(t =>
      {
        try
        {
          using (var serverProxy = new ChannelFactory<IUpdatorChannel>(namePipeBiding, namePipeAddress))
          {
            var updatorChannel = serverProxy.CreateChannel();
            WCFExtension.Invoke(updatorChannel, query);
          }
        }
        catch (Exception e)
        {
          if (error != null)
          {
            error(e);
          }
        }
        finally
        {
          // Placed in finally, so done runs after both success and failure. For example,
          // NotifyApplicationClosing's callback fires even when the updater could not be reached.
          if (done != null)
            done();
        }
      });
    }
  }
}
