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
  public partial class EpisodeReadHistory : TBase
  {
    /// <summary>
    /// All five values are 32-bit integers and are sent only after their setter runs. Writing a
    /// backing field directly leaves its flag false, and Write omits it.
    /// </summary>
    private int _id;
    private int _comicId;
    private int _episodeId;
    private int _currPage;
    private int _updateTime;

    public int Id
    {
      get
      {
        return _id;
      }
      set
      {
        // The flag goes up on any assignment, even of 0. An explicit zero is therefore sent while
        // a never-set value is not, though both read back as 0 here.
        __isset.id = true;
        this._id = value;
      }
    }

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

    public int EpisodeId
    {
      get
      {
        return _episodeId;
      }
      set
      {
        __isset.episodeId = true;
        this._episodeId = value;
      }
    }

    public int CurrPage
    {
      get
      {
        return _currPage;
      }
      set
      {
        __isset.currPage = true;
        this._currPage = value;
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
    /// One flag per property, raised by the setters, including those Read calls. Write tests
    /// nothing else, since no field here can be null.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset {
      public bool id;
      public bool comicId;
      public bool episodeId;
      public bool currPage;
      public bool updateTime;
    }

    public EpisodeReadHistory() {
    }

    /// <summary>
    /// Reads until the Stop header, and every field takes the same path: an I32 with a known ID is
    /// stored through its property, and any other entry is skipped.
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
              // Assigning through Id rather than _id marks the field as received, so a Write after
              // Read sends it back.
              Id = iprot.ReadI32();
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
            if (field.Type == TType.I32) {
              EpisodeId = iprot.ReadI32();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 4:
            if (field.Type == TType.I32) {
              CurrPage = iprot.ReadI32();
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
          default: 
            TProtocolUtil.Skip(iprot, field.Type);
            break;
        }
        // Called after each field, skipped ones included, to keep the protocol's field framing in
        // step.
        iprot.ReadFieldEnd();
      }
      // Fields missing from the message keep whatever the instance held before, so reusing an
      // instance carries old values over.
      iprot.ReadStructEnd();
    }

    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("EpisodeReadHistory");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      // Unlike string fields, an integer field needs only its flag, so a flagged 0 is written.
      if (__isset.id) {
        field.Name = "id";
        field.Type = TType.I32;
        field.ID = 1;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(Id);
        oprot.WriteFieldEnd();
      }
      if (__isset.comicId) {
        field.Name = "comicId";
        field.Type = TType.I32;
        field.ID = 2;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(ComicId);
        oprot.WriteFieldEnd();
      }
      if (__isset.episodeId) {
        field.Name = "episodeId";
        field.Type = TType.I32;
        field.ID = 3;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(EpisodeId);
        oprot.WriteFieldEnd();
      }
      if (__isset.currPage) {
        field.Name = "currPage";
        field.Type = TType.I32;
        field.ID = 4;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(CurrPage);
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
      // The Stop marker tells the reader the struct is over.
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    /// <summary>
    /// Output ignores the flags: an unset CurrPage prints as 0, the same as a received 0.
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("EpisodeReadHistory(");
      __sb.Append("Id: ");
      __sb.Append(Id);
      __sb.Append(",ComicId: ");
      __sb.Append(ComicId);
      __sb.Append(",EpisodeId: ");
      __sb.Append(EpisodeId);
      __sb.Append(",CurrPage: ");
      __sb.Append(CurrPage);
      __sb.Append(",UpdateTime: ");
      __sb.Append(UpdateTime);
      __sb.Append(")");
      return __sb.ToString();
    }

  }
}
