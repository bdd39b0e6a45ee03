using System;
using System.Text;
using Thrift;
using Thrift.Collections;
using Thrift.Protocol;
using Thrift.Transport;

namespace IxbeVo.Api.Thrift.Logger
{
  #if !SILVERLIGHT
  [Serializable]
  #endif
  public partial class ComicVoteLog : TBase
  {
    private int _UserID;
    private string _Version;
    private string _Origin;
    private int _ComicID;
    private int _Scores;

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

    public int Scores
    {
      get
      {
        return _Scores;
      }
      set
      {
        __isset.Scores = true;
        this._Scores = value;
      }
    }


    public Isset __isset;
    #if !SILVERLIGHT
    [Serializable]
    #endif
    public struct Isset {
      public bool UserID;
      public bool Version;
      public bool Origin;
      public bool ComicID;
      public bool Scores;
    }

    public ComicVoteLog() {
    }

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
            if (field.Type == TType.I32) {
              Scores = iprot.ReadI32();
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
      TStruct struc = new TStruct("ComicVoteLog");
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
      if (__isset.Scores) {
        field.Name = "Scores";
        field.Type = TType.I32;
        field.ID = 5;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(Scores);
        oprot.WriteFieldEnd();
      }
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("ComicVoteLog(");
      __sb.Append("UserID: ");
      __sb.Append(UserID);
      __sb.Append(",Version: ");
      __sb.Append(Version);
      __sb.Append(",Origin: ");
      __sb.Append(Origin);
      __sb.Append(",ComicID: ");
      __sb.Append(ComicID);
      __sb.Append(",Scores: ");
      __sb.Append(Scores);
      __sb.Append(")");
      return __sb.ToString();
    }

  }

}
