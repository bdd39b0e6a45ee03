// Small replacement of the synchronous Apache Thrift 0.9 C# runtime (the NuGet ApacheThrift is
// async-only): byte transports, a TCP socket, the framed transport (4-byte big-endian length before
// each message) and a loopback server socket.
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace Thrift.Transport
{
    public abstract class TTransport
    {
        public abstract bool IsOpen { get; }
        public abstract void Open();
        public abstract void Close();
        public abstract int Read(byte[] buf, int off, int len);
        public abstract void Write(byte[] buf, int off, int len);
        public abstract void Flush();

        /// <summary>
        /// Reads exactly len bytes; the peer closing first is an EndOfStreamException.
        /// </summary>
        public void ReadAll(byte[] buf, int off, int len)
        {
            // Thrift's ReadAll returns the count read and reports a closed peer as a
            // TTransportException of type EndOfFile, while this one returns nothing.
            while (len > 0)
            {
                int got = Read(buf, off, len);
                if (got <= 0) throw new EndOfStreamException("Thrift transport closed by peer");
                off += got;
                len -= got;
            }
        }
    }

    public class TSocket : TTransport
    {
        private readonly string _host;
        private readonly int _port;
        private TcpClient _client;
        private NetworkStream _stream;

        public TSocket(string host, int port)
        {
            _host = host;
            _port = port;
        }

        internal TSocket(TcpClient client)
        {
            _client = client;
            _stream = client.GetStream();
        }

        public override bool IsOpen
        {
            get { return _client != null && _client.Connected; }
        }

        /// <summary>
        /// Opening a socket that is already open just replaces the client here, where Thrift throws
        /// a TTransportException of type AlreadyOpen.
        /// </summary>
        public override void Open()
        {
            _client = new TcpClient();
            _client.Connect(_host, _port);
            _stream = _client.GetStream();
        }

        public override void Close()
        {
            if (_client != null) _client.Close();
            _client = null;
            _stream = null;
        }

        /// <summary>
        /// Before Open or after Close the stream is null and this throws a NullReferenceException,
        /// where Thrift throws a TTransportException of type NotOpen.
        /// </summary>
        public override int Read(byte[] buf, int off, int len)
        {
            return _stream.Read(buf, off, len);
        }

        public override void Write(byte[] buf, int off, int len)
        {
            _stream.Write(buf, off, len);
        }

        public override void Flush()
        {
            _stream.Flush();
        }
    }

    public class TFramedTransport : TTransport
    {
        public class Factory
        {
            public TTransport GetTransport(TTransport trans)
            {
                return new TFramedTransport(trans);
            }
        }

        private readonly TTransport _transport;
        private readonly MemoryStream _writeBuffer = new MemoryStream();
        private MemoryStream _readBuffer = new MemoryStream();

        public TFramedTransport(TTransport transport)
        {
            _transport = transport;
        }

        public override bool IsOpen
        {
            get { return _transport.IsOpen; }
        }

        public override void Open()
        {
            _transport.Open();
        }

        public override void Close()
        {
            _transport.Close();
        }

        public override int Read(byte[] buf, int off, int len)
        {
            // Empty frames carry nothing; wait for the next one.
            while (_readBuffer.Position == _readBuffer.Length)
            {
                byte[] header = new byte[4];
                _transport.ReadAll(header, 0, 4);
                byte[] frame = new byte[(header[0] << 24) | (header[1] << 16) | (header[2] << 8) | header[3]];
                _transport.ReadAll(frame, 0, frame.Length);
                _readBuffer = new MemoryStream(frame, false);
            }
            return _readBuffer.Read(buf, off, len);
        }

        public override void Write(byte[] buf, int off, int len)
        {
            _writeBuffer.Write(buf, off, len);
        }

        /// <summary>
        /// Sends what was written since the last flush as one frame.
        /// </summary>
        public override void Flush()
        {
            byte[] frame = _writeBuffer.ToArray();
            _writeBuffer.SetLength(0);
            int size = frame.Length;
            _transport.Write(new byte[] { (byte)(size >> 24), (byte)(size >> 16), (byte)(size >> 8), (byte)size }, 0, 4);
            _transport.Write(frame, 0, size);
            _transport.Flush();
        }
    }

    /// <summary>
    /// Listens on 127.0.0.1 from construction (port 0 picks a free port, see Port).
    /// </summary>
    public class TServerSocket
    {
        private readonly TcpListener _listener;

        /// <summary>
        /// Thrift's TServerSocket(int) binds to every interface and starts listening only when
        /// Listen is called, while this one binds to loopback and listens at once.
        /// </summary>
        public TServerSocket(int port)
        {
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
        }

        public int Port
        {
            get { return ((IPEndPoint)_listener.LocalEndpoint).Port; }
        }

        public TTransport Accept()
        {
            return new TSocket(_listener.AcceptTcpClient());
        }

        public void Close()
        {
            _listener.Stop();
        }
    }
}
