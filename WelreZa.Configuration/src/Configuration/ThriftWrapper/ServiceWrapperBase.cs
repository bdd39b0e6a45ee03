/*
 * Manages one Thrift connection for a derived service wrapper and runs each remote call through
 * it. The constructor builds the transport and client. ThreadSafeProcess then opens the
 * connection, runs the call and closes it again, all under _syncRoot. On an IOException or
 * SocketException it passes the call to RetryThreadSafeProcess, which rebuilds the transport and
 * client and tries again; any other exception is swallowed.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using Thrift.Protocol;
using Thrift.Transport;

namespace WelreZa.Configuration.ThriftWrapper
{
    /// <summary>
    /// Shares one framed binary Thrift connection among callers; each send runs under a shared lock
    /// that stays the same when the transport is rebuilt.
    /// </summary>
    public abstract class ServiceWrapperBase<T>:IDisposable
    {
        protected T _client;
        protected TTransport _transport;
        protected abstract string Ip { get; }
        protected abstract int Port { get; }
        protected abstract T NewClient(TProtocol p);
        /// <summary>
        /// Counts Connect calls not yet matched by Close; Close shuts the transport only when this
        /// is 1, meaning the outermost use.
        /// </summary>
        protected long _currentTransPackageCount=0;
        protected int _retryTimes = 3;
        private readonly object _syncRoot = new object();

        public ServiceWrapperBase()
        {
            InitClient();
        }

        private void InitClient()
        {
            var factory = new TFramedTransport.Factory();
            _transport = factory.GetTransport(new TSocket(Ip, Port));
            var protocol = new TBinaryProtocol(_transport);
            _client = NewClient(protocol);
        }

        protected void Connect()
        {
            // lock is re-entrant, so this succeeds when called from ThreadSafeProcess, which
            // already holds _syncRoot.
            lock (_syncRoot)
            {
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
                if (_transport.IsOpen && Interlocked.Read(ref _currentTransPackageCount) == 1)
                {
                    _transport.Flush();
                    _transport.Close();
                }
                Interlocked.Decrement(ref _currentTransPackageCount);
            }
        }

        public void Dispose()
        {
            if (!_transport.IsOpen) return;
            _transport.Flush();
            _transport.Close();
        }

        protected void ThreadSafeProcess(Action<T> action)
        {
            if (action == null)
                return;

            lock (_syncRoot)
            {
                try
                {
                    Connect();
                    action(_client);
                }
                catch (IOException)
                {
                    RetryThreadSafeProcess(action, _retryTimes);
                }
                catch (SocketException)
                {
                    RetryThreadSafeProcess(action, _retryTimes);
                }
                catch { }
                finally
                {
                    Close();
                }
            }
        }

        protected void RetryThreadSafeProcess(Action<T> action, int retryTimes)
        {
            if (action == null) return;
            if (retryTimes <= 0) return;

            lock (_syncRoot)
            {
                try
                {
                    // A fresh transport and client replace the old ones before each retry. Traced
                    // for one retry: the count is 1 after the failed Connect, rises to 2 here, and
                    // falls back to 1 in this method's Close, which therefore leaves the new
                    // transport open. The outer Close then sees 1, flushes and closes.
                    InitClient();
                    Connect();
                    action(_client);
                }
                catch (IOException)
                {
                    // retryTimes is decremented before the call, so a start of 3 allows attempts
                    // at 3, 2 and 1 and stops at 0.
                    RetryThreadSafeProcess(action, --retryTimes);
                }
                catch (SocketException)
                {
                    RetryThreadSafeProcess(action, --retryTimes);
                }
                catch { }
                finally
                {
                    Close();
                }
            }
        }
    }
}
