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
  /// <summary>
  /// Groups everything for one service with three methods. It holds the Iface contract, a Client
  /// that calls the service remotely, a Processor that serves it, and an args and result struct
  /// pair per method. The args struct carries the request in; the result struct carries the int
  /// answer back.
  /// </summary>
  public class IDSerivce {
    /// <summary>
    /// Implemented by Client for calling out and by the handler given to Processor for serving.
    /// Each method takes one request struct and returns an int.
    /// </summary>
    public interface Iface {
      int GetUserID(UserIDRequest request);
      int GetComicID(ComicIDRequest request);
      int GetEpisodeID(EpisodeIDRequest request);
    }

    /// <summary>
    /// Blocking client: each call writes a Call message on oprot_ and then waits for the reply on
    /// iprot_.
    /// </summary>
    public class Client : Iface {
      /// <summary>
      /// Uses the same protocol for both input and output.
      /// </summary>
      public Client(TProtocol prot) : this(prot, prot)
      {
      }

      public Client(TProtocol iprot, TProtocol oprot)
      {
        iprot_ = iprot;
        oprot_ = oprot;
      }

      protected TProtocol iprot_;
      protected TProtocol oprot_;
      /// <summary>
      /// Written as the sequence id of every outgoing Call message.
      /// </summary>
      protected int seqid_;

      public TProtocol InputProtocol
      {
        get { return iprot_; }
      }
      public TProtocol OutputProtocol
      {
        get { return oprot_; }
      }

      /// <summary>
      /// The send_ and recv_ calls must be paired on the same connection with no other call in
      /// between, because the reply is read from whatever comes next on iprot_.
      /// </summary>
      public int GetUserID(UserIDRequest request)
      {
        send_GetUserID(request);
        return recv_GetUserID();
      }

      public void send_GetUserID(UserIDRequest request)
      {
        // The method name in the header must match a key in the server's processMap_. An unknown
        // name comes back as an UnknownMethod exception.
        oprot_.WriteMessageBegin(new TMessage("GetUserID", TMessageType.Call, seqid_));
        // The request travels as field 1 of the args struct. A null request is left out by
        // args.Write, so the server's handler receives a null Request.
        GetUserID_args args = new GetUserID_args();
        args.Request = request;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        // Flushing sends the buffered message. Without it, a buffered transport could hold the
        // call back while recv_ waits for a reply.
        oprot_.Transport.Flush();
      }

      public int recv_GetUserID()
      {
        // An Exception message carries a TApplicationException instead of a result. The exception
        // is read, the message is closed, and the exception is thrown to the caller.
        TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == TMessageType.Exception) {
          TApplicationException x = TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        GetUserID_result result = new GetUserID_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        // The result counts only if field 0 was actually decoded. A reply without it raises
        // MissingResult rather than returning 0.
        if (result.__isset.success) {
          return result.Success;
        }
        throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "GetUserID failed: unknown result");
      }

      /// <summary>
      /// Same send-then-receive pairing as GetUserID, under the name GetComicID.
      /// </summary>
      public int GetComicID(ComicIDRequest request)
      {
        send_GetComicID(request);
        return recv_GetComicID();
      }

      public void send_GetComicID(ComicIDRequest request)
      {
        oprot_.WriteMessageBegin(new TMessage("GetComicID", TMessageType.Call, seqid_));
        GetComicID_args args = new GetComicID_args();
        // The whole ComicIDRequest is nested as field 1, and its own Write decides which of its
        // fields go out.
        args.Request = request;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        oprot_.Transport.Flush();
      }

      public int recv_GetComicID()
      {
        TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == TMessageType.Exception) {
          TApplicationException x = TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        GetComicID_result result = new GetComicID_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        // As in recv_GetUserID, a missing field 0 becomes a MissingResult exception.
        if (result.__isset.success) {
          return result.Success;
        }
        throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "GetComicID failed: unknown result");
      }

      /// <summary>
      /// Same pattern again for GetEpisodeID. The name string must stay in step with the
      /// Processor's map key.
      /// </summary>
      public int GetEpisodeID(EpisodeIDRequest request)
      {
        send_GetEpisodeID(request);
        return recv_GetEpisodeID();
      }

      public void send_GetEpisodeID(EpisodeIDRequest request)
      {
        oprot_.WriteMessageBegin(new TMessage("GetEpisodeID", TMessageType.Call, seqid_));
        GetEpisodeID_args args = new GetEpisodeID_args();
        args.Request = request;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        oprot_.Transport.Flush();
      }

      public int recv_GetEpisodeID()
      {
        TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == TMessageType.Exception) {
          TApplicationException x = TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        GetEpisodeID_result result = new GetEpisodeID_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        if (result.__isset.success) {
          return result.Success;
        }
        throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "GetEpisodeID failed: unknown result");
      }

    }

    /// <summary>
    /// Server-side dispatcher. Each Process call reads one message, looks up its name, and runs the
    /// matching handler against the Iface implementation.
    /// </summary>
    public class Processor : TProcessor {
      public Processor(Iface iface)
      {
        iface_ = iface;
        // The keys are the method names that clients write into TMessage. A name missing here is
        // answered with UnknownMethod.
        processMap_["GetUserID"] = GetUserID_Process;
        processMap_["GetComicID"] = GetComicID_Process;
        processMap_["GetEpisodeID"] = GetEpisodeID_Process;
      }

      protected delegate void ProcessFunction(int seqid, TProtocol iprot, TProtocol oprot);
      private Iface iface_;
      /// <summary>
      /// Filled in the constructor; Process only reads it.
      /// </summary>
      protected Dictionary<string, ProcessFunction> processMap_ = new Dictionary<string, ProcessFunction>();

      /// <summary>
      /// Returns true after a message is handled or rejected, and false when an IOException ends
      /// the exchange. Any other exception, including one thrown by a handler, propagates to the
      /// caller.
      /// </summary>
      public bool Process(TProtocol iprot, TProtocol oprot)
      {
        try
        {
          TMessage msg = iprot.ReadMessageBegin();
          ProcessFunction fn;
          processMap_.TryGetValue(msg.Name, out fn);
          if (fn == null) {
            // The unread arguments are skipped as one struct so the input stays aligned for the
            // next message. An Exception reply then goes out carrying the caller's sequence id.
            TProtocolUtil.Skip(iprot, TType.Struct);
            iprot.ReadMessageEnd();
            TApplicationException x = new TApplicationException (TApplicationException.ExceptionType.UnknownMethod, "Invalid method name: '" + msg.Name + "'");
            oprot.WriteMessageBegin(new TMessage(msg.Name, TMessageType.Exception, msg.SeqID));
            x.Write(oprot);
            oprot.WriteMessageEnd();
            oprot.Transport.Flush();
            return true;
          }
          // The incoming sequence id is passed through so the reply can echo it.
          fn( msg.SeqID, iprot, oprot);
        }
        catch (IOException)
        {
          return false;
        }
        return true;
      }

      /// <summary>
      /// Reads the args and closes the incoming message before calling the handler, then writes a
      /// Reply carrying the same seqid. If the handler throws, no reply is written and the
      /// exception leaves Process.
      /// </summary>
      public void GetUserID_Process(int seqid, TProtocol iprot, TProtocol oprot)
      {
        GetUserID_args args = new GetUserID_args();
        args.Read(iprot);
        iprot.ReadMessageEnd();
        GetUserID_result result = new GetUserID_result();
        // Assigning Success raises its flag, which makes result.Write emit field 0. The client's
        // recv_GetUserID requires that field, and any int, 0 included, is returned this way.
        result.Success = iface_.GetUserID(args.Request);
        oprot.WriteMessageBegin(new TMessage("GetUserID", TMessageType.Reply, seqid)); 
        result.Write(oprot);
        oprot.WriteMessageEnd();
        oprot.Transport.Flush();
      }

      /// <summary>
      /// Same flow as GetUserID_Process, for comic lookups.
      /// </summary>
      public void GetComicID_Process(int seqid, TProtocol iprot, TProtocol oprot)
      {
        GetComicID_args args = new GetComicID_args();
        args.Read(iprot);
        iprot.ReadMessageEnd();
        GetComicID_result result = new GetComicID_result();
        result.Success = iface_.GetComicID(args.Request);
        oprot.WriteMessageBegin(new TMessage("GetComicID", TMessageType.Reply, seqid)); 
        result.Write(oprot);
        oprot.WriteMessageEnd();
        oprot.Transport.Flush();
      }

      /// <summary>
      /// Same flow again, for episode lookups.
      /// </summary>
      public void GetEpisodeID_Process(int seqid, TProtocol iprot, TProtocol oprot)
      {
        GetEpisodeID_args args = new GetEpisodeID_args();
        args.Read(iprot);
        iprot.ReadMessageEnd();
        GetEpisodeID_result result = new GetEpisodeID_result();
        result.Success = iface_.GetEpisodeID(args.Request);
        oprot.WriteMessageBegin(new TMessage("GetEpisodeID", TMessageType.Reply, seqid)); 
        result.Write(oprot);
        oprot.WriteMessageEnd();
        oprot.Transport.Flush();
      }

    }

    [Serializable]
    public partial class GetUserID_args : TBase
    {
      /// <summary>
      /// Wrapper sent as the body of a GetUserID call, holding the request as field 1.
      /// </summary>
      private UserIDRequest _request;

      public UserIDRequest Request
      {
        get
        {
          return _request;
        }
        set
        {
          __isset.request = true;
          this._request = value;
        }
      }


      public Isset __isset;
      [Serializable]
      public struct Isset {
        public bool request;
      }

      public GetUserID_args() {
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
              if (field.Type == TType.Struct) {
                // A fresh request object is created and filled from the stream by UserIDRequest's
                // own Read.
                Request = new UserIDRequest();
                Request.Read(iprot);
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
        TStruct struc = new TStruct("GetUserID_args");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        // A null request is left out even when flagged, so the peer decodes args with no request.
        if (Request != null && __isset.request) {
          field.Name = "request";
          field.Type = TType.Struct;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          Request.Write(oprot);
          oprot.WriteFieldEnd();
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

      public override string ToString() {
        StringBuilder __sb = new StringBuilder("GetUserID_args(");
        __sb.Append("Request: ");
        __sb.Append(Request);
        __sb.Append(")");
        return __sb.ToString();
      }

    }

    [Serializable]
    public partial class GetUserID_result : TBase
    {
      /// <summary>
      /// Result wrapper whose only field, ID 0, holds the method's return value.
      /// </summary>
      private int _success;

      public int Success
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
      [Serializable]
      public struct Isset {
        public bool success;
      }

      public GetUserID_result() {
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
            case 0:
              // Field 0 is the return-value slot. Reading it through the property sets the flag
              // that recv_GetUserID checks.
              if (field.Type == TType.I32) {
                Success = iprot.ReadI32();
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
        TStruct struc = new TStruct("GetUserID_result");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        // Written only when the flag is set, which Processor does by assigning Success. An unset
        // result goes out as an empty struct, and the client then reports MissingResult.
        if (this.__isset.success) {
          field.Name = "Success";
          field.Type = TType.I32;
          field.ID = 0;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(Success);
          oprot.WriteFieldEnd();
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

      public override string ToString() {
        StringBuilder __sb = new StringBuilder("GetUserID_result(");
        __sb.Append("Success: ");
        __sb.Append(Success);
        __sb.Append(")");
        return __sb.ToString();
      }

    }

    [Serializable]
    public partial class GetComicID_args : TBase
    {
      /// <summary>
      /// Args wrapper for GetComicID, with the same shape as GetUserID_args but a ComicIDRequest in
      /// field 1.
      /// </summary>
      private ComicIDRequest _request;

      public ComicIDRequest Request
      {
        get
        {
          return _request;
        }
        set
        {
          __isset.request = true;
          this._request = value;
        }
      }


      public Isset __isset;
      [Serializable]
      public struct Isset {
        public bool request;
      }

      public GetComicID_args() {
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
              if (field.Type == TType.Struct) {
                // The nested ComicIDRequest decodes itself, including its Aliases and Tags lists.
                Request = new ComicIDRequest();
                Request.Read(iprot);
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
        TStruct struc = new TStruct("GetComicID_args");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        if (Request != null && __isset.request) {
          field.Name = "request";
          field.Type = TType.Struct;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          Request.Write(oprot);
          oprot.WriteFieldEnd();
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

      public override string ToString() {
        StringBuilder __sb = new StringBuilder("GetComicID_args(");
        __sb.Append("Request: ");
        __sb.Append(Request);
        __sb.Append(")");
        return __sb.ToString();
      }

    }

    [Serializable]
    public partial class GetComicID_result : TBase
    {
      /// <summary>
      /// Result wrapper for GetComicID, with the int answer in field 0.
      /// </summary>
      private int _success;

      public int Success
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
      [Serializable]
      public struct Isset {
        public bool success;
      }

      public GetComicID_result() {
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
            case 0:
              if (field.Type == TType.I32) {
                Success = iprot.ReadI32();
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
        TStruct struc = new TStruct("GetComicID_result");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        // As for GetUserID_result, field 0 is sent only after Success has been assigned.
        if (this.__isset.success) {
          field.Name = "Success";
          field.Type = TType.I32;
          field.ID = 0;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(Success);
          oprot.WriteFieldEnd();
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

      public override string ToString() {
        StringBuilder __sb = new StringBuilder("GetComicID_result(");
        __sb.Append("Success: ");
        __sb.Append(Success);
        __sb.Append(")");
        return __sb.ToString();
      }

    }

    [Serializable]
    public partial class GetEpisodeID_args : TBase
    {
      /// <summary>
      /// Args wrapper for GetEpisodeID, carrying an EpisodeIDRequest as field 1.
      /// </summary>
      private EpisodeIDRequest _request;

      public EpisodeIDRequest Request
      {
        get
        {
          return _request;
        }
        set
        {
          __isset.request = true;
          this._request = value;
        }
      }


      public Isset __isset;
      [Serializable]
      public struct Isset {
        public bool request;
      }

      public GetEpisodeID_args() {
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
              if (field.Type == TType.Struct) {
                // The EpisodeIDRequest reads its own fields from the same protocol before the loop
                // continues.
                Request = new EpisodeIDRequest();
                Request.Read(iprot);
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
        TStruct struc = new TStruct("GetEpisodeID_args");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        // A null or unflagged request is omitted, as in the other args types.
        if (Request != null && __isset.request) {
          field.Name = "request";
          field.Type = TType.Struct;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          Request.Write(oprot);
          oprot.WriteFieldEnd();
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

      public override string ToString() {
        StringBuilder __sb = new StringBuilder("GetEpisodeID_args(");
        __sb.Append("Request: ");
        __sb.Append(Request);
        __sb.Append(")");
        return __sb.ToString();
      }

    }

    [Serializable]
    public partial class GetEpisodeID_result : TBase
    {
      /// <summary>
      /// Result wrapper for GetEpisodeID, where field 0 holds the returned int.
      /// </summary>
      private int _success;

      public int Success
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
      [Serializable]
      public struct Isset {
        public bool success;
      }

      public GetEpisodeID_result() {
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
            case 0:
              // A type other than I32 under ID 0 is skipped, which leaves the flag unset and leads
              // recv_GetEpisodeID to throw MissingResult.
              if (field.Type == TType.I32) {
                Success = iprot.ReadI32();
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
        TStruct struc = new TStruct("GetEpisodeID_result");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        // Field 0 is written only once Success has been assigned.
        if (this.__isset.success) {
          field.Name = "Success";
          field.Type = TType.I32;
          field.ID = 0;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(Success);
          oprot.WriteFieldEnd();
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

      public override string ToString() {
        StringBuilder __sb = new StringBuilder("GetEpisodeID_result(");
        __sb.Append("Success: ");
        __sb.Append(Success);
        __sb.Append(")");
        return __sb.ToString();
      }

    }

  }
}
