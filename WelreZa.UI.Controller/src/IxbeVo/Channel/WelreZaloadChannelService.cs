/*
 * Hosts WelreZaloadChannel as a WCF service at a fixed net.pipe address on a thread started by
 * Run, and keeps the host open until Close sets the shared AutoResetEvent. The event stays
 * signalled until a wait consumes it, so a Close that comes before the host opens makes the host
 * close again right after opening.
 */
using System;
using System.ServiceModel;
using System.Threading;
using WelreZa.Core.Thread;

namespace IxbeVo.Channel
{
    public class WelreZaloadChannelService
    {
        readonly AutoResetEvent _waitor = new AutoResetEvent(false);
        public void Run()
        {
            WelreZa.Core.Thread.Thread.RunImmediately(t =>
            {
                string url = "net.pipe://localhost/privatia.channel.download";

                Uri uri = new Uri(url);

                Type type = typeof (WelreZaloadChannel);
                using (ServiceHost host = new ServiceHost(type, uri))
                {
                    Type contract = typeof (IWelreZaChannel);
                    var binding = new NetNamedPipeBinding();
                    // The empty relative address puts the IWelreZaChannel endpoint at the base
                    // pipe URI itself.
                    host.AddServiceEndpoint(contract, binding, "");

                    host.Open();
                    _waitor.WaitOne();
                    host.Close();
                }
            });
        }

        public void Close()
        {
            _waitor.Set();
        }
   }
}
