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
  public partial class Episode : TBase
  {
    /// <summary>
    /// Backing fields hold the values. Assign through the properties instead, because only the
    /// setters raise the __isset flags that Write checks, so a value stored here directly is never
    /// sent.
    /// </summary>
    private int _id;
    private string _name;
    private int _index;
    private string _pageUrl;
    private int _updateTime;

    public int Id
    {
      get
      {
        return _id;
      }
      set
      {
        // Every assignment counts, including 0 or null, so once set a field stays flagged. Nothing
        // in this class clears the flag.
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

    public int Index
    {
      get
      {
        return _index;
      }
      set
      {
        __isset.index = true;
        this._index = value;
      }
    }

    public string PageUrl
    {
      get
      {
        return _pageUrl;
      }
      set
      {
        __isset.pageUrl = true;
        this._pageUrl = value;
      }
    }

    public int UpdateTime
    {
      get
      {
        return _updateTime;
      }
      set
      {
        __isset.updateTime = true;
        this._updateTime = value;
      }
    }


    /// <summary>
    /// Records which fields were assigned or read, and Write sends only flagged ones. It is a
    /// public mutable struct, so a caller may clear a flag to drop a field from the next Write.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset {
      public bool id;
      public bool name;
      public bool index;
      public bool pageUrl;
      public bool updateTime;
    }

    public Episode() {
    }

    /// <summary>
    /// Reads field headers until the Stop marker, matching each by ID and wire type. Fields absent
    /// from the message keep their earlier values and flags, so reading into a reused instance can
    /// mix two messages.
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
            // A mismatched type is skipped rather than rejected. If field 1 arrived as a string,
            // Skip consumes it and Id keeps its value.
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
            if (field.Type == TType.I32) {
              Index = iprot.ReadI32();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 4:
            if (field.Type == TType.String) {
              PageUrl = iprot.ReadString();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 5:
            if (field.Type == TType.I32) {
              UpdateTime = iprot.ReadI32();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          // Unknown IDs are consumed and dropped, so a peer sending extra fields still parses.
          default: 
            TProtocolUtil.Skip(iprot, field.Type);
            break;
        }
        iprot.ReadFieldEnd();
      }
      iprot.ReadStructEnd();
    }

    public void Write(TProtocol oprot) {
      // Fields go out in ID order, reusing one TField header object.
      TStruct struc = new TStruct("Episode");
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
      // A string needs both a flag and a value. Setting Name = null raises the flag, yet nothing
      // is written, so the reader sees the field as absent.
      if (Name != null && __isset.name) {
        field.Name = "name";
        field.Type = TType.String;
        field.ID = 2;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(Name);
        oprot.WriteFieldEnd();
      }
      if (__isset.index) {
        field.Name = "index";
        field.Type = TType.I32;
        field.ID = 3;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(Index);
        oprot.WriteFieldEnd();
      }
      if (PageUrl != null && __isset.pageUrl) {
        field.Name = "pageUrl";
        field.Type = TType.String;
        field.ID = 4;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(PageUrl);
        oprot.WriteFieldEnd();
      }
      if (__isset.updateTime) {
        field.Name = "updateTime";
        field.Type = TType.I32;
        field.ID = 5;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(UpdateTime);
        oprot.WriteFieldEnd();
      }
      // The Stop marker is what ends the reader's loop; without it, Read would carry on into
      // whatever data follows.
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    /// <summary>
    /// Prints every field whatever its flag, so an unset Id shows 0 and an unset Name shows
    /// nothing.
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("Episode(");
      __sb.Append("Id: ");
      __sb.Append(Id);
      __sb.Append(",Name: ");
      __sb.Append(Name);
      __sb.Append(",Index: ");
      __sb.Append(Index);
      __sb.Append(",PageUrl: ");
      __sb.Append(PageUrl);
      __sb.Append(",UpdateTime: ");
      __sb.Append(UpdateTime);
      __sb.Append(")");
      return __sb.ToString();
    }

  }
}
