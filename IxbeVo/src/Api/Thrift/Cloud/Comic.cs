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
  public partial class Comic : TBase
  {
    /// <summary>
    /// Carries one comic's id, name and cover image URL and moves them to and from a Thrift
    /// protocol as fields 1 (i32), 2 and 3 (strings). Every property setter raises its flag in
    /// __isset. Read assigns through those setters, and Write sends only flagged fields, so a value
    /// travels only after it has been assigned or read.
    /// </summary>
    private int _id;
    private string _name;
    private string _coverImageUrl;

    public int Id
    {
      get
      {
        return _id;
      }
      set
      {
        __isset.id = true;
        this._id = value;
      }
    }

    public string Name
    {
      get
      {
        return _name;
      }
      set
      {
        __isset.name = true;
        this._name = value;
      }
    }

    public string CoverImageUrl
    {
      get
      {
        return _coverImageUrl;
      }
      set
      {
        __isset.coverImageUrl = true;
        this._coverImageUrl = value;
      }
    }


    /// <summary>
    /// This is a public field of struct type, so a caller can clear a flag in place, e.g.
    /// comic.__isset.name = false. Write then drops Name while the stored value stays.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset {
      public bool id;
      public bool name;
      public bool coverImageUrl;
    }

    public Comic() {
    }

    /// <summary>
    /// Loops until the Stop field. An unknown ID, or a wire type other than the expected one, is
    /// skipped rather than failing. Fields absent from the stream keep their previous values and
    /// flags.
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
              Id = iprot.ReadI32();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.String) {
              Name = iprot.ReadString();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.String) {
              CoverImageUrl = iprot.ReadString();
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
      TStruct struc = new TStruct("Comic");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      if (__isset.id) {
        field.Name = "id";
        field.Type = TType.I32;
        field.ID = 1;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(Id);
        oprot.WriteFieldEnd();
      }
      // Strings need both the flag and a non-null value, so Name = null marks the field set, yet
      // field 2 is still left out.
      if (Name != null && __isset.name) {
        field.Name = "name";
        field.Type = TType.String;
        field.ID = 2;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(Name);
        oprot.WriteFieldEnd();
      }
      if (CoverImageUrl != null && __isset.coverImageUrl) {
        field.Name = "coverImageUrl";
        field.Type = TType.String;
        field.ID = 3;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(CoverImageUrl);
        oprot.WriteFieldEnd();
      }
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    /// <summary>
    /// Shows every property whatever its flag, so a new instance prints Comic(Id: 0,Name:
    /// ,CoverImageUrl: ) because a null string appends nothing.
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("Comic(");
      __sb.Append("Id: ");
      __sb.Append(Id);
      __sb.Append(",Name: ");
      __sb.Append(Name);
      __sb.Append(",CoverImageUrl: ");
      __sb.Append(CoverImageUrl);
      __sb.Append(")");
      return __sb.ToString();
    }

  }
}
