using System;
using System.ServiceModel;
using System.Threading;

namespace IxbeVo.Communication
{
    /// <summary>
    /// Client of a service on a local named pipe: each query opens a channel to Url, runs the
    /// action on it and closes it.
    /// </summary>
    public abstract class WCFClientBase<TContract>
    {
        protected abstract string Url { get; }

        /// <summary>
        /// Runs on the calling thread; a failure goes to error. Returns whether the query went through.
        /// </summary>
        public bool Query(Action<TContract> action, Action<Exception> error = null)
        {
            // Mono's pipe listener takes a moment to listen after opening and again after each
            // connection; a connection made in that moment is reset or finds no pipe, and is made again.
            for (var retry = 100; ; retry--)
            {
                try
                {
                    // Mono's pipe client waits for ever for a pipe nobody listens on; there a pipe is a
                    // socket file in the temp folder, so a missing one fails at once.
                    if (Type.GetType("Mono.Runtime") != null && !System.IO.File.Exists(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "CoreFxPipe_" + new Uri(Url).AbsolutePath.TrimStart('/'))))
                        throw new EndpointNotFoundException(Url);
                    using (var factory = new ChannelFactory<TContract>(WCFBinding.Create(), new EndpointAddress(Url)))
                    {
                        action(factory.CreateChannel());
                    }
                    return true;
                }
                catch (Exception e) when (retry > 0 && (e is System.IO.IOException || e is EndpointNotFoundException))
                {
                    Thread.Sleep(50);
                }
                catch (Exception e)
                {
                    if (error != null) error(e);
                    return false;
                }
            }
        }

        /// <summary>
        /// Runs Query on the thread pool.
        /// </summary>
        public void QueryAsync(Action<TContract> action, Action<Exception> error = null)
        {
            ThreadPool.QueueUserWorkItem(o => Query(action, error));
        }
    }

    public static class WCFBinding
    {
        /// <summary>
        /// The binding of every channel; Mono's named pipes work only without security and streamed.
        /// </summary>
        public static NetNamedPipeBinding Create()
        {
            return new NetNamedPipeBinding(NetNamedPipeSecurityMode.None) { TransferMode = TransferMode.Streamed };
        }
    }
}
