/*
 * Wraps a Thrift UpdateService client so that each remote call runs under one lock: the framed
 * binary socket transport is opened on demand and closed afterwards. UpdateServiceWrapper forwards
 * each service method through ThreadSafeProcess, and the lambda stores the return value in a
 * local. The base class builds the transport and client from the Ip and Port supplied by the
 * subclass, which for UpdateServiceWrapper come from Config, so Config.IP and Config.Port must be
 * set before construction. On IOException or SocketException the transport and client are rebuilt
 * and the call is retried.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using Thrift.Protocol;
using Thrift.Transport;

namespace WelreZa.Updator.New
{
    using IxbeVo.Api.Thrift.Updator;
    public class UpdateServiceWrapper : ServiceWrapperBase<UpdateService.Client>, UpdateService.Iface
    {
        protected override string Ip
        {
            get
            {
                return Config.IP;
            }
        }

        protected override int Port
        {
            get
            {
                return Config.Port;
            }
        }

        protected override UpdateService.Client NewClient(TProtocol p)
        {
            return new UpdateService.Client(p);
        }

        public FileUpdateResult IsMainLatest(string version, string dotNetVersion)
        {
            FileUpdateResult result = null;
            // The lambda assigns to the captured local, so the reply is still there after
            // ThreadSafeProcess returns; if every retry fails, the exception propagates instead of
            // a value being returned.
            ThreadSafeProcess(c => result = c.IsMainLatest(version,dotNetVersion));
            return result;
        }

        public FileUpdateResult IsUpdatorLatest(string version)
        {
            FileUpdateResult result = null;
            ThreadSafeProcess(c => result = c.IsUpdatorLatest(version));
            return result;
        }

        public System.Collections.Generic.List<SitePackInfoResult> GetNewSitePackInfos(System.Collections.Generic.List<SiteHash> sitePackHashes, string version, string dotNETVersion)
        {
            System.Collections.Generic.List<SitePackInfoResult> result = null;
            ThreadSafeProcess(c => result = c.GetNewSitePackInfos(sitePackHashes, version, dotNETVersion));
            return result;
        }

        public System.Collections.Generic.List<SitePackInfoResult> GetSitePackUpdateInfos(System.Collections.Generic.List<SiteHash> sitePackHashes, string version, string dotNETVersion)
        {
            System.Collections.Generic.List<SitePackInfoResult> result = null;
            ThreadSafeProcess(c => result = c.GetSitePackUpdateInfos(sitePackHashes, version, dotNETVersion));
            return result;
        }
    }

    public abstract class ServiceWrapperBase<T> : IDisposable
    {
        protected T _client;
        protected TTransport _transport;
        /// <summary>
        /// Counts the Connect calls not yet matched by Close. Close only shuts the transport when
        /// it is the last one, that is, when the count is 1.
        /// </summary>
        protected long _currentTransPackageCount;
        protected abstract string Ip { get; }
        protected abstract int Port { get; }
        protected abstract T NewClient(TProtocol p);
        /// <summary>
        /// Counts retries after the first failure, so with 3 a call is attempted at most four
        /// times: the first try, then retries at 3, 2 and 1, after which the exception is rethrown.
        /// </summary>
        protected int _retryTimes = 3;
        /// <summary>
        /// Shared by Connect, Close and both process methods. Monitor locks are reentrant, so the
        /// nested locks taken in Connect and Close while inside ThreadSafeProcess do not deadlock.
        /// </summary>
        private readonly object _syncRoot = new object();

        /// <summary>
        /// Ip, Port and NewClient are called from the base constructor, so overrides must not rely
        /// on anything set in a subclass constructor body.
        /// </summary>
        public ServiceWrapperBase()
        {
            InitClient();
        }

        private void InitClient()
        {
            TFramedTransport.Factory factory = new TFramedTransport.Factory();
            // Creating the TSocket does not connect; the socket is opened later in Connect.
            _transport = factory.GetTransport(new TSocket(Ip, Port));
            TBinaryProtocol protocol = new TBinaryProtocol(_transport);
            _client = NewClient(protocol);
        }

        protected void Connect()
        {
            lock (_syncRoot)
            {
                // The count is raised before the open check, so nested Connect and Close pairs
                // keep the transport open until the outermost Close.
                Interlocked.Increment(ref _currentTransPackageCount);
                if (!_transport.IsOpen)
                {
                    _transport.Open();
                }
            }
        }

        protected void Close()
        {
            lock (_syncRoot)
            {
                // Flushing first sends any buffered frames before the close. When the count is
                // above 1, another Connect is still pending and the transport stays open.
                if (_transport.IsOpen && Interlocked.Read(ref _currentTransPackageCount) == 1)
                {
                    _transport.Flush();
                    _transport.Close();
                }
                // The count is lowered whether or not the transport was closed, keeping it matched
                // with Connect.
                Interlocked.Decrement(ref _currentTransPackageCount);
            }
        }

        public void Dispose()
        {
            // Closes regardless of the in-use count, and does nothing if the transport is already
            // closed.
            if (!_transport.IsOpen)
            {
                return;
            }
            _transport.Flush();
            _transport.Close();
        }

        protected void ThreadSafeProcess(Action<T> action)
        {
            // A null action returns without connecting, so the caller's captured result stays
            // null.
            if (action == null)
            {
                return;
            }
            lock (_syncRoot)
            {
                try
                {
                    Connect();
                    action.Invoke(_client);
                }
                catch (IOException)
                {
                    // The retry runs inside this catch and still under the lock. Trace: Connect
                    // sets the count to 1; the retry's Connect raises it to 2 on the rebuilt
                    // transport; the retry's Close lowers it to 1 without closing; this finally
                    // then closes the new transport and lowers the count to 0.
                    RetryThreadSafeProcess(action, _retryTimes);
                }
                catch (SocketException)
                {
                    RetryThreadSafeProcess(action, _retryTimes);
                }
                finally
                {
                    Close();
                }
            }
        }

        protected void RetryThreadSafeProcess(Action<T> action, int retryTimes)
        {
            if (action == null)
            {
                return;
            }
            // With no retries left this returns silently, leaving the caller's result unset.
            if (retryTimes <= 0)
            {
                return;
            }
            lock (_syncRoot)
            {
                try
                {
                    InitClient();//重新连接
                    Connect();
                    action.Invoke(_client);
                }
                catch (IOException)
                {
                    // On the last allowed attempt the exception is rethrown to the caller;
                    // otherwise the call recurses with one retry fewer, so 3 goes to 2, then 1,
                    // then throws.
                    if (retryTimes <= 1) throw;
                    RetryThreadSafeProcess(action, --retryTimes);
                }
                catch (SocketException)
                {
                    if (retryTimes <= 1) throw;
                    RetryThreadSafeProcess(action, --retryTimes);
                }
                finally
                {
                    Close();
                }
            }
        }
    }
}
