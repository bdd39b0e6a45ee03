/*
 * Carries the result of an update check as a Thrift struct: a new-version flag, version text,
 * description, a force flag, a list of FileUpdateResultItem entries and a startup executable name.
 * Each property setter also raises a matching flag in __isset. Read fills the properties by field
 * ID, so the flags mark which fields arrived. Write emits only flagged fields, skipping null
 * reference values, and then a stop marker. The IDs 1 to 6 must match between Read, Write and the
 * peer's definition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Thrift;
using Thrift.Collections;
using Thrift.Protocol;
using Thrift.Transport;

namespace IxbeVo.Api.Thrift.Updator
{
  [Serializable]
  public class FileUpdateResult : TBase
  {
    private bool _HasNewVersion;
    private string _Version;
    private string _Description;
    private bool _Force;
    private List<FileUpdateResultItem> _Items;
    private string _StartupExe;

    /// <summary>
    /// One flag per field; Read and Write use them to tell an assigned value from a default such as
    /// false or null.
    /// </summary>
    [Serializable]
    public struct Isset {
      public bool HasNewVersion;
      public bool Version;
      public bool Description;
      public bool Force;
      public bool Items;
      public bool StartupExe;
    }

    public bool HasNewVersion
    {
      get
      {
        return _HasNewVersion;
      }
      set
      {
        // The flag is raised on every assignment, including null or false; for the string and list
        // fields Write still skips a null value.
        __isset.HasNewVersion = true;
        this._HasNewVersion = value;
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

    public bool Force
    {
      get
      {
        return _Force;
      }
      set
      {
        __isset.Force = true;
        this._Force = value;
      }
    }

    public List<FileUpdateResultItem> Items
    {
      get
      {
        return _Items;
      }
      set
      {
        __isset.Items = true;
        this._Items = value;
      }
    }

    public string StartupExe
    {
      get
      {
        return _StartupExe;
      }
      set
      {
        __isset.StartupExe = true;
        this._StartupExe = value;
      }
    }

    /// <summary>
    /// A public field of struct type, so callers can clear a flag directly, for example
    /// __isset.Force = false, to keep that field out of Write.
    /// </summary>
    public Isset __isset;

    /// <summary>
    /// Expects the protocol to be positioned at the start of a struct; loops field by field until
    /// the stop marker, assigning through the setters so __isset reflects what was received.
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
            // A field with a known ID but an unexpected wire type is skipped rather than read,
            // which keeps the stream aligned for the next field.
            if (field.Type == TType.Bool) {
              HasNewVersion = iprot.ReadBool();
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
              Description = iprot.ReadString();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 4:
            if (field.Type == TType.Bool) {
              Force = iprot.ReadBool();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 5:
            if (field.Type == TType.List) {
              {
                // A received list always replaces any earlier Items; a list header with count 0
                // yields an empty list with the flag set.
                Items = new List<FileUpdateResultItem>();
                TList _list0 = iprot.ReadListBegin();
                for( int _i1 = 0; _i1 < _list0.Count; ++_i1)
                {
                  FileUpdateResultItem _elem2;
                  _elem2 = new FileUpdateResultItem();
                  _elem2.Read(iprot);
                  Items.Add(_elem2);
                }
                iprot.ReadListEnd();
              }
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 6:
            if (field.Type == TType.String) {
              StartupExe = iprot.ReadString();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          // Unknown field IDs are consumed and discarded instead of raising an error.
          default: 
            TProtocolUtil.Skip(iprot, field.Type);
            break;
        }
        iprot.ReadFieldEnd();
      }
      iprot.ReadStructEnd();
    }

    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("FileUpdateResult");
      oprot.WriteStructBegin(struc);
      // One TField instance is reused for every field, so Name, Type and ID are overwritten before
      // each WriteFieldBegin.
      TField field = new TField();
      // Boolean fields are written whenever flagged, even when the value is false, so the receiver
      // gets an explicit false rather than an absent field.
      if (__isset.HasNewVersion) {
        field.Name = "HasNewVersion";
        field.Type = TType.Bool;
        field.ID = 1;
        oprot.WriteFieldBegin(field);
        oprot.WriteBool(HasNewVersion);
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
      if (Description != null && __isset.Description) {
        field.Name = "Description";
        field.Type = TType.String;
        field.ID = 3;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(Description);
        oprot.WriteFieldEnd();
      }
      if (__isset.Force) {
        field.Name = "Force";
        field.Type = TType.Bool;
        field.ID = 4;
        oprot.WriteFieldBegin(field);
        oprot.WriteBool(Force);
        oprot.WriteFieldEnd();
      }
      if (Items != null && __isset.Items) {
        field.Name = "Items";
        field.Type = TType.List;
        field.ID = 5;
        oprot.WriteFieldBegin(field);
        {
          // The list header declares element type Struct and Items.Count; each element then writes
          // its own nested struct.
          oprot.WriteListBegin(new TList(TType.Struct, Items.Count));
          foreach (FileUpdateResultItem _iter3 in Items)
          {
            _iter3.Write(oprot);
          }
          oprot.WriteListEnd();
        }
        oprot.WriteFieldEnd();
      }
      if (StartupExe != null && __isset.StartupExe) {
        field.Name = "StartupExe";
        field.Type = TType.String;
        field.ID = 6;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(StartupExe);
        oprot.WriteFieldEnd();
      }
      // The stop marker is what ends the receiving Read loop; without it the reader would continue
      // into whatever follows.
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    /// <summary>
    /// Prints every field regardless of __isset; Items goes through List's default ToString, which
    /// shows the type name rather than the elements.
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("FileUpdateResult(");
      __sb.Append("HasNewVersion: ");
      __sb.Append(HasNewVersion);
      __sb.Append(",Version: ");
      __sb.Append(Version);
      __sb.Append(",Description: ");
      __sb.Append(Description);
      __sb.Append(",Force: ");
      __sb.Append(Force);
      __sb.Append(",Items: ");
      __sb.Append(Items);
      __sb.Append(",StartupExe: ");
      __sb.Append(StartupExe);
      __sb.Append(")");
      return __sb.ToString();
    }

  }

}
