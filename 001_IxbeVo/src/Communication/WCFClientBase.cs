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
            try
            {
                using (var factory = new ChannelFactory<TContract>(WCFBinding.Create(), new EndpointAddress(Url)))
                {
                    action(factory.CreateChannel());
                }
                return true;
            }
            catch (Exception e)
            {
                if (error != null) error(e);
                return false;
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

    internal static class WCFBinding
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
