// Written in the form the Thrift 0.9 C# generator gives; the IDL is not at hand,
// so the fields are those the callers use.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Thrift;
using Thrift.Protocol;

namespace IxbeVo.Api.Thrift.Serivce
{
  [Serializable]
  public partial class ComicIDRequest : TBase
  {
    /// <summary>
    /// Field IDs on the wire run from 1 to 8 in the order these are declared. The two lists hold
    /// the references that callers hand in.
    /// </summary>
    private int _SiteID;
    private string _ComicName;
    private List<string> _Aliases;
    private string _Author;
    private string _Description;
    private string _ComicURL;
    private string _CoverURL;
    private List<Tag> _Tags;

    public int SiteID
    {
      get
      {
        return _SiteID;
      }
      set
      {
        // Each setter raises its field's flag. For the int SiteID this flag alone decides whether
        // Write sends it, so once assigned, even 0 is sent.
        __isset.SiteID = true;
        this._SiteID = value;
      }
    }

    public string ComicName
    {
      get
      {
        return _ComicName;
      }
      set
      {
        __isset.ComicName = true;
        this._ComicName = value;
      }
    }

    public List<string> Aliases
    {
      get
      {
        return _Aliases;
      }
      set
      {
        __isset.Aliases = true;
        // The list itself is stored, not copied, so adding items to it after assignment changes
        // what a later Write sends.
        this._Aliases = value;
      }
    }

    public string Author
    {
      get
      {
        return _Author;
      }
      set
      {
        __isset.Author = true;
        this._Author = value;
      }
    }

    public string Description
    {
      get
      {
        return _Description;
      }
      set
      {
        __isset.Description = true;
        this._Description = value;
      }
    }

    public string ComicURL
    {
      get
      {
        return _ComicURL;
      }
      set
      {
        __isset.ComicURL = true;
        this._ComicURL = value;
      }
    }

    public string CoverURL
    {
      get
      {
        return _CoverURL;
      }
      set
      {
        __isset.CoverURL = true;
        this._CoverURL = value;
      }
    }

    public List<Tag> Tags
    {
      get
      {
        return _Tags;
      }
      set
      {
        __isset.Tags = true;
        this._Tags = value;
      }
    }


    /// <summary>
    /// One flag per field, set by the setters and read by Write. Read sets flags only for the
    /// fields it actually decodes.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset {
      public bool SiteID;
      public bool ComicName;
      public bool Aliases;
      public bool Author;
      public bool Description;
      public bool ComicURL;
      public bool CoverURL;
      public bool Tags;
    }

    public ComicIDRequest() {
    }

    /// <summary>
    /// Decodes field by field until Stop, checking each ID against its expected wire type.
    /// Mismatched types and unknown IDs are skipped, so the rest of the struct stays readable.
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
              SiteID = iprot.ReadI32();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.String) {
              ComicName = iprot.ReadString();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.List) {
              {
                // A new list replaces any earlier Aliases each time field 3 is met, so decoding
                // never appends to a list held from before. An empty list on the wire gives an
                // empty, non-null Aliases with its flag set.
                Aliases = new List<string>();
                TList _list0 = iprot.ReadListBegin();
                // The element count in the list header bounds the loop: with Count 3, exactly
                // three strings are read before ReadListEnd.
                for( int _i1 = 0; _i1 < _list0.Count; ++_i1)
                {
                  string _elem2;
                  _elem2 = iprot.ReadString();
                  Aliases.Add(_elem2);
                }
                iprot.ReadListEnd();
              }
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 4:
            if (field.Type == TType.String) {
              Author = iprot.ReadString();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 5:
            if (field.Type == TType.String) {
              Description = iprot.ReadString();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 6:
            if (field.Type == TType.String) {
              ComicURL = iprot.ReadString();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 7:
            if (field.Type == TType.String) {
              CoverURL = iprot.ReadString();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 8:
            if (field.Type == TType.List) {
              {
                // As with Aliases, a fresh list replaces whatever Tags held before.
                Tags = new List<Tag>();
                TList _list3 = iprot.ReadListBegin();
                for( int _i4 = 0; _i4 < _list3.Count; ++_i4)
                {
                  Tag _elem5 = new Tag();
                  _elem5 = new Tag();
                  // Each element is decoded by its own Tag.Read on the same protocol, and elements
                  // are added in wire order.
                  _elem5.Read(iprot);
                  Tags.Add(_elem5);
                }
                iprot.ReadListEnd();
              }
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          // Unknown IDs are skipped by their type, so input from a peer that sends more fields
          // still decodes.
          default: 
            TProtocolUtil.Skip(iprot, field.Type);
            break;
        }
        iprot.ReadFieldEnd();
      }
      iprot.ReadStructEnd();
    }

    /// <summary>
    /// Writes flagged fields in ID order and ends with Stop. Fields of reference type must also be
    /// non-null to be written.
    /// </summary>
    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("ComicIDRequest");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      if (__isset.SiteID) {
        field.Name = "SiteID";
        field.Type = TType.I32;
        field.ID = 1;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(SiteID);
        oprot.WriteFieldEnd();
      }
      // A field that is flagged but set to null is left out, so a reader sees it as absent rather
      // than empty.
      if (ComicName != null && __isset.ComicName) {
        field.Name = "ComicName";
        field.Type = TType.String;
        field.ID = 2;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(ComicName);
        oprot.WriteFieldEnd();
      }
      if (Aliases != null && __isset.Aliases) {
        field.Name = "Aliases";
        field.Type = TType.List;
        field.ID = 3;
        oprot.WriteFieldBegin(field);
        {
          // The header records the element type and count before the elements, and Read relies on
          // the count to know how many strings follow. Count is taken first, so the list must not
          // change while it is being written.
          oprot.WriteListBegin(new TList(TType.String, Aliases.Count));
          foreach (string _iter6 in Aliases)
          {
            oprot.WriteString(_iter6);
          }
          oprot.WriteListEnd();
        }
        oprot.WriteFieldEnd();
      }
      if (Author != null && __isset.Author) {
        field.Name = "Author";
        field.Type = TType.String;
        field.ID = 4;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(Author);
        oprot.WriteFieldEnd();
      }
      if (Description != null && __isset.Description) {
        field.Name = "Description";
        field.Type = TType.String;
        field.ID = 5;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(Description);
        oprot.WriteFieldEnd();
      }
      if (ComicURL != null && __isset.ComicURL) {
        field.Name = "ComicURL";
        field.Type = TType.String;
        field.ID = 6;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(ComicURL);
        oprot.WriteFieldEnd();
      }
      if (CoverURL != null && __isset.CoverURL) {
        field.Name = "CoverURL";
        field.Type = TType.String;
        field.ID = 7;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(CoverURL);
        oprot.WriteFieldEnd();
      }
      if (Tags != null && __isset.Tags) {
        field.Name = "Tags";
        field.Type = TType.List;
        field.ID = 8;
        oprot.WriteFieldBegin(field);
        {
          // Tags go out as a list of structs, each one written by its own Tag.Write in list order.
          oprot.WriteListBegin(new TList(TType.Struct, Tags.Count));
          foreach (Tag _iter7 in Tags)
          {
            _iter7.Write(oprot);
          }
          oprot.WriteListEnd();
        }
        oprot.WriteFieldEnd();
      }
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    /// <summary>
    /// Prints every field whether or not its flag is set, so unset strings appear as nothing and an
    /// unset SiteID as 0.
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("ComicIDRequest(");
      __sb.Append("SiteID: ");
      __sb.Append(SiteID);
      __sb.Append(",ComicName: ");
      __sb.Append(ComicName);
      __sb.Append(",Aliases: ");
      __sb.Append(Aliases);
      __sb.Append(",Author: ");
      __sb.Append(Author);
      __sb.Append(",Description: ");
      __sb.Append(Description);
      __sb.Append(",ComicURL: ");
      __sb.Append(ComicURL);
      __sb.Append(",CoverURL: ");
      __sb.Append(CoverURL);
      __sb.Append(",Tags: ");
      __sb.Append(Tags);
      __sb.Append(")");
      return __sb.ToString();
    }

  }
}
