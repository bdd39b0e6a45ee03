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
  public partial class SearchResult : TBase
  {
    /// <summary>
    /// Only two fields. On the wire they carry IDs 1 and 2, which Read and Write match on instead
    /// of the property names.
    /// </summary>
    private string _SearchKey;
    private int _ResultCount;

    public string SearchKey
    {
      get
      {
        return _SearchKey;
      }
      set
      {
        // Setting the property marks it present for Write, even when the value is null.
        __isset.SearchKey = true;
        this._SearchKey = value;
      }
    }

    public int ResultCount
    {
      get
      {
        return _ResultCount;
      }
      set
      {
        __isset.ResultCount = true;
        this._ResultCount = value;
      }
    }


    /// <summary>
    /// The flags start false, so writing a fresh instance produces an empty struct holding only the
    /// Stop marker.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset {
      public bool SearchKey;
      public bool ResultCount;
    }

    public SearchResult() {
    }

    /// <summary>
    /// Reads headers until Stop. ID 1 is accepted only as a string and ID 2 only as I32; anything
    /// else is skipped so the stream stays aligned. Fields that are absent keep their previous
    /// values.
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
            if (field.Type == TType.String) {
              SearchKey = iprot.ReadString();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.I32) {
              ResultCount = iprot.ReadI32();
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
      TStruct struc = new TStruct("SearchResult");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      // A null SearchKey is left out even when its flag is set, so the reader then sees no field 1
      // and keeps its own value.
      if (SearchKey != null && __isset.SearchKey) {
        field.Name = "SearchKey";
        field.Type = TType.String;
        field.ID = 1;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(SearchKey);
        oprot.WriteFieldEnd();
      }
      if (__isset.ResultCount) {
        field.Name = "ResultCount";
        field.Type = TType.I32;
        field.ID = 2;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(ResultCount);
        oprot.WriteFieldEnd();
      }
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    /// <summary>
    /// Shows both fields regardless of their flags; a null key adds nothing after "SearchKey: ".
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("SearchResult(");
      __sb.Append("SearchKey: ");
      __sb.Append(SearchKey);
      __sb.Append(",ResultCount: ");
      __sb.Append(ResultCount);
      __sb.Append(")");
      return __sb.ToString();
    }

  }
}
