using System;
using System.ServiceModel;

namespace IxbeVo.Communication
{
    /// <summary>
    /// Hosts one TService, given Dependency, on the named pipe at Url.
    /// </summary>
    public abstract class WCFServiceBase<TContract, TService, TDependency> where TService : TContract, IWCFService<TDependency>, new()
    {
        private ServiceHost _host;

        protected abstract string Url { get; }

        protected abstract TDependency Dependency { get; }

        /// <summary>
        /// Runs once the service listens.
        /// </summary>
        protected virtual void OnOpen()
        {
        }

        public void Open()
        {
            var host = new ServiceHost(new TService { Dependency = Dependency }, new Uri(Url));
            var behavior = host.Description.Behaviors.Find<ServiceBehaviorAttribute>();
            behavior.InstanceContextMode = InstanceContextMode.Single;
            // Calls run on the pool, not on the thread that opened the host (the interface thread, busy or ended).
            behavior.UseSynchronizationContext = false;
            host.AddServiceEndpoint(typeof(TContract), WCFBinding.Create(), string.Empty);
            host.Open();
            _host = host;
            OnOpen();
        }

        public void Close()
        {
            if (_host == null) return;
            try
            {
                _host.Close();
            }
            catch (Exception)
            {
                _host.Abort();
            }
            _host = null;
        }
    }
}
