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
  public partial class BrowseLog : TBase
  {
    /// <summary>
    /// Backing fields; Write sends each value only after a property setter has set the matching
    /// __isset flag.
    /// </summary>
    private int _UserID;
    private string _Version;
    private string _Origin;
    private int _ComicID;
    private List<SearchResult> _SearchKeys;
    private int _ResultIndex;

    public int UserID
    {
      get
      {
        return _UserID;
      }
      set
      {
        // Setting the flag is what makes Write send UserID; assigning 0 still counts as set.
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

    public List<SearchResult> SearchKeys
    {
      get
      {
        return _SearchKeys;
      }
      set
      {
        // This stores the caller's list reference, so later changes to that list are what Write
        // sends.
        __isset.SearchKeys = true;
        this._SearchKeys = value;
      }
    }

    public int ResultIndex
    {
      get
      {
        return _ResultIndex;
      }
      set
      {
        __isset.ResultIndex = true;
        this._ResultIndex = value;
      }
    }


    /// <summary>
    /// Public, so a caller can clear a flag to leave a field out of Write, or test which fields
    /// Read found.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset {
      public bool UserID;
      public bool Version;
      public bool Origin;
      public bool ComicID;
      public bool SearchKeys;
      public bool ResultIndex;
    }

    public BrowseLog() {
    }

    /// <summary>
    /// Reads fields in any order until the Stop marker and matches each by its ID. A field whose
    /// wire type differs from the expected one, or whose ID is unknown, is skipped, so the struct
    /// still parses when a peer adds fields. Fields not in the stream keep their earlier values, so
    /// reusing an instance can carry old data.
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
        // IDs 1 to 6 must stay the same as the ones Write uses and the ones the peer uses.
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
            if (field.Type == TType.List) {
              {
                // A fresh list replaces any earlier one, then receives exactly the announced count
                // of elements, each read by SearchResult.Read.
                SearchKeys = new List<SearchResult>();
                TList _list0 = iprot.ReadListBegin();
                for( int _i1 = 0; _i1 < _list0.Count; ++_i1)
                {
                  SearchResult _elem2 = new SearchResult();
                  _elem2 = new SearchResult();
                  _elem2.Read(iprot);
                  SearchKeys.Add(_elem2);
                }
                iprot.ReadListEnd();
              }
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 6:
            if (field.Type == TType.I32) {
              ResultIndex = iprot.ReadI32();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          // Unknown IDs are consumed, not rejected.
          default: 
            TProtocolUtil.Skip(iprot, field.Type);
            break;
        }
        iprot.ReadFieldEnd();
      }
      iprot.ReadStructEnd();
    }

    /// <summary>
    /// Writes only fields whose flag is set; string and list fields must also be non-null, so
    /// setting Version to null marks it as set yet sends nothing.
    /// </summary>
    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("BrowseLog");
      oprot.WriteStructBegin(struc);
      // One TField is reused for every field; only its name, type and ID change.
      TField field = new TField();
      // Integer fields need only the flag; an unset UserID is omitted rather than sent as 0.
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
      if (SearchKeys != null && __isset.SearchKeys) {
        field.Name = "SearchKeys";
        field.Type = TType.List;
        field.ID = 5;
        oprot.WriteFieldBegin(field);
        {
          // The element type is declared as Struct and the count is taken before the loop, so the
          // list must not change while it is being written.
          oprot.WriteListBegin(new TList(TType.Struct, SearchKeys.Count));
          foreach (SearchResult _iter3 in SearchKeys)
          {
            _iter3.Write(oprot);
          }
          oprot.WriteListEnd();
        }
        oprot.WriteFieldEnd();
      }
      if (__isset.ResultIndex) {
        field.Name = "ResultIndex";
        field.Type = TType.I32;
        field.ID = 6;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(ResultIndex);
        oprot.WriteFieldEnd();
      }
      // The Stop marker is what ends the reader's field loop.
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    /// <summary>
    /// Shows every field whatever its flag, so unset ones appear with their defaults, such as 0, or
    /// nothing at all for a null string.
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("BrowseLog(");
      __sb.Append("UserID: ");
      __sb.Append(UserID);
      __sb.Append(",Version: ");
      __sb.Append(Version);
      __sb.Append(",Origin: ");
      __sb.Append(Origin);
      __sb.Append(",ComicID: ");
      __sb.Append(ComicID);
      __sb.Append(",SearchKeys: ");
      __sb.Append(SearchKeys);
      __sb.Append(",ResultIndex: ");
      __sb.Append(ResultIndex);
      __sb.Append(")");
      return __sb.ToString();
    }

  }
}
