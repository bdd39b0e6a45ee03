#pragma warning disable 0219, 1591

using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Thrift.Protocol;

namespace IxbeVo.Api.Thrift.Vote {
  public class ComicVoteService {
    public interface Iface {
      void SendComicVoteLog(global::IxbeVo.Api.Thrift.Logger.ComicVoteLog log);
      string GetComicAvgScores(int comicId);
    }

    public class Client : ComicVoteService.Iface {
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

      public void SendComicVoteLog(global::IxbeVo.Api.Thrift.Logger.ComicVoteLog log)
      {
        send_SendComicVoteLog(log);
        recv_SendComicVoteLog();
      }

      public void send_SendComicVoteLog(global::IxbeVo.Api.Thrift.Logger.ComicVoteLog log)
      {
        oprot_.WriteMessageBegin(new global::Thrift.Protocol.TMessage("SendComicVoteLog", global::Thrift.Protocol.TMessageType.Call, seqid_));
        SendComicVoteLog_args args = new SendComicVoteLog_args();
        args.Log = log;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        oprot_.Transport.Flush();
      }

      public void recv_SendComicVoteLog()
      {
        global::Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == global::Thrift.Protocol.TMessageType.Exception) {
          global::Thrift.TApplicationException x = global::Thrift.TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        SendComicVoteLog_result result = new SendComicVoteLog_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        return;
      }

      public string GetComicAvgScores(int comicId)
      {
        send_GetComicAvgScores(comicId);
        return recv_GetComicAvgScores();
      }

      public void send_GetComicAvgScores(int comicId)
      {
        oprot_.WriteMessageBegin(new global::Thrift.Protocol.TMessage("GetComicAvgScores", global::Thrift.Protocol.TMessageType.Call, seqid_));
        GetComicAvgScores_args args = new GetComicAvgScores_args();
        args.ComicId = comicId;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        oprot_.Transport.Flush();
      }

      public string recv_GetComicAvgScores()
      {
        global::Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == global::Thrift.Protocol.TMessageType.Exception) {
          global::Thrift.TApplicationException x = global::Thrift.TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        GetComicAvgScores_result result = new GetComicAvgScores_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        if (result.__isset.success) {
          return result.Success;
        }
        throw new global::Thrift.TApplicationException(global::Thrift.TApplicationException.ExceptionType.MissingResult, "GetComicAvgScores failed: unknown result");
      }

    }
    public class Processor : global::Thrift.TProcessor {
      public Processor(Iface iface)
      {
        iface_ = iface;
        processMap_["SendComicVoteLog"] = SendComicVoteLog_Process;
        processMap_["GetComicAvgScores"] = GetComicAvgScores_Process;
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

      public void SendComicVoteLog_Process(int seqid, global::Thrift.Protocol.TProtocol iprot, global::Thrift.Protocol.TProtocol oprot)
      {
        SendComicVoteLog_args args = new SendComicVoteLog_args();
        args.Read(iprot);
        iprot.ReadMessageEnd();
        SendComicVoteLog_result result = new SendComicVoteLog_result();
        iface_.SendComicVoteLog(args.Log);
        oprot.WriteMessageBegin(new global::Thrift.Protocol.TMessage("SendComicVoteLog", global::Thrift.Protocol.TMessageType.Reply, seqid)); 
        result.Write(oprot);
        oprot.WriteMessageEnd();
        oprot.Transport.Flush();
      }

      public void GetComicAvgScores_Process(int seqid, global::Thrift.Protocol.TProtocol iprot, global::Thrift.Protocol.TProtocol oprot)
      {
        GetComicAvgScores_args args = new GetComicAvgScores_args();
        args.Read(iprot);
        iprot.ReadMessageEnd();
        GetComicAvgScores_result result = new GetComicAvgScores_result();
        result.Success = iface_.GetComicAvgScores(args.ComicId);
        oprot.WriteMessageBegin(new global::Thrift.Protocol.TMessage("GetComicAvgScores", global::Thrift.Protocol.TMessageType.Reply, seqid)); 
        result.Write(oprot);
        oprot.WriteMessageEnd();
        oprot.Transport.Flush();
      }

    }


    #if !SILVERLIGHT
    [Serializable]
    #endif
    public class SendComicVoteLog_args : TBase
    {
      private global::IxbeVo.Api.Thrift.Logger.ComicVoteLog _log;

      public global::IxbeVo.Api.Thrift.Logger.ComicVoteLog Log
      {
        get
        {
          return _log;
        }
        set
        {
          __isset.log = true;
          this._log = value;
        }
      }


      public Isset __isset;
      #if !SILVERLIGHT
      [Serializable]
      #endif
      public struct Isset {
        public bool log;
      }

      public SendComicVoteLog_args() {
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
              if (field.Type == global::Thrift.Protocol.TType.Struct) {
                Log = new global::IxbeVo.Api.Thrift.Logger.ComicVoteLog();
                Log.Read(iprot);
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
        global::Thrift.Protocol.TStruct struc = new global::Thrift.Protocol.TStruct("SendComicVoteLog_args");
        oprot.WriteStructBegin(struc);
        global::Thrift.Protocol.TField field = new global::Thrift.Protocol.TField();
        if (Log != null && __isset.log) {
          field.Name = "log";
          field.Type = global::Thrift.Protocol.TType.Struct;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          Log.Write(oprot);
          oprot.WriteFieldEnd();
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

      public override string ToString() {
        StringBuilder __sb = new StringBuilder("SendComicVoteLog_args(");
        __sb.Append("Log: ");
        __sb.Append(Log== null ? "<null>" : Log.ToString());
        __sb.Append(")");
        return __sb.ToString();
      }

    }


    #if !SILVERLIGHT
    [Serializable]
    #endif
    public class SendComicVoteLog_result : TBase
    {

      public SendComicVoteLog_result() {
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
        global::Thrift.Protocol.TStruct struc = new global::Thrift.Protocol.TStruct("SendComicVoteLog_result");
        oprot.WriteStructBegin(struc);
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

      public override string ToString() {
        StringBuilder __sb = new StringBuilder("SendComicVoteLog_result(");
        __sb.Append(")");
        return __sb.ToString();
      }

    }


    #if !SILVERLIGHT
    [Serializable]
    #endif
    public class GetComicAvgScores_args : TBase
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

      public GetComicAvgScores_args() {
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
        global::Thrift.Protocol.TStruct struc = new global::Thrift.Protocol.TStruct("GetComicAvgScores_args");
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
        StringBuilder __sb = new StringBuilder("GetComicAvgScores_args(");
        __sb.Append("ComicId: ");
        __sb.Append(ComicId);
        __sb.Append(")");
        return __sb.ToString();
      }

    }


    #if !SILVERLIGHT
    [Serializable]
    #endif
    public class GetComicAvgScores_result : TBase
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

      public GetComicAvgScores_result() {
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
        global::Thrift.Protocol.TStruct struc = new global::Thrift.Protocol.TStruct("GetComicAvgScores_result");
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
        StringBuilder __sb = new StringBuilder("GetComicAvgScores_result(");
        __sb.Append("Success: ");
        __sb.Append(Success);
        __sb.Append(")");
        return __sb.ToString();
      }

    }


  }
}
