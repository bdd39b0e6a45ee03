// Written in the form the Thrift 0.9 C# generator gives; the IDL is not at hand,
// so the fields are those the callers use.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Thrift;
using Thrift.Protocol;

namespace IxbeVo.Api.Thrift.SINSerivce
{
  [Serializable]
  public partial class EpisodeSINKey : TBase
  {
    /// <summary>
    /// Backing values start as 0 and null. Whether each one is sent depends on its __isset flag,
    /// not on the value.
    /// </summary>
    private int _TmpId;
    private int _ComicId;
    private string _EpisodeName;

    public int TmpId
    {
      get
      {
        return _TmpId;
      }
      set
      {
        // Each setter marks its field as present, so assigning 0 still makes Write send TmpId with
        // value 0. A field that is never assigned is left out of the encoded struct.
        __isset.TmpId = true;
        this._TmpId = value;
      }
    }

    public int ComicId
    {
      get
      {
        return _ComicId;
      }
      set
      {
        __isset.ComicId = true;
        this._ComicId = value;
      }
    }

    public string EpisodeName
    {
      get
      {
        return _EpisodeName;
      }
      set
      {
        __isset.EpisodeName = true;
        this._EpisodeName = value;
      }
    }


    /// <summary>
    /// Presence flags shared by the setters, Read and Write. Because this is a public field, a flag
    /// can be cleared directly to drop a field from the next Write without changing its value.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset {
      public bool TmpId;
      public bool ComicId;
      public bool EpisodeName;
    }

    public EpisodeSINKey() {
    }

    public void Read (TProtocol iprot)
    {
      TField field;
      // Fields are read until the Stop marker. A field missing from the input keeps its earlier
      // value and flag, because Read resets nothing first.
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
            // Each field ID is matched together with its expected wire type. A known ID that
            // arrives with another type is skipped rather than misread.
            if (field.Type == TType.I32) {
              // Assigning through the property sets the flag, so a decoded key writes back the
              // same fields it was read with.
              TmpId = iprot.ReadI32();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.I32) {
              ComicId = iprot.ReadI32();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.String) {
              EpisodeName = iprot.ReadString();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          // Unknown field IDs are skipped whole, so input that carries extra fields still decodes.
          default: 
            TProtocolUtil.Skip(iprot, field.Type);
            break;
        }
        iprot.ReadFieldEnd();
      }
      iprot.ReadStructEnd();
    }

    /// <summary>
    /// Fields are written in ID order, each only when flagged, followed by the Stop marker that
    /// Read's loop waits for.
    /// </summary>
    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("EpisodeSINKey");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      if (__isset.TmpId) {
        field.Name = "TmpId";
        field.Type = TType.I32;
        field.ID = 1;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(TmpId);
        oprot.WriteFieldEnd();
      }
      if (__isset.ComicId) {
        field.Name = "ComicId";
        field.Type = TType.I32;
        field.ID = 2;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(ComicId);
        oprot.WriteFieldEnd();
      }
      // The string must also be non-null. After EpisodeName = null the flag stays true, but no
      // field 3 is written.
      if (EpisodeName != null && __isset.EpisodeName) {
        field.Name = "EpisodeName";
        field.Type = TType.String;
        field.ID = 3;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(EpisodeName);
        oprot.WriteFieldEnd();
      }
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    /// <summary>
    /// All three values are printed whether flagged or not, so an unset TmpId shows as 0 and a null
    /// EpisodeName as nothing.
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("EpisodeSINKey(");
      __sb.Append("TmpId: ");
      __sb.Append(TmpId);
      __sb.Append(",ComicId: ");
      __sb.Append(ComicId);
      __sb.Append(",EpisodeName: ");
      __sb.Append(EpisodeName);
      __sb.Append(")");
      return __sb.ToString();
    }

  }
}
