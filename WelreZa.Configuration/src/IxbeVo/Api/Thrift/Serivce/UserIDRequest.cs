// Written in the form the Thrift 0.9 C# generator gives; the IDL is not at hand,
// so the fields are those the callers use.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Thrift;
using Thrift.Protocol;

namespace IxbeVo.Api.Thrift.Serivce
{
  [Serializable]
  public partial class UserIDRequest : TBase
  {
    /// <summary>
    /// A single optional string, sent as field 1.
    /// </summary>
    private string _Version;

    public string Version
    {
      get
      {
        return _Version;
      }
      set
      {
        // Assigning null still marks the field as set. Write leaves it out anyway, so the receiver
        // sees Version as null and unset.
        __isset.Version = true;
        this._Version = value;
      }
    }


    public Isset __isset;
    [Serializable]
    public struct Isset {
      public bool Version;
    }

    public UserIDRequest() {
    }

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
            // A field 1 of any other type is skipped and leaves Version unset, so a type mismatch
            // never fails the read.
            if (field.Type == TType.String) {
              Version = iprot.ReadString();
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
      TStruct struc = new TStruct("UserIDRequest");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      if (Version != null && __isset.Version) {
        field.Name = "Version";
        field.Type = TType.String;
        field.ID = 1;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(Version);
        oprot.WriteFieldEnd();
      }
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("UserIDRequest(");
      __sb.Append("Version: ");
      __sb.Append(Version);
      __sb.Append(")");
      return __sb.ToString();
    }

  }
}
