// Written in the form the Thrift 0.9 C# generator gives; the IDL is not at hand,
// so the fields are those the callers use.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Thrift;
using Thrift.Protocol;

namespace IxbeVo.Api.Thrift.Cloud
{
  [Serializable]
  public partial class Identifier : TBase
  {
    /// <summary>
    /// _clientType holds an enum that travels as a 32-bit integer. The setters below flag each
    /// field for Write.
    /// </summary>
    private int _userId;
    private string _token;
    private ClientType _clientType;

    public int UserId
    {
      get
      {
        return _userId;
      }
      set
      {
        __isset.userId = true;
        this._userId = value;
      }
    }

    public string Token
    {
      get
      {
        return _token;
      }
      set
      {
        // Setting Token to null still raises the flag, but Write skips a null string, so the field
        // is then absent on the wire.
        __isset.token = true;
        this._token = value;
      }
    }

    public ClientType ClientType
    {
      get
      {
        return _clientType;
      }
      set
      {
        __isset.clientType = true;
        this._clientType = value;
      }
    }


    /// <summary>
    /// Flags of assigned or received fields; Write sends only these.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset {
      public bool userId;
      public bool token;
      public bool clientType;
    }

    public Identifier() {
    }

    /// <summary>
    /// Reads field headers until Stop. Known IDs with the expected type are stored, and everything
    /// else is skipped, leaving those fields unchanged.
    /// </summary>
    public void Read (TProtocol iprot)
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) { 
          break;
        }
        switch (field.ID)
        {
          case 1:
            if (field.Type == TType.I32) {
              UserId = iprot.ReadI32();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.String) {
              Token = iprot.ReadString();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.I32) {
              // The integer is cast without a range check. A number with no named ClientType
              // member is kept as is and written back unchanged by the cast in Write.
              ClientType = (ClientType)iprot.ReadI32();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          default: 
            TProtocolUtil.Skip(iprot, field.Type);
            break;
        }
        iprot.ReadFieldEnd();
      }
      iprot.ReadStructEnd();
    }

    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("Identifier");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      if (__isset.userId) {
        field.Name = "userId";
        field.Type = TType.I32;
        field.ID = 1;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(UserId);
        oprot.WriteFieldEnd();
      }
      // Both a flag and a non-null value are needed before the token is sent.
      if (Token != null && __isset.token) {
        field.Name = "token";
        field.Type = TType.String;
        field.ID = 2;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(Token);
        oprot.WriteFieldEnd();
      }
      if (__isset.clientType) {
        field.Name = "clientType";
        field.Type = TType.I32;
        field.ID = 3;
        oprot.WriteFieldBegin(field);
        // Sends the enum's underlying number, the inverse of the cast in Read.
        oprot.WriteI32((int)ClientType);
        oprot.WriteFieldEnd();
      }
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("Identifier(");
      __sb.Append("UserId: ");
      __sb.Append(UserId);
      __sb.Append(",Token: ");
      __sb.Append(Token);
      __sb.Append(",ClientType: ");
      // Appending the enum prints its member name, or the bare number when no member matches.
      __sb.Append(ClientType);
      __sb.Append(")");
      return __sb.ToString();
    }

  }
}
