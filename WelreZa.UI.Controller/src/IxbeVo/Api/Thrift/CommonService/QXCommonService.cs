#pragma warning disable 0219, 1591

using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Thrift.Protocol;

namespace IxbeVo.Api.Thrift.CommonService {
  public class QXCommonService {
    public interface Iface {
      List<string> GetAutoComplete(string keyword, int count);
      string GetCategory(int comicId);
      bool Ping();
      string GetUrlByComicId(int comicId);
      bool ReportComicError(int userId, int comicId);
    }

    public class Client : QXCommonService.Iface {
      public Client(global::Thrift.Protocol.TProtocol prot) : this(prot, prot)
      {
      }

      public Client(global::Thrift.Protocol.TProtocol iprot, global::Thrift.Protocol.TProtocol oprot)
      {
        iprot_ = iprot;
        oprot_ = oprot;
      }

      protected global::Thrift.Protocol.TProtocol iprot_;
      protected global::Thrift.Protocol.TProtocol oprot_;
      protected int seqid_;

      public global::Thrift.Protocol.TProtocol InputProtocol
      {
        get { return iprot_; }
      }
      public global::Thrift.Protocol.TProtocol OutputProtocol
      {
        get { return oprot_; }
      }

      public List<string> GetAutoComplete(string keyword, int count)
      {
        send_GetAutoComplete(keyword, count);
        return recv_GetAutoComplete();
      }

      public void send_GetAutoComplete(string keyword, int count)
      {
        oprot_.WriteMessageBegin(new global::Thrift.Protocol.TMessage("GetAutoComplete", global::Thrift.Protocol.TMessageType.Call, seqid_));
        GetAutoComplete_args args = new GetAutoComplete_args();
        args.Keyword = keyword;
        args.Count = count;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        oprot_.Transport.Flush();
      }

      public List<string> recv_GetAutoComplete()
      {
        global::Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == global::Thrift.Protocol.TMessageType.Exception) {
          global::Thrift.TApplicationException x = global::Thrift.TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        GetAutoComplete_result result = new GetAutoComplete_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        if (result.__isset.success) {
          return result.Success;
        }
        throw new global::Thrift.TApplicationException(global::Thrift.TApplicationException.ExceptionType.MissingResult, "GetAutoComplete failed: unknown result");
      }

      public string GetCategory(int comicId)
      {
        send_GetCategory(comicId);
        return recv_GetCategory();
      }

      public void send_GetCategory(int comicId)
      {
        oprot_.WriteMessageBegin(new global::Thrift.Protocol.TMessage("GetCategory", global::Thrift.Protocol.TMessageType.Call, seqid_));
        GetCategory_args args = new GetCategory_args();
        args.ComicId = comicId;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        oprot_.Transport.Flush();
      }

      public string recv_GetCategory()
      {
        global::Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == global::Thrift.Protocol.TMessageType.Exception) {
          global::Thrift.TApplicationException x = global::Thrift.TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        GetCategory_result result = new GetCategory_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        if (result.__isset.success) {
          return result.Success;
        }
        throw new global::Thrift.TApplicationException(global::Thrift.TApplicationException.ExceptionType.MissingResult, "GetCategory failed: unknown result");
      }

      public bool Ping()
      {
        send_Ping();
        return recv_Ping();
      }

      public void send_Ping()
      {
        oprot_.WriteMessageBegin(new global::Thrift.Protocol.TMessage("Ping", global::Thrift.Protocol.TMessageType.Call, seqid_));
        Ping_args args = new Ping_args();
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        oprot_.Transport.Flush();
      }

      public bool recv_Ping()
      {
        global::Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == global::Thrift.Protocol.TMessageType.Exception) {
          global::Thrift.TApplicationException x = global::Thrift.TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        Ping_result result = new Ping_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        if (result.__isset.success) {
          return result.Success;
        }
        throw new global::Thrift.TApplicationException(global::Thrift.TApplicationException.ExceptionType.MissingResult, "Ping failed: unknown result");
      }

      public string GetUrlByComicId(int comicId)
      {
        send_GetUrlByComicId(comicId);
        return recv_GetUrlByComicId();
      }

      public void send_GetUrlByComicId(int comicId)
      {
        oprot_.WriteMessageBegin(new global::Thrift.Protocol.TMessage("GetUrlByComicId", global::Thrift.Protocol.TMessageType.Call, seqid_));
        GetUrlByComicId_args args = new GetUrlByComicId_args();
        args.ComicId = comicId;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        oprot_.Transport.Flush();
      }

      public string recv_GetUrlByComicId()
      {
        global::Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == global::Thrift.Protocol.TMessageType.Exception) {
          global::Thrift.TApplicationException x = global::Thrift.TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        GetUrlByComicId_result result = new GetUrlByComicId_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        if (result.__isset.success) {
          return result.Success;
        }
        throw new global::Thrift.TApplicationException(global::Thrift.TApplicationException.ExceptionType.MissingResult, "GetUrlByComicId failed: unknown result");
      }

      public bool ReportComicError(int userId, int comicId)
      {
        send_ReportComicError(userId, comicId);
        return recv_ReportComicError();
      }

      public void send_ReportComicError(int userId, int comicId)
      {
        oprot_.WriteMessageBegin(new global::Thrift.Protocol.TMessage("ReportComicError", global::Thrift.Protocol.TMessageType.Call, seqid_));
        ReportComicError_args args = new ReportComicError_args();
        args.UserId = userId;
        args.ComicId = comicId;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        oprot_.Transport.Flush();
      }

      public bool recv_ReportComicError()
      {
        global::Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == global::Thrift.Protocol.TMessageType.Exception) {
          global::Thrift.TApplicationException x = global::Thrift.TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        ReportComicError_result result = new ReportComicError_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        if (result.__isset.success) {
          return result.Success;
        }
        throw new global::Thrift.TApplicationException(global::Thrift.TApplicationException.ExceptionType.MissingResult, "ReportComicError failed: unknown result");
      }

    }
    public class Processor : global::Thrift.TProcessor {
      public Processor(Iface iface)
      {
        iface_ = iface;
        processMap_["GetAutoComplete"] = GetAutoComplete_Process;
        processMap_["GetCategory"] = GetCategory_Process;
        processMap_["Ping"] = Ping_Process;
        processMap_["GetUrlByComicId"] = GetUrlByComicId_Process;
        processMap_["ReportComicError"] = ReportComicError_Process;
      }

      protected delegate void ProcessFunction(int seqid, global::Thrift.Protocol.TProtocol iprot, global::Thrift.Protocol.TProtocol oprot);
      private Iface iface_;
      protected Dictionary<string, ProcessFunction> processMap_ = new Dictionary<string, ProcessFunction>();

      public bool Process(global::Thrift.Protocol.TProtocol iprot, global::Thrift.Protocol.TProtocol oprot)
      {
        try
        {
          global::Thrift.Protocol.TMessage msg = iprot.ReadMessageBegin();
          ProcessFunction fn;
          processMap_.TryGetValue(msg.Name, out fn);
          if (fn == null) {
            global::Thrift.Protocol.TProtocolUtil.Skip(iprot, global::Thrift.Protocol.TType.Struct);
            iprot.ReadMessageEnd();
            global::Thrift.TApplicationException x = new global::Thrift.TApplicationException (global::Thrift.TApplicationException.ExceptionType.UnknownMethod, "Invalid method name: '" + msg.Name + "'");
            oprot.WriteMessageBegin(new global::Thrift.Protocol.TMessage(msg.Name, global::Thrift.Protocol.TMessageType.Exception, msg.SeqID));
            x.Write(oprot);
            oprot.WriteMessageEnd();
            oprot.Transport.Flush();
            return true;
          }
          fn(msg.SeqID, iprot, oprot);
        }
        catch (IOException)
        {
          return false;
        }
        return true;
      }

      public void GetAutoComplete_Process(int seqid, global::Thrift.Protocol.TProtocol iprot, global::Thrift.Protocol.TProtocol oprot)
      {
        GetAutoComplete_args args = new GetAutoComplete_args();
        args.Read(iprot);
        iprot.ReadMessageEnd();
        GetAutoComplete_result result = new GetAutoComplete_result();
        result.Success = iface_.GetAutoComplete(args.Keyword, args.Count);
        oprot.WriteMessageBegin(new global::Thrift.Protocol.TMessage("GetAutoComplete", global::Thrift.Protocol.TMessageType.Reply, seqid)); 
        result.Write(oprot);
        oprot.WriteMessageEnd();
        oprot.Transport.Flush();
      }

      public void GetCategory_Process(int seqid, global::Thrift.Protocol.TProtocol iprot, global::Thrift.Protocol.TProtocol oprot)
      {
        GetCategory_args args = new GetCategory_args();
        args.Read(iprot);
        iprot.ReadMessageEnd();
        GetCategory_result result = new GetCategory_result();
        result.Success = iface_.GetCategory(args.ComicId);
        oprot.WriteMessageBegin(new global::Thrift.Protocol.TMessage("GetCategory", global::Thrift.Protocol.TMessageType.Reply, seqid)); 
        result.Write(oprot);
        oprot.WriteMessageEnd();
        oprot.Transport.Flush();
      }

      public void Ping_Process(int seqid, global::Thrift.Protocol.TProtocol iprot, global::Thrift.Protocol.TProtocol oprot)
      {
        Ping_args args = new Ping_args();
        args.Read(iprot);
        iprot.ReadMessageEnd();
        Ping_result result = new Ping_result();
        result.Success = iface_.Ping();
        oprot.WriteMessageBegin(new global::Thrift.Protocol.TMessage("Ping", global::Thrift.Protocol.TMessageType.Reply, seqid)); 
        result.Write(oprot);
        oprot.WriteMessageEnd();
        oprot.Transport.Flush();
      }

      public void GetUrlByComicId_Process(int seqid, global::Thrift.Protocol.TProtocol iprot, global::Thrift.Protocol.TProtocol oprot)
      {
        GetUrlByComicId_args args = new GetUrlByComicId_args();
        args.Read(iprot);
        iprot.ReadMessageEnd();
        GetUrlByComicId_result result = new GetUrlByComicId_result();
        result.Success = iface_.GetUrlByComicId(args.ComicId);
        oprot.WriteMessageBegin(new global::Thrift.Protocol.TMessage("GetUrlByComicId", global::Thrift.Protocol.TMessageType.Reply, seqid)); 
        result.Write(oprot);
        oprot.WriteMessageEnd();
        oprot.Transport.Flush();
      }

      public void ReportComicError_Process(int seqid, global::Thrift.Protocol.TProtocol iprot, global::Thrift.Protocol.TProtocol oprot)
      {
        ReportComicError_args args = new ReportComicError_args();
        args.Read(iprot);
        iprot.ReadMessageEnd();
        ReportComicError_result result = new ReportComicError_result();
        result.Success = iface_.ReportComicError(args.UserId, args.ComicId);
        oprot.WriteMessageBegin(new global::Thrift.Protocol.TMessage("ReportComicError", global::Thrift.Protocol.TMessageType.Reply, seqid)); 
        result.Write(oprot);
        oprot.WriteMessageEnd();
        oprot.Transport.Flush();
      }

    }


    #if !SILVERLIGHT
    [Serializable]
    #endif
    public class GetAutoComplete_args : TBase
    {
      private string _keyword;
      private int _count;

      public string Keyword
      {
        get
        {
          return _keyword;
        }
        set
        {
          __isset.keyword = true;
          this._keyword = value;
        }
      }

      public int Count
      {
        get
        {
          return _count;
        }
        set
        {
          __isset.count = true;
          this._count = value;
        }
      }


      public Isset __isset;
      #if !SILVERLIGHT
      [Serializable]
      #endif
      public struct Isset {
        public bool keyword;
        public bool count;
      }

      public GetAutoComplete_args() {
      }

      public void Read (global::Thrift.Protocol.TProtocol iprot)
      {
        iprot.ReadStructBegin();
        while (true)
        {
          global::Thrift.Protocol.TField field = iprot.ReadFieldBegin();
          if (field.Type == global::Thrift.Protocol.TType.Stop) { 
            break;
          }
          switch (field.ID)
          {
            case 1:
              if (field.Type == global::Thrift.Protocol.TType.String) {
                Keyword = iprot.ReadString();
              } else { 
                global::Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 2:
              if (field.Type == global::Thrift.Protocol.TType.I32) {
                Count = iprot.ReadI32();
              } else { 
                global::Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            default: 
              global::Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              break;
          }
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
      }

      public void Write(global::Thrift.Protocol.TProtocol oprot) {
        global::Thrift.Protocol.TStruct struc = new global::Thrift.Protocol.TStruct("GetAutoComplete_args");
        oprot.WriteStructBegin(struc);
        global::Thrift.Protocol.TField field = new global::Thrift.Protocol.TField();
        if (Keyword != null && __isset.keyword) {
          field.Name = "keyword";
          field.Type = global::Thrift.Protocol.TType.String;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          oprot.WriteString(Keyword);
          oprot.WriteFieldEnd();
        }
        if (__isset.count) {
          field.Name = "count";
          field.Type = global::Thrift.Protocol.TType.I32;
          field.ID = 2;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(Count);
          oprot.WriteFieldEnd();
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

      public override string ToString() {
        StringBuilder __sb = new StringBuilder("GetAutoComplete_args(");
        __sb.Append("Keyword: ");
        __sb.Append(Keyword);
        __sb.Append(",Count: ");
        __sb.Append(Count);
        __sb.Append(")");
        return __sb.ToString();
      }

    }


    #if !SILVERLIGHT
    [Serializable]
    #endif
    public class GetAutoComplete_result : TBase
    {
      private List<string> _success;

      public List<string> Success
      {
        get
        {
          return _success;
        }
        set
        {
          __isset.success = true;
          this._success = value;
        }
      }


      public Isset __isset;
      #if !SILVERLIGHT
      [Serializable]
      #endif
      public struct Isset {
        public bool success;
      }

      public GetAutoComplete_result() {
      }

      public void Read (global::Thrift.Protocol.TProtocol iprot)
      {
        iprot.ReadStructBegin();
        while (true)
        {
          global::Thrift.Protocol.TField field = iprot.ReadFieldBegin();
          if (field.Type == global::Thrift.Protocol.TType.Stop) { 
            break;
          }
          switch (field.ID)
          {
            case 0:
              if (field.Type == global::Thrift.Protocol.TType.List) {
                {
                  Success = new List<string>();
                  global::Thrift.Protocol.TList _list9 = iprot.ReadListBegin();
                  for( int _i10 = 0; _i10 < _list9.Count; ++_i10)
                  {
                    string _elem11 = null;
                    _elem11 = iprot.ReadString();
                    Success.Add(_elem11);
                  }
                  iprot.ReadListEnd();
                }
              } else { 
                global::Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            default: 
              global::Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              break;
          }
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
      }

      public void Write(global::Thrift.Protocol.TProtocol oprot) {
        global::Thrift.Protocol.TStruct struc = new global::Thrift.Protocol.TStruct("GetAutoComplete_result");
        oprot.WriteStructBegin(struc);
        global::Thrift.Protocol.TField field = new global::Thrift.Protocol.TField();

        if (this.__isset.success) {
          if (Success != null) {
            field.Name = "Success";
            field.Type = global::Thrift.Protocol.TType.List;
            field.ID = 0;
            oprot.WriteFieldBegin(field);
            {
              oprot.WriteListBegin(new global::Thrift.Protocol.TList(global::Thrift.Protocol.TType.String, Success.Count));
              foreach (string _iter12 in Success)
              {
                oprot.WriteString(_iter12);
              }
              oprot.WriteListEnd();
            }
            oprot.WriteFieldEnd();
          }
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

      public override string ToString() {
        StringBuilder __sb = new StringBuilder("GetAutoComplete_result(");
        __sb.Append("Success: ");
        __sb.Append(Success);
        __sb.Append(")");
        return __sb.ToString();
      }

    }


    #if !SILVERLIGHT
    [Serializable]
    #endif
    public class GetCategory_args : TBase
    {
      private int _comicId;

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


      public Isset __isset;
      #if !SILVERLIGHT
      [Serializable]
      #endif
      public struct Isset {
        public bool comicId;
      }

      public GetCategory_args() {
      }

      public void Read (global::Thrift.Protocol.TProtocol iprot)
      {
        iprot.ReadStructBegin();
        while (true)
        {
          global::Thrift.Protocol.TField field = iprot.ReadFieldBegin();
          if (field.Type == global::Thrift.Protocol.TType.Stop) { 
            break;
          }
          switch (field.ID)
          {
            case 1:
              if (field.Type == global::Thrift.Protocol.TType.I32) {
                ComicId = iprot.ReadI32();
              } else { 
                global::Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            default: 
              global::Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              break;
          }
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
      }

      public void Write(global::Thrift.Protocol.TProtocol oprot) {
        global::Thrift.Protocol.TStruct struc = new global::Thrift.Protocol.TStruct("GetCategory_args");
        oprot.WriteStructBegin(struc);
        global::Thrift.Protocol.TField field = new global::Thrift.Protocol.TField();
        if (__isset.comicId) {
          field.Name = "comicId";
          field.Type = global::Thrift.Protocol.TType.I32;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(ComicId);
          oprot.WriteFieldEnd();
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

      public override string ToString() {
        StringBuilder __sb = new StringBuilder("GetCategory_args(");
        __sb.Append("ComicId: ");
        __sb.Append(ComicId);
        __sb.Append(")");
        return __sb.ToString();
      }

    }


    #if !SILVERLIGHT
    [Serializable]
    #endif
    public class GetCategory_result : TBase
    {
      private string _success;

      public string Success
      {
        get
        {
          return _success;
        }
        set
        {
          __isset.success = true;
          this._success = value;
        }
      }


      public Isset __isset;
      #if !SILVERLIGHT
      [Serializable]
      #endif
      public struct Isset {
        public bool success;
      }

      public GetCategory_result() {
      }

      public void Read (global::Thrift.Protocol.TProtocol iprot)
      {
        iprot.ReadStructBegin();
        while (true)
        {
          global::Thrift.Protocol.TField field = iprot.ReadFieldBegin();
          if (field.Type == global::Thrift.Protocol.TType.Stop) { 
            break;
          }
          switch (field.ID)
          {
            case 0:
              if (field.Type == global::Thrift.Protocol.TType.String) {
                Success = iprot.ReadString();
              } else { 
                global::Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            default: 
              global::Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              break;
          }
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
      }

      public void Write(global::Thrift.Protocol.TProtocol oprot) {
        global::Thrift.Protocol.TStruct struc = new global::Thrift.Protocol.TStruct("GetCategory_result");
        oprot.WriteStructBegin(struc);
        global::Thrift.Protocol.TField field = new global::Thrift.Protocol.TField();

        if (this.__isset.success) {
          if (Success != null) {
            field.Name = "Success";
            field.Type = global::Thrift.Protocol.TType.String;
            field.ID = 0;
            oprot.WriteFieldBegin(field);
            oprot.WriteString(Success);
            oprot.WriteFieldEnd();
          }
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

      public override string ToString() {
        StringBuilder __sb = new StringBuilder("GetCategory_result(");
        __sb.Append("Success: ");
        __sb.Append(Success);
        __sb.Append(")");
        return __sb.ToString();
      }

    }


    #if !SILVERLIGHT
    [Serializable]
    #endif
    public class Ping_args : TBase
    {

      public Ping_args() {
      }

      public void Read (global::Thrift.Protocol.TProtocol iprot)
      {
        iprot.ReadStructBegin();
        while (true)
        {
          global::Thrift.Protocol.TField field = iprot.ReadFieldBegin();
          if (field.Type == global::Thrift.Protocol.TType.Stop) { 
            break;
          }
          switch (field.ID)
          {
            default: 
              global::Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              break;
          }
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
      }

      public void Write(global::Thrift.Protocol.TProtocol oprot) {
        global::Thrift.Protocol.TStruct struc = new global::Thrift.Protocol.TStruct("Ping_args");
        oprot.WriteStructBegin(struc);
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

      public override string ToString() {
        StringBuilder __sb = new StringBuilder("Ping_args(");
        __sb.Append(")");
        return __sb.ToString();
      }

    }


    #if !SILVERLIGHT
    [Serializable]
    #endif
    public class Ping_result : TBase
    {
      private bool _success;

      public bool Success
      {
        get
        {
          return _success;
        }
        set
        {
          __isset.success = true;
          this._success = value;
        }
      }


      public Isset __isset;
      #if !SILVERLIGHT
      [Serializable]
      #endif
      public struct Isset {
        public bool success;
      }

      public Ping_result() {
      }

      public void Read (global::Thrift.Protocol.TProtocol iprot)
      {
        iprot.ReadStructBegin();
        while (true)
        {
          global::Thrift.Protocol.TField field = iprot.ReadFieldBegin();
          if (field.Type == global::Thrift.Protocol.TType.Stop) { 
            break;
          }
          switch (field.ID)
          {
            case 0:
              if (field.Type == global::Thrift.Protocol.TType.Bool) {
                Success = iprot.ReadBool();
              } else { 
                global::Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            default: 
              global::Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              break;
          }
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
      }

      public void Write(global::Thrift.Protocol.TProtocol oprot) {
        global::Thrift.Protocol.TStruct struc = new global::Thrift.Protocol.TStruct("Ping_result");
        oprot.WriteStructBegin(struc);
        global::Thrift.Protocol.TField field = new global::Thrift.Protocol.TField();

        if (this.__isset.success) {
          field.Name = "Success";
          field.Type = global::Thrift.Protocol.TType.Bool;
          field.ID = 0;
          oprot.WriteFieldBegin(field);
          oprot.WriteBool(Success);
          oprot.WriteFieldEnd();
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

      public override string ToString() {
        StringBuilder __sb = new StringBuilder("Ping_result(");
        __sb.Append("Success: ");
        __sb.Append(Success);
        __sb.Append(")");
        return __sb.ToString();
      }

    }


    #if !SILVERLIGHT
    [Serializable]
    #endif
    public class GetUrlByComicId_args : TBase
    {
      private int _comicId;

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


      public Isset __isset;
      #if !SILVERLIGHT
      [Serializable]
      #endif
      public struct Isset {
        public bool comicId;
      }

      public GetUrlByComicId_args() {
      }

      public void Read (global::Thrift.Protocol.TProtocol iprot)
      {
        iprot.ReadStructBegin();
        while (true)
        {
          global::Thrift.Protocol.TField field = iprot.ReadFieldBegin();
          if (field.Type == global::Thrift.Protocol.TType.Stop) { 
            break;
          }
          switch (field.ID)
          {
            case 1:
              if (field.Type == global::Thrift.Protocol.TType.I32) {
                ComicId = iprot.ReadI32();
              } else { 
                global::Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            default: 
              global::Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              break;
          }
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
      }

      public void Write(global::Thrift.Protocol.TProtocol oprot) {
        global::Thrift.Protocol.TStruct struc = new global::Thrift.Protocol.TStruct("GetUrlByComicId_args");
        oprot.WriteStructBegin(struc);
        global::Thrift.Protocol.TField field = new global::Thrift.Protocol.TField();
        if (__isset.comicId) {
          field.Name = "comicId";
          field.Type = global::Thrift.Protocol.TType.I32;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(ComicId);
          oprot.WriteFieldEnd();
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

      public override string ToString() {
        StringBuilder __sb = new StringBuilder("GetUrlByComicId_args(");
        __sb.Append("ComicId: ");
        __sb.Append(ComicId);
        __sb.Append(")");
        return __sb.ToString();
      }

    }


    #if !SILVERLIGHT
    [Serializable]
    #endif
    public class GetUrlByComicId_result : TBase
    {
      private string _success;

      public string Success
      {
        get
        {
          return _success;
        }
        set
        {
          __isset.success = true;
          this._success = value;
        }
      }


      public Isset __isset;
      #if !SILVERLIGHT
      [Serializable]
      #endif
      public struct Isset {
        public bool success;
      }

      public GetUrlByComicId_result() {
      }

      public void Read (global::Thrift.Protocol.TProtocol iprot)
      {
        iprot.ReadStructBegin();
        while (true)
        {
          global::Thrift.Protocol.TField field = iprot.ReadFieldBegin();
          if (field.Type == global::Thrift.Protocol.TType.Stop) { 
            break;
          }
          switch (field.ID)
          {
            case 0:
              if (field.Type == global::Thrift.Protocol.TType.String) {
                Success = iprot.ReadString();
              } else { 
                global::Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            default: 
              global::Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              break;
          }
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
      }

      public void Write(global::Thrift.Protocol.TProtocol oprot) {
        global::Thrift.Protocol.TStruct struc = new global::Thrift.Protocol.TStruct("GetUrlByComicId_result");
        oprot.WriteStructBegin(struc);
        global::Thrift.Protocol.TField field = new global::Thrift.Protocol.TField();

        if (this.__isset.success) {
          if (Success != null) {
            field.Name = "Success";
            field.Type = global::Thrift.Protocol.TType.String;
            field.ID = 0;
            oprot.WriteFieldBegin(field);
            oprot.WriteString(Success);
            oprot.WriteFieldEnd();
          }
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

      public override string ToString() {
        StringBuilder __sb = new StringBuilder("GetUrlByComicId_result(");
        __sb.Append("Success: ");
        __sb.Append(Success);
        __sb.Append(")");
        return __sb.ToString();
      }

    }


    #if !SILVERLIGHT
    [Serializable]
    #endif
    public class ReportComicError_args : TBase
    {
      private int _userId;
      private int _comicId;

      public int UserId
      {
        get
        {
          return _userId;
        }
        set
        {
          __isset.userId = true;
          this._userId = value;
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


      public Isset __isset;
      #if !SILVERLIGHT
      [Serializable]
      #endif
      public struct Isset {
        public bool userId;
        public bool comicId;
      }

      public ReportComicError_args() {
      }

      public void Read (global::Thrift.Protocol.TProtocol iprot)
      {
        iprot.ReadStructBegin();
        while (true)
        {
          global::Thrift.Protocol.TField field = iprot.ReadFieldBegin();
          if (field.Type == global::Thrift.Protocol.TType.Stop) { 
            break;
          }
          switch (field.ID)
          {
            case 1:
              if (field.Type == global::Thrift.Protocol.TType.I32) {
                UserId = iprot.ReadI32();
              } else { 
                global::Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 2:
              if (field.Type == global::Thrift.Protocol.TType.I32) {
                ComicId = iprot.ReadI32();
              } else { 
                global::Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            default: 
              global::Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              break;
          }
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
      }

      public void Write(global::Thrift.Protocol.TProtocol oprot) {
        global::Thrift.Protocol.TStruct struc = new global::Thrift.Protocol.TStruct("ReportComicError_args");
        oprot.WriteStructBegin(struc);
        global::Thrift.Protocol.TField field = new global::Thrift.Protocol.TField();
        if (__isset.userId) {
          field.Name = "userId";
          field.Type = global::Thrift.Protocol.TType.I32;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(UserId);
          oprot.WriteFieldEnd();
        }
        if (__isset.comicId) {
          field.Name = "comicId";
          field.Type = global::Thrift.Protocol.TType.I32;
          field.ID = 2;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(ComicId);
          oprot.WriteFieldEnd();
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

      public override string ToString() {
        StringBuilder __sb = new StringBuilder("ReportComicError_args(");
        __sb.Append("UserId: ");
        __sb.Append(UserId);
        __sb.Append(",ComicId: ");
        __sb.Append(ComicId);
        __sb.Append(")");
        return __sb.ToString();
      }

    }


    #if !SILVERLIGHT
    [Serializable]
    #endif
    public class ReportComicError_result : TBase
    {
      private bool _success;

      public bool Success
      {
        get
        {
          return _success;
        }
        set
        {
          __isset.success = true;
          this._success = value;
        }
      }


      public Isset __isset;
      #if !SILVERLIGHT
      [Serializable]
      #endif
      public struct Isset {
        public bool success;
      }

      public ReportComicError_result() {
      }

      public void Read (global::Thrift.Protocol.TProtocol iprot)
      {
        iprot.ReadStructBegin();
        while (true)
        {
          global::Thrift.Protocol.TField field = iprot.ReadFieldBegin();
          if (field.Type == global::Thrift.Protocol.TType.Stop) { 
            break;
          }
          switch (field.ID)
          {
            case 0:
              if (field.Type == global::Thrift.Protocol.TType.Bool) {
                Success = iprot.ReadBool();
              } else { 
                global::Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            default: 
              global::Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              break;
          }
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
      }

      public void Write(global::Thrift.Protocol.TProtocol oprot) {
        global::Thrift.Protocol.TStruct struc = new global::Thrift.Protocol.TStruct("ReportComicError_result");
        oprot.WriteStructBegin(struc);
        global::Thrift.Protocol.TField field = new global::Thrift.Protocol.TField();

        if (this.__isset.success) {
          field.Name = "Success";
          field.Type = global::Thrift.Protocol.TType.Bool;
          field.ID = 0;
          oprot.WriteFieldBegin(field);
          oprot.WriteBool(Success);
          oprot.WriteFieldEnd();
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

      public override string ToString() {
        StringBuilder __sb = new StringBuilder("ReportComicError_result(");
        __sb.Append("Success: ");
        __sb.Append(Success);
        __sb.Append(")");
        return __sb.ToString();
      }

    }


  }
}
