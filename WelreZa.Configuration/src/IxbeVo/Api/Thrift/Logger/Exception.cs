// Written in the form the Thrift 0.9 C# generator gives; the IDL is not at hand,
// so the fields are those the callers use.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Thrift;
using Thrift.Protocol;

namespace IxbeVo.Api.Thrift.Logger
{
  [Serializable]
  public partial class Exception : TBase
  {
    /// <summary>
    /// All four fields are strings; each is sent only when it is flagged and non-null.
    /// </summary>
    private string _ClassName;
    private string _Message;
    private string _StackTrace;
    private string _Source;

    public string ClassName
    {
      get
      {
        return _ClassName;
      }
      set
      {
        // Setting any value, null included, marks the field as set.
        __isset.ClassName = true;
        this._ClassName = value;
      }
    }

    public string Message
    {
      get
      {
        return _Message;
      }
      set
      {
        __isset.Message = true;
        this._Message = value;
      }
    }

    public string StackTrace
    {
      get
      {
        return _StackTrace;
      }
      set
      {
        __isset.StackTrace = true;
        this._StackTrace = value;
      }
    }

    public string Source
    {
      get
      {
        return _Source;
      }
      set
      {
        __isset.Source = true;
        this._Source = value;
      }
    }


    /// <summary>
    /// Write reads these flags; a caller may clear one to drop a field.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset {
      public bool ClassName;
      public bool Message;
      public bool StackTrace;
      public bool Source;
    }

    /// <summary>
    /// A new instance has no flags set and writes an empty struct.
    /// </summary>
    public Exception() {
    }

    /// <summary>
    /// Takes fields until Stop, in any order, matching each by ID and expecting a string. Any other
    /// wire type or an unknown ID is skipped, and absent fields keep their earlier values.
    /// </summary>
    public void Read (TProtocol iprot)
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        // Each header carries the field's ID and wire type; Stop marks the end.
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) { 
          break;
        }
        // IDs 1 to 4 line up with the IDs that Write gives.
        switch (field.ID)
        {
          case 1:
            if (field.Type == TType.String) {
              ClassName = iprot.ReadString();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.String) {
              Message = iprot.ReadString();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.String) {
              StackTrace = iprot.ReadString();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 4:
            if (field.Type == TType.String) {
              Source = iprot.ReadString();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          // Skipping keeps the stream aligned past fields this class does not know.
          default: 
            TProtocolUtil.Skip(iprot, field.Type);
            break;
        }
        // Ends each field, read or skipped, before the next header is read.
        iprot.ReadFieldEnd();
      }
      iprot.ReadStructEnd();
    }

    /// <summary>
    /// Both conditions are needed. A flagged null string is left out, and so is a non-null one that
    /// was never flagged, which only happens if the flag is cleared by hand.
    /// </summary>
    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("Exception");
      oprot.WriteStructBegin(struc);
      // One TField instance is refilled for every field.
      TField field = new TField();
      if (ClassName != null && __isset.ClassName) {
        field.Name = "ClassName";
        field.Type = TType.String;
        field.ID = 1;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(ClassName);
        oprot.WriteFieldEnd();
      }
      // Message follows the same rule: it must be flagged and non-null.
      if (Message != null && __isset.Message) {
        field.Name = "Message";
        field.Type = TType.String;
        field.ID = 2;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(Message);
        oprot.WriteFieldEnd();
      }
      if (StackTrace != null && __isset.StackTrace) {
        field.Name = "StackTrace";
        field.Type = TType.String;
        field.ID = 3;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(StackTrace);
        oprot.WriteFieldEnd();
      }
      if (Source != null && __isset.Source) {
        field.Name = "Source";
        field.Type = TType.String;
        field.ID = 4;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(Source);
        oprot.WriteFieldEnd();
      }
      // The Stop marker ends the Read loop on the peer.
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    /// <summary>
    /// All four fields appear whatever their flags; a null one shows as nothing after its label.
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("Exception(");
      __sb.Append("ClassName: ");
      __sb.Append(ClassName);
      __sb.Append(",Message: ");
      __sb.Append(Message);
      __sb.Append(",StackTrace: ");
      __sb.Append(StackTrace);
      __sb.Append(",Source: ");
      __sb.Append(Source);
      __sb.Append(")");
      return __sb.ToString();
    }

  }
}
