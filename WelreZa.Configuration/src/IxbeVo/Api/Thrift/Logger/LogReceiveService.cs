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
  /// <summary>
  /// A log-receiving service. Iface lists eight methods, each taking one log struct and returning
  /// nothing. Client turns each call into a Call message and reads back the Reply. Processor reads
  /// a message, finds the handler by method name and answers. The _args and _result classes frame
  /// each call's single argument and empty result on the wire.
  /// </summary>
  public class LogReceiveService {
    /// <summary>
    /// Implemented both by Client, which sends each call to a server, and by the handler that a
    /// server hands to Processor.
    /// </summary>
    public interface Iface {
      void ReceiveStartupLog(StartupLog log);
      void ReceiveStatusLog(StatusLog log);
      void ReceiveSearchLog(SearchLog log);
      void ReceiveBrowseLog(BrowseLog log);
      void ReceiveCollectLog(CollectLog log);
      void ReceiveEpisodeDownLog(EpisodeDownLog log);
      void ReceiveWelreZaLog(WelreZaLog log);
      void ReceiveErrorLog(ErrorLog log);
    }

    /// <summary>
    /// A synchronous client: each method writes the request, flushes, then blocks until the reply
    /// is read. Calls on one instance must therefore not overlap, or their messages would
    /// interleave on the shared protocols.
    /// </summary>
    public class Client : Iface {
      /// <summary>
      /// Uses one protocol for both directions, as with a single two-way transport.
      /// </summary>
      public Client(TProtocol prot) : this(prot, prot)
      {
      }

      /// <summary>
      /// Separate protocols allow reading and writing over different streams; neither is checked
      /// for null here.
      /// </summary>
      public Client(TProtocol iprot, TProtocol oprot)
      {
        iprot_ = iprot;
        oprot_ = oprot;
      }

      /// <summary>
      /// Protected, so a subclass can reach or replace the protocols.
      /// </summary>
      protected TProtocol iprot_;
      protected TProtocol oprot_;
      /// <summary>
      /// Written into every Call header; no member here assigns it, so it keeps its default of 0.
      /// </summary>
      protected int seqid_;

      /// <summary>
      /// Exposed so the caller can reach the underlying transport, for example to open or close it.
      /// </summary>
      public TProtocol InputProtocol
      {
        get { return iprot_; }
      }
      public TProtocol OutputProtocol
      {
        get { return oprot_; }
      }

      /// <summary>
      /// Sends, then receives. It returns once the server's empty reply is read, throws
      /// TApplicationException when the server answers with an exception, and lets transport errors
      /// propagate.
      /// </summary>
      public void ReceiveStartupLog(StartupLog log)
      {
        send_ReceiveStartupLog(log);
        recv_ReceiveStartupLog();
      }

      /// <summary>
      /// The message name must equal the key the Processor registered; a different name makes the
      /// server answer with UnknownMethod.
      /// </summary>
      public void send_ReceiveStartupLog(StartupLog log)
      {
        oprot_.WriteMessageBegin(new TMessage("ReceiveStartupLog", TMessageType.Call, seqid_));
        // The log travels as field 1 of the args struct; a null log is left out of the message.
        ReceiveStartupLog_args args = new ReceiveStartupLog_args();
        args.Log = log;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        // Flush hands the buffered request to the transport; without it, a buffered transport
        // could hold the request while recv waits for a reply.
        oprot_.Transport.Flush();
      }

      /// <summary>
      /// Reads one reply. An Exception message is decoded and thrown after the message is closed;
      /// anything else is read as the empty result, so the stream stands at the next message.
      /// </summary>
      public void recv_ReceiveStartupLog()
      {
        // Blocks here until the server's reply header arrives.
        TMessage msg = iprot_.ReadMessageBegin();
        // The message type, not the name, decides between an error and a result.
        if (msg.Type == TMessageType.Exception) {
          // The error body is read before ReadMessageEnd so the message is consumed in full.
          TApplicationException x = TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          // Thrown to the caller of ReceiveStartupLog, for example with UnknownMethod when the
          // server has no such name.
          throw x;
        }
        ReceiveStartupLog_result result = new ReceiveStartupLog_result();
        // The result has no fields, but reading it consumes its Stop marker and skips anything
        // extra.
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        return;
      }

      /// <summary>
      /// Same send-and-wait pattern for status logs; blocks until the reply arrives or an error
      /// occurs.
      /// </summary>
      public void ReceiveStatusLog(StatusLog log)
      {
        send_ReceiveStatusLog(log);
        recv_ReceiveStatusLog();
      }

      public void send_ReceiveStatusLog(StatusLog log)
      {
        // The name "ReceiveStatusLog" pairs with the Processor's map entry of the same text.
        oprot_.WriteMessageBegin(new TMessage("ReceiveStatusLog", TMessageType.Call, seqid_));
        ReceiveStatusLog_args args = new ReceiveStatusLog_args();
        args.Log = log;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        oprot_.Transport.Flush();
      }

      /// <summary>
      /// Throws on an Exception reply; otherwise consumes the empty ReceiveStatusLog_result.
      /// </summary>
      public void recv_ReceiveStatusLog()
      {
        TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == TMessageType.Exception) {
          TApplicationException x = TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        ReceiveStatusLog_result result = new ReceiveStatusLog_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        return;
      }

      /// <summary>
      /// Search logs go through the same blocking round trip.
      /// </summary>
      public void ReceiveSearchLog(SearchLog log)
      {
        send_ReceiveSearchLog(log);
        recv_ReceiveSearchLog();
      }

      public void send_ReceiveSearchLog(SearchLog log)
      {
        // The Call header carries the method name the server dispatches on, along with seqid_.
        oprot_.WriteMessageBegin(new TMessage("ReceiveSearchLog", TMessageType.Call, seqid_));
        ReceiveSearchLog_args args = new ReceiveSearchLog_args();
        args.Log = log;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        // Without this flush the request may stay buffered, and the following read would wait.
        oprot_.Transport.Flush();
      }

      /// <summary>
      /// An error reply raises TApplicationException; a normal reply leaves nothing to return.
      /// </summary>
      public void recv_ReceiveSearchLog()
      {
        TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == TMessageType.Exception) {
          TApplicationException x = TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        ReceiveSearchLog_result result = new ReceiveSearchLog_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        return;
      }

      /// <summary>
      /// For browse logs, the BrowseLog's flagged fields are what reach the server.
      /// </summary>
      public void ReceiveBrowseLog(BrowseLog log)
      {
        send_ReceiveBrowseLog(log);
        recv_ReceiveBrowseLog();
      }

      public void send_ReceiveBrowseLog(BrowseLog log)
      {
        oprot_.WriteMessageBegin(new TMessage("ReceiveBrowseLog", TMessageType.Call, seqid_));
        // Args.Log is set through its setter, which flags it for Write.
        ReceiveBrowseLog_args args = new ReceiveBrowseLog_args();
        args.Log = log;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        oprot_.Transport.Flush();
      }

      /// <summary>
      /// Reads and discards the empty browse reply, or throws the server's error.
      /// </summary>
      public void recv_ReceiveBrowseLog()
      {
        TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == TMessageType.Exception) {
          TApplicationException x = TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        ReceiveBrowseLog_result result = new ReceiveBrowseLog_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        return;
      }

      /// <summary>
      /// Collect logs are sent and acknowledged the same way.
      /// </summary>
      public void ReceiveCollectLog(CollectLog log)
      {
        send_ReceiveCollectLog(log);
        recv_ReceiveCollectLog();
      }

      /// <summary>
      /// Writes the header, the args struct and the message end, then flushes, in that order; the
      /// reader on the server expects the same sequence.
      /// </summary>
      public void send_ReceiveCollectLog(CollectLog log)
      {
        oprot_.WriteMessageBegin(new TMessage("ReceiveCollectLog", TMessageType.Call, seqid_));
        ReceiveCollectLog_args args = new ReceiveCollectLog_args();
        args.Log = log;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        oprot_.Transport.Flush();
      }

      /// <summary>
      /// ReadMessageEnd is called on both paths so the input is left aligned for the next call.
      /// </summary>
      public void recv_ReceiveCollectLog()
      {
        TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == TMessageType.Exception) {
          TApplicationException x = TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        ReceiveCollectLog_result result = new ReceiveCollectLog_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        return;
      }

      /// <summary>
      /// Episode download logs use the identical round trip.
      /// </summary>
      public void ReceiveEpisodeDownLog(EpisodeDownLog log)
      {
        send_ReceiveEpisodeDownLog(log);
        recv_ReceiveEpisodeDownLog();
      }

      public void send_ReceiveEpisodeDownLog(EpisodeDownLog log)
      {
        // This method name must stay in step with the name registered in the Processor
        // constructor.
        oprot_.WriteMessageBegin(new TMessage("ReceiveEpisodeDownLog", TMessageType.Call, seqid_));
        ReceiveEpisodeDownLog_args args = new ReceiveEpisodeDownLog_args();
        args.Log = log;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        oprot_.Transport.Flush();
      }

      /// <summary>
      /// On a normal reply, the empty result is read only to advance the stream.
      /// </summary>
      public void recv_ReceiveEpisodeDownLog()
      {
        TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == TMessageType.Exception) {
          TApplicationException x = TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        ReceiveEpisodeDownLog_result result = new ReceiveEpisodeDownLog_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        return;
      }

      /// <summary>
      /// Sends a WelreZaLog and waits for its acknowledgement.
      /// </summary>
      public void ReceiveWelreZaLog(WelreZaLog log)
      {
        send_ReceiveWelreZaLog(log);
        recv_ReceiveWelreZaLog();
      }

      public void send_ReceiveWelreZaLog(WelreZaLog log)
      {
        // The request is written under the name "ReceiveWelreZaLog" with the current seqid_.
        oprot_.WriteMessageBegin(new TMessage("ReceiveWelreZaLog", TMessageType.Call, seqid_));
        ReceiveWelreZaLog_args args = new ReceiveWelreZaLog_args();
        args.Log = log;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        oprot_.Transport.Flush();
      }

      /// <summary>
      /// An Exception message becomes a thrown TApplicationException after its message end is read.
      /// </summary>
      public void recv_ReceiveWelreZaLog()
      {
        TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == TMessageType.Exception) {
          TApplicationException x = TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        ReceiveWelreZaLog_result result = new ReceiveWelreZaLog_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        return;
      }

      /// <summary>
      /// Error logs work like the others: a failure to send surfaces as an exception from this
      /// call.
      /// </summary>
      public void ReceiveErrorLog(ErrorLog log)
      {
        send_ReceiveErrorLog(log);
        recv_ReceiveErrorLog();
      }

      /// <summary>
      /// Builds, writes and flushes the call for ReceiveErrorLog.
      /// </summary>
      public void send_ReceiveErrorLog(ErrorLog log)
      {
        oprot_.WriteMessageBegin(new TMessage("ReceiveErrorLog", TMessageType.Call, seqid_));
        ReceiveErrorLog_args args = new ReceiveErrorLog_args();
        args.Log = log;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        oprot_.Transport.Flush();
      }

      /// <summary>
      /// The last of the eight receivers; the same rule applies to error and normal replies.
      /// </summary>
      public void recv_ReceiveErrorLog()
      {
        TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == TMessageType.Exception) {
          TApplicationException x = TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        ReceiveErrorLog_result result = new ReceiveErrorLog_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        return;
      }

    }

    /// <summary>
    /// The server side: each Process call handles exactly one incoming message, by looking up its
    /// name in processMap_ and running the matching _Process method.
    /// </summary>
    public class Processor : TProcessor {
      /// <summary>
      /// Registers the eight method names; each string must equal the name the Client writes, such
      /// as "ReceiveErrorLog", or the call is answered as unknown.
      /// </summary>
      public Processor(Iface iface)
      {
        iface_ = iface;
        processMap_["ReceiveStartupLog"] = ReceiveStartupLog_Process;
        processMap_["ReceiveStatusLog"] = ReceiveStatusLog_Process;
        processMap_["ReceiveSearchLog"] = ReceiveSearchLog_Process;
        processMap_["ReceiveBrowseLog"] = ReceiveBrowseLog_Process;
        processMap_["ReceiveCollectLog"] = ReceiveCollectLog_Process;
        processMap_["ReceiveEpisodeDownLog"] = ReceiveEpisodeDownLog_Process;
        processMap_["ReceiveWelreZaLog"] = ReceiveWelreZaLog_Process;
        processMap_["ReceiveErrorLog"] = ReceiveErrorLog_Process;
      }

      /// <summary>
      /// The handler signature: the received sequence ID plus the two protocols, with the message
      /// header already read.
      /// </summary>
      protected delegate void ProcessFunction(int seqid, TProtocol iprot, TProtocol oprot);
      /// <summary>
      /// The application's implementation, to which the _Process methods forward each log.
      /// </summary>
      private Iface iface_;
      /// <summary>
      /// Protected and mutable, so a subclass can add or replace entries after the constructor
      /// fills it.
      /// </summary>
      protected Dictionary<string, ProcessFunction> processMap_ = new Dictionary<string, ProcessFunction>();

      /// <summary>
      /// Returns false only when an IOException escapes the read, the dispatch or the handler, and
      /// true after a call was handled or answered as unknown. Any other exception, including one
      /// from the handler, leaves this method.
      /// </summary>
      public bool Process(TProtocol iprot, TProtocol oprot)
      {
        try
        {
          TMessage msg = iprot.ReadMessageBegin();
          ProcessFunction fn;
          // A missing name leaves fn null instead of throwing.
          processMap_.TryGetValue(msg.Name, out fn);
          if (fn == null) {
            // The unknown call's arguments are skipped as one struct and its message is closed, so
            // the input sits at the next message before the error is sent.
            TProtocolUtil.Skip(iprot, TType.Struct);
            iprot.ReadMessageEnd();
            // For example, a message named "ReceiveFooLog" yields the text Invalid method name:
            // 'ReceiveFooLog'.
            TApplicationException x = new TApplicationException (TApplicationException.ExceptionType.UnknownMethod, "Invalid method name: '" + msg.Name + "'");
            // The reply reuses the incoming name and sequence ID so the caller can pair it with
            // its request.
            oprot.WriteMessageBegin(new TMessage(msg.Name, TMessageType.Exception, msg.SeqID));
            // The exception body follows the header; it is what the recv methods decode with
            // TApplicationException.Read.
            x.Write(oprot);
            oprot.WriteMessageEnd();
            // Flushed so that the client, blocked in its recv method, receives the error.
            oprot.Transport.Flush();
            // The connection stays usable, so this counts as handled.
            return true;
          }
          // The handler reads the arguments itself, since only the header has been consumed so
          // far.
          fn( msg.SeqID, iprot, oprot);
        }
        catch (IOException)
        {
          return false;
        }
        return true;
      }

      /// <summary>
      /// Reads the args and closes the request before calling the handler, then replies with the
      /// same sequence ID and an empty result. If the handler throws, no reply is written and the
      /// exception leaves Process.
      /// </summary>
      public void ReceiveStartupLog_Process(int seqid, TProtocol iprot, TProtocol oprot)
      {
        ReceiveStartupLog_args args = new ReceiveStartupLog_args();
        args.Read(iprot);
        // The request must be fully consumed before the reply is written.
        iprot.ReadMessageEnd();
        // The result is built before the handler runs, but it holds nothing for the handler to
        // fill.
        ReceiveStartupLog_result result = new ReceiveStartupLog_result();
        // A request with no field 1 delivers a null log here.
        iface_.ReceiveStartupLog(args.Log);
        // The reply is sent only after the handler returns, so the client's wait covers the
        // handler's work.
        oprot.WriteMessageBegin(new TMessage("ReceiveStartupLog", TMessageType.Reply, seqid)); 
        result.Write(oprot);
        oprot.WriteMessageEnd();
        // Flush makes the reply leave the buffer; the client stays blocked until it does.
        oprot.Transport.Flush();
      }

      /// <summary>
      /// Status logs follow the same order: read, handle, reply.
      /// </summary>
      public void ReceiveStatusLog_Process(int seqid, TProtocol iprot, TProtocol oprot)
      {
        ReceiveStatusLog_args args = new ReceiveStatusLog_args();
        args.Read(iprot);
        iprot.ReadMessageEnd();
        ReceiveStatusLog_result result = new ReceiveStatusLog_result();
        // The handler runs on the thread that called Process.
        iface_.ReceiveStatusLog(args.Log);
        oprot.WriteMessageBegin(new TMessage("ReceiveStatusLog", TMessageType.Reply, seqid)); 
        result.Write(oprot);
        oprot.WriteMessageEnd();
        oprot.Transport.Flush();
      }

      /// <summary>
      /// Wraps the search log handler; the result written back carries no data.
      /// </summary>
      public void ReceiveSearchLog_Process(int seqid, TProtocol iprot, TProtocol oprot)
      {
        ReceiveSearchLog_args args = new ReceiveSearchLog_args();
        args.Read(iprot);
        iprot.ReadMessageEnd();
        ReceiveSearchLog_result result = new ReceiveSearchLog_result();
        iface_.ReceiveSearchLog(args.Log);
        // The reply header is marked as Reply and carries the request's sequence ID.
        oprot.WriteMessageBegin(new TMessage("ReceiveSearchLog", TMessageType.Reply, seqid)); 
        result.Write(oprot);
        oprot.WriteMessageEnd();
        oprot.Transport.Flush();
      }

      /// <summary>
      /// Wraps the browse log handler, following the same read, handle and reply steps.
      /// </summary>
      public void ReceiveBrowseLog_Process(int seqid, TProtocol iprot, TProtocol oprot)
      {
        ReceiveBrowseLog_args args = new ReceiveBrowseLog_args();
        args.Read(iprot);
        iprot.ReadMessageEnd();
        ReceiveBrowseLog_result result = new ReceiveBrowseLog_result();
        // The BrowseLog here holds only the fields the sender wrote; the others keep their
        // defaults.
        iface_.ReceiveBrowseLog(args.Log);
        oprot.WriteMessageBegin(new TMessage("ReceiveBrowseLog", TMessageType.Reply, seqid)); 
        result.Write(oprot);
        oprot.WriteMessageEnd();
        oprot.Transport.Flush();
      }

      /// <summary>
      /// Wraps the collect log handler; a CollectLog's Status arrives already cast to the enum.
      /// </summary>
      public void ReceiveCollectLog_Process(int seqid, TProtocol iprot, TProtocol oprot)
      {
        ReceiveCollectLog_args args = new ReceiveCollectLog_args();
        args.Read(iprot);
        iprot.ReadMessageEnd();
        ReceiveCollectLog_result result = new ReceiveCollectLog_result();
        iface_.ReceiveCollectLog(args.Log);
        oprot.WriteMessageBegin(new TMessage("ReceiveCollectLog", TMessageType.Reply, seqid)); 
        result.Write(oprot);
        oprot.WriteMessageEnd();
        oprot.Transport.Flush();
      }

      /// <summary>
      /// Wraps the episode download log handler, with the same steps.
      /// </summary>
      public void ReceiveEpisodeDownLog_Process(int seqid, TProtocol iprot, TProtocol oprot)
      {
        ReceiveEpisodeDownLog_args args = new ReceiveEpisodeDownLog_args();
        args.Read(iprot);
        iprot.ReadMessageEnd();
        ReceiveEpisodeDownLog_result result = new ReceiveEpisodeDownLog_result();
        // Exceptions thrown here are not turned into an error reply.
        iface_.ReceiveEpisodeDownLog(args.Log);
        oprot.WriteMessageBegin(new TMessage("ReceiveEpisodeDownLog", TMessageType.Reply, seqid)); 
        result.Write(oprot);
        oprot.WriteMessageEnd();
        oprot.Transport.Flush();
      }

      /// <summary>
      /// Wraps the WelreZaLog handler: the request is read fully first, then the handler runs, then
      /// the reply is sent.
      /// </summary>
      public void ReceiveWelreZaLog_Process(int seqid, TProtocol iprot, TProtocol oprot)
      {
        ReceiveWelreZaLog_args args = new ReceiveWelreZaLog_args();
        args.Read(iprot);
        iprot.ReadMessageEnd();
        ReceiveWelreZaLog_result result = new ReceiveWelreZaLog_result();
        iface_.ReceiveWelreZaLog(args.Log);
        oprot.WriteMessageBegin(new TMessage("ReceiveWelreZaLog", TMessageType.Reply, seqid)); 
        result.Write(oprot);
        oprot.WriteMessageEnd();
        oprot.Transport.Flush();
      }

      /// <summary>
      /// Wraps the error log handler, the last of the eight map entries.
      /// </summary>
      public void ReceiveErrorLog_Process(int seqid, TProtocol iprot, TProtocol oprot)
      {
        ReceiveErrorLog_args args = new ReceiveErrorLog_args();
        args.Read(iprot);
        iprot.ReadMessageEnd();
        ReceiveErrorLog_result result = new ReceiveErrorLog_result();
        // Hands the log to the implementation; the result sent back is always empty.
        iface_.ReceiveErrorLog(args.Log);
        oprot.WriteMessageBegin(new TMessage("ReceiveErrorLog", TMessageType.Reply, seqid)); 
        result.Write(oprot);
        oprot.WriteMessageEnd();
        oprot.Transport.Flush();
      }

    }

    [Serializable]
    public partial class ReceiveStartupLog_args : TBase
    {
      /// <summary>
      /// The call's only argument, sent as struct field 1 under the name "log".
      /// </summary>
      private StartupLog _log;

      public StartupLog Log
      {
        get
        {
          return _log;
        }
        set
        {
          // The setter flags the field, which Write needs in addition to a non-null value.
          __isset.log = true;
          this._log = value;
        }
      }


      /// <summary>
      /// There is only one flag, for the log field.
      /// </summary>
      public Isset __isset;
      [Serializable]
      public struct Isset {
        public bool log;
      }

      public ReceiveStartupLog_args() {
      }

      /// <summary>
      /// Accepts field 1 only as a struct, building a new StartupLog and letting it read itself;
      /// any other ID or type is skipped.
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
              if (field.Type == TType.Struct) {
                // A new StartupLog is created for each field 1 seen; it reads its own fields from
                // the same protocol.
                Log = new StartupLog();
                Log.Read(iprot);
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
      /// Writes the log only when it is non-null and flagged, then the Stop marker; with no log,
      /// the struct is empty.
      /// </summary>
      public void Write(TProtocol oprot) {
        TStruct struc = new TStruct("ReceiveStartupLog_args");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        // Both checks are needed: a null log cannot write itself, and an unflagged one was never
        // assigned.
        if (Log != null && __isset.log) {
          field.Name = "log";
          field.Type = TType.Struct;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          Log.Write(oprot);
          oprot.WriteFieldEnd();
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

      /// <summary>
      /// Shows the log through its own ToString; a null log shows as nothing.
      /// </summary>
      public override string ToString() {
        StringBuilder __sb = new StringBuilder("ReceiveStartupLog_args(");
        __sb.Append("Log: ");
        __sb.Append(Log);
        __sb.Append(")");
        return __sb.ToString();
      }

    }

    [Serializable]
    public partial class ReceiveStartupLog_result : TBase
    {


      /// <summary>
      /// There are no fields to track: the call returns nothing, so the result struct exists only
      /// to frame the reply.
      /// </summary>
      public Isset __isset;
      [Serializable]
      public struct Isset {
      }

      public ReceiveStartupLog_result() {
      }

      /// <summary>
      /// Nothing is expected; every field found is skipped until Stop.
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
            default: 
              TProtocolUtil.Skip(iprot, field.Type);
              break;
          }
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
      }

      /// <summary>
      /// Writes an empty struct: just the Stop marker.
      /// </summary>
      public void Write(TProtocol oprot) {
        TStruct struc = new TStruct("ReceiveStartupLog_result");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

      /// <summary>
      /// Always the same text, since there are no fields.
      /// </summary>
      public override string ToString() {
        StringBuilder __sb = new StringBuilder("ReceiveStartupLog_result(");
        __sb.Append(")");
        return __sb.ToString();
      }

    }

    [Serializable]
    public partial class ReceiveStatusLog_args : TBase
    {
      /// <summary>
      /// The status log argument, field 1 of the args struct.
      /// </summary>
      private StatusLog _log;

      public StatusLog Log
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
      [Serializable]
      public struct Isset {
        public bool log;
      }

      public ReceiveStatusLog_args() {
      }

      /// <summary>
      /// Field 1 must arrive as a struct to become a StatusLog; otherwise it is skipped and Log
      /// stays null.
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
              if (field.Type == TType.Struct) {
                Log = new StatusLog();
                Log.Read(iprot);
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
      /// A flagged but null Log yields an args struct with no fields.
      /// </summary>
      public void Write(TProtocol oprot) {
        TStruct struc = new TStruct("ReceiveStatusLog_args");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        if (Log != null && __isset.log) {
          field.Name = "log";
          field.Type = TType.Struct;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          Log.Write(oprot);
          oprot.WriteFieldEnd();
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

      public override string ToString() {
        StringBuilder __sb = new StringBuilder("ReceiveStatusLog_args(");
        __sb.Append("Log: ");
        __sb.Append(Log);
        __sb.Append(")");
        return __sb.ToString();
      }

    }

    [Serializable]
    public partial class ReceiveStatusLog_result : TBase
    {


      /// <summary>
      /// The flag set is empty because the status call has no return value and no exception fields.
      /// </summary>
      public Isset __isset;
      [Serializable]
      public struct Isset {
      }

      public ReceiveStatusLog_result() {
      }

      /// <summary>
      /// Consumes the reply body, skipping any field a newer server might add.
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
            default: 
              TProtocolUtil.Skip(iprot, field.Type);
              break;
          }
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
      }

      /// <summary>
      /// Only the Stop marker is written.
      /// </summary>
      public void Write(TProtocol oprot) {
        TStruct struc = new TStruct("ReceiveStatusLog_result");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

      public override string ToString() {
        StringBuilder __sb = new StringBuilder("ReceiveStatusLog_result(");
        __sb.Append(")");
        return __sb.ToString();
      }

    }

    [Serializable]
    public partial class ReceiveSearchLog_args : TBase
    {
      /// <summary>
      /// Holds the SearchLog passed to ReceiveSearchLog.
      /// </summary>
      private SearchLog _log;

      public SearchLog Log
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
      [Serializable]
      public struct Isset {
        public bool log;
      }

      public ReceiveSearchLog_args() {
      }

      /// <summary>
      /// Read on the server from the request; a fresh SearchLog is created for each field 1 seen.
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
              if (field.Type == TType.Struct) {
                Log = new SearchLog();
                Log.Read(iprot);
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
      /// Used on the client side; the reader matches field 1 by its ID and type, not by the name
      /// "log".
      /// </summary>
      public void Write(TProtocol oprot) {
        TStruct struc = new TStruct("ReceiveSearchLog_args");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        if (Log != null && __isset.log) {
          field.Name = "log";
          field.Type = TType.Struct;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          Log.Write(oprot);
          oprot.WriteFieldEnd();
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

      public override string ToString() {
        StringBuilder __sb = new StringBuilder("ReceiveSearchLog_args(");
        __sb.Append("Log: ");
        __sb.Append(Log);
        __sb.Append(")");
        return __sb.ToString();
      }

    }

    [Serializable]
    public partial class ReceiveSearchLog_result : TBase
    {


      /// <summary>
      /// The search call returns nothing, so there is nothing to flag.
      /// </summary>
      public Isset __isset;
      [Serializable]
      public struct Isset {
      }

      public ReceiveSearchLog_result() {
      }

      /// <summary>
      /// Reads the empty reply struct until Stop.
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
            default: 
              TProtocolUtil.Skip(iprot, field.Type);
              break;
          }
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
      }

      public void Write(TProtocol oprot) {
        TStruct struc = new TStruct("ReceiveSearchLog_result");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

      /// <summary>
      /// Prints just the class name and brackets.
      /// </summary>
      public override string ToString() {
        StringBuilder __sb = new StringBuilder("ReceiveSearchLog_result(");
        __sb.Append(")");
        return __sb.ToString();
      }

    }

    [Serializable]
    public partial class ReceiveBrowseLog_args : TBase
    {
      /// <summary>
      /// Wraps the BrowseLog sent by ReceiveBrowseLog.
      /// </summary>
      private BrowseLog _log;

      public BrowseLog Log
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
      [Serializable]
      public struct Isset {
        public bool log;
      }

      public ReceiveBrowseLog_args() {
      }

      /// <summary>
      /// A field 1 of struct type becomes a new BrowseLog through BrowseLog.Read; a second field 1
      /// would replace the first.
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
              if (field.Type == TType.Struct) {
                Log = new BrowseLog();
                Log.Read(iprot);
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
      /// Emits field 1 only when Log is flagged and non-null, then the Stop marker.
      /// </summary>
      public void Write(TProtocol oprot) {
        TStruct struc = new TStruct("ReceiveBrowseLog_args");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        if (Log != null && __isset.log) {
          field.Name = "log";
          field.Type = TType.Struct;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          Log.Write(oprot);
          oprot.WriteFieldEnd();
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

      /// <summary>
      /// Includes the BrowseLog's own text form.
      /// </summary>
      public override string ToString() {
        StringBuilder __sb = new StringBuilder("ReceiveBrowseLog_args(");
        __sb.Append("Log: ");
        __sb.Append(Log);
        __sb.Append(")");
        return __sb.ToString();
      }

    }

    [Serializable]
    public partial class ReceiveBrowseLog_result : TBase
    {


      /// <summary>
      /// No flags: the browse reply carries no values.
      /// </summary>
      public Isset __isset;
      [Serializable]
      public struct Isset {
      }

      public ReceiveBrowseLog_result() {
      }

      /// <summary>
      /// Unknown reply fields are skipped, not rejected.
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
            default: 
              TProtocolUtil.Skip(iprot, field.Type);
              break;
          }
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
      }

      /// <summary>
      /// Writes an empty reply struct.
      /// </summary>
      public void Write(TProtocol oprot) {
        TStruct struc = new TStruct("ReceiveBrowseLog_result");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

      public override string ToString() {
        StringBuilder __sb = new StringBuilder("ReceiveBrowseLog_result(");
        __sb.Append(")");
        return __sb.ToString();
      }

    }

    [Serializable]
    public partial class ReceiveCollectLog_args : TBase
    {
      /// <summary>
      /// Carries the CollectLog for ReceiveCollectLog.
      /// </summary>
      private CollectLog _log;

      public CollectLog Log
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
      [Serializable]
      public struct Isset {
        public bool log;
      }

      public ReceiveCollectLog_args() {
      }

      /// <summary>
      /// Only ID 1 of struct type is read as a CollectLog; everything else is skipped.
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
              if (field.Type == TType.Struct) {
                Log = new CollectLog();
                Log.Read(iprot);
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
      /// Serialises the single argument on the client side.
      /// </summary>
      public void Write(TProtocol oprot) {
        TStruct struc = new TStruct("ReceiveCollectLog_args");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        if (Log != null && __isset.log) {
          field.Name = "log";
          field.Type = TType.Struct;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          Log.Write(oprot);
          oprot.WriteFieldEnd();
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

      public override string ToString() {
        StringBuilder __sb = new StringBuilder("ReceiveCollectLog_args(");
        __sb.Append("Log: ");
        __sb.Append(Log);
        __sb.Append(")");
        return __sb.ToString();
      }

    }

    [Serializable]
    public partial class ReceiveCollectLog_result : TBase
    {


      /// <summary>
      /// Empty, because nothing comes back from the collect call.
      /// </summary>
      public Isset __isset;
      [Serializable]
      public struct Isset {
      }

      public ReceiveCollectLog_result() {
      }

      /// <summary>
      /// Skips whatever fields the reply contains until Stop.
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
            default: 
              TProtocolUtil.Skip(iprot, field.Type);
              break;
          }
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
      }

      /// <summary>
      /// Writes nothing but the struct frame and the Stop marker.
      /// </summary>
      public void Write(TProtocol oprot) {
        TStruct struc = new TStruct("ReceiveCollectLog_result");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

      public override string ToString() {
        StringBuilder __sb = new StringBuilder("ReceiveCollectLog_result(");
        __sb.Append(")");
        return __sb.ToString();
      }

    }

    [Serializable]
    public partial class ReceiveEpisodeDownLog_args : TBase
    {
      /// <summary>
      /// The episode download log argument.
      /// </summary>
      private EpisodeDownLog _log;

      public EpisodeDownLog Log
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
      [Serializable]
      public struct Isset {
        public bool log;
      }

      public ReceiveEpisodeDownLog_args() {
      }

      /// <summary>
      /// A struct in field 1 is read as a new EpisodeDownLog; other IDs or types are skipped.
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
              if (field.Type == TType.Struct) {
                Log = new EpisodeDownLog();
                Log.Read(iprot);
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
      /// Writes field 1 only if Log is flagged and non-null.
      /// </summary>
      public void Write(TProtocol oprot) {
        TStruct struc = new TStruct("ReceiveEpisodeDownLog_args");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        if (Log != null && __isset.log) {
          field.Name = "log";
          field.Type = TType.Struct;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          Log.Write(oprot);
          oprot.WriteFieldEnd();
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

      public override string ToString() {
        StringBuilder __sb = new StringBuilder("ReceiveEpisodeDownLog_args(");
        __sb.Append("Log: ");
        __sb.Append(Log);
        __sb.Append(")");
        return __sb.ToString();
      }

    }

    [Serializable]
    public partial class ReceiveEpisodeDownLog_result : TBase
    {


      /// <summary>
      /// The episode download call returns nothing to flag.
      /// </summary>
      public Isset __isset;
      [Serializable]
      public struct Isset {
      }

      public ReceiveEpisodeDownLog_result() {
      }

      /// <summary>
      /// Reads past the reply body without storing anything.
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
            default: 
              TProtocolUtil.Skip(iprot, field.Type);
              break;
          }
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
      }

      /// <summary>
      /// Writes an empty struct for the reply.
      /// </summary>
      public void Write(TProtocol oprot) {
        TStruct struc = new TStruct("ReceiveEpisodeDownLog_result");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

      public override string ToString() {
        StringBuilder __sb = new StringBuilder("ReceiveEpisodeDownLog_result(");
        __sb.Append(")");
        return __sb.ToString();
      }

    }

    [Serializable]
    public partial class ReceiveWelreZaLog_args : TBase
    {
      /// <summary>
      /// The WelreZaLog argument of ReceiveWelreZaLog.
      /// </summary>
      private WelreZaLog _log;

      public WelreZaLog Log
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
      [Serializable]
      public struct Isset {
        public bool log;
      }

      public ReceiveWelreZaLog_args() {
      }

      /// <summary>
      /// Turns field 1, if it is a struct, into a new WelreZaLog; other fields are skipped.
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
              if (field.Type == TType.Struct) {
                Log = new WelreZaLog();
                Log.Read(iprot);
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
      /// Leaves the log out if it is null, giving an args struct with only the Stop marker.
      /// </summary>
      public void Write(TProtocol oprot) {
        TStruct struc = new TStruct("ReceiveWelreZaLog_args");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        if (Log != null && __isset.log) {
          field.Name = "log";
          field.Type = TType.Struct;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          Log.Write(oprot);
          oprot.WriteFieldEnd();
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

      public override string ToString() {
        StringBuilder __sb = new StringBuilder("ReceiveWelreZaLog_args(");
        __sb.Append("Log: ");
        __sb.Append(Log);
        __sb.Append(")");
        return __sb.ToString();
      }

    }

    [Serializable]
    public partial class ReceiveWelreZaLog_result : TBase
    {


      /// <summary>
      /// There is nothing to flag for this reply.
      /// </summary>
      public Isset __isset;
      [Serializable]
      public struct Isset {
      }

      public ReceiveWelreZaLog_result() {
      }

      /// <summary>
      /// The reply reader skips every field up to Stop.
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
            default: 
              TProtocolUtil.Skip(iprot, field.Type);
              break;
          }
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
      }

      /// <summary>
      /// Writes only the Stop marker inside the struct.
      /// </summary>
      public void Write(TProtocol oprot) {
        TStruct struc = new TStruct("ReceiveWelreZaLog_result");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

      public override string ToString() {
        StringBuilder __sb = new StringBuilder("ReceiveWelreZaLog_result(");
        __sb.Append(")");
        return __sb.ToString();
      }

    }

    [Serializable]
    public partial class ReceiveErrorLog_args : TBase
    {
      /// <summary>
      /// The ErrorLog sent by ReceiveErrorLog.
      /// </summary>
      private ErrorLog _log;

      public ErrorLog Log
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
      [Serializable]
      public struct Isset {
        public bool log;
      }

      public ReceiveErrorLog_args() {
      }

      /// <summary>
      /// Field 1 as a struct becomes a new ErrorLog; anything else is skipped, which leaves Log
      /// null if no usable field arrived.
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
              if (field.Type == TType.Struct) {
                Log = new ErrorLog();
                Log.Read(iprot);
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
      /// Serialises the error log argument as field 1, or writes nothing when it is unset or null.
      /// </summary>
      public void Write(TProtocol oprot) {
        TStruct struc = new TStruct("ReceiveErrorLog_args");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        if (Log != null && __isset.log) {
          field.Name = "log";
          field.Type = TType.Struct;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          Log.Write(oprot);
          oprot.WriteFieldEnd();
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

      public override string ToString() {
        StringBuilder __sb = new StringBuilder("ReceiveErrorLog_args(");
        __sb.Append("Log: ");
        __sb.Append(Log);
        __sb.Append(")");
        return __sb.ToString();
      }

    }

    [Serializable]
    public partial class ReceiveErrorLog_result : TBase
    {


      /// <summary>
      /// The error log call has no result fields.
      /// </summary>
      public Isset __isset;
      [Serializable]
      public struct Isset {
      }

      public ReceiveErrorLog_result() {
      }

      /// <summary>
      /// Consumes the empty reply, skipping unexpected fields.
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
            default: 
              TProtocolUtil.Skip(iprot, field.Type);
              break;
          }
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
      }

      /// <summary>
      /// Writes the empty reply struct.
      /// </summary>
      public void Write(TProtocol oprot) {
        TStruct struc = new TStruct("ReceiveErrorLog_result");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

      /// <summary>
      /// Fixed text, as the struct has no fields.
      /// </summary>
      public override string ToString() {
        StringBuilder __sb = new StringBuilder("ReceiveErrorLog_result(");
        __sb.Append(")");
        return __sb.ToString();
      }

    }

  }
}
