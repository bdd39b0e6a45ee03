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
  public partial class Cloud {
    public partial class Client {
      /// <summary>
      /// Blocking round trip for one call: send_SendEpisodeReadHistories writes and flushes the
      /// request, then recv_SendEpisodeReadHistories waits for the next message on iprot_. Both
      /// halves use the client's shared oprot_ and iprot_, so two threads using one client at once
      /// could interleave their requests and take each other's replies.
      /// </summary>
      public Dictionary<int, bool> SendEpisodeReadHistories(Identifier auth, List<EpisodeReadHistory> episodeReadHistories)
      {
        // Returns only after the request has been flushed, so the server can already be answering
        // while recv_ starts reading.
        send_SendEpisodeReadHistories(auth, episodeReadHistories);
        return recv_SendEpisodeReadHistories();
      }

      /// <summary>
      /// Writes the request without waiting for an answer. A caller that uses this half directly
      /// must call recv_SendEpisodeReadHistories once for every send, in the same order, because
      /// nothing here ties a reply to its request.
      /// </summary>
      public void send_SendEpisodeReadHistories(Identifier auth, List<EpisodeReadHistory> episodeReadHistories)
      {
        // The name in the Call header is the key the server's Processor looks up in processMap_,
        // so it must match the registered string exactly. The server copies seqid_ into its reply
        // header.
        oprot_.WriteMessageBegin(new TMessage("SendEpisodeReadHistories", TMessageType.Call, seqid_));
        // A fresh args object per call, so no flags or values carry over from an earlier request.
        SendEpisodeReadHistories_args args = new SendEpisodeReadHistories_args();
        // Going through the property setters raises the matching __isset flags, and only flagged
        // fields are eligible to be written.
        args.Auth = auth;
        // The list is stored by reference, not copied, so changing it before args.Write runs would
        // change what is sent.
        args.EpisodeReadHistories = episodeReadHistories;
        // Serializes the argument struct body between the message begin and end markers.
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        // Pushes any buffered request bytes onto the wire; on a buffering transport, leaving this
        // out would let recv_ wait forever for a reply to a request that was never sent.
        oprot_.Transport.Flush();
      }

      /// <summary>
      /// Reads one reply and turns it into a return value or an exception. The header's name and
      /// sequence id are not compared with the request, so the reply is simply whatever message
      /// arrives next.
      /// </summary>
      public Dictionary<int, bool> recv_SendEpisodeReadHistories()
      {
        // Consumes the message header; msg is used only to tell an Exception message from a normal
        // Reply.
        TMessage msg = iprot_.ReadMessageBegin();
        // Exception messages come from the server side, for example from Processor.Process when
        // the method name is not in processMap_, and they carry a TApplicationException instead of
        // a result struct.
        if (msg.Type == TMessageType.Exception) {
          TApplicationException x = TApplicationException.Read(iprot_);
          // Reading the message end before throwing leaves iprot_ positioned after this message,
          // so the next call on the same connection starts at a clean boundary.
          iprot_.ReadMessageEnd();
          throw x;
        }
        // The result struct uses field id 0 for the return value; result.Read fills Success and
        // raises __isset.success only when field 0 arrives as a map.
        SendEpisodeReadHistories_result result = new SendEpisodeReadHistories_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        // An empty map still counts as success, because Read assigns a new dictionary before
        // looping. For example, a reply with a map header of count 0 returns an empty dictionary
        // rather than throwing.
        if (result.__isset.success) {
          return result.Success;
        }
        // Reached when the reply struct had no field 0, which is what the server writes when its
        // handler returned null, since the result's Write omits a null Success.
        throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "SendEpisodeReadHistories failed: unknown result");
      }

    }

    /// <summary>
    /// Server-side dispatcher. Each incoming message name selects a handler that decodes the
    /// matching _args struct, calls the implementation in iface_, and writes a Reply carrying the
    /// _result struct.
    /// </summary>
    public class Processor : TProcessor {
      /// <summary>
      /// Registers 20 method names, each bound to its handler. Every handler forwards to the given
      /// iface, which is stored without a null check, so a null iface only fails when the first
      /// request is handled.
      /// </summary>
      public Processor(Iface iface)
      {
        iface_ = iface;
        // Keys use the default case-sensitive string comparison and must equal the names clients
        // put in their Call headers; "FetchComicStatistics" would not match
        // "fetchComicStatistics".
        processMap_["FetchComicStatistics"] = FetchComicStatistics_Process;
        processMap_["FetchComics"] = FetchComics_Process;
        processMap_["FetchEpisodesByComicId"] = FetchEpisodesByComicId_Process;
        processMap_["FetchEpisodesByIds"] = FetchEpisodesByIds_Process;
        processMap_["FetchImages"] = FetchImages_Process;
        processMap_["FetchEpisodesCounts"] = FetchEpisodesCounts_Process;
        processMap_["FetchFavoriteComicIds"] = FetchFavoriteComicIds_Process;
        processMap_["SendFavoriteComicIds"] = SendFavoriteComicIds_Process;
        // The key is spelled with a lowercase "c" in "comic", the same as the handler and the
        // Iface method, and a client has to send exactly this spelling.
        processMap_["SendFavoritecomicIdsWithTimestamp"] = SendFavoritecomicIdsWithTimestamp_Process;
        processMap_["FetchUpdatedComicIdsWithTimestamp"] = FetchUpdatedComicIdsWithTimestamp_Process;
        processMap_["SendSubscriptionComicIds"] = SendSubscriptionComicIds_Process;
        processMap_["SendComicSubscriptionsWithTimestamp"] = SendComicSubscriptionsWithTimestamp_Process;
        processMap_["FetchComicReadHistoryIds"] = FetchComicReadHistoryIds_Process;
        processMap_["FetchComicReadHistories"] = FetchComicReadHistories_Process;
        processMap_["RemoveComicReadHistories"] = RemoveComicReadHistories_Process;
        processMap_["SendComicReadHistories"] = SendComicReadHistories_Process;
        processMap_["FetchEpisodeReadHistoryIds"] = FetchEpisodeReadHistoryIds_Process;
        processMap_["FetchEpisodeReadHistories"] = FetchEpisodeReadHistories_Process;
        processMap_["RemoveEpisodeReadHistories"] = RemoveEpisodeReadHistories_Process;
        // Last registration. Adding a remote method takes both a handler method and an entry here;
        // without the entry, Process answers the method as unknown.
        processMap_["SendEpisodeReadHistories"] = SendEpisodeReadHistories_Process;
      }

      /// <summary>
      /// Common handler signature. seqid is the request's sequence number, echoed into the reply so
      /// the caller can match it; iprot sits just after the request header, and oprot receives the
      /// reply.
      /// </summary>
      protected delegate void ProcessFunction(int seqid, TProtocol iprot, TProtocol oprot);
      /// <summary>
      /// The implementation every handler calls into; it is set once in the constructor and never
      /// replaced.
      /// </summary>
      private Iface iface_;
      /// <summary>
      /// A per-instance map filled by the constructor. It is protected so a subclass can add or
      /// replace entries after base construction.
      /// </summary>
      protected Dictionary<string, ProcessFunction> processMap_ = new Dictionary<string, ProcessFunction>();

      /// <summary>
      /// Handles exactly one message per call. It returns false only when an IOException escapes,
      /// such as a closed transport, and true otherwise, including after answering an unknown
      /// method. Exceptions of other types, whether raised by a handler or by iface_, are not
      /// caught and leave this method.
      /// </summary>
      public bool Process(TProtocol iprot, TProtocol oprot)
      {
        try
        {
          // Reads the header to learn the method name and sequence id; the argument struct that
          // follows is left for the handler to read.
          TMessage msg = iprot.ReadMessageBegin();
          ProcessFunction fn;
          // TryGetValue sets fn to null when the name is absent, which is the case tested next.
          processMap_.TryGetValue(msg.Name, out fn);
          if (fn == null) {
            // Skipping the whole argument struct and reading the message end consumes the rest of
            // the unknown request, so the next Process call starts on a message boundary.
            TProtocolUtil.Skip(iprot, TType.Struct);
            iprot.ReadMessageEnd();
            // The message text quotes the received name; a call named Foo yields "Invalid method
            // name: 'Foo'".
            TApplicationException x = new TApplicationException (TApplicationException.ExceptionType.UnknownMethod, "Invalid method name: '" + msg.Name + "'");
            // The reply has type Exception and the original sequence id, so a client's recv_
            // method takes its exception branch and throws this error.
            oprot.WriteMessageBegin(new TMessage(msg.Name, TMessageType.Exception, msg.SeqID));
            x.Write(oprot);
            oprot.WriteMessageEnd();
            oprot.Transport.Flush();
            // Returning true keeps the connection in service, because the stream is still aligned
            // after the skipped request.
            return true;
          }
          // The handler reads the arguments, calls iface_, writes the reply and flushes; anything
          // it throws is handled only by the catch below, and only if it is an IOException.
          fn( msg.SeqID, iprot, oprot);
        }
        catch (IOException)
        {
          // An I/O failure while reading or writing tells the caller this connection can no longer
          // be used.
          return false;
        }
        // Reached after a handler has completed without throwing.
        return true;
      }

      /// <summary>
      /// Handles FetchComicStatistics: decodes Auth and Ids, calls the implementation, and replies.
      /// Arguments the client left out stay null and reach iface_ as null, since nothing here
      /// checks __isset.
      /// </summary>
      public void FetchComicStatistics_Process(int seqid, TProtocol iprot, TProtocol oprot)
      {
        FetchComicStatistics_args args = new FetchComicStatistics_args();
        args.Read(iprot);
        // Ending the request message before calling iface_ means the request is fully consumed
        // even if the implementation takes long or writes nothing.
        iprot.ReadMessageEnd();
        FetchComicStatistics_result result = new FetchComicStatistics_result();
        // Assigning through Success raises __isset.success even when iface_ returns null. The
        // result's Write then still omits the null map, and the client reports MissingResult.
        result.Success = iface_.FetchComicStatistics(args.Auth, args.Ids);
        // Reply header: the same method name and the request's seqid, followed by the result
        // struct.
        oprot.WriteMessageBegin(new TMessage("FetchComicStatistics", TMessageType.Reply, seqid)); 
        result.Write(oprot);
        oprot.WriteMessageEnd();
        // Flushing sends the reply at once; without it, a buffered transport could hold the answer
        // while the client waits.
        oprot.Transport.Flush();
      }

      /// <summary>
      /// Handles FetchComics in the same read, call, reply sequence. Ids is null if the client
      /// omitted field 2, and an empty list if it sent a list with a count of 0.
      /// </summary>
      public void FetchComics_Process(int seqid, TProtocol iprot, TProtocol oprot)
      {
        FetchComics_args args = new FetchComics_args();
        args.Read(iprot);
        iprot.ReadMessageEnd();
        FetchComics_result result = new FetchComics_result();
        // The returned map is serialized as is; a null list stored under any key makes the
        // result's Write throw while the reply is half written.
        result.Success = iface_.FetchComics(args.Auth, args.Ids);
        oprot.WriteMessageBegin(new TMessage("FetchComics", TMessageType.Reply, seqid)); 
        result.Write(oprot);
        oprot.WriteMessageEnd();
        oprot.Transport.Flush();
      }

      /// <summary>
      /// Handles FetchEpisodesByComicId. ComicId is an int, so a request without field 2 reaches
      /// iface_ as 0, which the implementation cannot tell apart from an explicit 0 because
      /// args.__isset is not passed along.
      /// </summary>
      public void FetchEpisodesByComicId_Process(int seqid, TProtocol iprot, TProtocol oprot)
      {
        FetchEpisodesByComicId_args args = new FetchEpisodesByComicId_args();
        args.Read(iprot);
        iprot.ReadMessageEnd();
        FetchEpisodesByComicId_result result = new FetchEpisodesByComicId_result();
        // Only Auth and ComicId are forwarded; the result is a map of Episode lists.
        result.Success = iface_.FetchEpisodesByComicId(args.Auth, args.ComicId);
        oprot.WriteMessageBegin(new TMessage("FetchEpisodesByComicId", TMessageType.Reply, seqid)); 
        result.Write(oprot);
        oprot.WriteMessageEnd();
        oprot.Transport.Flush();
      }

      /// <summary>
      /// Handles FetchEpisodesByIds. The implementation returns a two-level map, and the result's
      /// Write walks it key by key.
      /// </summary>
      public void FetchEpisodesByIds_Process(int seqid, TProtocol iprot, TProtocol oprot)
      {
        FetchEpisodesByIds_args args = new FetchEpisodesByIds_args();
        args.Read(iprot);
        iprot.ReadMessageEnd();
        FetchEpisodesByIds_result result = new FetchEpisodesByIds_result();
        // EpisodeIds keeps the order and duplicates of the wire list, because Read appends each
        // element.
        result.Success = iface_.FetchEpisodesByIds(args.Auth, args.EpisodeIds);
        oprot.WriteMessageBegin(new TMessage("FetchEpisodesByIds", TMessageType.Reply, seqid)); 
        result.Write(oprot);
        oprot.WriteMessageEnd();
        oprot.Transport.Flush();
      }

      /// <summary>
      /// Handles FetchImages for one EpisodeId; as with ComicId, a missing field 2 arrives as 0.
      /// </summary>
      public void FetchImages_Process(int seqid, TProtocol iprot, TProtocol oprot)
      {
        FetchImages_args args = new FetchImages_args();
        args.Read(iprot);
        iprot.ReadMessageEnd();
        FetchImages_result result = new FetchImages_result();
        // The reply carries a map whose values are lists of Image structs.
        result.Success = iface_.FetchImages(args.Auth, args.EpisodeId);
        oprot.WriteMessageBegin(new TMessage("FetchImages", TMessageType.Reply, seqid)); 
        result.Write(oprot);
        oprot.WriteMessageEnd();
        oprot.Transport.Flush();
      }

      /// <summary>
      /// Handles FetchEpisodesCounts: a list of comic ids in, and a map of int-to-int maps out.
      /// </summary>
      public void FetchEpisodesCounts_Process(int seqid, TProtocol iprot, TProtocol oprot)
      {
        FetchEpisodesCounts_args args = new FetchEpisodesCounts_args();
        args.Read(iprot);
        iprot.ReadMessageEnd();
        FetchEpisodesCounts_result result = new FetchEpisodesCounts_result();
        // A null inner dictionary in the returned map makes the result's Write throw when it reads
        // that entry's Count.
        result.Success = iface_.FetchEpisodesCounts(args.Auth, args.ComicIds);
        oprot.WriteMessageBegin(new TMessage("FetchEpisodesCounts", TMessageType.Reply, seqid)); 
        result.Write(oprot);
        oprot.WriteMessageEnd();
        oprot.Transport.Flush();
      }

      /// <summary>
      /// Handles FetchFavoriteComicIds, whose argument struct carries only Auth.
      /// </summary>
      public void FetchFavoriteComicIds_Process(int seqid, TProtocol iprot, TProtocol oprot)
      {
        FetchFavoriteComicIds_args args = new FetchFavoriteComicIds_args();
        args.Read(iprot);
        iprot.ReadMessageEnd();
        FetchFavoriteComicIds_result result = new FetchFavoriteComicIds_result();
        // Auth is null when the client sent no field 1; that null goes straight to the
        // implementation.
        result.Success = iface_.FetchFavoriteComicIds(args.Auth);
        oprot.WriteMessageBegin(new TMessage("FetchFavoriteComicIds", TMessageType.Reply, seqid)); 
        result.Write(oprot);
        oprot.WriteMessageEnd();
        oprot.Transport.Flush();
      }

      /// <summary>
      /// Handles SendFavoriteComicIds, passing the received int-to-bool map to the implementation
      /// and replying with the int-to-bool map it returns.
      /// </summary>
      public void SendFavoriteComicIds_Process(int seqid, TProtocol iprot, TProtocol oprot)
      {
        SendFavoriteComicIds_args args = new SendFavoriteComicIds_args();
        args.Read(iprot);
        iprot.ReadMessageEnd();
        SendFavoriteComicIds_result result = new SendFavoriteComicIds_result();
        // If the client sent the same key twice, IdFavorites holds only the later value, because
        // Read stores entries through the dictionary indexer.
        result.Success = iface_.SendFavoriteComicIds(args.Auth, args.IdFavorites);
        oprot.WriteMessageBegin(new TMessage("SendFavoriteComicIds", TMessageType.Reply, seqid)); 
        result.Write(oprot);
        oprot.WriteMessageEnd();
        oprot.Transport.Flush();
      }

      /// <summary>
      /// Handles SendFavoritecomicIdsWithTimestamp. This differs from SendFavoriteComicIds only in
      /// that the map values are ints rather than bools.
      /// </summary>
      public void SendFavoritecomicIdsWithTimestamp_Process(int seqid, TProtocol iprot, TProtocol oprot)
      {
        SendFavoritecomicIdsWithTimestamp_args args = new SendFavoritecomicIdsWithTimestamp_args();
        args.Read(iprot);
        iprot.ReadMessageEnd();
        SendFavoritecomicIdsWithTimestamp_result result = new SendFavoritecomicIdsWithTimestamp_result();
        // The method name on iface_ keeps the lowercase "c", the same spelling as the processMap_
        // key.
        result.Success = iface_.SendFavoritecomicIdsWithTimestamp(args.Auth, args.IdFavorites);
        oprot.WriteMessageBegin(new TMessage("SendFavoritecomicIdsWithTimestamp", TMessageType.Reply, seqid)); 
        result.Write(oprot);
        oprot.WriteMessageEnd();
        oprot.Transport.Flush();
      }

      /// <summary>
      /// Handles FetchUpdatedComicIdsWithTimestamp: a list of comic ids in, and a nested int map
      /// out, in the same shape as FetchEpisodesCounts.
      /// </summary>
      public void FetchUpdatedComicIdsWithTimestamp_Process(int seqid, TProtocol iprot, TProtocol oprot)
      {
        FetchUpdatedComicIdsWithTimestamp_args args = new FetchUpdatedComicIdsWithTimestamp_args();
        args.Read(iprot);
        iprot.ReadMessageEnd();
        FetchUpdatedComicIdsWithTimestamp_result result = new FetchUpdatedComicIdsWithTimestamp_result();
        // ComicIds is read as a list of I32 values; an argument field of any other wire type is
        // skipped, which leaves ComicIds null.
        result.Success = iface_.FetchUpdatedComicIdsWithTimestamp(args.Auth, args.ComicIds);
        oprot.WriteMessageBegin(new TMessage("FetchUpdatedComicIdsWithTimestamp", TMessageType.Reply, seqid)); 
        result.Write(oprot);
        oprot.WriteMessageEnd();
        oprot.Transport.Flush();
      }

      /// <summary>
      /// Handles SendSubscriptionComicIds, which sends an int-to-bool map and receives an
      /// int-to-bool map.
      /// </summary>
      public void SendSubscriptionComicIds_Process(int seqid, TProtocol iprot, TProtocol oprot)
      {
        SendSubscriptionComicIds_args args = new SendSubscriptionComicIds_args();
        args.Read(iprot);
        iprot.ReadMessageEnd();
        SendSubscriptionComicIds_result result = new SendSubscriptionComicIds_result();
        // IdSubscriptions is the dictionary built by args.Read; it is handed over without copying.
        result.Success = iface_.SendSubscriptionComicIds(args.Auth, args.IdSubscriptions);
        oprot.WriteMessageBegin(new TMessage("SendSubscriptionComicIds", TMessageType.Reply, seqid)); 
        result.Write(oprot);
        oprot.WriteMessageEnd();
        oprot.Transport.Flush();
      }

      /// <summary>
      /// Handles SendComicSubscriptionsWithTimestamp, whose argument is a list of ComicSubscription
      /// structs rather than a map.
      /// </summary>
      public void SendComicSubscriptionsWithTimestamp_Process(int seqid, TProtocol iprot, TProtocol oprot)
      {
        SendComicSubscriptionsWithTimestamp_args args = new SendComicSubscriptionsWithTimestamp_args();
        args.Read(iprot);
        iprot.ReadMessageEnd();
        SendComicSubscriptionsWithTimestamp_result result = new SendComicSubscriptionsWithTimestamp_result();
        // The list reaches the implementation in wire order, and every element is a newly read
        // ComicSubscription.
        result.Success = iface_.SendComicSubscriptionsWithTimestamp(args.Auth, args.ComicSubscriptions);
        oprot.WriteMessageBegin(new TMessage("SendComicSubscriptionsWithTimestamp", TMessageType.Reply, seqid)); 
        result.Write(oprot);
        oprot.WriteMessageEnd();
        oprot.Transport.Flush();
      }

      /// <summary>
      /// Handles FetchComicReadHistoryIds, which takes only Auth.
      /// </summary>
      public void FetchComicReadHistoryIds_Process(int seqid, TProtocol iprot, TProtocol oprot)
      {
        FetchComicReadHistoryIds_args args = new FetchComicReadHistoryIds_args();
        args.Read(iprot);
        iprot.ReadMessageEnd();
        FetchComicReadHistoryIds_result result = new FetchComicReadHistoryIds_result();
        // The implementation returns a map of int lists; the result's Write sends each list with
        // an I32 element type.
        result.Success = iface_.FetchComicReadHistoryIds(args.Auth);
        oprot.WriteMessageBegin(new TMessage("FetchComicReadHistoryIds", TMessageType.Reply, seqid)); 
        result.Write(oprot);
        oprot.WriteMessageEnd();
        oprot.Transport.Flush();
      }

      /// <summary>
      /// Handles FetchComicReadHistories for the given HistoryIds.
      /// </summary>
      public void FetchComicReadHistories_Process(int seqid, TProtocol iprot, TProtocol oprot)
      {
        FetchComicReadHistories_args args = new FetchComicReadHistories_args();
        args.Read(iprot);
        iprot.ReadMessageEnd();
        FetchComicReadHistories_result result = new FetchComicReadHistories_result();
        // The result maps each key to a list of ComicReadHistory structs.
        result.Success = iface_.FetchComicReadHistories(args.Auth, args.HistoryIds);
        oprot.WriteMessageBegin(new TMessage("FetchComicReadHistories", TMessageType.Reply, seqid)); 
        result.Write(oprot);
        oprot.WriteMessageEnd();
        oprot.Transport.Flush();
      }

      /// <summary>
      /// Handles RemoveComicReadHistories; the reply is an int-to-bool map from the implementation.
      /// </summary>
      public void RemoveComicReadHistories_Process(int seqid, TProtocol iprot, TProtocol oprot)
      {
        RemoveComicReadHistories_args args = new RemoveComicReadHistories_args();
        args.Read(iprot);
        iprot.ReadMessageEnd();
        RemoveComicReadHistories_result result = new RemoveComicReadHistories_result();
        // HistoryIds is null if the client omitted field 2, and the implementation receives that
        // null.
        result.Success = iface_.RemoveComicReadHistories(args.Auth, args.HistoryIds);
        oprot.WriteMessageBegin(new TMessage("RemoveComicReadHistories", TMessageType.Reply, seqid)); 
        result.Write(oprot);
        oprot.WriteMessageEnd();
        oprot.Transport.Flush();
      }

      /// <summary>
      /// Handles SendComicReadHistories, which passes a list of ComicReadHistory structs to the
      /// implementation.
      /// </summary>
      public void SendComicReadHistories_Process(int seqid, TProtocol iprot, TProtocol oprot)
      {
        SendComicReadHistories_args args = new SendComicReadHistories_args();
        args.Read(iprot);
        iprot.ReadMessageEnd();
        SendComicReadHistories_result result = new SendComicReadHistories_result();
        // Answers with the int-to-bool map that the implementation returns.
        result.Success = iface_.SendComicReadHistories(args.Auth, args.ComicReadHistories);
        oprot.WriteMessageBegin(new TMessage("SendComicReadHistories", TMessageType.Reply, seqid)); 
        result.Write(oprot);
        oprot.WriteMessageEnd();
        oprot.Transport.Flush();
      }

      /// <summary>
      /// Handles FetchEpisodeReadHistoryIds. Its single int argument, ComicId, defaults to 0 when
      /// the field is missing.
      /// </summary>
      public void FetchEpisodeReadHistoryIds_Process(int seqid, TProtocol iprot, TProtocol oprot)
      {
        FetchEpisodeReadHistoryIds_args args = new FetchEpisodeReadHistoryIds_args();
        args.Read(iprot);
        iprot.ReadMessageEnd();
        FetchEpisodeReadHistoryIds_result result = new FetchEpisodeReadHistoryIds_result();
        // Returns the implementation's map of int lists unchanged.
        result.Success = iface_.FetchEpisodeReadHistoryIds(args.Auth, args.ComicId);
        oprot.WriteMessageBegin(new TMessage("FetchEpisodeReadHistoryIds", TMessageType.Reply, seqid)); 
        result.Write(oprot);
        oprot.WriteMessageEnd();
        oprot.Transport.Flush();
      }

      /// <summary>
      /// Handles FetchEpisodeReadHistories for a list of history ids.
      /// </summary>
      public void FetchEpisodeReadHistories_Process(int seqid, TProtocol iprot, TProtocol oprot)
      {
        FetchEpisodeReadHistories_args args = new FetchEpisodeReadHistories_args();
        args.Read(iprot);
        iprot.ReadMessageEnd();
        FetchEpisodeReadHistories_result result = new FetchEpisodeReadHistories_result();
        // The result holds EpisodeReadHistory structs grouped in lists under int keys.
        result.Success = iface_.FetchEpisodeReadHistories(args.Auth, args.HistoryIds);
        oprot.WriteMessageBegin(new TMessage("FetchEpisodeReadHistories", TMessageType.Reply, seqid)); 
        result.Write(oprot);
        oprot.WriteMessageEnd();
        oprot.Transport.Flush();
      }

      /// <summary>
      /// Handles RemoveEpisodeReadHistories; it has the same shape as RemoveComicReadHistories.
      /// </summary>
      public void RemoveEpisodeReadHistories_Process(int seqid, TProtocol iprot, TProtocol oprot)
      {
        RemoveEpisodeReadHistories_args args = new RemoveEpisodeReadHistories_args();
        args.Read(iprot);
        iprot.ReadMessageEnd();
        RemoveEpisodeReadHistories_result result = new RemoveEpisodeReadHistories_result();
        // The implementation's int-to-bool map goes straight into the reply.
        result.Success = iface_.RemoveEpisodeReadHistories(args.Auth, args.HistoryIds);
        oprot.WriteMessageBegin(new TMessage("RemoveEpisodeReadHistories", TMessageType.Reply, seqid)); 
        result.Write(oprot);
        oprot.WriteMessageEnd();
        oprot.Transport.Flush();
      }

      /// <summary>
      /// The server half of Client.SendEpisodeReadHistories: it decodes Auth and the
      /// EpisodeReadHistory list, and replies with the int-to-bool map that recv_ returns to the
      /// caller.
      /// </summary>
      public void SendEpisodeReadHistories_Process(int seqid, TProtocol iprot, TProtocol oprot)
      {
        SendEpisodeReadHistories_args args = new SendEpisodeReadHistories_args();
        args.Read(iprot);
        iprot.ReadMessageEnd();
        SendEpisodeReadHistories_result result = new SendEpisodeReadHistories_result();
        // If this returns null, the client's recv_ throws MissingResult instead of returning null.
        result.Success = iface_.SendEpisodeReadHistories(args.Auth, args.EpisodeReadHistories);
        oprot.WriteMessageBegin(new TMessage("SendEpisodeReadHistories", TMessageType.Reply, seqid)); 
        result.Write(oprot);
        oprot.WriteMessageEnd();
        oprot.Transport.Flush();
      }

    }

    [Serializable]
    public partial class FetchComicStatistics_args : TBase
    {
      /// <summary>
      /// Backing field for Auth; stays null until assigned through the property or by Read.
      /// </summary>
      private Identifier _auth;
      /// <summary>
      /// Backing field for Ids; null means the field is absent, which is different from an empty
      /// list.
      /// </summary>
      private List<int> _ids;

      public Identifier Auth
      {
        get
        {
          return _auth;
        }
        set
        {
          // The flag is raised before the value is stored, and it is raised even for null. Write
          // also checks for null, so a null that has been assigned is still left out.
          __isset.auth = true;
          this._auth = value;
        }
      }

      public List<int> Ids
      {
        get
        {
          return _ids;
        }
        set
        {
          // The same pattern as Auth: assigning through the property is the only way a caller
          // raises __isset.ids.
          __isset.ids = true;
          this._ids = value;
        }
      }


      /// <summary>
      /// Presence flags, one per field, all false on a new instance. It is a public struct field
      /// rather than a property, so the setters modify it in place.
      /// </summary>
      public Isset __isset;
      [Serializable]
      public struct Isset {
        public bool auth;
        public bool ids;
      }

      /// <summary>
      /// Leaves both fields null and both flags false; Read or the property setters fill them
      /// afterwards.
      /// </summary>
      public FetchComicStatistics_args() {
      }

      /// <summary>
      /// Decodes one struct. It loops over fields until the Stop marker, picks a target by field
      /// id, and skips any field whose id is unknown or whose wire type does not match. Fields that
      /// never arrive keep their previous values, so reading into a reused instance does not clear
      /// them.
      /// </summary>
      public void Read (TProtocol iprot)
      {
        TField field;
        iprot.ReadStructBegin();
        while (true)
        {
          field = iprot.ReadFieldBegin();
          // Stop is the marker written by WriteFieldStop and ends the loop; nothing follows it in
          // this struct.
          if (field.Type == TType.Stop) { 
            break;
          }
          switch (field.ID)
          {
            case 1:
              // A field 1 of any type other than struct is skipped and leaves Auth unset, rather
              // than failing the whole read.
              if (field.Type == TType.Struct) {
                // A new Identifier is assigned before it is read, so the setter raises
                // __isset.auth even if the nested read throws midway.
                Auth = new Identifier();
                Auth.Read(iprot);
              } else { 
                // Skip consumes the value according to its declared type, keeping the stream
                // aligned for the next field header.
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 2:
              if (field.Type == TType.List) {
                {
                  // A fresh list replaces any earlier one, so a second field 2 in the same struct
                  // would discard the first field's elements.
                  Ids = new List<int>();
                  TList _list100 = iprot.ReadListBegin();
                  // The loop count comes from the list header; a header of (I32, 3) reads exactly
                  // three ints, and a count of 0 leaves an empty list.
                  for( int _i101 = 0; _i101 < _list100.Count; ++_i101)
                  {
                    int _elem102;
                    _elem102 = iprot.ReadI32();
                    Ids.Add(_elem102);
                  }
                  iprot.ReadListEnd();
                }
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            default: 
              // An unknown field id is skipped, so a sender with extra fields can still be
              // decoded.
              TProtocolUtil.Skip(iprot, field.Type);
              break;
          }
          // Ends every field, whether it was read or skipped, matching the ReadFieldBegin at the
          // top of the loop.
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
      }

      /// <summary>
      /// Encodes the struct as field 1, then field 2, then Stop. A field is written only when it is
      /// both flagged and non-null, so a new instance encodes as an empty struct.
      /// </summary>
      public void Write(TProtocol oprot) {
        TStruct struc = new TStruct("FetchComicStatistics_args");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        // Both conditions are needed: the flag records that the field was assigned, and the null
        // check keeps a null that was assigned out of the stream.
        if (Auth != null && __isset.auth) {
          field.Name = "auth";
          field.Type = TType.Struct;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          Auth.Write(oprot);
          oprot.WriteFieldEnd();
        }
        // When this is false, field 2 is absent and the receiver's Ids stays null.
        if (Ids != null && __isset.ids) {
          field.Name = "ids";
          field.Type = TType.List;
          field.ID = 2;
          oprot.WriteFieldBegin(field);
          {
            // The header gives the element type and count. Ids of [5, 7] writes a header of (I32,
            // 2), then 5, then 7, which Read at 451 consumes with two ReadI32 calls.
            oprot.WriteListBegin(new TList(TType.I32, Ids.Count));
            foreach (int _iter103 in Ids)
            {
              oprot.WriteI32(_iter103);
            }
            oprot.WriteListEnd();
          }
          oprot.WriteFieldEnd();
        }
        // The Stop marker ends the struct; without it the reader would take the next bytes as
        // another field header.
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

      /// <summary>
      /// Debug text only. StringBuilder.Append(object) appends nothing for null, and
      /// List&lt;int&gt;.ToString returns the type name, so Ids shows as the list type rather than
      /// its elements.
      /// </summary>
      public override string ToString() {
        StringBuilder __sb = new StringBuilder("FetchComicStatistics_args(");
        __sb.Append("Auth: ");
        __sb.Append(Auth);
        __sb.Append(",Ids: ");
        __sb.Append(Ids);
        __sb.Append(")");
        return __sb.ToString();
      }

    }

    [Serializable]
    public partial class FetchComicStatistics_result : TBase
    {
      /// <summary>
      /// The return value: int keys mapped to lists of ComicStatistics. It is null until Read sees
      /// field 0 or a caller assigns it.
      /// </summary>
      private Dictionary<int, List<ComicStatistics>> _success;

      public Dictionary<int, List<ComicStatistics>> Success
      {
        get
        {
          return _success;
        }
        set
        {
          // Raised on any assignment, including the server's assignment of a possibly null handler
          // result.
          __isset.success = true;
          this._success = value;
        }
      }


      /// <summary>
      /// A single flag, because a result struct holds only its return value.
      /// </summary>
      public Isset __isset;
      [Serializable]
      public struct Isset {
        public bool success;
      }

      /// <summary>
      /// Starts with no result; recv_ tests __isset.success after Read to tell a real answer from
      /// an empty reply.
      /// </summary>
      public FetchComicStatistics_result() {
      }

      /// <summary>
      /// Decodes a reply body in which only field id 0, the return value, is recognized. Any other
      /// field, and field 0 with a non-map type, is skipped, and __isset.success then stays false.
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
            case 0:
              if (field.Type == TType.Map) {
                {
                  // The dictionary is created before any entry is read, so even a map with a count
                  // of 0 marks the result as present.
                  Success = new Dictionary<int, List<ComicStatistics>>();
                  TMap _map104 = iprot.ReadMapBegin();
                  // The count comes from the outer map header; each pass reads one key and then
                  // its list.
                  for( int _i105 = 0; _i105 < _map104.Count; ++_i105)
                  {
                    int _key106;
                    List<ComicStatistics> _val107;
                    // The key comes before its list, which mirrors the order Write uses.
                    _key106 = iprot.ReadI32();
                    {
                      // A new list per key; it holds exactly the count from its own list header.
                      _val107 = new List<ComicStatistics>();
                      TList _list108 = iprot.ReadListBegin();
                      for( int _i109 = 0; _i109 < _list108.Count; ++_i109)
                      {
                        ComicStatistics _elem110 = new ComicStatistics();
                        _elem110 = new ComicStatistics();
                        // Each element reads its own fields from the same protocol, continuing
                        // where the list header ended.
                        _elem110.Read(iprot);
                        _val107.Add(_elem110);
                      }
                      iprot.ReadListEnd();
                    }
                    // Assignment through the indexer means a key that repeats on the wire keeps
                    // its later list instead of throwing as Add would.
                    Success[_key106] = _val107;
                  }
                  iprot.ReadMapEnd();
                }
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
      /// Writes field 0 only when the result was assigned and is non-null; otherwise the struct
      /// holds just Stop, and the client reports MissingResult.
      /// </summary>
      public void Write(TProtocol oprot) {
        TStruct struc = new TStruct("FetchComicStatistics_result");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        if (this.__isset.success) {
          if (Success != null) {
            field.Name = "Success";
            field.Type = TType.Map;
            field.ID = 0;
            oprot.WriteFieldBegin(field);
            {
              // An outer header of key type I32, value type List, and the entry count. For
              // example, {4: [a, b]} writes (I32, List, 1), then 4, then (Struct, 2), then a and
              // b.
              oprot.WriteMapBegin(new TMap(TType.I32, TType.List, Success.Count));
              // Entries are written in the dictionary's enumeration order; the reader does not
              // depend on that order because it stores each entry by key.
              foreach (int _iter111 in Success.Keys)
              {
                oprot.WriteI32(_iter111);
                {
                  // The inner header's count is taken from the list itself, so a null list stored
                  // under a key throws here, after the outer header has already been written.
                  oprot.WriteListBegin(new TList(TType.Struct, Success[_iter111].Count));
                  foreach (ComicStatistics _iter112 in Success[_iter111])
                  {
                    _iter112.Write(oprot);
                  }
                  oprot.WriteListEnd();
                }
              }
              oprot.WriteMapEnd();
            }
            oprot.WriteFieldEnd();
          }
        }
        // Closes the reply struct so the client's Read loop ends at its Stop check.
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

      /// <summary>
      /// Like the other ToString overrides, this shows the dictionary's type name, not its entries.
      /// </summary>
      public override string ToString() {
        StringBuilder __sb = new StringBuilder("FetchComicStatistics_result(");
        __sb.Append("Success: ");
        __sb.Append(Success);
        __sb.Append(")");
        return __sb.ToString();
      }

    }

    [Serializable]
    public partial class FetchComics_args : TBase
    {
      /// <summary>
      /// Auth for FetchComics, carried as field 1 with struct type.
      /// </summary>
      private Identifier _auth;
      /// <summary>
      /// Ids for FetchComics, carried as field 2 as a list of I32 values; the int meaning is
      /// defined by the server.
      /// </summary>
      private List<int> _ids;

      public Identifier Auth
      {
        get
        {
          return _auth;
        }
        set
        {
          // Raises the flag even for null; Write's null check keeps a null Auth from being sent.
          __isset.auth = true;
          this._auth = value;
        }
      }

      public List<int> Ids
      {
        get
        {
          return _ids;
        }
        set
        {
          __isset.ids = true;
          this._ids = value;
        }
      }


      public Isset __isset;
      [Serializable]
      public struct Isset {
        public bool auth;
        public bool ids;
      }

      public FetchComics_args() {
      }

      /// <summary>
      /// The same decode loop as the other argument structs: id 1 is the Identifier struct, id 2 is
      /// the int list, and any other id is skipped.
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
                Auth = new Identifier();
                Auth.Read(iprot);
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 2:
              // A field 2 with a type other than List is skipped, leaving Ids null, so the handler
              // receives null rather than an empty list.
              if (field.Type == TType.List) {
                {
                  // Replaces any earlier Ids; elements are appended in wire order, so duplicates
                  // are kept.
                  Ids = new List<int>();
                  TList _list113 = iprot.ReadListBegin();
                  for( int _i114 = 0; _i114 < _list113.Count; ++_i114)
                  {
                    int _elem115;
                    _elem115 = iprot.ReadI32();
                    Ids.Add(_elem115);
                  }
                  iprot.ReadListEnd();
                }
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
        TStruct struc = new TStruct("FetchComics_args");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        // Field 1 is written first, but Read does not depend on field order, since it dispatches
        // on the id.
        if (Auth != null && __isset.auth) {
          field.Name = "auth";
          field.Type = TType.Struct;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          Auth.Write(oprot);
          oprot.WriteFieldEnd();
        }
        // The client leaves field 2 out when Ids was never assigned or was assigned null.
        if (Ids != null && __isset.ids) {
          field.Name = "ids";
          field.Type = TType.List;
          field.ID = 2;
          oprot.WriteFieldBegin(field);
          {
            // The count in the header must equal the number of ints that follow; it comes from
            // Ids.Count, and the loop writes every element.
            oprot.WriteListBegin(new TList(TType.I32, Ids.Count));
            foreach (int _iter116 in Ids)
            {
              oprot.WriteI32(_iter116);
            }
            oprot.WriteListEnd();
          }
          oprot.WriteFieldEnd();
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

      /// <summary>
      /// Debug output only; the Identifier's own ToString decides how Auth appears.
      /// </summary>
      public override string ToString() {
        StringBuilder __sb = new StringBuilder("FetchComics_args(");
        __sb.Append("Auth: ");
        __sb.Append(Auth);
        __sb.Append(",Ids: ");
        __sb.Append(Ids);
        __sb.Append(")");
        return __sb.ToString();
      }

    }

    [Serializable]
    public partial class FetchComics_result : TBase
    {
      /// <summary>
      /// The return value for FetchComics: int keys, each with a list of Comic structs.
      /// </summary>
      private Dictionary<int, List<Comic>> _success;

      public Dictionary<int, List<Comic>> Success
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

      public FetchComics_result() {
      }

      /// <summary>
      /// Accepts only field 0 as a map; anything else leaves Success unset, and the client then
      /// throws MissingResult.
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
            case 0:
              if (field.Type == TType.Map) {
                {
                  // A new dictionary per Read, so entries from an earlier decode into the same
                  // instance are not kept.
                  Success = new Dictionary<int, List<Comic>>();
                  TMap _map117 = iprot.ReadMapBegin();
                  for( int _i118 = 0; _i118 < _map117.Count; ++_i118)
                  {
                    int _key119;
                    List<Comic> _val120;
                    _key119 = iprot.ReadI32();
                    {
                      _val120 = new List<Comic>();
                      TList _list121 = iprot.ReadListBegin();
                      for( int _i122 = 0; _i122 < _list121.Count; ++_i122)
                      {
                        // Every Comic is constructed and then filled by its own Read from the same
                        // protocol.
                        Comic _elem123 = new Comic();
                        _elem123 = new Comic();
                        _elem123.Read(iprot);
                        _val120.Add(_elem123);
                      }
                      iprot.ReadListEnd();
                    }
                    // A repeated key replaces the earlier list; for example, two entries under key
                    // 8 leave only the second list.
                    Success[_key119] = _val120;
                  }
                  iprot.ReadMapEnd();
                }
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
        TStruct struc = new TStruct("FetchComics_result");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        // The flag check comes before the null check; a Success that was assigned null writes no
        // field 0.
        if (this.__isset.success) {
          if (Success != null) {
            field.Name = "Success";
            field.Type = TType.Map;
            field.ID = 0;
            oprot.WriteFieldBegin(field);
            {
              // The outer header has I32 keys and List values; its count is the number of keys,
              // not the number of Comic structs.
              oprot.WriteMapBegin(new TMap(TType.I32, TType.List, Success.Count));
              foreach (int _iter124 in Success.Keys)
              {
                oprot.WriteI32(_iter124);
                {
                  // Each inner list header names Struct elements, and its count comes from that
                  // key's list; a null list here throws NullReferenceException.
                  oprot.WriteListBegin(new TList(TType.Struct, Success[_iter124].Count));
                  foreach (Comic _iter125 in Success[_iter124])
                  {
                    _iter125.Write(oprot);
                  }
                  oprot.WriteListEnd();
                }
              }
              oprot.WriteMapEnd();
            }
            oprot.WriteFieldEnd();
          }
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

      public override string ToString() {
        StringBuilder __sb = new StringBuilder("FetchComics_result(");
        __sb.Append("Success: ");
        __sb.Append(Success);
        __sb.Append(")");
        return __sb.ToString();
      }

    }

    [Serializable]
    public partial class FetchEpisodesByComicId_args : TBase
    {
      /// <summary>
      /// Auth for FetchEpisodesByComicId.
      /// </summary>
      private Identifier _auth;
      /// <summary>
      /// An int field defaults to 0; only __isset.comicId says whether it was assigned or received.
      /// </summary>
      private int _comicId;

      public Identifier Auth
      {
        get
        {
          return _auth;
        }
        set
        {
          __isset.auth = true;
          this._auth = value;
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
          // Setting ComicId, even to 0, raises the flag, so Write then includes field 2.
          __isset.comicId = true;
          this._comicId = value;
        }
      }


      public Isset __isset;
      [Serializable]
      public struct Isset {
        public bool auth;
        public bool comicId;
      }

      public FetchEpisodesByComicId_args() {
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
                Auth = new Identifier();
                Auth.Read(iprot);
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 2:
              // Accepts field 2 only with I32 type; any other type is skipped and ComicId stays 0
              // with its flag false.
              if (field.Type == TType.I32) {
                // Assigning through the property raises __isset.comicId, so a struct that was read
                // and then re-written keeps field 2.
                ComicId = iprot.ReadI32();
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
        TStruct struc = new TStruct("FetchEpisodesByComicId_args");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        if (Auth != null && __isset.auth) {
          field.Name = "auth";
          field.Type = TType.Struct;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          Auth.Write(oprot);
          oprot.WriteFieldEnd();
        }
        // A value type cannot be null, so only the flag decides. A new args with ComicId never
        // assigned writes just field 1, while ComicId = 0 writes field 2 with value 0.
        if (__isset.comicId) {
          field.Name = "comicId";
          field.Type = TType.I32;
          field.ID = 2;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(ComicId);
          oprot.WriteFieldEnd();
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

      public override string ToString() {
        StringBuilder __sb = new StringBuilder("FetchEpisodesByComicId_args(");
        __sb.Append("Auth: ");
        __sb.Append(Auth);
        __sb.Append(",ComicId: ");
        // Append(int) writes the number's digits; an unset ComicId prints as 0.
        __sb.Append(ComicId);
        __sb.Append(")");
        return __sb.ToString();
      }

    }

    [Serializable]
    public partial class FetchEpisodesByComicId_result : TBase
    {
      /// <summary>
      /// The return value: int keys mapped to lists of Episode structs.
      /// </summary>
      private Dictionary<int, List<Episode>> _success;

      public Dictionary<int, List<Episode>> Success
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

      public FetchEpisodesByComicId_result() {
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
              if (field.Type == TType.Map) {
                {
                  // Created before the entries are read; a map header with a count of 0 still
                  // produces a present, empty result.
                  Success = new Dictionary<int, List<Episode>>();
                  TMap _map126 = iprot.ReadMapBegin();
                  for( int _i127 = 0; _i127 < _map126.Count; ++_i127)
                  {
                    int _key128;
                    List<Episode> _val129;
                    _key128 = iprot.ReadI32();
                    {
                      _val129 = new List<Episode>();
                      TList _list130 = iprot.ReadListBegin();
                      for( int _i131 = 0; _i131 < _list130.Count; ++_i131)
                      {
                        // A new Episode is read for each list slot; list order is kept.
                        Episode _elem132 = new Episode();
                        _elem132 = new Episode();
                        _elem132.Read(iprot);
                        _val129.Add(_elem132);
                      }
                      iprot.ReadListEnd();
                    }
                    // Stored through the indexer, so a repeated key replaces the earlier list.
                    Success[_key128] = _val129;
                  }
                  iprot.ReadMapEnd();
                }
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
        TStruct struc = new TStruct("FetchEpisodesByComicId_result");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        if (this.__isset.success) {
          if (Success != null) {
            field.Name = "Success";
            field.Type = TType.Map;
            field.ID = 0;
            oprot.WriteFieldBegin(field);
            {
              // The header is (I32, List, count of keys), the same nested shape as
              // FetchComics_result with Episode elements.
              oprot.WriteMapBegin(new TMap(TType.I32, TType.List, Success.Count));
              foreach (int _iter133 in Success.Keys)
              {
                oprot.WriteI32(_iter133);
                {
                  oprot.WriteListBegin(new TList(TType.Struct, Success[_iter133].Count));
                  foreach (Episode _iter134 in Success[_iter133])
                  {
                    _iter134.Write(oprot);
                  }
                  oprot.WriteListEnd();
                }
              }
              oprot.WriteMapEnd();
            }
            oprot.WriteFieldEnd();
          }
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

      public override string ToString() {
        StringBuilder __sb = new StringBuilder("FetchEpisodesByComicId_result(");
        __sb.Append("Success: ");
        __sb.Append(Success);
        __sb.Append(")");
        return __sb.ToString();
      }

    }

    [Serializable]
    public partial class FetchEpisodesByIds_args : TBase
    {
      /// <summary>
      /// Auth for FetchEpisodesByIds.
      /// </summary>
      private Identifier _auth;
      /// <summary>
      /// The episode ids to look up, sent as field 2, a list of I32 values.
      /// </summary>
      private List<int> _episodeIds;

      public Identifier Auth
      {
        get
        {
          return _auth;
        }
        set
        {
          __isset.auth = true;
          this._auth = value;
        }
      }

      public List<int> EpisodeIds
      {
        get
        {
          return _episodeIds;
        }
        set
        {
          // The flag is raised even for null; Write's null check still keeps a null list off the
          // wire.
          __isset.episodeIds = true;
          this._episodeIds = value;
        }
      }


      public Isset __isset;
      [Serializable]
      public struct Isset {
        public bool auth;
        public bool episodeIds;
      }

      public FetchEpisodesByIds_args() {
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
                Auth = new Identifier();
                Auth.Read(iprot);
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 2:
              if (field.Type == TType.List) {
                {
                  // A new list per field 2, filled in wire order with duplicates kept.
                  EpisodeIds = new List<int>();
                  TList _list135 = iprot.ReadListBegin();
                  for( int _i136 = 0; _i136 < _list135.Count; ++_i136)
                  {
                    int _elem137;
                    _elem137 = iprot.ReadI32();
                    EpisodeIds.Add(_elem137);
                  }
                  iprot.ReadListEnd();
                }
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
        TStruct struc = new TStruct("FetchEpisodesByIds_args");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        if (Auth != null && __isset.auth) {
          field.Name = "auth";
          field.Type = TType.Struct;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          Auth.Write(oprot);
          oprot.WriteFieldEnd();
        }
        // Both checks must pass before the list is written; otherwise the receiver's EpisodeIds
        // stays null.
        if (EpisodeIds != null && __isset.episodeIds) {
          field.Name = "episodeIds";
          field.Type = TType.List;
          field.ID = 2;
          oprot.WriteFieldBegin(field);
          {
            // For example, EpisodeIds [101, 102, 103] writes (I32, 3), then the three ints.
            oprot.WriteListBegin(new TList(TType.I32, EpisodeIds.Count));
            foreach (int _iter138 in EpisodeIds)
            {
              oprot.WriteI32(_iter138);
            }
            oprot.WriteListEnd();
          }
          oprot.WriteFieldEnd();
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

      public override string ToString() {
        StringBuilder __sb = new StringBuilder("FetchEpisodesByIds_args(");
        __sb.Append("Auth: ");
        __sb.Append(Auth);
        __sb.Append(",EpisodeIds: ");
        __sb.Append(EpisodeIds);
        __sb.Append(")");
        return __sb.ToString();
      }

    }

    [Serializable]
    public partial class FetchEpisodesByIds_result : TBase
    {
      /// <summary>
      /// A two-level map: an int key leads to a dictionary of int to Episode.
      /// </summary>
      private Dictionary<int, Dictionary<int, Episode>> _success;

      public Dictionary<int, Dictionary<int, Episode>> Success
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

      public FetchEpisodesByIds_result() {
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
              if (field.Type == TType.Map) {
                {
                  // The outer dictionary is created first; each outer entry then reads its own
                  // inner map.
                  Success = new Dictionary<int, Dictionary<int, Episode>>();
                  TMap _map139 = iprot.ReadMapBegin();
                  for( int _i140 = 0; _i140 < _map139.Count; ++_i140)
                  {
                    int _key141;
                    Dictionary<int, Episode> _val142;
                    _key141 = iprot.ReadI32();
                    {
                      _val142 = new Dictionary<int, Episode>();
                      // The inner map header gives the count of (int, Episode) pairs for this
                      // outer key.
                      TMap _map143 = iprot.ReadMapBegin();
                      for( int _i144 = 0; _i144 < _map143.Count; ++_i144)
                      {
                        int _key145;
                        // The Episode instance made here is replaced before it is used; only the
                        // instance assigned next is read into and stored.
                        Episode _val146 = new Episode();
                        // The inner key is read before its Episode, matching Write at 1360 and
                        // 1361.
                        _key145 = iprot.ReadI32();
                        _val146 = new Episode();
                        _val146.Read(iprot);
                        // A repeated inner key keeps the later Episode; repeated outer keys behave
                        // the same at 1324.
                        _val142[_key145] = _val146;
                      }
                      iprot.ReadMapEnd();
                    }
                    Success[_key141] = _val142;
                  }
                  iprot.ReadMapEnd();
                }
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
        TStruct struc = new TStruct("FetchEpisodesByIds_result");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        if (this.__isset.success) {
          if (Success != null) {
            field.Name = "Success";
            field.Type = TType.Map;
            field.ID = 0;
            oprot.WriteFieldBegin(field);
            {
              // The outer header has I32 keys and Map values. For example, {10: {101: e1, 102:
              // e2}} writes (I32, Map, 1), then 10, then (I32, Struct, 2), then 101, e1, 102, e2.
              oprot.WriteMapBegin(new TMap(TType.I32, TType.Map, Success.Count));
              foreach (int _iter147 in Success.Keys)
              {
                oprot.WriteI32(_iter147);
                {
                  // The inner count is read from the inner dictionary, so a null inner dictionary
                  // throws here.
                  oprot.WriteMapBegin(new TMap(TType.I32, TType.Struct, Success[_iter147].Count));
                  foreach (int _iter148 in Success[_iter147].Keys)
                  {
                    oprot.WriteI32(_iter148);
                    // Looks up the Episode by both keys and writes it; a null Episode value would
                    // throw at this Write call.
                    Success[_iter147][_iter148].Write(oprot);
                  }
                  oprot.WriteMapEnd();
                }
              }
              oprot.WriteMapEnd();
            }
            oprot.WriteFieldEnd();
          }
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

      public override string ToString() {
        StringBuilder __sb = new StringBuilder("FetchEpisodesByIds_result(");
        __sb.Append("Success: ");
        __sb.Append(Success);
        __sb.Append(")");
        return __sb.ToString();
      }

    }

    [Serializable]
    public partial class FetchImages_args : TBase
    {
      /// <summary>
      /// Auth for FetchImages.
      /// </summary>
      private Identifier _auth;
      /// <summary>
      /// The single episode id, sent as field 2 with I32 type; it is 0 when absent.
      /// </summary>
      private int _episodeId;

      public Identifier Auth
      {
        get
        {
          return _auth;
        }
        set
        {
          __isset.auth = true;
          this._auth = value;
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
          // Raises the flag for any assigned value, 0 included, so Write sends it.
          __isset.episodeId = true;
          this._episodeId = value;
        }
      }


      public Isset __isset;
      [Serializable]
      public struct Isset {
        public bool auth;
        public bool episodeId;
      }

      public FetchImages_args() {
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
                Auth = new Identifier();
                Auth.Read(iprot);
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 2:
              // A field 2 of the wrong type is skipped, leaving EpisodeId at 0 and its flag false.
              if (field.Type == TType.I32) {
                EpisodeId = iprot.ReadI32();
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
        TStruct struc = new TStruct("FetchImages_args");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        if (Auth != null && __isset.auth) {
          field.Name = "auth";
          field.Type = TType.Struct;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          Auth.Write(oprot);
          oprot.WriteFieldEnd();
        }
        // Written whenever the flag is set, with no null check because the value is an int.
        if (__isset.episodeId) {
          field.Name = "episodeId";
          field.Type = TType.I32;
          field.ID = 2;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(EpisodeId);
          oprot.WriteFieldEnd();
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

      public override string ToString() {
        StringBuilder __sb = new StringBuilder("FetchImages_args(");
        __sb.Append("Auth: ");
        __sb.Append(Auth);
        __sb.Append(",EpisodeId: ");
        // An unset EpisodeId prints as 0, the same as an explicit 0.
        __sb.Append(EpisodeId);
        __sb.Append(")");
        return __sb.ToString();
      }

    }

    [Serializable]
    public partial class FetchImages_result : TBase
    {
      /// <summary>
      /// The return value: int keys mapped to lists of Image structs.
      /// </summary>
      private Dictionary<int, List<Image>> _success;

      public Dictionary<int, List<Image>> Success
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

      public FetchImages_result() {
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
              if (field.Type == TType.Map) {
                {
                  // A new dictionary for each Read of field 0.
                  Success = new Dictionary<int, List<Image>>();
                  TMap _map149 = iprot.ReadMapBegin();
                  for( int _i150 = 0; _i150 < _map149.Count; ++_i150)
                  {
                    int _key151;
                    List<Image> _val152;
                    _key151 = iprot.ReadI32();
                    {
                      _val152 = new List<Image>();
                      TList _list153 = iprot.ReadListBegin();
                      for( int _i154 = 0; _i154 < _list153.Count; ++_i154)
                      {
                        // A new Image is created and then read for each list element.
                        Image _elem155 = new Image();
                        _elem155 = new Image();
                        _elem155.Read(iprot);
                        _val152.Add(_elem155);
                      }
                      iprot.ReadListEnd();
                    }
                    // Duplicate keys on the wire collapse to the last list received.
                    Success[_key151] = _val152;
                  }
                  iprot.ReadMapEnd();
                }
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
        TStruct struc = new TStruct("FetchImages_result");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        if (this.__isset.success) {
          if (Success != null) {
            field.Name = "Success";
            field.Type = TType.Map;
            field.ID = 0;
            oprot.WriteFieldBegin(field);
            {
              // The outer header has I32 keys and List values; each inner list header names Struct
              // elements.
              oprot.WriteMapBegin(new TMap(TType.I32, TType.List, Success.Count));
              foreach (int _iter156 in Success.Keys)
              {
                oprot.WriteI32(_iter156);
                {
                  // A null list under any key throws here, after earlier entries have already been
                  // written.
                  oprot.WriteListBegin(new TList(TType.Struct, Success[_iter156].Count));
                  foreach (Image _iter157 in Success[_iter156])
                  {
                    _iter157.Write(oprot);
                  }
                  oprot.WriteListEnd();
                }
              }
              oprot.WriteMapEnd();
            }
            oprot.WriteFieldEnd();
          }
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

      public override string ToString() {
        StringBuilder __sb = new StringBuilder("FetchImages_result(");
        __sb.Append("Success: ");
        __sb.Append(Success);
        __sb.Append(")");
        return __sb.ToString();
      }

    }

    [Serializable]
    public partial class FetchEpisodesCounts_args : TBase
    {
      /// <summary>
      /// Auth for FetchEpisodesCounts.
      /// </summary>
      private Identifier _auth;
      /// <summary>
      /// The comic ids to count, sent as field 2, a list of I32 values.
      /// </summary>
      private List<int> _comicIds;

      public Identifier Auth
      {
        get
        {
          return _auth;
        }
        set
        {
          __isset.auth = true;
          this._auth = value;
        }
      }

      public List<int> ComicIds
      {
        get
        {
          return _comicIds;
        }
        set
        {
          // The flag is raised even for null; Write then omits the field because of its null
          // check.
          __isset.comicIds = true;
          this._comicIds = value;
        }
      }


      public Isset __isset;
      [Serializable]
      public struct Isset {
        public bool auth;
        public bool comicIds;
      }

      public FetchEpisodesCounts_args() {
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
                Auth = new Identifier();
                Auth.Read(iprot);
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 2:
              if (field.Type == TType.List) {
                {
                  // Filled in wire order; an empty list on the wire gives an empty, non-null
                  // ComicIds.
                  ComicIds = new List<int>();
                  TList _list158 = iprot.ReadListBegin();
                  for( int _i159 = 0; _i159 < _list158.Count; ++_i159)
                  {
                    int _elem160;
                    _elem160 = iprot.ReadI32();
                    ComicIds.Add(_elem160);
                  }
                  iprot.ReadListEnd();
                }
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
        TStruct struc = new TStruct("FetchEpisodesCounts_args");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        if (Auth != null && __isset.auth) {
          field.Name = "auth";
          field.Type = TType.Struct;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          Auth.Write(oprot);
          oprot.WriteFieldEnd();
        }
        // An unassigned or null ComicIds leaves field 2 out, and the server handler receives null.
        if (ComicIds != null && __isset.comicIds) {
          field.Name = "comicIds";
          field.Type = TType.List;
          field.ID = 2;
          oprot.WriteFieldBegin(field);
          {
            oprot.WriteListBegin(new TList(TType.I32, ComicIds.Count));
            foreach (int _iter161 in ComicIds)
            {
              oprot.WriteI32(_iter161);
            }
            oprot.WriteListEnd();
          }
          oprot.WriteFieldEnd();
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

      /// <summary>
      /// Shows the list's type name rather than its ids.
      /// </summary>
      public override string ToString() {
        StringBuilder __sb = new StringBuilder("FetchEpisodesCounts_args(");
        __sb.Append("Auth: ");
        __sb.Append(Auth);
        __sb.Append(",ComicIds: ");
        __sb.Append(ComicIds);
        __sb.Append(")");
        return __sb.ToString();
      }

    }

    [Serializable]
    public partial class FetchEpisodesCounts_result : TBase
    {
      /// <summary>
      /// The return value: int keys mapped to int-to-int dictionaries.
      /// </summary>
      private Dictionary<int, Dictionary<int, int>> _success;

      public Dictionary<int, Dictionary<int, int>> Success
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

      public FetchEpisodesCounts_result() {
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
              if (field.Type == TType.Map) {
                {
                  // The outer dictionary is created once per Read of field 0.
                  Success = new Dictionary<int, Dictionary<int, int>>();
                  TMap _map162 = iprot.ReadMapBegin();
                  for( int _i163 = 0; _i163 < _map162.Count; ++_i163)
                  {
                    int _key164;
                    Dictionary<int, int> _val165;
                    _key164 = iprot.ReadI32();
                    {
                      _val165 = new Dictionary<int, int>();
                      // The inner header gives how many int pairs belong to the current outer key.
                      TMap _map166 = iprot.ReadMapBegin();
                      for( int _i167 = 0; _i167 < _map166.Count; ++_i167)
                      {
                        int _key168;
                        int _val169;
                        // Key then value, both I32; for example, the pairs (1, 12) and (2, 9)
                        // build {1: 12, 2: 9}.
                        _key168 = iprot.ReadI32();
                        _val169 = iprot.ReadI32();
                        // The indexer keeps the last value of a key that repeats on the wire.
                        _val165[_key168] = _val169;
                      }
                      iprot.ReadMapEnd();
                    }
                    Success[_key164] = _val165;
                  }
                  iprot.ReadMapEnd();
                }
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
        TStruct struc = new TStruct("FetchEpisodesCounts_result");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        if (this.__isset.success) {
          if (Success != null) {
            field.Name = "Success";
            field.Type = TType.Map;
            field.ID = 0;
            oprot.WriteFieldBegin(field);
            {
              // The outer header has I32 keys and Map values; the count is the number of outer
              // keys.
              oprot.WriteMapBegin(new TMap(TType.I32, TType.Map, Success.Count));
              foreach (int _iter170 in Success.Keys)
              {
                oprot.WriteI32(_iter170);
                {
                  // Both the inner key type and the inner value type are I32. For example, {2: {1:
                  // 12}} writes (I32, Map, 1), then 2, then (I32, I32, 1), then 1 and 12.
                  oprot.WriteMapBegin(new TMap(TType.I32, TType.I32, Success[_iter170].Count));
                  foreach (int _iter171 in Success[_iter170].Keys)
                  {
                    oprot.WriteI32(_iter171);
                    // Reads the value by both keys; a null inner dictionary would already have
                    // thrown at the Count just above.
                    oprot.WriteI32(Success[_iter170][_iter171]);
                  }
                  oprot.WriteMapEnd();
                }
              }
              oprot.WriteMapEnd();
            }
            oprot.WriteFieldEnd();
          }
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

      public override string ToString() {
        StringBuilder __sb = new StringBuilder("FetchEpisodesCounts_result(");
        __sb.Append("Success: ");
        __sb.Append(Success);
        __sb.Append(")");
        return __sb.ToString();
      }

    }

    [Serializable]
    public partial class FetchFavoriteComicIds_args : TBase
    {
      /// <summary>
      /// The only argument of FetchFavoriteComicIds.
      /// </summary>
      private Identifier _auth;

      public Identifier Auth
      {
        get
        {
          return _auth;
        }
        set
        {
          // Raises the flag for null as well; Write's null check keeps a null Auth from being
          // sent.
          __isset.auth = true;
          this._auth = value;
        }
      }


      public Isset __isset;
      [Serializable]
      public struct Isset {
        public bool auth;
      }

      public FetchFavoriteComicIds_args() {
      }

      /// <summary>
      /// With a single known field, every field id except 1 falls to the skip branch.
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
                Auth = new Identifier();
                Auth.Read(iprot);
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            // Any other field, including one with id 2, is skipped.
            default: 
              TProtocolUtil.Skip(iprot, field.Type);
              break;
          }
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
      }

      public void Write(TProtocol oprot) {
        TStruct struc = new TStruct("FetchFavoriteComicIds_args");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        // A new instance with Auth unassigned encodes as an empty struct containing only Stop.
        if (Auth != null && __isset.auth) {
          field.Name = "auth";
          field.Type = TType.Struct;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          Auth.Write(oprot);
          oprot.WriteFieldEnd();
        }
        // Every struct ends with Stop, even when no field was written.
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

      public override string ToString() {
        StringBuilder __sb = new StringBuilder("FetchFavoriteComicIds_args(");
        __sb.Append("Auth: ");
        __sb.Append(Auth);
        __sb.Append(")");
        return __sb.ToString();
      }

    }

    [Serializable]
    public partial class FetchFavoriteComicIds_result : TBase
    {
      /// <summary>
      /// The return value: int keys mapped to lists of int.
      /// </summary>
      private Dictionary<int, List<int>> _success;

      public Dictionary<int, List<int>> Success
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

      public FetchFavoriteComicIds_result() {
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
              if (field.Type == TType.Map) {
                {
                  // Created before entries are read, so an empty map on the wire still sets
                  // __isset.success.
                  Success = new Dictionary<int, List<int>>();
                  TMap _map172 = iprot.ReadMapBegin();
                  for( int _i173 = 0; _i173 < _map172.Count; ++_i173)
                  {
                    int _key174;
                    List<int> _val175;
                    _key174 = iprot.ReadI32();
                    {
                      // Each key gets a new int list, filled with the count from its list header.
                      _val175 = new List<int>();
                      TList _list176 = iprot.ReadListBegin();
                      for( int _i177 = 0; _i177 < _list176.Count; ++_i177)
                      {
                        int _elem178;
                        _elem178 = iprot.ReadI32();
                        _val175.Add(_elem178);
                      }
                      iprot.ReadListEnd();
                    }
                    // A repeated key on the wire keeps only its last list.
                    Success[_key174] = _val175;
                  }
                  iprot.ReadMapEnd();
                }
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
        TStruct struc = new TStruct("FetchFavoriteComicIds_result");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        if (this.__isset.success) {
          if (Success != null) {
            field.Name = "Success";
            field.Type = TType.Map;
            field.ID = 0;
            oprot.WriteFieldBegin(field);
            {
              // The outer header has I32 keys and List values, with one entry per dictionary key.
              oprot.WriteMapBegin(new TMap(TType.I32, TType.List, Success.Count));
              foreach (int _iter179 in Success.Keys)
              {
                oprot.WriteI32(_iter179);
                {
                  // Unlike the struct-list results, the inner list header names I32 elements. For
                  // example, {1: [5, 6]} writes (I32, List, 1), then 1, then (I32, 2), then 5 and
                  // 6.
                  oprot.WriteListBegin(new TList(TType.I32, Success[_iter179].Count));
                  foreach (int _iter180 in Success[_iter179])
                  {
                    oprot.WriteI32(_iter180);
                  }
                  oprot.WriteListEnd();
                }
              }
              oprot.WriteMapEnd();
            }
            oprot.WriteFieldEnd();
          }
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

      public override string ToString() {
        StringBuilder __sb = new StringBuilder("FetchFavoriteComicIds_result(");
        __sb.Append("Success: ");
        __sb.Append(Success);
        __sb.Append(")");
        return __sb.ToString();
      }

    }

    [Serializable]
    public partial class SendFavoriteComicIds_args : TBase
    {
      /// <summary>
      /// Auth for SendFavoriteComicIds.
      /// </summary>
      private Identifier _auth;
      /// <summary>
      /// An int-to-bool map sent as field 2.
      /// </summary>
      private Dictionary<int, bool> _idFavorites;

      public Identifier Auth
      {
        get
        {
          return _auth;
        }
        set
        {
          __isset.auth = true;
          this._auth = value;
        }
      }

      public Dictionary<int, bool> IdFavorites
      {
        get
        {
          return _idFavorites;
        }
        set
        {
          // Raises the flag even for null; a null map then writes nothing for field 2.
          __isset.idFavorites = true;
          this._idFavorites = value;
        }
      }


      public Isset __isset;
      [Serializable]
      public struct Isset {
        public bool auth;
        public bool idFavorites;
      }

      public SendFavoriteComicIds_args() {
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
                Auth = new Identifier();
                Auth.Read(iprot);
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 2:
              if (field.Type == TType.Map) {
                {
                  // A new dictionary replaces any earlier one before entries are added.
                  IdFavorites = new Dictionary<int, bool>();
                  TMap _map181 = iprot.ReadMapBegin();
                  for( int _i182 = 0; _i182 < _map181.Count; ++_i182)
                  {
                    int _key183;
                    bool _val184;
                    _key183 = iprot.ReadI32();
                    // Each value is read immediately after its key, the same order Write uses.
                    _val184 = iprot.ReadBool();
                    // A key sent twice keeps its later bool.
                    IdFavorites[_key183] = _val184;
                  }
                  iprot.ReadMapEnd();
                }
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
        TStruct struc = new TStruct("SendFavoriteComicIds_args");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        if (Auth != null && __isset.auth) {
          field.Name = "auth";
          field.Type = TType.Struct;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          Auth.Write(oprot);
          oprot.WriteFieldEnd();
        }
        // The map is written only when it was assigned and is non-null.
        if (IdFavorites != null && __isset.idFavorites) {
          field.Name = "idFavorites";
          field.Type = TType.Map;
          field.ID = 2;
          oprot.WriteFieldBegin(field);
          {
            // The header carries both the key and value types. For example, {3: true, 9: false}
            // writes (I32, Bool, 2), then 3, true, 9, false.
            oprot.WriteMapBegin(new TMap(TType.I32, TType.Bool, IdFavorites.Count));
            foreach (int _iter185 in IdFavorites.Keys)
            {
              oprot.WriteI32(_iter185);
              oprot.WriteBool(IdFavorites[_iter185]);
            }
            oprot.WriteMapEnd();
          }
          oprot.WriteFieldEnd();
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

      public override string ToString() {
        StringBuilder __sb = new StringBuilder("SendFavoriteComicIds_args(");
        __sb.Append("Auth: ");
        __sb.Append(Auth);
        __sb.Append(",IdFavorites: ");
        __sb.Append(IdFavorites);
        __sb.Append(")");
        return __sb.ToString();
      }

    }

    [Serializable]
    public partial class SendFavoriteComicIds_result : TBase
    {
      /// <summary>
      /// The return value: an int-to-bool map, one entry per key.
      /// </summary>
      private Dictionary<int, bool> _success;

      public Dictionary<int, bool> Success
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

      public SendFavoriteComicIds_result() {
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
              if (field.Type == TType.Map) {
                {
                  // A map with a count of 0 still gives a non-null result, so recv_-style callers
                  // receive an empty map.
                  Success = new Dictionary<int, bool>();
                  TMap _map186 = iprot.ReadMapBegin();
                  for( int _i187 = 0; _i187 < _map186.Count; ++_i187)
                  {
                    int _key188;
                    bool _val189;
                    _key188 = iprot.ReadI32();
                    _val189 = iprot.ReadBool();
                    Success[_key188] = _val189;
                  }
                  iprot.ReadMapEnd();
                }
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
        TStruct struc = new TStruct("SendFavoriteComicIds_result");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        if (this.__isset.success) {
          if (Success != null) {
            field.Name = "Success";
            field.Type = TType.Map;
            field.ID = 0;
            oprot.WriteFieldBegin(field);
            {
              // The header has I32 keys and Bool values, with the count taken from Success.
              oprot.WriteMapBegin(new TMap(TType.I32, TType.Bool, Success.Count));
              foreach (int _iter190 in Success.Keys)
              {
                oprot.WriteI32(_iter190);
                oprot.WriteBool(Success[_iter190]);
              }
              oprot.WriteMapEnd();
            }
            oprot.WriteFieldEnd();
          }
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

      public override string ToString() {
        StringBuilder __sb = new StringBuilder("SendFavoriteComicIds_result(");
        __sb.Append("Success: ");
        __sb.Append(Success);
        __sb.Append(")");
        return __sb.ToString();
      }

    }

    [Serializable]
    public partial class SendFavoritecomicIdsWithTimestamp_args : TBase
    {
      /// <summary>
      /// Auth for SendFavoritecomicIdsWithTimestamp.
      /// </summary>
      private Identifier _auth;
      /// <summary>
      /// An int-to-int map sent as field 2; unlike SendFavoriteComicIds, its values are ints, not
      /// bools.
      /// </summary>
      private Dictionary<int, int> _idFavorites;

      public Identifier Auth
      {
        get
        {
          return _auth;
        }
        set
        {
          __isset.auth = true;
          this._auth = value;
        }
      }

      public Dictionary<int, int> IdFavorites
      {
        get
        {
          return _idFavorites;
        }
        set
        {
          // The flag follows any assignment; a null map is still left out by Write.
          __isset.idFavorites = true;
          this._idFavorites = value;
        }
      }


      public Isset __isset;
      [Serializable]
      public struct Isset {
        public bool auth;
        public bool idFavorites;
      }

      public SendFavoritecomicIdsWithTimestamp_args() {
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
                Auth = new Identifier();
                Auth.Read(iprot);
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 2:
              if (field.Type == TType.Map) {
                {
                  // A fresh dictionary for each field 2 read.
                  IdFavorites = new Dictionary<int, int>();
                  TMap _map191 = iprot.ReadMapBegin();
                  for( int _i192 = 0; _i192 < _map191.Count; ++_i192)
                  {
                    int _key193;
                    int _val194;
                    _key193 = iprot.ReadI32();
                    // The value is an I32 read right after its key.
                    _val194 = iprot.ReadI32();
                    IdFavorites[_key193] = _val194;
                  }
                  iprot.ReadMapEnd();
                }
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
        TStruct struc = new TStruct("SendFavoritecomicIdsWithTimestamp_args");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        if (Auth != null && __isset.auth) {
          field.Name = "auth";
          field.Type = TType.Struct;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          Auth.Write(oprot);
          oprot.WriteFieldEnd();
        }
        if (IdFavorites != null && __isset.idFavorites) {
          field.Name = "idFavorites";
          field.Type = TType.Map;
          field.ID = 2;
          oprot.WriteFieldBegin(field);
          {
            // The header is (I32, I32, count). For example, {3: 100} writes (I32, I32, 1), then 3,
            // then 100.
            oprot.WriteMapBegin(new TMap(TType.I32, TType.I32, IdFavorites.Count));
            foreach (int _iter195 in IdFavorites.Keys)
            {
              oprot.WriteI32(_iter195);
              oprot.WriteI32(IdFavorites[_iter195]);
            }
            oprot.WriteMapEnd();
          }
          oprot.WriteFieldEnd();
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

      public override string ToString() {
        StringBuilder __sb = new StringBuilder("SendFavoritecomicIdsWithTimestamp_args(");
        __sb.Append("Auth: ");
        __sb.Append(Auth);
        __sb.Append(",IdFavorites: ");
        __sb.Append(IdFavorites);
        __sb.Append(")");
        return __sb.ToString();
      }

    }

    [Serializable]
    public partial class SendFavoritecomicIdsWithTimestamp_result : TBase
    {
      /// <summary>
      /// The return value: an int-to-bool map.
      /// </summary>
      private Dictionary<int, bool> _success;

      public Dictionary<int, bool> Success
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

      public SendFavoritecomicIdsWithTimestamp_result() {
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
              if (field.Type == TType.Map) {
                {
                  // Assigning the new dictionary raises __isset.success before any entry is read.
                  Success = new Dictionary<int, bool>();
                  TMap _map196 = iprot.ReadMapBegin();
                  for( int _i197 = 0; _i197 < _map196.Count; ++_i197)
                  {
                    int _key198;
                    bool _val199;
                    _key198 = iprot.ReadI32();
                    _val199 = iprot.ReadBool();
                    Success[_key198] = _val199;
                  }
                  iprot.ReadMapEnd();
                }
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
        TStruct struc = new TStruct("SendFavoritecomicIdsWithTimestamp_result");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        if (this.__isset.success) {
          if (Success != null) {
            field.Name = "Success";
            field.Type = TType.Map;
            field.ID = 0;
            oprot.WriteFieldBegin(field);
            {
              // Keys and bools are written in the dictionary's enumeration order.
              oprot.WriteMapBegin(new TMap(TType.I32, TType.Bool, Success.Count));
              foreach (int _iter200 in Success.Keys)
              {
                oprot.WriteI32(_iter200);
                oprot.WriteBool(Success[_iter200]);
              }
              oprot.WriteMapEnd();
            }
            oprot.WriteFieldEnd();
          }
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

      public override string ToString() {
        StringBuilder __sb = new StringBuilder("SendFavoritecomicIdsWithTimestamp_result(");
        __sb.Append("Success: ");
        __sb.Append(Success);
        __sb.Append(")");
        return __sb.ToString();
      }

    }

    [Serializable]
    public partial class FetchUpdatedComicIdsWithTimestamp_args : TBase
    {
      /// <summary>
      /// Auth for FetchUpdatedComicIdsWithTimestamp.
      /// </summary>
      private Identifier _auth;
      /// <summary>
      /// The comic ids sent as field 2, a list of I32 values.
      /// </summary>
      private List<int> _comicIds;

      public Identifier Auth
      {
        get
        {
          return _auth;
        }
        set
        {
          __isset.auth = true;
          this._auth = value;
        }
      }

      public List<int> ComicIds
      {
        get
        {
          return _comicIds;
        }
        set
        {
          // Raises the flag for null as well; Write checks for null separately.
          __isset.comicIds = true;
          this._comicIds = value;
        }
      }


      public Isset __isset;
      [Serializable]
      public struct Isset {
        public bool auth;
        public bool comicIds;
      }

      public FetchUpdatedComicIdsWithTimestamp_args() {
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
                Auth = new Identifier();
                Auth.Read(iprot);
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 2:
              if (field.Type == TType.List) {
                {
                  // Elements are kept in wire order, duplicates included.
                  ComicIds = new List<int>();
                  TList _list201 = iprot.ReadListBegin();
                  for( int _i202 = 0; _i202 < _list201.Count; ++_i202)
                  {
                    int _elem203;
                    _elem203 = iprot.ReadI32();
                    ComicIds.Add(_elem203);
                  }
                  iprot.ReadListEnd();
                }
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
        TStruct struc = new TStruct("FetchUpdatedComicIdsWithTimestamp_args");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        if (Auth != null && __isset.auth) {
          field.Name = "auth";
          field.Type = TType.Struct;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          Auth.Write(oprot);
          oprot.WriteFieldEnd();
        }
        // Field 2 is omitted when ComicIds is null or was never assigned.
        if (ComicIds != null && __isset.comicIds) {
          field.Name = "comicIds";
          field.Type = TType.List;
          field.ID = 2;
          oprot.WriteFieldBegin(field);
          {
            oprot.WriteListBegin(new TList(TType.I32, ComicIds.Count));
            foreach (int _iter204 in ComicIds)
            {
              oprot.WriteI32(_iter204);
            }
            oprot.WriteListEnd();
          }
          oprot.WriteFieldEnd();
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

      public override string ToString() {
        StringBuilder __sb = new StringBuilder("FetchUpdatedComicIdsWithTimestamp_args(");
        __sb.Append("Auth: ");
        __sb.Append(Auth);
        __sb.Append(",ComicIds: ");
        __sb.Append(ComicIds);
        __sb.Append(")");
        return __sb.ToString();
      }

    }

    [Serializable]
    public partial class FetchUpdatedComicIdsWithTimestamp_result : TBase
    {
      /// <summary>
      /// The return value: int keys mapped to int-to-int dictionaries, the same shape as
      /// FetchEpisodesCounts_result.
      /// </summary>
      private Dictionary<int, Dictionary<int, int>> _success;

      public Dictionary<int, Dictionary<int, int>> Success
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

      public FetchUpdatedComicIdsWithTimestamp_result() {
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
              if (field.Type == TType.Map) {
                {
                  Success = new Dictionary<int, Dictionary<int, int>>();
                  TMap _map205 = iprot.ReadMapBegin();
                  for( int _i206 = 0; _i206 < _map205.Count; ++_i206)
                  {
                    int _key207;
                    Dictionary<int, int> _val208;
                    _key207 = iprot.ReadI32();
                    {
                      // A new inner dictionary for each outer key.
                      _val208 = new Dictionary<int, int>();
                      TMap _map209 = iprot.ReadMapBegin();
                      for( int _i210 = 0; _i210 < _map209.Count; ++_i210)
                      {
                        int _key211;
                        int _val212;
                        _key211 = iprot.ReadI32();
                        _val212 = iprot.ReadI32();
                        // A repeated inner key keeps its last int.
                        _val208[_key211] = _val212;
                      }
                      iprot.ReadMapEnd();
                    }
                    Success[_key207] = _val208;
                  }
                  iprot.ReadMapEnd();
                }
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
        TStruct struc = new TStruct("FetchUpdatedComicIdsWithTimestamp_result");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        if (this.__isset.success) {
          if (Success != null) {
            field.Name = "Success";
            field.Type = TType.Map;
            field.ID = 0;
            oprot.WriteFieldBegin(field);
            {
              oprot.WriteMapBegin(new TMap(TType.I32, TType.Map, Success.Count));
              foreach (int _iter213 in Success.Keys)
              {
                oprot.WriteI32(_iter213);
                {
                  // The inner header has I32 keys and I32 values; a null inner dictionary throws
                  // at its Count.
                  oprot.WriteMapBegin(new TMap(TType.I32, TType.I32, Success[_iter213].Count));
                  foreach (int _iter214 in Success[_iter213].Keys)
                  {
                    oprot.WriteI32(_iter214);
                    oprot.WriteI32(Success[_iter213][_iter214]);
                  }
                  oprot.WriteMapEnd();
                }
              }
              oprot.WriteMapEnd();
            }
            oprot.WriteFieldEnd();
          }
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

      public override string ToString() {
        StringBuilder __sb = new StringBuilder("FetchUpdatedComicIdsWithTimestamp_result(");
        __sb.Append("Success: ");
        __sb.Append(Success);
        __sb.Append(")");
        return __sb.ToString();
      }

    }

    [Serializable]
    public partial class SendSubscriptionComicIds_args : TBase
    {
      /// <summary>
      /// Auth for SendSubscriptionComicIds.
      /// </summary>
      private Identifier _auth;
      /// <summary>
      /// An int-to-bool map sent as field 2.
      /// </summary>
      private Dictionary<int, bool> _idSubscriptions;

      public Identifier Auth
      {
        get
        {
          return _auth;
        }
        set
        {
          __isset.auth = true;
          this._auth = value;
        }
      }

      public Dictionary<int, bool> IdSubscriptions
      {
        get
        {
          return _idSubscriptions;
        }
        set
        {
          // The flag is raised whatever the value, null included.
          __isset.idSubscriptions = true;
          this._idSubscriptions = value;
        }
      }


      public Isset __isset;
      [Serializable]
      public struct Isset {
        public bool auth;
        public bool idSubscriptions;
      }

      public SendSubscriptionComicIds_args() {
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
                Auth = new Identifier();
                Auth.Read(iprot);
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 2:
              if (field.Type == TType.Map) {
                {
                  // A new dictionary for each field 2; entries are stored through the indexer.
                  IdSubscriptions = new Dictionary<int, bool>();
                  TMap _map215 = iprot.ReadMapBegin();
                  for( int _i216 = 0; _i216 < _map215.Count; ++_i216)
                  {
                    int _key217;
                    bool _val218;
                    _key217 = iprot.ReadI32();
                    _val218 = iprot.ReadBool();
                    // A later duplicate key overwrites an earlier one.
                    IdSubscriptions[_key217] = _val218;
                  }
                  iprot.ReadMapEnd();
                }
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
        TStruct struc = new TStruct("SendSubscriptionComicIds_args");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        if (Auth != null && __isset.auth) {
          field.Name = "auth";
          field.Type = TType.Struct;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          Auth.Write(oprot);
          oprot.WriteFieldEnd();
        }
        // A null or unassigned map sends no field 2, and the server handler receives null.
        if (IdSubscriptions != null && __isset.idSubscriptions) {
          field.Name = "idSubscriptions";
          field.Type = TType.Map;
          field.ID = 2;
          oprot.WriteFieldBegin(field);
          {
            // For example, {7: true} writes (I32, Bool, 1), then 7 and true.
            oprot.WriteMapBegin(new TMap(TType.I32, TType.Bool, IdSubscriptions.Count));
            foreach (int _iter219 in IdSubscriptions.Keys)
            {
              oprot.WriteI32(_iter219);
              oprot.WriteBool(IdSubscriptions[_iter219]);
            }
            oprot.WriteMapEnd();
          }
          oprot.WriteFieldEnd();
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

      public override string ToString() {
        StringBuilder __sb = new StringBuilder("SendSubscriptionComicIds_args(");
        __sb.Append("Auth: ");
        __sb.Append(Auth);
        __sb.Append(",IdSubscriptions: ");
        __sb.Append(IdSubscriptions);
        __sb.Append(")");
        return __sb.ToString();
      }

    }

    [Serializable]
    public partial class SendSubscriptionComicIds_result : TBase
    {
      /// <summary>
      /// The return value: an int-to-bool map.
      /// </summary>
      private Dictionary<int, bool> _success;

      public Dictionary<int, bool> Success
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

      public SendSubscriptionComicIds_result() {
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
              if (field.Type == TType.Map) {
                {
                  // Created before its entries, so even an empty map counts as a result.
                  Success = new Dictionary<int, bool>();
                  TMap _map220 = iprot.ReadMapBegin();
                  for( int _i221 = 0; _i221 < _map220.Count; ++_i221)
                  {
                    int _key222;
                    bool _val223;
                    _key222 = iprot.ReadI32();
                    _val223 = iprot.ReadBool();
                    Success[_key222] = _val223;
                  }
                  iprot.ReadMapEnd();
                }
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
        TStruct struc = new TStruct("SendSubscriptionComicIds_result");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        if (this.__isset.success) {
          if (Success != null) {
            field.Name = "Success";
            field.Type = TType.Map;
            field.ID = 0;
            oprot.WriteFieldBegin(field);
            {
              // The same header layout as the argument map: I32 keys, Bool values, and the count.
              oprot.WriteMapBegin(new TMap(TType.I32, TType.Bool, Success.Count));
              foreach (int _iter224 in Success.Keys)
              {
                oprot.WriteI32(_iter224);
                oprot.WriteBool(Success[_iter224]);
              }
              oprot.WriteMapEnd();
            }
            oprot.WriteFieldEnd();
          }
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

      public override string ToString() {
        StringBuilder __sb = new StringBuilder("SendSubscriptionComicIds_result(");
        __sb.Append("Success: ");
        __sb.Append(Success);
        __sb.Append(")");
        return __sb.ToString();
      }

    }

    [Serializable]
    public partial class SendComicSubscriptionsWithTimestamp_args : TBase
    {
      /// <summary>
      /// Auth for SendComicSubscriptionsWithTimestamp.
      /// </summary>
      private Identifier _auth;
      /// <summary>
      /// A list of ComicSubscription structs sent as field 2.
      /// </summary>
      private List<ComicSubscription> _comicSubscriptions;

      public Identifier Auth
      {
        get
        {
          return _auth;
        }
        set
        {
          __isset.auth = true;
          this._auth = value;
        }
      }

      public List<ComicSubscription> ComicSubscriptions
      {
        get
        {
          return _comicSubscriptions;
        }
        set
        {
          // The flag is raised even for null; Write then omits the list.
          __isset.comicSubscriptions = true;
          this._comicSubscriptions = value;
        }
      }


      public Isset __isset;
      [Serializable]
      public struct Isset {
        public bool auth;
        public bool comicSubscriptions;
      }

      public SendComicSubscriptionsWithTimestamp_args() {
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
                Auth = new Identifier();
                Auth.Read(iprot);
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 2:
              if (field.Type == TType.List) {
                {
                  // A new list for each field 2, holding structs in wire order.
                  ComicSubscriptions = new List<ComicSubscription>();
                  TList _list225 = iprot.ReadListBegin();
                  for( int _i226 = 0; _i226 < _list225.Count; ++_i226)
                  {
                    ComicSubscription _elem227 = new ComicSubscription();
                    // The instance assigned here replaces the one created on the line above; this
                    // second instance is the one that is read and added.
                    _elem227 = new ComicSubscription();
                    // Each ComicSubscription reads its own fields until its own Stop marker,
                    // leaving the stream at the next element.
                    _elem227.Read(iprot);
                    ComicSubscriptions.Add(_elem227);
                  }
                  iprot.ReadListEnd();
                }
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
        TStruct struc = new TStruct("SendComicSubscriptionsWithTimestamp_args");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        if (Auth != null && __isset.auth) {
          field.Name = "auth";
          field.Type = TType.Struct;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          Auth.Write(oprot);
          oprot.WriteFieldEnd();
        }
        // The list is written only when it was assigned and is non-null.
        if (ComicSubscriptions != null && __isset.comicSubscriptions) {
          field.Name = "comicSubscriptions";
          field.Type = TType.List;
          field.ID = 2;
          oprot.WriteFieldBegin(field);
          {
            // The element type is Struct and the count comes from ComicSubscriptions.Count; two
            // subscriptions write (Struct, 2) followed by two struct bodies.
            oprot.WriteListBegin(new TList(TType.Struct, ComicSubscriptions.Count));
            foreach (ComicSubscription _iter228 in ComicSubscriptions)
            {
              // A null element throws here, partway through the list.
              _iter228.Write(oprot);
            }
            oprot.WriteListEnd();
          }
          oprot.WriteFieldEnd();
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

      public override string ToString() {
        StringBuilder __sb = new StringBuilder("SendComicSubscriptionsWithTimestamp_args(");
        __sb.Append("Auth: ");
        __sb.Append(Auth);
        __sb.Append(",ComicSubscriptions: ");
        __sb.Append(ComicSubscriptions);
        __sb.Append(")");
        return __sb.ToString();
      }

    }

    [Serializable]
    public partial class SendComicSubscriptionsWithTimestamp_result : TBase
    {
      /// <summary>
      /// The return value: an int-to-bool map.
      /// </summary>
      private Dictionary<int, bool> _success;

      public Dictionary<int, bool> Success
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

      public SendComicSubscriptionsWithTimestamp_result() {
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
              if (field.Type == TType.Map) {
                {
                  // A map with a count of 0 still sets __isset.success, so the caller receives an
                  // empty map rather than an error.
                  Success = new Dictionary<int, bool>();
                  TMap _map229 = iprot.ReadMapBegin();
                  for( int _i230 = 0; _i230 < _map229.Count; ++_i230)
                  {
                    int _key231;
                    bool _val232;
                    _key231 = iprot.ReadI32();
                    _val232 = iprot.ReadBool();
                    Success[_key231] = _val232;
                  }
                  iprot.ReadMapEnd();
                }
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
        TStruct struc = new TStruct("SendComicSubscriptionsWithTimestamp_result");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        if (this.__isset.success) {
          if (Success != null) {
            field.Name = "Success";
            field.Type = TType.Map;
            field.ID = 0;
            oprot.WriteFieldBegin(field);
            {
              // The header has I32 keys, Bool values, and one entry per key.
              oprot.WriteMapBegin(new TMap(TType.I32, TType.Bool, Success.Count));
              foreach (int _iter233 in Success.Keys)
              {
                oprot.WriteI32(_iter233);
                oprot.WriteBool(Success[_iter233]);
              }
              oprot.WriteMapEnd();
            }
            oprot.WriteFieldEnd();
          }
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

      public override string ToString() {
        StringBuilder __sb = new StringBuilder("SendComicSubscriptionsWithTimestamp_result(");
        __sb.Append("Success: ");
        __sb.Append(Success);
        __sb.Append(")");
        return __sb.ToString();
      }

    }

    [Serializable]
    public partial class FetchComicReadHistoryIds_args : TBase
    {
      /// <summary>
      /// The only argument of FetchComicReadHistoryIds.
      /// </summary>
      private Identifier _auth;

      public Identifier Auth
      {
        get
        {
          return _auth;
        }
        set
        {
          __isset.auth = true;
          this._auth = value;
        }
      }


      public Isset __isset;
      [Serializable]
      public struct Isset {
        public bool auth;
      }

      public FetchComicReadHistoryIds_args() {
      }

      /// <summary>
      /// Recognizes field id 1 only; anything else is skipped.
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
                Auth = new Identifier();
                Auth.Read(iprot);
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
        TStruct struc = new TStruct("FetchComicReadHistoryIds_args");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        // An unassigned or null Auth gives an empty argument struct.
        if (Auth != null && __isset.auth) {
          field.Name = "auth";
          field.Type = TType.Struct;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          Auth.Write(oprot);
          oprot.WriteFieldEnd();
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

      public override string ToString() {
        StringBuilder __sb = new StringBuilder("FetchComicReadHistoryIds_args(");
        __sb.Append("Auth: ");
        __sb.Append(Auth);
        __sb.Append(")");
        return __sb.ToString();
      }

    }

    [Serializable]
    public partial class FetchComicReadHistoryIds_result : TBase
    {
      /// <summary>
      /// The return value: int keys mapped to lists of int.
      /// </summary>
      private Dictionary<int, List<int>> _success;

      public Dictionary<int, List<int>> Success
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

      public FetchComicReadHistoryIds_result() {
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
              if (field.Type == TType.Map) {
                {
                  // A new dictionary is made for each Read of field 0.
                  Success = new Dictionary<int, List<int>>();
                  TMap _map234 = iprot.ReadMapBegin();
                  for( int _i235 = 0; _i235 < _map234.Count; ++_i235)
                  {
                    int _key236;
                    List<int> _val237;
                    _key236 = iprot.ReadI32();
                    {
                      _val237 = new List<int>();
                      TList _list238 = iprot.ReadListBegin();
                      for( int _i239 = 0; _i239 < _list238.Count; ++_i239)
                      {
                        int _elem240;
                        _elem240 = iprot.ReadI32();
                        _val237.Add(_elem240);
                      }
                      iprot.ReadListEnd();
                    }
                    // A repeated key keeps its later list of ints.
                    Success[_key236] = _val237;
                  }
                  iprot.ReadMapEnd();
                }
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
        TStruct struc = new TStruct("FetchComicReadHistoryIds_result");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        if (this.__isset.success) {
          if (Success != null) {
            field.Name = "Success";
            field.Type = TType.Map;
            field.ID = 0;
            oprot.WriteFieldBegin(field);
            {
              // The outer header has I32 keys and List values.
              oprot.WriteMapBegin(new TMap(TType.I32, TType.List, Success.Count));
              foreach (int _iter241 in Success.Keys)
              {
                oprot.WriteI32(_iter241);
                {
                  // The inner lists hold I32 elements, and each count comes from that key's list;
                  // a null list throws here.
                  oprot.WriteListBegin(new TList(TType.I32, Success[_iter241].Count));
                  foreach (int _iter242 in Success[_iter241])
                  {
                    oprot.WriteI32(_iter242);
                  }
                  oprot.WriteListEnd();
                }
              }
              oprot.WriteMapEnd();
            }
            oprot.WriteFieldEnd();
          }
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

      public override string ToString() {
        StringBuilder __sb = new StringBuilder("FetchComicReadHistoryIds_result(");
        __sb.Append("Success: ");
        __sb.Append(Success);
        __sb.Append(")");
        return __sb.ToString();
      }

    }

    [Serializable]
    public partial class FetchComicReadHistories_args : TBase
    {
      /// <summary>
      /// Auth for FetchComicReadHistories.
      /// </summary>
      private Identifier _auth;
      /// <summary>
      /// The history ids to fetch, sent as field 2, a list of I32 values.
      /// </summary>
      private List<int> _historyIds;

      public Identifier Auth
      {
        get
        {
          return _auth;
        }
        set
        {
          __isset.auth = true;
          this._auth = value;
        }
      }

      public List<int> HistoryIds
      {
        get
        {
          return _historyIds;
        }
        set
        {
          // The flag is raised even for null, and Write's null check then omits the field.
          __isset.historyIds = true;
          this._historyIds = value;
        }
      }


      public Isset __isset;
      [Serializable]
      public struct Isset {
        public bool auth;
        public bool historyIds;
      }

      public FetchComicReadHistories_args() {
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
                Auth = new Identifier();
                Auth.Read(iprot);
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 2:
              if (field.Type == TType.List) {
                {
                  // Elements are appended in wire order, so repeated ids stay repeated.
                  HistoryIds = new List<int>();
                  TList _list243 = iprot.ReadListBegin();
                  for( int _i244 = 0; _i244 < _list243.Count; ++_i244)
                  {
                    int _elem245;
                    _elem245 = iprot.ReadI32();
                    HistoryIds.Add(_elem245);
                  }
                  iprot.ReadListEnd();
                }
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
        TStruct struc = new TStruct("FetchComicReadHistories_args");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        if (Auth != null && __isset.auth) {
          field.Name = "auth";
          field.Type = TType.Struct;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          Auth.Write(oprot);
          oprot.WriteFieldEnd();
        }
        // Field 2 is written only for a non-null list that was assigned through the property.
        if (HistoryIds != null && __isset.historyIds) {
          field.Name = "historyIds";
          field.Type = TType.List;
          field.ID = 2;
          oprot.WriteFieldBegin(field);
          {
            // For example, HistoryIds [1, 2] writes (I32, 2), then 1 and 2.
            oprot.WriteListBegin(new TList(TType.I32, HistoryIds.Count));
            foreach (int _iter246 in HistoryIds)
            {
              oprot.WriteI32(_iter246);
            }
            oprot.WriteListEnd();
          }
          oprot.WriteFieldEnd();
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

      public override string ToString() {
        StringBuilder __sb = new StringBuilder("FetchComicReadHistories_args(");
        __sb.Append("Auth: ");
        __sb.Append(Auth);
        __sb.Append(",HistoryIds: ");
        __sb.Append(HistoryIds);
        __sb.Append(")");
        return __sb.ToString();
      }

    }

    [Serializable]
    public partial class FetchComicReadHistories_result : TBase
    {
      /// <summary>
      /// The return value: int keys mapped to lists of ComicReadHistory structs.
      /// </summary>
      private Dictionary<int, List<ComicReadHistory>> _success;

      public Dictionary<int, List<ComicReadHistory>> Success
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

      public FetchComicReadHistories_result() {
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
              if (field.Type == TType.Map) {
                {
                  // Created before the entries are read; an empty map still marks the result as
                  // present.
                  Success = new Dictionary<int, List<ComicReadHistory>>();
                  TMap _map247 = iprot.ReadMapBegin();
                  for( int _i248 = 0; _i248 < _map247.Count; ++_i248)
                  {
                    int _key249;
                    List<ComicReadHistory> _val250;
                    _key249 = iprot.ReadI32();
                    {
                      _val250 = new List<ComicReadHistory>();
                      TList _list251 = iprot.ReadListBegin();
                      for( int _i252 = 0; _i252 < _list251.Count; ++_i252)
                      {
                        ComicReadHistory _elem253 = new ComicReadHistory();
                        // The second construction replaces the first; the instance that is read
                        // and added is this one.
                        _elem253 = new ComicReadHistory();
                        _elem253.Read(iprot);
                        _val250.Add(_elem253);
                      }
                      iprot.ReadListEnd();
                    }
                    // A repeated key replaces its earlier list.
                    Success[_key249] = _val250;
                  }
                  iprot.ReadMapEnd();
                }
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
        TStruct struc = new TStruct("FetchComicReadHistories_result");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        if (this.__isset.success) {
          if (Success != null) {
            field.Name = "Success";
            field.Type = TType.Map;
            field.ID = 0;
            oprot.WriteFieldBegin(field);
            {
              // The outer header has I32 keys and List values; each inner list header names Struct
              // elements.
              oprot.WriteMapBegin(new TMap(TType.I32, TType.List, Success.Count));
              foreach (int _iter254 in Success.Keys)
              {
                oprot.WriteI32(_iter254);
                {
                  oprot.WriteListBegin(new TList(TType.Struct, Success[_iter254].Count));
                  foreach (ComicReadHistory _iter255 in Success[_iter254])
                  {
                    _iter255.Write(oprot);
                  }
                  oprot.WriteListEnd();
                }
              }
              oprot.WriteMapEnd();
            }
            oprot.WriteFieldEnd();
          }
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

      public override string ToString() {
        StringBuilder __sb = new StringBuilder("FetchComicReadHistories_result(");
        __sb.Append("Success: ");
        __sb.Append(Success);
        __sb.Append(")");
        return __sb.ToString();
      }

    }

    [Serializable]
    public partial class RemoveComicReadHistories_args : TBase
    {
      /// <summary>
      /// Auth for RemoveComicReadHistories.
      /// </summary>
      private Identifier _auth;
      /// <summary>
      /// The history ids to remove, sent as field 2, a list of I32 values.
      /// </summary>
      private List<int> _historyIds;

      public Identifier Auth
      {
        get
        {
          return _auth;
        }
        set
        {
          __isset.auth = true;
          this._auth = value;
        }
      }

      public List<int> HistoryIds
      {
        get
        {
          return _historyIds;
        }
        set
        {
          // The flag follows every assignment, null included.
          __isset.historyIds = true;
          this._historyIds = value;
        }
      }


      public Isset __isset;
      [Serializable]
      public struct Isset {
        public bool auth;
        public bool historyIds;
      }

      public RemoveComicReadHistories_args() {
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
                Auth = new Identifier();
                Auth.Read(iprot);
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 2:
              if (field.Type == TType.List) {
                {
                  // A new list is filled in wire order.
                  HistoryIds = new List<int>();
                  TList _list256 = iprot.ReadListBegin();
                  for( int _i257 = 0; _i257 < _list256.Count; ++_i257)
                  {
                    int _elem258;
                    _elem258 = iprot.ReadI32();
                    HistoryIds.Add(_elem258);
                  }
                  iprot.ReadListEnd();
                }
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
        TStruct struc = new TStruct("RemoveComicReadHistories_args");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        if (Auth != null && __isset.auth) {
          field.Name = "auth";
          field.Type = TType.Struct;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          Auth.Write(oprot);
          oprot.WriteFieldEnd();
        }
        // Omitted when HistoryIds is null, in which case the server handler receives null.
        if (HistoryIds != null && __isset.historyIds) {
          field.Name = "historyIds";
          field.Type = TType.List;
          field.ID = 2;
          oprot.WriteFieldBegin(field);
          {
            oprot.WriteListBegin(new TList(TType.I32, HistoryIds.Count));
            foreach (int _iter259 in HistoryIds)
            {
              oprot.WriteI32(_iter259);
            }
            oprot.WriteListEnd();
          }
          oprot.WriteFieldEnd();
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

      public override string ToString() {
        StringBuilder __sb = new StringBuilder("RemoveComicReadHistories_args(");
        __sb.Append("Auth: ");
        __sb.Append(Auth);
        __sb.Append(",HistoryIds: ");
        __sb.Append(HistoryIds);
        __sb.Append(")");
        return __sb.ToString();
      }

    }

    [Serializable]
    public partial class RemoveComicReadHistories_result : TBase
    {
      /// <summary>
      /// The return value: an int-to-bool map.
      /// </summary>
      private Dictionary<int, bool> _success;

      public Dictionary<int, bool> Success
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

      public RemoveComicReadHistories_result() {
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
              if (field.Type == TType.Map) {
                {
                  // Entries are stored through the indexer, so the last of any duplicate keys
                  // wins.
                  Success = new Dictionary<int, bool>();
                  TMap _map260 = iprot.ReadMapBegin();
                  for( int _i261 = 0; _i261 < _map260.Count; ++_i261)
                  {
                    int _key262;
                    bool _val263;
                    _key262 = iprot.ReadI32();
                    _val263 = iprot.ReadBool();
                    Success[_key262] = _val263;
                  }
                  iprot.ReadMapEnd();
                }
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
        TStruct struc = new TStruct("RemoveComicReadHistories_result");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        if (this.__isset.success) {
          if (Success != null) {
            field.Name = "Success";
            field.Type = TType.Map;
            field.ID = 0;
            oprot.WriteFieldBegin(field);
            {
              // The header has I32 keys and Bool values, followed by the entries in enumeration
              // order.
              oprot.WriteMapBegin(new TMap(TType.I32, TType.Bool, Success.Count));
              foreach (int _iter264 in Success.Keys)
              {
                oprot.WriteI32(_iter264);
                oprot.WriteBool(Success[_iter264]);
              }
              oprot.WriteMapEnd();
            }
            oprot.WriteFieldEnd();
          }
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

      public override string ToString() {
        StringBuilder __sb = new StringBuilder("RemoveComicReadHistories_result(");
        __sb.Append("Success: ");
        __sb.Append(Success);
        __sb.Append(")");
        return __sb.ToString();
      }

    }

    [Serializable]
    public partial class SendComicReadHistories_args : TBase
    {
      /// <summary>
      /// Auth for SendComicReadHistories.
      /// </summary>
      private Identifier _auth;
      /// <summary>
      /// A list of ComicReadHistory structs sent as field 2.
      /// </summary>
      private List<ComicReadHistory> _comicReadHistories;

      public Identifier Auth
      {
        get
        {
          return _auth;
        }
        set
        {
          __isset.auth = true;
          this._auth = value;
        }
      }

      public List<ComicReadHistory> ComicReadHistories
      {
        get
        {
          return _comicReadHistories;
        }
        set
        {
          // The flag is raised even for null; Write still leaves out a null list.
          __isset.comicReadHistories = true;
          this._comicReadHistories = value;
        }
      }


      public Isset __isset;
      [Serializable]
      public struct Isset {
        public bool auth;
        public bool comicReadHistories;
      }

      public SendComicReadHistories_args() {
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
                Auth = new Identifier();
                Auth.Read(iprot);
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 2:
              if (field.Type == TType.List) {
                {
                  // A new list for each field 2, in wire order.
                  ComicReadHistories = new List<ComicReadHistory>();
                  TList _list265 = iprot.ReadListBegin();
                  for( int _i266 = 0; _i266 < _list265.Count; ++_i266)
                  {
                    ComicReadHistory _elem267 = new ComicReadHistory();
                    // The instance that is read and stored is this one; the one created on the
                    // line above is dropped.
                    _elem267 = new ComicReadHistory();
                    _elem267.Read(iprot);
                    ComicReadHistories.Add(_elem267);
                  }
                  iprot.ReadListEnd();
                }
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
        TStruct struc = new TStruct("SendComicReadHistories_args");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        if (Auth != null && __isset.auth) {
          field.Name = "auth";
          field.Type = TType.Struct;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          Auth.Write(oprot);
          oprot.WriteFieldEnd();
        }
        // Sent only when the list was assigned and is non-null.
        if (ComicReadHistories != null && __isset.comicReadHistories) {
          field.Name = "comicReadHistories";
          field.Type = TType.List;
          field.ID = 2;
          oprot.WriteFieldBegin(field);
          {
            // The element type is Struct, and the count must equal the number of struct bodies
            // that follow, which the loop guarantees by writing every element.
            oprot.WriteListBegin(new TList(TType.Struct, ComicReadHistories.Count));
            foreach (ComicReadHistory _iter268 in ComicReadHistories)
            {
              // A null element throws here after some entries have already been written.
              _iter268.Write(oprot);
            }
            oprot.WriteListEnd();
          }
          oprot.WriteFieldEnd();
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

      public override string ToString() {
        StringBuilder __sb = new StringBuilder("SendComicReadHistories_args(");
        __sb.Append("Auth: ");
        __sb.Append(Auth);
        __sb.Append(",ComicReadHistories: ");
        __sb.Append(ComicReadHistories);
        __sb.Append(")");
        return __sb.ToString();
      }

    }

    [Serializable]
    public partial class SendComicReadHistories_result : TBase
    {
      /// <summary>
      /// The return value: an int-to-bool map.
      /// </summary>
      private Dictionary<int, bool> _success;

      public Dictionary<int, bool> Success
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

      public SendComicReadHistories_result() {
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
              if (field.Type == TType.Map) {
                {
                  // A new dictionary per Read; an empty map on the wire still produces a result.
                  Success = new Dictionary<int, bool>();
                  TMap _map269 = iprot.ReadMapBegin();
                  for( int _i270 = 0; _i270 < _map269.Count; ++_i270)
                  {
                    int _key271;
                    bool _val272;
                    _key271 = iprot.ReadI32();
                    _val272 = iprot.ReadBool();
                    Success[_key271] = _val272;
                  }
                  iprot.ReadMapEnd();
                }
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
        TStruct struc = new TStruct("SendComicReadHistories_result");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        if (this.__isset.success) {
          if (Success != null) {
            field.Name = "Success";
            field.Type = TType.Map;
            field.ID = 0;
            oprot.WriteFieldBegin(field);
            {
              // The header has I32 keys and Bool values, with the count taken from Success.
              oprot.WriteMapBegin(new TMap(TType.I32, TType.Bool, Success.Count));
              foreach (int _iter273 in Success.Keys)
              {
                oprot.WriteI32(_iter273);
                oprot.WriteBool(Success[_iter273]);
              }
              oprot.WriteMapEnd();
            }
            oprot.WriteFieldEnd();
          }
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

      public override string ToString() {
        StringBuilder __sb = new StringBuilder("SendComicReadHistories_result(");
        __sb.Append("Success: ");
        __sb.Append(Success);
        __sb.Append(")");
        return __sb.ToString();
      }

    }

    [Serializable]
    public partial class FetchEpisodeReadHistoryIds_args : TBase
    {
      /// <summary>
      /// Auth for FetchEpisodeReadHistoryIds.
      /// </summary>
      private Identifier _auth;
      /// <summary>
      /// An int id; it stays 0 when field 2 is absent, and only __isset.comicId records whether it
      /// was received.
      /// </summary>
      private int _comicId;

      public Identifier Auth
      {
        get
        {
          return _auth;
        }
        set
        {
          __isset.auth = true;
          this._auth = value;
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
          // Raises the flag on any assignment, so an explicit 0 is sent.
          __isset.comicId = true;
          this._comicId = value;
        }
      }


      public Isset __isset;
      [Serializable]
      public struct Isset {
        public bool auth;
        public bool comicId;
      }

      public FetchEpisodeReadHistoryIds_args() {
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
                Auth = new Identifier();
                Auth.Read(iprot);
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 2:
              // A field 2 of any type other than I32 is skipped, leaving ComicId at 0 and its flag
              // false.
              if (field.Type == TType.I32) {
                ComicId = iprot.ReadI32();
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
        TStruct struc = new TStruct("FetchEpisodeReadHistoryIds_args");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        if (Auth != null && __isset.auth) {
          field.Name = "auth";
          field.Type = TType.Struct;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          Auth.Write(oprot);
          oprot.WriteFieldEnd();
        }
        // Written whenever the flag is set; there is nothing to check for null.
        if (__isset.comicId) {
          field.Name = "comicId";
          field.Type = TType.I32;
          field.ID = 2;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(ComicId);
          oprot.WriteFieldEnd();
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

      public override string ToString() {
        StringBuilder __sb = new StringBuilder("FetchEpisodeReadHistoryIds_args(");
        __sb.Append("Auth: ");
        __sb.Append(Auth);
        __sb.Append(",ComicId: ");
        // An unset value prints as 0.
        __sb.Append(ComicId);
        __sb.Append(")");
        return __sb.ToString();
      }

    }

    [Serializable]
    public partial class FetchEpisodeReadHistoryIds_result : TBase
    {
      /// <summary>
      /// The return value: int keys mapped to lists of int.
      /// </summary>
      private Dictionary<int, List<int>> _success;

      public Dictionary<int, List<int>> Success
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

      public FetchEpisodeReadHistoryIds_result() {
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
              if (field.Type == TType.Map) {
                {
                  // Created before the entries are read, so a count of 0 still yields a present
                  // result.
                  Success = new Dictionary<int, List<int>>();
                  TMap _map274 = iprot.ReadMapBegin();
                  for( int _i275 = 0; _i275 < _map274.Count; ++_i275)
                  {
                    int _key276;
                    List<int> _val277;
                    _key276 = iprot.ReadI32();
                    {
                      _val277 = new List<int>();
                      TList _list278 = iprot.ReadListBegin();
                      for( int _i279 = 0; _i279 < _list278.Count; ++_i279)
                      {
                        int _elem280;
                        _elem280 = iprot.ReadI32();
                        _val277.Add(_elem280);
                      }
                      iprot.ReadListEnd();
                    }
                    // Duplicate keys keep the later list.
                    Success[_key276] = _val277;
                  }
                  iprot.ReadMapEnd();
                }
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
        TStruct struc = new TStruct("FetchEpisodeReadHistoryIds_result");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        if (this.__isset.success) {
          if (Success != null) {
            field.Name = "Success";
            field.Type = TType.Map;
            field.ID = 0;
            oprot.WriteFieldBegin(field);
            {
              // The outer header has I32 keys and List values, and each inner list holds I32
              // elements.
              oprot.WriteMapBegin(new TMap(TType.I32, TType.List, Success.Count));
              foreach (int _iter281 in Success.Keys)
              {
                oprot.WriteI32(_iter281);
                {
                  oprot.WriteListBegin(new TList(TType.I32, Success[_iter281].Count));
                  foreach (int _iter282 in Success[_iter281])
                  {
                    oprot.WriteI32(_iter282);
                  }
                  oprot.WriteListEnd();
                }
              }
              oprot.WriteMapEnd();
            }
            oprot.WriteFieldEnd();
          }
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

      public override string ToString() {
        StringBuilder __sb = new StringBuilder("FetchEpisodeReadHistoryIds_result(");
        __sb.Append("Success: ");
        __sb.Append(Success);
        __sb.Append(")");
        return __sb.ToString();
      }

    }

    [Serializable]
    public partial class FetchEpisodeReadHistories_args : TBase
    {
      /// <summary>
      /// Auth for FetchEpisodeReadHistories.
      /// </summary>
      private Identifier _auth;
      /// <summary>
      /// The history ids sent as field 2, a list of I32 values.
      /// </summary>
      private List<int> _historyIds;

      public Identifier Auth
      {
        get
        {
          return _auth;
        }
        set
        {
          __isset.auth = true;
          this._auth = value;
        }
      }

      public List<int> HistoryIds
      {
        get
        {
          return _historyIds;
        }
        set
        {
          // The flag is raised even for null; Write checks for null as well.
          __isset.historyIds = true;
          this._historyIds = value;
        }
      }


      public Isset __isset;
      [Serializable]
      public struct Isset {
        public bool auth;
        public bool historyIds;
      }

      public FetchEpisodeReadHistories_args() {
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
                Auth = new Identifier();
                Auth.Read(iprot);
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 2:
              if (field.Type == TType.List) {
                {
                  // A new list filled in wire order, duplicates kept.
                  HistoryIds = new List<int>();
                  TList _list283 = iprot.ReadListBegin();
                  for( int _i284 = 0; _i284 < _list283.Count; ++_i284)
                  {
                    int _elem285;
                    _elem285 = iprot.ReadI32();
                    HistoryIds.Add(_elem285);
                  }
                  iprot.ReadListEnd();
                }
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
        TStruct struc = new TStruct("FetchEpisodeReadHistories_args");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        if (Auth != null && __isset.auth) {
          field.Name = "auth";
          field.Type = TType.Struct;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          Auth.Write(oprot);
          oprot.WriteFieldEnd();
        }
        // Field 2 is sent only for an assigned, non-null list.
        if (HistoryIds != null && __isset.historyIds) {
          field.Name = "historyIds";
          field.Type = TType.List;
          field.ID = 2;
          oprot.WriteFieldBegin(field);
          {
            oprot.WriteListBegin(new TList(TType.I32, HistoryIds.Count));
            foreach (int _iter286 in HistoryIds)
            {
              oprot.WriteI32(_iter286);
            }
            oprot.WriteListEnd();
          }
          oprot.WriteFieldEnd();
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

      public override string ToString() {
        StringBuilder __sb = new StringBuilder("FetchEpisodeReadHistories_args(");
        __sb.Append("Auth: ");
        __sb.Append(Auth);
        __sb.Append(",HistoryIds: ");
        __sb.Append(HistoryIds);
        __sb.Append(")");
        return __sb.ToString();
      }

    }

    [Serializable]
    public partial class FetchEpisodeReadHistories_result : TBase
    {
      /// <summary>
      /// The return value: int keys mapped to lists of EpisodeReadHistory structs.
      /// </summary>
      private Dictionary<int, List<EpisodeReadHistory>> _success;

      public Dictionary<int, List<EpisodeReadHistory>> Success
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

      public FetchEpisodeReadHistories_result() {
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
              if (field.Type == TType.Map) {
                {
                  // A new dictionary; assigning it raises __isset.success before any entry is
                  // read.
                  Success = new Dictionary<int, List<EpisodeReadHistory>>();
                  TMap _map287 = iprot.ReadMapBegin();
                  for( int _i288 = 0; _i288 < _map287.Count; ++_i288)
                  {
                    int _key289;
                    List<EpisodeReadHistory> _val290;
                    _key289 = iprot.ReadI32();
                    {
                      _val290 = new List<EpisodeReadHistory>();
                      TList _list291 = iprot.ReadListBegin();
                      for( int _i292 = 0; _i292 < _list291.Count; ++_i292)
                      {
                        EpisodeReadHistory _elem293 = new EpisodeReadHistory();
                        // This second instance is the one read from the stream and added to the
                        // list.
                        _elem293 = new EpisodeReadHistory();
                        _elem293.Read(iprot);
                        _val290.Add(_elem293);
                      }
                      iprot.ReadListEnd();
                    }
                    Success[_key289] = _val290;
                  }
                  iprot.ReadMapEnd();
                }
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
        TStruct struc = new TStruct("FetchEpisodeReadHistories_result");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        if (this.__isset.success) {
          if (Success != null) {
            field.Name = "Success";
            field.Type = TType.Map;
            field.ID = 0;
            oprot.WriteFieldBegin(field);
            {
              // The outer header has I32 keys and List values; each inner list header names Struct
              // elements, with counts from the lists themselves.
              oprot.WriteMapBegin(new TMap(TType.I32, TType.List, Success.Count));
              foreach (int _iter294 in Success.Keys)
              {
                oprot.WriteI32(_iter294);
                {
                  oprot.WriteListBegin(new TList(TType.Struct, Success[_iter294].Count));
                  foreach (EpisodeReadHistory _iter295 in Success[_iter294])
                  {
                    _iter295.Write(oprot);
                  }
                  oprot.WriteListEnd();
                }
              }
              oprot.WriteMapEnd();
            }
            oprot.WriteFieldEnd();
          }
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

      public override string ToString() {
        StringBuilder __sb = new StringBuilder("FetchEpisodeReadHistories_result(");
        __sb.Append("Success: ");
        __sb.Append(Success);
        __sb.Append(")");
        return __sb.ToString();
      }

    }

    [Serializable]
    public partial class RemoveEpisodeReadHistories_args : TBase
    {
      /// <summary>
      /// Auth for RemoveEpisodeReadHistories.
      /// </summary>
      private Identifier _auth;
      /// <summary>
      /// The history ids to remove, sent as field 2, a list of I32 values.
      /// </summary>
      private List<int> _historyIds;

      public Identifier Auth
      {
        get
        {
          return _auth;
        }
        set
        {
          __isset.auth = true;
          this._auth = value;
        }
      }

      public List<int> HistoryIds
      {
        get
        {
          return _historyIds;
        }
        set
        {
          // The flag follows every assignment, null included.
          __isset.historyIds = true;
          this._historyIds = value;
        }
      }


      public Isset __isset;
      [Serializable]
      public struct Isset {
        public bool auth;
        public bool historyIds;
      }

      public RemoveEpisodeReadHistories_args() {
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
                Auth = new Identifier();
                Auth.Read(iprot);
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 2:
              if (field.Type == TType.List) {
                {
                  // A new list is filled in wire order.
                  HistoryIds = new List<int>();
                  TList _list296 = iprot.ReadListBegin();
                  for( int _i297 = 0; _i297 < _list296.Count; ++_i297)
                  {
                    int _elem298;
                    _elem298 = iprot.ReadI32();
                    HistoryIds.Add(_elem298);
                  }
                  iprot.ReadListEnd();
                }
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
        TStruct struc = new TStruct("RemoveEpisodeReadHistories_args");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        if (Auth != null && __isset.auth) {
          field.Name = "auth";
          field.Type = TType.Struct;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          Auth.Write(oprot);
          oprot.WriteFieldEnd();
        }
        // When the list is null or unassigned, field 2 is absent and the handler receives null.
        if (HistoryIds != null && __isset.historyIds) {
          field.Name = "historyIds";
          field.Type = TType.List;
          field.ID = 2;
          oprot.WriteFieldBegin(field);
          {
            oprot.WriteListBegin(new TList(TType.I32, HistoryIds.Count));
            foreach (int _iter299 in HistoryIds)
            {
              oprot.WriteI32(_iter299);
            }
            oprot.WriteListEnd();
          }
          oprot.WriteFieldEnd();
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

      public override string ToString() {
        StringBuilder __sb = new StringBuilder("RemoveEpisodeReadHistories_args(");
        __sb.Append("Auth: ");
        __sb.Append(Auth);
        __sb.Append(",HistoryIds: ");
        __sb.Append(HistoryIds);
        __sb.Append(")");
        return __sb.ToString();
      }

    }

    [Serializable]
    public partial class RemoveEpisodeReadHistories_result : TBase
    {
      /// <summary>
      /// The return value: an int-to-bool map.
      /// </summary>
      private Dictionary<int, bool> _success;

      public Dictionary<int, bool> Success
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

      public RemoveEpisodeReadHistories_result() {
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
              if (field.Type == TType.Map) {
                {
                  // Entries are stored through the indexer, so a repeated key keeps its last bool.
                  Success = new Dictionary<int, bool>();
                  TMap _map300 = iprot.ReadMapBegin();
                  for( int _i301 = 0; _i301 < _map300.Count; ++_i301)
                  {
                    int _key302;
                    bool _val303;
                    _key302 = iprot.ReadI32();
                    _val303 = iprot.ReadBool();
                    Success[_key302] = _val303;
                  }
                  iprot.ReadMapEnd();
                }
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
        TStruct struc = new TStruct("RemoveEpisodeReadHistories_result");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        if (this.__isset.success) {
          if (Success != null) {
            field.Name = "Success";
            field.Type = TType.Map;
            field.ID = 0;
            oprot.WriteFieldBegin(field);
            {
              // For example, {12: true, 13: false} writes (I32, Bool, 2), then 12, true, 13,
              // false.
              oprot.WriteMapBegin(new TMap(TType.I32, TType.Bool, Success.Count));
              foreach (int _iter304 in Success.Keys)
              {
                oprot.WriteI32(_iter304);
                oprot.WriteBool(Success[_iter304]);
              }
              oprot.WriteMapEnd();
            }
            oprot.WriteFieldEnd();
          }
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

      public override string ToString() {
        StringBuilder __sb = new StringBuilder("RemoveEpisodeReadHistories_result(");
        __sb.Append("Success: ");
        __sb.Append(Success);
        __sb.Append(")");
        return __sb.ToString();
      }

    }

    // The rest of this class (Read, Write, Isset) stands in WelreZa.Cloud.cs.
    [Serializable]
    public partial class SendEpisodeReadHistories_args
    {
      /// <summary>
      /// Auth for SendEpisodeReadHistories, set by Client.send_SendEpisodeReadHistories before
      /// args.Write runs.
      /// </summary>
      private Identifier _auth;
      /// <summary>
      /// The EpisodeReadHistory list carried by the same call; the send method assigns it without
      /// copying.
      /// </summary>
      private List<EpisodeReadHistory> _episodeReadHistories;

      public Identifier Auth
      {
        get
        {
          return _auth;
        }
        set
        {
          // Raises __isset.auth for any assigned value, null included, in the same way as the
          // other argument structs.
          __isset.auth = true;
          this._auth = value;
        }
      }

      public List<EpisodeReadHistory> EpisodeReadHistories
      {
        get
        {
          return _episodeReadHistories;
        }
        set
        {
          // Raises the presence flag for the history list; the send method always assigns it, so
          // the flag is set even when the caller passes null.
          __isset.episodeReadHistories = true;
          this._episodeReadHistories = value;
        }
      }

      /// <summary>
      /// Holds the presence flags that the two setters above raise; it starts with every flag
      /// false.
      /// </summary>
      public Isset __isset;

      /// <summary>
      /// Starts with both fields null and both flags false, until the client's send method assigns
      /// them.
      /// </summary>
      public SendEpisodeReadHistories_args() {
      }
    }
  }
}
