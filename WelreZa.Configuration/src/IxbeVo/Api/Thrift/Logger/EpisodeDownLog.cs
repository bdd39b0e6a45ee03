/*
 * Holds one episode-download log record as a Thrift struct and converts it to and from a TProtocol
 * stream. Each property setter also raises the matching flag in __isset, and Write emits only
 * flagged fields, so a field never assigned is omitted rather than sent as zero. Read walks fields
 * until the stop marker, assigning through the setters so decoded fields are flagged too. Field
 * IDs 1 to 9 and their wire types must agree between Read, Write and any peer using the same
 * struct.
 */
using System;
using System.Text;
using Thrift.Protocol;

namespace IxbeVo.Api.Thrift.Logger
{
    /// <summary>
    /// Marked Serializable, as is the nested Isset, so .NET serialization carries the flags along
    /// with the values.
    /// </summary>
    [Serializable]
    public class EpisodeDownLog : TBase
    {
        /// <summary>
        /// Backing fields; assigning them directly leaves __isset unchanged, so Write would skip a
        /// value set that way.
        /// </summary>
        private int _UserID;
  private string _Version;
  private string _Origin;
  private long _BeginTime;
  private int _EpisodeID;
  private int _PictureCount;
  private int _PictureSize;
  private long _CostTime;
  private int _AvgSpeed;

        /// <summary>
        /// One flag per field, all false on construction; this class never clears a flag once its
        /// setter has run.
        /// </summary>
        [Serializable]
        public struct Isset {
    public bool UserID;
    public bool Version;
    public bool Origin;
    public bool BeginTime;
    public bool EpisodeID;
    public bool PictureCount;
    public bool PictureSize;
    public bool CostTime;
    public bool AvgSpeed;
  }

        public int UserID
  {
    get
    {
      return _UserID;
    }
    set
    {
      // The flag is raised even when the value equals the default, so assigning 0 still makes
      // Write send the field.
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

  public int EpisodeID
  {
    get
    {
      return _EpisodeID;
    }
    set
    {
      __isset.EpisodeID = true;
      this._EpisodeID = value;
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

        /// <summary>
        /// Public, so callers can inspect or clear flags; clearing one drops that field from the
        /// next Write.
        /// </summary>
        public Isset __isset;

        public EpisodeDownLog() {
        }

        /// <summary>
        /// Loops until a field of type Stop arrives; a value is kept only when both ID and wire
        /// type match, otherwise TProtocolUtil.Skip consumes it so the stream stays aligned.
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
            // Example: field ID 5 arriving as I64 instead of I32 is skipped, leaving EpisodeID and
            // its flag as they were.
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
                if (field.Type == TType.I64) {
                  BeginTime = iprot.ReadI64();
                } else { 
                  TProtocolUtil.Skip(iprot, field.Type);
                }
                break;
              case 5:
                if (field.Type == TType.I32) {
                  EpisodeID = iprot.ReadI32();
                } else { 
                  TProtocolUtil.Skip(iprot, field.Type);
                }
                break;
              case 6:
                if (field.Type == TType.I32) {
                  PictureCount = iprot.ReadI32();
                } else { 
                  TProtocolUtil.Skip(iprot, field.Type);
                }
                break;
              case 7:
                if (field.Type == TType.I32) {
                  PictureSize = iprot.ReadI32();
                } else { 
                  TProtocolUtil.Skip(iprot, field.Type);
                }
                break;
              case 8:
                if (field.Type == TType.I64) {
                  CostTime = iprot.ReadI64();
                } else { 
                  TProtocolUtil.Skip(iprot, field.Type);
                }
                break;
              case 9:
                if (field.Type == TType.I32) {
                  AvgSpeed = iprot.ReadI32();
                } else { 
                  TProtocolUtil.Skip(iprot, field.Type);
                }
                break;
              // Unknown IDs are skipped, not rejected, so extra fields in the stream do not break
              // reading.
              default: 
                TProtocolUtil.Skip(iprot, field.Type);
                break;
            }
            // ReadFieldEnd runs for every field, skipped ones included, before the next
            // ReadFieldBegin.
            iprot.ReadFieldEnd();
          }
          iprot.ReadStructEnd();
        }

        /// <summary>
        /// One TField is reused for every field, with name, type and ID overwritten before each
        /// WriteFieldBegin.
        /// </summary>
        public void Write(TProtocol oprot) {
          TStruct struc = new TStruct("EpisodeDownLog");
          oprot.WriteStructBegin(struc);
          TField field = new TField();
          if (__isset.UserID) {
            field.Name = "UserID";
            field.Type = TType.I32;
            field.ID = 1;
            oprot.WriteFieldBegin(field);
            oprot.WriteI32(UserID);
            oprot.WriteFieldEnd();
          }
          // String fields also need a non-null value, so a flagged null Version is left out rather
          // than written.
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
          // The 64-bit fields, BeginTime and CostTime, go out as I64 and Read accepts them back
          // only as I64.
          if (__isset.BeginTime) {
            field.Name = "BeginTime";
            field.Type = TType.I64;
            field.ID = 4;
            oprot.WriteFieldBegin(field);
            oprot.WriteI64(BeginTime);
            oprot.WriteFieldEnd();
          }
          if (__isset.EpisodeID) {
            field.Name = "EpisodeID";
            field.Type = TType.I32;
            field.ID = 5;
            oprot.WriteFieldBegin(field);
            oprot.WriteI32(EpisodeID);
            oprot.WriteFieldEnd();
          }
          if (__isset.PictureCount) {
            field.Name = "PictureCount";
            field.Type = TType.I32;
            field.ID = 6;
            oprot.WriteFieldBegin(field);
            oprot.WriteI32(PictureCount);
            oprot.WriteFieldEnd();
          }
          if (__isset.PictureSize) {
            field.Name = "PictureSize";
            field.Type = TType.I32;
            field.ID = 7;
            oprot.WriteFieldBegin(field);
            oprot.WriteI32(PictureSize);
            oprot.WriteFieldEnd();
          }
          if (__isset.CostTime) {
            field.Name = "CostTime";
            field.Type = TType.I64;
            field.ID = 8;
            oprot.WriteFieldBegin(field);
            oprot.WriteI64(CostTime);
            oprot.WriteFieldEnd();
          }
          if (__isset.AvgSpeed) {
            field.Name = "AvgSpeed";
            field.Type = TType.I32;
            field.ID = 9;
            oprot.WriteFieldBegin(field);
            oprot.WriteI32(AvgSpeed);
            oprot.WriteFieldEnd();
          }
          // The stop marker ends the struct and is what Read's loop waits for; with no flags set,
          // only this marker and the struct bounds are written.
          oprot.WriteFieldStop();
          oprot.WriteStructEnd();
        }

        /// <summary>
        /// Prints every field regardless of its flag, so unset fields show default values and null
        /// strings append as empty text.
        /// </summary>
        public override string ToString() {
          StringBuilder __sb = new StringBuilder("EpisodeDownLog(");
          __sb.Append("UserID: ");
          __sb.Append(UserID);
          __sb.Append(",Version: ");
          __sb.Append(Version);
          __sb.Append(",Origin: ");
          __sb.Append(Origin);
          __sb.Append(",BeginTime: ");
          __sb.Append(BeginTime);
          __sb.Append(",EpisodeID: ");
          __sb.Append(EpisodeID);
          __sb.Append(",PictureCount: ");
          __sb.Append(PictureCount);
          __sb.Append(",PictureSize: ");
          __sb.Append(PictureSize);
          __sb.Append(",CostTime: ");
          __sb.Append(CostTime);
          __sb.Append(",AvgSpeed: ");
          __sb.Append(AvgSpeed);
          __sb.Append(")");
          return __sb.ToString();
        }

    }
}
