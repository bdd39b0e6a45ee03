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
  public partial class CollectLog : TBase
  {
    /// <summary>
    /// Stored values; Write sends each one only after its setter has set the matching __isset flag.
    /// </summary>
    private int _UserID;
    private string _Version;
    private string _Origin;
    private int _ComicID;
    private CollectStatus _Status;

    /// <summary>
    /// Each setter records that the field was assigned, even when it is assigned its default.
    /// </summary>
    public int UserID
    {
      get
      {
        return _UserID;
      }
      set
      {
        __isset.UserID = true;
        this._UserID = value;
      }
    }

    public string Version
    {
      get
      {
        return _Version;
      }
      set
      {
        __isset.Version = true;
        this._Version = value;
      }
    }

    public string Origin
    {
      get
      {
        return _Origin;
      }
      set
      {
        __isset.Origin = true;
        this._Origin = value;
      }
    }

    public int ComicID
    {
      get
      {
        return _ComicID;
      }
      set
      {
        __isset.ComicID = true;
        this._ComicID = value;
      }
    }

    /// <summary>
    /// Status is a CollectStatus enum carried on the wire as a 32-bit integer.
    /// </summary>
    public CollectStatus Status
    {
      get
      {
        return _Status;
      }
      set
      {
        __isset.Status = true;
        this._Status = value;
      }
    }


    /// <summary>
    /// Public flags: clearing one drops that field from the next Write.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset {
      public bool UserID;
      public bool Version;
      public bool Origin;
      public bool ComicID;
      public bool Status;
    }

    /// <summary>
    /// Nothing is flagged after construction, so an untouched instance writes an empty struct.
    /// </summary>
    public CollectLog() {
    }

    /// <summary>
    /// Loops until the Stop marker and takes fields in whatever order they arrive. An unknown ID,
    /// or a wire type that does not match, is skipped, and missing fields keep whatever the
    /// instance already held.
    /// </summary>
    public void Read (TProtocol iprot)
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        // Each field header gives an ID and a wire type; the Stop header has no ID.
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) { 
          break;
        }
        switch (field.ID)
        {
          case 1:
            if (field.Type == TType.I32) {
              UserID = iprot.ReadI32();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.String) {
              Version = iprot.ReadString();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.String) {
              Origin = iprot.ReadString();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 4:
            if (field.Type == TType.I32) {
              ComicID = iprot.ReadI32();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 5:
            if (field.Type == TType.I32) {
              // The integer is cast straight to CollectStatus, so a number with no named member is
              // kept as that number; for example, 7 stays (CollectStatus)7.
              Status = (CollectStatus)iprot.ReadI32();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          // Skipping unknown IDs lets a newer peer add fields without breaking this reader.
          default: 
            TProtocolUtil.Skip(iprot, field.Type);
            break;
        }
        // Closes each field, whether it was read or skipped.
        iprot.ReadFieldEnd();
      }
      iprot.ReadStructEnd();
    }

    /// <summary>
    /// Integer and enum fields are written when flagged; Version and Origin must also be non-null.
    /// </summary>
    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("CollectLog");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      // ID 1 here and case 1 in Read must name the same field.
      if (__isset.UserID) {
        field.Name = "UserID";
        field.Type = TType.I32;
        field.ID = 1;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(UserID);
        oprot.WriteFieldEnd();
      }
      // A flagged null string is left out rather than causing a failure.
      if (Version != null && __isset.Version) {
        field.Name = "Version";
        field.Type = TType.String;
        field.ID = 2;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(Version);
        oprot.WriteFieldEnd();
      }
      if (Origin != null && __isset.Origin) {
        field.Name = "Origin";
        field.Type = TType.String;
        field.ID = 3;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(Origin);
        oprot.WriteFieldEnd();
      }
      if (__isset.ComicID) {
        field.Name = "ComicID";
        field.Type = TType.I32;
        field.ID = 4;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(ComicID);
        oprot.WriteFieldEnd();
      }
      if (__isset.Status) {
        field.Name = "Status";
        field.Type = TType.I32;
        field.ID = 5;
        oprot.WriteFieldBegin(field);
        // The enum goes out as its underlying integer, which matches the cast in Read.
        oprot.WriteI32((int)Status);
        oprot.WriteFieldEnd();
      }
      // Ends the field list; Read stops here.
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    /// <summary>
    /// Lists all five fields regardless of their flags.
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("CollectLog(");
      __sb.Append("UserID: ");
      __sb.Append(UserID);
      __sb.Append(",Version: ");
      __sb.Append(Version);
      __sb.Append(",Origin: ");
      __sb.Append(Origin);
      __sb.Append(",ComicID: ");
      __sb.Append(ComicID);
      __sb.Append(",Status: ");
      // Status is appended by its enum name, or by its number when it has no name.
      __sb.Append(Status);
      __sb.Append(")");
      return __sb.ToString();
    }

  }
}
