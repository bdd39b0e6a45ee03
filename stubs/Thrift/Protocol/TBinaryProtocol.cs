// Small replacement of the synchronous Apache Thrift 0.9 C# runtime (the NuGet ApacheThrift is
// async-only): the binary protocol, big-endian, strict message headers written, both forms read.
using System.IO;
using System.Text;
using Thrift.Transport;

namespace Thrift.Protocol
{
    /// <summary>
    /// Like Thrift's TBinaryProtocol with its default constructor, this class always writes the
    /// strict versioned header and reads both header forms. Unlike it, this class takes no
    /// strict-read or strict-write setting and has no Factory.
    /// </summary>
    public class TBinaryProtocol : TProtocol
    {
        private const int Version1 = unchecked((int)0x80010000);
        private readonly byte[] _buffer = new byte[8];

        public TBinaryProtocol(TTransport trans) : base(trans)
        {
        }

        public override void WriteMessageBegin(TMessage message)
        {
            WriteI32(Version1 | (int)message.Type);
            WriteString(message.Name);
            WriteI32(message.SeqID);
        }

        public override void WriteMessageEnd() { }
        public override void WriteStructBegin(TStruct struc) { }
        public override void WriteStructEnd() { }

        public override void WriteFieldBegin(TField field)
        {
            WriteNumber((byte)field.Type, 1);
            WriteNumber(field.ID, 2);
        }

        public override void WriteFieldEnd() { }

        public override void WriteFieldStop()
        {
            WriteNumber((byte)TType.Stop, 1);
        }

        public override void WriteListBegin(TList list)
        {
            WriteNumber((byte)list.ElementType, 1);
            WriteI32(list.Count);
        }

        public override void WriteListEnd() { }

        public override void WriteMapBegin(TMap map)
        {
            WriteNumber((byte)map.KeyType, 1);
            WriteNumber((byte)map.ValueType, 1);
            WriteI32(map.Count);
        }

        public override void WriteMapEnd() { }

        public override void WriteBool(bool b)
        {
            WriteNumber(b ? 1 : 0, 1);
        }

        public override void WriteI32(int i32)
        {
            WriteNumber(i32, 4);
        }

        public override void WriteI64(long i64)
        {
            WriteNumber(i64, 8);
        }

        public override void WriteString(string s)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(s);
            WriteI32(bytes.Length);
            Transport.Write(bytes, 0, bytes.Length);
        }

        public override TMessage ReadMessageBegin()
        {
            int size = ReadI32();
            if (size < 0)
            {
                // A wrong version raises an IOException in this stub, where Thrift raises a
                // TProtocolException of type BadVersion.
                if ((size & unchecked((int)0xffff0000)) != Version1)
                    throw new IOException("Bad Thrift message version " + size.ToString("x8"));
                return new TMessage(ReadString(), (TMessageType)(size & 0xff), ReadI32());
            }
            // Old form without version: the name comes first, its length in place of the version.
            string name = ReadStringBody(size);
            return new TMessage(name, (TMessageType)ReadByte(), ReadI32());
        }

        public override void ReadMessageEnd() { }

        public override TStruct ReadStructBegin()
        {
            return new TStruct();
        }

        public override void ReadStructEnd() { }

        public override TField ReadFieldBegin()
        {
            TType type = (TType)ReadByte();
            return new TField(null, type, type == TType.Stop ? (short)0 : ReadI16());
        }

        public override void ReadFieldEnd() { }

        public override TList ReadListBegin()
        {
            return new TList((TType)ReadByte(), ReadI32());
        }

        public override void ReadListEnd() { }

        public override TSet ReadSetBegin()
        {
            return new TSet((TType)ReadByte(), ReadI32());
        }

        public override void ReadSetEnd() { }

        public override TMap ReadMapBegin()
        {
            return new TMap((TType)ReadByte(), (TType)ReadByte(), ReadI32());
        }

        public override void ReadMapEnd() { }

        public override bool ReadBool()
        {
            return ReadByte() == 1;
        }

        public override sbyte ReadByte()
        {
            return (sbyte)ReadNumber(1);
        }

        public override short ReadI16()
        {
            return (short)ReadNumber(2);
        }

        public override int ReadI32()
        {
            return (int)ReadNumber(4);
        }

        public override long ReadI64()
        {
            return ReadNumber(8);
        }

        public override double ReadDouble()
        {
            return System.BitConverter.Int64BitsToDouble(ReadNumber(8));
        }

        public override string ReadString()
        {
            return ReadStringBody(ReadI32());
        }

        private string ReadStringBody(int size)
        {
            byte[] bytes = new byte[size];
            Transport.ReadAll(bytes, 0, size);
            return Encoding.UTF8.GetString(bytes);
        }

        private void WriteNumber(long value, int size)
        {
            for (int i = 0; i < size; i++)
            {
                _buffer[i] = (byte)(value >> (8 * (size - 1 - i)));
            }
            Transport.Write(_buffer, 0, size);
        }

        private long ReadNumber(int size)
        {
            Transport.ReadAll(_buffer, 0, size);
            long value = 0;
            for (int i = 0; i < size; i++)
            {
                value = (value << 8) | _buffer[i];
            }
            return value;
        }
    }
}
