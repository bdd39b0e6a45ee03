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
  public partial class ComicStatistics : TBase
  {
    /// <summary>
    /// Pairs a comic id with a favorite count and moves both to and from a Thrift protocol as i32
    /// fields 1 and 2. Setters raise flags in __isset, Read assigns through the setters, and Write
    /// emits only flagged fields.
    /// </summary>
    private int _comicId;
    private int _favoriteCount;

    public int ComicId
    {
      get
      {
        return _comicId;
      }
      set
      {
        __isset.comicId = true;
        this._comicId = value;
      }
    }

    public int FavoriteCount
    {
      get
      {
        return _favoriteCount;
      }
      set
      {
        __isset.favoriteCount = true;
        this._favoriteCount = value;
      }
    }


    /// <summary>
    /// Only these flags decide what Write sends. An instance whose FavoriteCount was never set
    /// writes field 1 alone, and a reader that sees no field 2 leaves its own FavoriteCount
    /// unchanged.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset {
      public bool comicId;
      public bool favoriteCount;
    }

    public ComicStatistics() {
    }

    /// <summary>
    /// A field 1 or 2 that arrives with a type other than i32, or a field with any other ID, is
    /// skipped, so its flag stays as it was.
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
              ComicId = iprot.ReadI32();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.I32) {
              FavoriteCount = iprot.ReadI32();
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

    /// <summary>
    /// Field order is fixed at comicId and then favoriteCount, each written only if flagged,
    /// followed by the Stop marker that ends Read's loop.
    /// </summary>
    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("ComicStatistics");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      if (__isset.comicId) {
        field.Name = "comicId";
        field.Type = TType.I32;
        field.ID = 1;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(ComicId);
        oprot.WriteFieldEnd();
      }
      if (__isset.favoriteCount) {
        field.Name = "favoriteCount";
        field.Type = TType.I32;
        field.ID = 2;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(FavoriteCount);
        oprot.WriteFieldEnd();
      }
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    /// <summary>
    /// Prints both values whether or not they are flagged, e.g. ComicStatistics(ComicId:
    /// 0,FavoriteCount: 0) for a new instance.
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("ComicStatistics(");
      __sb.Append("ComicId: ");
      __sb.Append(ComicId);
      __sb.Append(",FavoriteCount: ");
      __sb.Append(FavoriteCount);
      __sb.Append(")");
      return __sb.ToString();
    }

  }
}
