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
  public partial class Tag : TBase
  {
    /// <summary>
    /// Field 1 is Name, a string. Field 2 is Type, an enum sent as an i32.
    /// </summary>
    private string _Name;
    private TagType _Type;

    public string Name
    {
      get
      {
        return _Name;
      }
      set
      {
        __isset.Name = true;
        this._Name = value;
      }
    }

    public TagType Type
    {
      get
      {
        return _Type;
      }
      set
      {
        __isset.Type = true;
        this._Type = value;
      }
    }


    public Isset __isset;
    [Serializable]
    public struct Isset {
      public bool Name;
      public bool Type;
    }

    public Tag() {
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
            if (field.Type == TType.String) {
              Name = iprot.ReadString();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.I32) {
              // The cast does no range check. A number the peer sends that has no TagType member
              // is kept as is, without an exception.
              Type = (TagType)iprot.ReadI32();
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
      TStruct struc = new TStruct("Tag");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      // A null Name is left out, even when it is marked set.
      if (Name != null && __isset.Name) {
        field.Name = "Name";
        field.Type = TType.String;
        field.ID = 1;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(Name);
        oprot.WriteFieldEnd();
      }
      // Type is value-typed, so only the isset flag decides whether it is written. When Type is
      // absent, it reads back as default(TagType), the value 0.
      if (__isset.Type) {
        field.Name = "Type";
        field.Type = TType.I32;
        field.ID = 2;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32((int)Type);
        oprot.WriteFieldEnd();
      }
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("Tag(");
      __sb.Append("Name: ");
      __sb.Append(Name);
      __sb.Append(",Type: ");
      // Appends the enum member's name, or the bare number when no member matches.
      __sb.Append(Type);
      __sb.Append(")");
      return __sb.ToString();
    }

  }
}
