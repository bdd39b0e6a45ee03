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
  public partial class WelreZaLog : TBase
  {
    /// <summary>
    /// Ten wire fields. BeginTime and CostTime (IDs 5 and 6) are 64-bit, Version and Origin (IDs 2
    /// and 3) are strings, and the other six are 32-bit integers.
    /// </summary>
    private int _UserID;
    private string _Version;
    private string _Origin;
    private int _ComicID;
    private long _BeginTime;
    private long _CostTime;
    private int _EpisodeCount;
    private int _AvgSpeed;
    private int _PictureCount;
    private int _PictureSize;

    public int UserID
    {
      get
      {
        return _UserID;
      }
      set
      {
        // Every setter follows this pattern: it raises the flag and then stores the value, so
        // Write emits any field that has been assigned, including one set to 0.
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

    public long BeginTime
    {
      get
      {
        return _BeginTime;
      }
      set
      {
        __isset.BeginTime = true;
        this._BeginTime = value;
      }
    }

    public long CostTime
    {
      get
      {
        return _CostTime;
      }
      set
      {
        __isset.CostTime = true;
        this._CostTime = value;
      }
    }

    public int EpisodeCount
    {
      get
      {
        return _EpisodeCount;
      }
      set
      {
        __isset.EpisodeCount = true;
        this._EpisodeCount = value;
      }
    }

    public int AvgSpeed
    {
      get
      {
        return _AvgSpeed;
      }
      set
      {
        __isset.AvgSpeed = true;
        this._AvgSpeed = value;
      }
    }

    public int PictureCount
    {
      get
      {
        return _PictureCount;
      }
      set
      {
        __isset.PictureCount = true;
        this._PictureCount = value;
      }
    }

    public int PictureSize
    {
      get
      {
        return _PictureSize;
      }
      set
      {
        __isset.PictureSize = true;
        this._PictureSize = value;
      }
    }


    /// <summary>
    /// Presence flags, one per field, all false on a new instance. Write uses them to pick which of
    /// the ten fields to send.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset {
      public bool UserID;
      public bool Version;
      public bool Origin;
      public bool ComicID;
      public bool BeginTime;
      public bool CostTime;
      public bool EpisodeCount;
      public bool AvgSpeed;
      public bool PictureCount;
      public bool PictureSize;
    }

    public WelreZaLog() {
    }

    /// <summary>
    /// Loops over field headers until Stop and matches IDs 1 to 10, storing a value only when its
    /// wire type equals what Write produces for that ID. Every mismatch and unknown ID is skipped,
    /// which leaves the stream on the next header.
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
            // BeginTime accepts only I64. An I32 sent under ID 5 is skipped rather than widened,
            // so BeginTime keeps its previous value and flag.
            if (field.Type == TType.I64) {
              BeginTime = iprot.ReadI64();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 6:
            if (field.Type == TType.I64) {
              CostTime = iprot.ReadI64();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 7:
            if (field.Type == TType.I32) {
              EpisodeCount = iprot.ReadI32();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 8:
            if (field.Type == TType.I32) {
              AvgSpeed = iprot.ReadI32();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 9:
            if (field.Type == TType.I32) {
              PictureCount = iprot.ReadI32();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 10:
            if (field.Type == TType.I32) {
              PictureSize = iprot.ReadI32();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          // Unknown IDs are consumed whole so that fields added by a sender do not break reading.
          default: 
            TProtocolUtil.Skip(iprot, field.Type);
            break;
        }
        iprot.ReadFieldEnd();
      }
      iprot.ReadStructEnd();
    }

    /// <summary>
    /// Writes flagged fields in ID order 1 to 10. Only Version and Origin also need a non-null
    /// value; numbers go out whenever flagged. With ComicID = 12 and CostTime = 0 set on a fresh
    /// instance, the output is ID 4, then ID 6 with 0, then Stop.
    /// </summary>
    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("WelreZaLog");
      oprot.WriteStructBegin(struc);
      // The TField is shared by all ten blocks, so each one resets Name, Type and ID before
      // writing.
      TField field = new TField();
      if (__isset.UserID) {
        field.Name = "UserID";
        field.Type = TType.I32;
        field.ID = 1;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(UserID);
        oprot.WriteFieldEnd();
      }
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
      if (__isset.BeginTime) {
        field.Name = "BeginTime";
        // The I64 type here must stay in step with Read's I64 check for ID 5; if they differ, the
        // reader skips the value.
        field.Type = TType.I64;
        field.ID = 5;
        oprot.WriteFieldBegin(field);
        oprot.WriteI64(BeginTime);
        oprot.WriteFieldEnd();
      }
      if (__isset.CostTime) {
        field.Name = "CostTime";
        field.Type = TType.I64;
        field.ID = 6;
        oprot.WriteFieldBegin(field);
        oprot.WriteI64(CostTime);
        oprot.WriteFieldEnd();
      }
      if (__isset.EpisodeCount) {
        field.Name = "EpisodeCount";
        field.Type = TType.I32;
        field.ID = 7;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(EpisodeCount);
        oprot.WriteFieldEnd();
      }
      if (__isset.AvgSpeed) {
        field.Name = "AvgSpeed";
        field.Type = TType.I32;
        field.ID = 8;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(AvgSpeed);
        oprot.WriteFieldEnd();
      }
      if (__isset.PictureCount) {
        field.Name = "PictureCount";
        field.Type = TType.I32;
        field.ID = 9;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(PictureCount);
        oprot.WriteFieldEnd();
      }
      if (__isset.PictureSize) {
        field.Name = "PictureSize";
        field.Type = TType.I32;
        field.ID = 10;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(PictureSize);
        oprot.WriteFieldEnd();
      }
      // Read's loop ends only on this marker.
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    /// <summary>
    /// Lists all ten fields in ID order, ignoring flags, so an unset number prints 0 and a null
    /// string prints nothing.
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("WelreZaLog(");
      __sb.Append("UserID: ");
      __sb.Append(UserID);
      __sb.Append(",Version: ");
      __sb.Append(Version);
      __sb.Append(",Origin: ");
      __sb.Append(Origin);
      __sb.Append(",ComicID: ");
      __sb.Append(ComicID);
      __sb.Append(",BeginTime: ");
      __sb.Append(BeginTime);
      __sb.Append(",CostTime: ");
      __sb.Append(CostTime);
      __sb.Append(",EpisodeCount: ");
      __sb.Append(EpisodeCount);
      __sb.Append(",AvgSpeed: ");
      __sb.Append(AvgSpeed);
      __sb.Append(",PictureCount: ");
      __sb.Append(PictureCount);
      __sb.Append(",PictureSize: ");
      __sb.Append(PictureSize);
      __sb.Append(")");
      return __sb.ToString();
    }

  }
}
