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
  public partial class StartupLog : TBase
  {
    /// <summary>
    /// Nine wire fields. UserID (ID 1) is the only integer, and IDs 2 to 9 are all strings, so
    /// every string field passes the same null-and-flag check in Write.
    /// </summary>
    private int _UserID;
    private string _Version;
    private string _Origin;
    private string _DotNet;
    private string _Flash;
    private string _IE;
    private string _OS;
    private string _Resolution;
    private string _ScreenColor;

    public int UserID
    {
      get
      {
        return _UserID;
      }
      set
      {
        // Setting a property raises its flag. Once a field is assigned, the property cannot unmark
        // it; only writing false into __isset directly does that.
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

    public string DotNet
    {
      get
      {
        return _DotNet;
      }
      set
      {
        __isset.DotNet = true;
        this._DotNet = value;
      }
    }

    public string Flash
    {
      get
      {
        return _Flash;
      }
      set
      {
        __isset.Flash = true;
        this._Flash = value;
      }
    }

    public string IE
    {
      get
      {
        return _IE;
      }
      set
      {
        __isset.IE = true;
        this._IE = value;
      }
    }

    public string OS
    {
      get
      {
        return _OS;
      }
      set
      {
        __isset.OS = true;
        this._OS = value;
      }
    }

    public string Resolution
    {
      get
      {
        return _Resolution;
      }
      set
      {
        __isset.Resolution = true;
        this._Resolution = value;
      }
    }

    public string ScreenColor
    {
      get
      {
        return _ScreenColor;
      }
      set
      {
        __isset.ScreenColor = true;
        this._ScreenColor = value;
      }
    }


    /// <summary>
    /// Per-field presence flags, all false at construction. They are raised by the setters,
    /// including the setters Read calls, and are read by Write; ToString ignores them.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset {
      public bool UserID;
      public bool Version;
      public bool Origin;
      public bool DotNet;
      public bool Flash;
      public bool IE;
      public bool OS;
      public bool Resolution;
      public bool ScreenColor;
    }

    public StartupLog() {
    }

    /// <summary>
    /// Loops over field headers until Stop and dispatches on ID 1 to 9. Each case stores the value
    /// only when the wire type matches what Write emits for that ID, and otherwise skips it. Values
    /// already present stay untouched when their ID does not arrive.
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
            // If the wire type does not match, for example a string sent under ID 1,
            // TProtocolUtil.Skip consumes the value without storing it, and UserID and its flag
            // stay as they were.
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
            if (field.Type == TType.String) {
              DotNet = iprot.ReadString();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 5:
            if (field.Type == TType.String) {
              Flash = iprot.ReadString();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 6:
            if (field.Type == TType.String) {
              IE = iprot.ReadString();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 7:
            if (field.Type == TType.String) {
              OS = iprot.ReadString();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 8:
            if (field.Type == TType.String) {
              Resolution = iprot.ReadString();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 9:
            if (field.Type == TType.String) {
              ScreenColor = iprot.ReadString();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          // IDs above 9 or below 1 are skipped whole, so a sender with extra fields can still be
          // read here.
          default: 
            TProtocolUtil.Skip(iprot, field.Type);
            break;
        }
        iprot.ReadFieldEnd();
      }
      iprot.ReadStructEnd();
    }

    /// <summary>
    /// Writes flagged fields in ID order. UserID needs only its flag; each string also needs a
    /// non-null value. Setting UserID = 3, OS = "x" and IE = null on a fresh instance writes IDs 1
    /// and 7 and then Stop: IE is flagged but null, and the rest are unflagged.
    /// </summary>
    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("StartupLog");
      oprot.WriteStructBegin(struc);
      // One TField is reused across blocks. Name, Type and ID are all overwritten before each
      // WriteFieldBegin, so no block may leave one of them out.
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
      if (DotNet != null && __isset.DotNet) {
        field.Name = "DotNet";
        field.Type = TType.String;
        field.ID = 4;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(DotNet);
        oprot.WriteFieldEnd();
      }
      if (Flash != null && __isset.Flash) {
        field.Name = "Flash";
        field.Type = TType.String;
        field.ID = 5;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(Flash);
        oprot.WriteFieldEnd();
      }
      if (IE != null && __isset.IE) {
        field.Name = "IE";
        field.Type = TType.String;
        field.ID = 6;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(IE);
        oprot.WriteFieldEnd();
      }
      if (OS != null && __isset.OS) {
        field.Name = "OS";
        field.Type = TType.String;
        field.ID = 7;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(OS);
        oprot.WriteFieldEnd();
      }
      if (Resolution != null && __isset.Resolution) {
        field.Name = "Resolution";
        field.Type = TType.String;
        field.ID = 8;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(Resolution);
        oprot.WriteFieldEnd();
      }
      if (ScreenColor != null && __isset.ScreenColor) {
        field.Name = "ScreenColor";
        field.Type = TType.String;
        field.ID = 9;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(ScreenColor);
        oprot.WriteFieldEnd();
      }
      // Without the Stop marker, Read on the other side would not find the end of the struct.
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    /// <summary>
    /// Lists all nine fields in ID order, ignoring flags; null strings add nothing after their
    /// labels.
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("StartupLog(");
      __sb.Append("UserID: ");
      __sb.Append(UserID);
      __sb.Append(",Version: ");
      __sb.Append(Version);
      __sb.Append(",Origin: ");
      __sb.Append(Origin);
      __sb.Append(",DotNet: ");
      __sb.Append(DotNet);
      __sb.Append(",Flash: ");
      __sb.Append(Flash);
      __sb.Append(",IE: ");
      __sb.Append(IE);
      __sb.Append(",OS: ");
      __sb.Append(OS);
      __sb.Append(",Resolution: ");
      __sb.Append(Resolution);
      __sb.Append(",ScreenColor: ");
      __sb.Append(ScreenColor);
      __sb.Append(")");
      return __sb.ToString();
    }

  }
}
