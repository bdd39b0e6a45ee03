/*
 * Acts as the synchronous client side of a Thrift RPC service: each public operation writes one
 * call message to an output protocol and then blocks reading the matching reply from an input
 * protocol. Every operation is split into a send_ method that serialises an _args struct and
 * flushes the transport, and a recv_ method that reads either a TApplicationException or an
 * _result struct. The public wrapper simply runs send_ then recv_. All operations share the two
 * protocol fields and seqid_, so calls on one Client have to run one at a time. A reply is tied to
 * its call only by its position on the stream.
 */
using System.Collections.Generic;

namespace IxbeVo.Api.Thrift.Cloud {
  public partial class Cloud {
    public partial class Client : Iface {
      /// <summary>
      /// Uses the same protocol object for reading and writing, as when one bidirectional transport
      /// such as a socket carries both requests and replies.
      /// </summary>
      public Client(global::Thrift.Protocol.TProtocol prot) : this(prot, prot)
      {
      }

      /// <summary>
      /// Lets requests and replies travel over separate protocol objects; both are kept as given
      /// and used by every operation below.
      /// </summary>
      public Client(global::Thrift.Protocol.TProtocol iprot, global::Thrift.Protocol.TProtocol oprot)
      {
        // Every recv_ method reads from this protocol, so it must deliver replies in the same
        // order the requests were sent.
        iprot_ = iprot;
        // Every send_ method writes here and then flushes its Transport, so the protocol must
        // expose a usable Transport.
        oprot_ = oprot;
      }

      /// <summary>
      /// Shared by all recv_ methods; a reply left half-read here would corrupt the next call's
      /// read.
      /// </summary>
      protected global::Thrift.Protocol.TProtocol iprot_;
      /// <summary>
      /// Shared by all send_ methods; writing two requests concurrently on it would interleave
      /// their bytes.
      /// </summary>
      protected global::Thrift.Protocol.TProtocol oprot_;
      /// <summary>
      /// Every call message is stamped with whatever value this holds at send time; the recv_
      /// methods here do not compare it against the reply.
      /// </summary>
      protected int seqid_;

      /// <summary>
      /// Exposes the reading protocol so callers can reach its transport, for example to open or
      /// close it.
      /// </summary>
      public global::Thrift.Protocol.TProtocol InputProtocol
      {
        get { return iprot_; }
      }
      /// <summary>
      /// Exposes the writing protocol; for the one-argument constructor it is the same object as
      /// InputProtocol.
      /// </summary>
      public global::Thrift.Protocol.TProtocol OutputProtocol
      {
        get { return oprot_; }
      }


      /// <summary>
      /// Blocking round trip: the send_ call must fully write and flush before recv_ starts
      /// reading, otherwise recv_ would wait on a reply the server never got.
      /// </summary>
      public Dictionary<int, List<ComicStatistics>> FetchComicStatistics(Identifier auth, List<int> ids)
      {
        // Sends the ids list exactly as passed; duplicates or an empty list are not filtered here
        // and are left to the server.
        send_FetchComicStatistics(auth, ids);
        // Any TApplicationException from the server or from a missing result propagates straight
        // out to the caller.
        return recv_FetchComicStatistics();
      }

      /// <summary>
      /// Can be called alone for pipelining, but then exactly one recv_FetchComicStatistics must
      /// follow before any other recv_ on the same input protocol.
      /// </summary>
      public void send_FetchComicStatistics(Identifier auth, List<int> ids)
      {
        // The string is the method name the server dispatches on, so it must match the service
        // definition exactly; the C# method name has no effect on the wire.
        oprot_.WriteMessageBegin(new global::Thrift.Protocol.TMessage("FetchComicStatistics", global::Thrift.Protocol.TMessageType.Call, seqid_));
        // A fresh args struct per call keeps one call's arguments from leaking into the next.
        FetchComicStatistics_args args = new FetchComicStatistics_args();
        args.Auth = auth;
        args.Ids = ids;
        // Serialises both fields into the message body between the begin and end markers.
        args.Write(oprot_);
        // Closes the message framing; the protocol needs begin and end paired for every message.
        oprot_.WriteMessageEnd();
        // Pushes buffered bytes to the server; with a buffered or framed transport nothing is sent
        // until this runs, and recv_ would block.
        oprot_.Transport.Flush();
      }

      /// <summary>
      /// Reads exactly one reply message and either returns its success value or throws; it never
      /// returns null for a reply that was marked as set.
      /// </summary>
      public Dictionary<int, List<ComicStatistics>> recv_FetchComicStatistics()
      {
        // The message header tells whether the body is a normal result or an application
        // exception, so it must be read first.
        global::Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
        // Exception-typed replies carry a TApplicationException instead of the result struct, and
        // decoding them as a result would misread the stream.
        if (msg.Type == global::Thrift.Protocol.TMessageType.Exception) {
          // Decodes the exception body so its type and message reach the caller.
          global::Thrift.TApplicationException x = global::Thrift.TApplicationException.Read(iprot_);
          // Ends the message before throwing so the input stays on a message boundary and the next
          // call can still read its reply.
          iprot_.ReadMessageEnd();
          throw x;
        }
        // The result struct knows which fields the reply may contain and records in __isset which
        // ones arrived.
        FetchComicStatistics_result result = new FetchComicStatistics_result();
        result.Read(iprot_);
        // Finished before inspecting the result, so the stream is consumed whether the method then
        // returns or throws.
        iprot_.ReadMessageEnd();
        // Tests the isset flag, not the value, so a success field that was present is returned as
        // decoded.
        if (result.__isset.success) {
          return result.Success;
        }
        // Reached when the reply decoded cleanly but held no success field, turning an empty reply
        // into an exception of type MissingResult.
        throw new global::Thrift.TApplicationException(global::Thrift.TApplicationException.ExceptionType.MissingResult, "FetchComicStatistics failed: unknown result");
      }

      /// <summary>
      /// Same send-then-receive pattern; for example, ids [3, 7] produce one Call message named
      /// "FetchComics" carrying Auth and the list [3, 7], and the decoded map is returned.
      /// </summary>
      public Dictionary<int, List<Comic>> FetchComics(Identifier auth, List<int> ids)
      {
        send_FetchComics(auth, ids);
        return recv_FetchComics();
      }

      /// <summary>
      /// Writes the call and flushes; it does not wait for any reply.
      /// </summary>
      public void send_FetchComics(Identifier auth, List<int> ids)
      {
        // Wire name "FetchComics" must match the server's method name.
        oprot_.WriteMessageBegin(new global::Thrift.Protocol.TMessage("FetchComics", global::Thrift.Protocol.TMessageType.Call, seqid_));
        FetchComics_args args = new FetchComics_args();
        args.Auth = auth;
        args.Ids = ids;
        // The ids list reference is assigned as is, so its contents at this moment are what gets
        // serialised.
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        oprot_.Transport.Flush();
      }

      /// <summary>
      /// Reads the FetchComics reply; an exception reply or a result without success both end in a
      /// throw.
      /// </summary>
      public Dictionary<int, List<Comic>> recv_FetchComics()
      {
        global::Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == global::Thrift.Protocol.TMessageType.Exception) {
          global::Thrift.TApplicationException x = global::Thrift.TApplicationException.Read(iprot_);
          // Keeps the stream aligned before the exception leaves the method.
          iprot_.ReadMessageEnd();
          throw x;
        }
        FetchComics_result result = new FetchComics_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        // Only a reply with the success field set yields a value.
        if (result.__isset.success) {
          return result.Success;
        }
        throw new global::Thrift.TApplicationException(global::Thrift.TApplicationException.ExceptionType.MissingResult, "FetchComics failed: unknown result");
      }

      /// <summary>
      /// Takes a single comicId instead of a list; otherwise the same blocking round trip.
      /// </summary>
      public Dictionary<int, List<Episode>> FetchEpisodesByComicId(Identifier auth, int comicId)
      {
        send_FetchEpisodesByComicId(auth, comicId);
        return recv_FetchEpisodesByComicId();
      }

      /// <summary>
      /// The int comicId is written as part of the args struct, with no range check on this side.
      /// </summary>
      public void send_FetchEpisodesByComicId(Identifier auth, int comicId)
      {
        // Wire name is "FetchEpisodesByComicId".
        oprot_.WriteMessageBegin(new global::Thrift.Protocol.TMessage("FetchEpisodesByComicId", global::Thrift.Protocol.TMessageType.Call, seqid_));
        FetchEpisodesByComicId_args args = new FetchEpisodesByComicId_args();
        args.Auth = auth;
        args.ComicId = comicId;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        oprot_.Transport.Flush();
      }

      /// <summary>
      /// Returns a map of episode lists once the reply marks success as set.
      /// </summary>
      public Dictionary<int, List<Episode>> recv_FetchEpisodesByComicId()
      {
        global::Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == global::Thrift.Protocol.TMessageType.Exception) {
          global::Thrift.TApplicationException x = global::Thrift.TApplicationException.Read(iprot_);
          // Finishes the message so a following call starts at a clean boundary.
          iprot_.ReadMessageEnd();
          throw x;
        }
        FetchEpisodesByComicId_result result = new FetchEpisodesByComicId_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        if (result.__isset.success) {
          return result.Success;
        }
        // Missing success field is reported under this method's name in the exception text.
        throw new global::Thrift.TApplicationException(global::Thrift.TApplicationException.ExceptionType.MissingResult, "FetchEpisodesByComicId failed: unknown result");
      }

      /// <summary>
      /// Returns a nested map whose inner dictionaries hold Episode values keyed by int.
      /// </summary>
      public Dictionary<int, Dictionary<int, Episode>> FetchEpisodesByIds(Identifier auth, List<int> episodeIds)
      {
        send_FetchEpisodesByIds(auth, episodeIds);
        return recv_FetchEpisodesByIds();
      }

      /// <summary>
      /// episodeIds is passed through unchanged into the args struct.
      /// </summary>
      public void send_FetchEpisodesByIds(Identifier auth, List<int> episodeIds)
      {
        // Wire name is "FetchEpisodesByIds".
        oprot_.WriteMessageBegin(new global::Thrift.Protocol.TMessage("FetchEpisodesByIds", global::Thrift.Protocol.TMessageType.Call, seqid_));
        FetchEpisodesByIds_args args = new FetchEpisodesByIds_args();
        args.Auth = auth;
        args.EpisodeIds = episodeIds;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        oprot_.Transport.Flush();
      }

      /// <summary>
      /// Decodes the nested dictionary reply; its shape comes entirely from the result struct's
      /// Read.
      /// </summary>
      public Dictionary<int, Dictionary<int, Episode>> recv_FetchEpisodesByIds()
      {
        global::Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == global::Thrift.Protocol.TMessageType.Exception) {
          global::Thrift.TApplicationException x = global::Thrift.TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        FetchEpisodesByIds_result result = new FetchEpisodesByIds_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        // Success is returned only when flagged as received.
        if (result.__isset.success) {
          return result.Success;
        }
        throw new global::Thrift.TApplicationException(global::Thrift.TApplicationException.ExceptionType.MissingResult, "FetchEpisodesByIds failed: unknown result");
      }

      /// <summary>
      /// Takes one episodeId and returns lists of Image values keyed by int.
      /// </summary>
      public Dictionary<int, List<Image>> FetchImages(Identifier auth, int episodeId)
      {
        send_FetchImages(auth, episodeId);
        return recv_FetchImages();
      }

      /// <summary>
      /// Writes and flushes the FetchImages call without reading anything back.
      /// </summary>
      public void send_FetchImages(Identifier auth, int episodeId)
      {
        // Wire name is "FetchImages".
        oprot_.WriteMessageBegin(new global::Thrift.Protocol.TMessage("FetchImages", global::Thrift.Protocol.TMessageType.Call, seqid_));
        FetchImages_args args = new FetchImages_args();
        args.Auth = auth;
        args.EpisodeId = episodeId;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        oprot_.Transport.Flush();
      }

      /// <summary>
      /// Reads the FetchImages reply in the same order as the other recv_ methods: header, optional
      /// exception, result, end.
      /// </summary>
      public Dictionary<int, List<Image>> recv_FetchImages()
      {
        global::Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == global::Thrift.Protocol.TMessageType.Exception) {
          global::Thrift.TApplicationException x = global::Thrift.TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        FetchImages_result result = new FetchImages_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        if (result.__isset.success) {
          return result.Success;
        }
        // Thrown when the reply decoded without a success field.
        throw new global::Thrift.TApplicationException(global::Thrift.TApplicationException.ExceptionType.MissingResult, "FetchImages failed: unknown result");
      }

      /// <summary>
      /// Sends a list of comicIds and returns a nested int-to-int map per key.
      /// </summary>
      public Dictionary<int, Dictionary<int, int>> FetchEpisodesCounts(Identifier auth, List<int> comicIds)
      {
        send_FetchEpisodesCounts(auth, comicIds);
        return recv_FetchEpisodesCounts();
      }

      /// <summary>
      /// comicIds is written as is, including an empty list if one is given.
      /// </summary>
      public void send_FetchEpisodesCounts(Identifier auth, List<int> comicIds)
      {
        // Wire name is "FetchEpisodesCounts".
        oprot_.WriteMessageBegin(new global::Thrift.Protocol.TMessage("FetchEpisodesCounts", global::Thrift.Protocol.TMessageType.Call, seqid_));
        FetchEpisodesCounts_args args = new FetchEpisodesCounts_args();
        args.Auth = auth;
        args.ComicIds = comicIds;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        oprot_.Transport.Flush();
      }

      /// <summary>
      /// Decodes the nested count map or throws.
      /// </summary>
      public Dictionary<int, Dictionary<int, int>> recv_FetchEpisodesCounts()
      {
        global::Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == global::Thrift.Protocol.TMessageType.Exception) {
          global::Thrift.TApplicationException x = global::Thrift.TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        FetchEpisodesCounts_result result = new FetchEpisodesCounts_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        if (result.__isset.success) {
          return result.Success;
        }
        throw new global::Thrift.TApplicationException(global::Thrift.TApplicationException.ExceptionType.MissingResult, "FetchEpisodesCounts failed: unknown result");
      }

      /// <summary>
      /// Sends only the auth identifier; there is no other argument for this operation.
      /// </summary>
      public Dictionary<int, List<int>> FetchFavoriteComicIds(Identifier auth)
      {
        send_FetchFavoriteComicIds(auth);
        return recv_FetchFavoriteComicIds();
      }

      /// <summary>
      /// The args struct holds only Auth here, so the message body carries a single field.
      /// </summary>
      public void send_FetchFavoriteComicIds(Identifier auth)
      {
        // Wire name is "FetchFavoriteComicIds".
        oprot_.WriteMessageBegin(new global::Thrift.Protocol.TMessage("FetchFavoriteComicIds", global::Thrift.Protocol.TMessageType.Call, seqid_));
        FetchFavoriteComicIds_args args = new FetchFavoriteComicIds_args();
        args.Auth = auth;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        oprot_.Transport.Flush();
      }

      /// <summary>
      /// Returns lists of ints keyed by int, as decoded by the result struct.
      /// </summary>
      public Dictionary<int, List<int>> recv_FetchFavoriteComicIds()
      {
        global::Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == global::Thrift.Protocol.TMessageType.Exception) {
          global::Thrift.TApplicationException x = global::Thrift.TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        FetchFavoriteComicIds_result result = new FetchFavoriteComicIds_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        if (result.__isset.success) {
          return result.Success;
        }
        throw new global::Thrift.TApplicationException(global::Thrift.TApplicationException.ExceptionType.MissingResult, "FetchFavoriteComicIds failed: unknown result");
      }

      /// <summary>
      /// Sends a map of comic id to bool and returns a bool map decoded from the reply.
      /// </summary>
      public Dictionary<int, bool> SendFavoriteComicIds(Identifier auth, Dictionary<int, bool> idFavorites)
      {
        send_SendFavoriteComicIds(auth, idFavorites);
        return recv_SendFavoriteComicIds();
      }

      /// <summary>
      /// A Dictionary cannot hold duplicate keys, so each id appears at most once in the request.
      /// </summary>
      public void send_SendFavoriteComicIds(Identifier auth, Dictionary<int, bool> idFavorites)
      {
        // Wire name is "SendFavoriteComicIds".
        oprot_.WriteMessageBegin(new global::Thrift.Protocol.TMessage("SendFavoriteComicIds", global::Thrift.Protocol.TMessageType.Call, seqid_));
        SendFavoriteComicIds_args args = new SendFavoriteComicIds_args();
        args.Auth = auth;
        args.IdFavorites = idFavorites;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        oprot_.Transport.Flush();
      }

      /// <summary>
      /// Reads the reply for SendFavoriteComicIds; what each returned bool means is set by the
      /// server.
      /// </summary>
      public Dictionary<int, bool> recv_SendFavoriteComicIds()
      {
        global::Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == global::Thrift.Protocol.TMessageType.Exception) {
          global::Thrift.TApplicationException x = global::Thrift.TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        SendFavoriteComicIds_result result = new SendFavoriteComicIds_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        if (result.__isset.success) {
          return result.Success;
        }
        throw new global::Thrift.TApplicationException(global::Thrift.TApplicationException.ExceptionType.MissingResult, "SendFavoriteComicIds failed: unknown result");
      }

      /// <summary>
      /// Like SendFavoriteComicIds, but the map values are ints rather than bools.
      /// </summary>
      public Dictionary<int, bool> SendFavoritecomicIdsWithTimestamp(Identifier auth, Dictionary<int, int> idFavorites)
      {
        send_SendFavoritecomicIdsWithTimestamp(auth, idFavorites);
        return recv_SendFavoritecomicIdsWithTimestamp();
      }

      /// <summary>
      /// The int-valued map is assigned to IdFavorites unchanged.
      /// </summary>
      public void send_SendFavoritecomicIdsWithTimestamp(Identifier auth, Dictionary<int, int> idFavorites)
      {
        // The lowercase "c" in this wire name is part of the name the server matches on and must
        // be kept exactly.
        oprot_.WriteMessageBegin(new global::Thrift.Protocol.TMessage("SendFavoritecomicIdsWithTimestamp", global::Thrift.Protocol.TMessageType.Call, seqid_));
        SendFavoritecomicIdsWithTimestamp_args args = new SendFavoritecomicIdsWithTimestamp_args();
        args.Auth = auth;
        args.IdFavorites = idFavorites;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        oprot_.Transport.Flush();
      }

      /// <summary>
      /// Returns the bool map from the reply or throws.
      /// </summary>
      public Dictionary<int, bool> recv_SendFavoritecomicIdsWithTimestamp()
      {
        global::Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == global::Thrift.Protocol.TMessageType.Exception) {
          global::Thrift.TApplicationException x = global::Thrift.TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        SendFavoritecomicIdsWithTimestamp_result result = new SendFavoritecomicIdsWithTimestamp_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        if (result.__isset.success) {
          return result.Success;
        }
        // The exception text reuses the exact wire name, lowercase "c" included.
        throw new global::Thrift.TApplicationException(global::Thrift.TApplicationException.ExceptionType.MissingResult, "SendFavoritecomicIdsWithTimestamp failed: unknown result");
      }

      /// <summary>
      /// Sends comicIds and returns a nested int-to-int map for the reply.
      /// </summary>
      public Dictionary<int, Dictionary<int, int>> FetchUpdatedComicIdsWithTimestamp(Identifier auth, List<int> comicIds)
      {
        send_FetchUpdatedComicIdsWithTimestamp(auth, comicIds);
        return recv_FetchUpdatedComicIdsWithTimestamp();
      }

      /// <summary>
      /// Writes the list and flushes; the reply is read only by the matching recv_ method.
      /// </summary>
      public void send_FetchUpdatedComicIdsWithTimestamp(Identifier auth, List<int> comicIds)
      {
        // Wire name is "FetchUpdatedComicIdsWithTimestamp".
        oprot_.WriteMessageBegin(new global::Thrift.Protocol.TMessage("FetchUpdatedComicIdsWithTimestamp", global::Thrift.Protocol.TMessageType.Call, seqid_));
        FetchUpdatedComicIdsWithTimestamp_args args = new FetchUpdatedComicIdsWithTimestamp_args();
        args.Auth = auth;
        args.ComicIds = comicIds;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        oprot_.Transport.Flush();
      }

      /// <summary>
      /// Decodes the nested map reply in the same order as the other recv_ methods.
      /// </summary>
      public Dictionary<int, Dictionary<int, int>> recv_FetchUpdatedComicIdsWithTimestamp()
      {
        global::Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == global::Thrift.Protocol.TMessageType.Exception) {
          global::Thrift.TApplicationException x = global::Thrift.TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        FetchUpdatedComicIdsWithTimestamp_result result = new FetchUpdatedComicIdsWithTimestamp_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        if (result.__isset.success) {
          return result.Success;
        }
        throw new global::Thrift.TApplicationException(global::Thrift.TApplicationException.ExceptionType.MissingResult, "FetchUpdatedComicIdsWithTimestamp failed: unknown result");
      }

      /// <summary>
      /// Sends a map of id to bool under IdSubscriptions and returns a bool map.
      /// </summary>
      public Dictionary<int, bool> SendSubscriptionComicIds(Identifier auth, Dictionary<int, bool> idSubscriptions)
      {
        send_SendSubscriptionComicIds(auth, idSubscriptions);
        return recv_SendSubscriptionComicIds();
      }

      /// <summary>
      /// Each key appears once because the argument is a Dictionary.
      /// </summary>
      public void send_SendSubscriptionComicIds(Identifier auth, Dictionary<int, bool> idSubscriptions)
      {
        // Wire name is "SendSubscriptionComicIds".
        oprot_.WriteMessageBegin(new global::Thrift.Protocol.TMessage("SendSubscriptionComicIds", global::Thrift.Protocol.TMessageType.Call, seqid_));
        SendSubscriptionComicIds_args args = new SendSubscriptionComicIds_args();
        args.Auth = auth;
        args.IdSubscriptions = idSubscriptions;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        oprot_.Transport.Flush();
      }

      /// <summary>
      /// Returns the decoded bool map once success is set.
      /// </summary>
      public Dictionary<int, bool> recv_SendSubscriptionComicIds()
      {
        global::Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == global::Thrift.Protocol.TMessageType.Exception) {
          global::Thrift.TApplicationException x = global::Thrift.TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        SendSubscriptionComicIds_result result = new SendSubscriptionComicIds_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        if (result.__isset.success) {
          return result.Success;
        }
        throw new global::Thrift.TApplicationException(global::Thrift.TApplicationException.ExceptionType.MissingResult, "SendSubscriptionComicIds failed: unknown result");
      }

      /// <summary>
      /// Sends a list of ComicSubscription structs, which, unlike a dictionary, can hold repeated
      /// entries.
      /// </summary>
      public Dictionary<int, bool> SendComicSubscriptionsWithTimestamp(Identifier auth, List<ComicSubscription> comicSubscriptions)
      {
        send_SendComicSubscriptionsWithTimestamp(auth, comicSubscriptions);
        return recv_SendComicSubscriptionsWithTimestamp();
      }

      /// <summary>
      /// The list is serialised element by element through the args struct's Write.
      /// </summary>
      public void send_SendComicSubscriptionsWithTimestamp(Identifier auth, List<ComicSubscription> comicSubscriptions)
      {
        // Wire name is "SendComicSubscriptionsWithTimestamp".
        oprot_.WriteMessageBegin(new global::Thrift.Protocol.TMessage("SendComicSubscriptionsWithTimestamp", global::Thrift.Protocol.TMessageType.Call, seqid_));
        SendComicSubscriptionsWithTimestamp_args args = new SendComicSubscriptionsWithTimestamp_args();
        args.Auth = auth;
        args.ComicSubscriptions = comicSubscriptions;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        oprot_.Transport.Flush();
      }

      /// <summary>
      /// Reads the bool map reply or throws.
      /// </summary>
      public Dictionary<int, bool> recv_SendComicSubscriptionsWithTimestamp()
      {
        global::Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == global::Thrift.Protocol.TMessageType.Exception) {
          global::Thrift.TApplicationException x = global::Thrift.TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        SendComicSubscriptionsWithTimestamp_result result = new SendComicSubscriptionsWithTimestamp_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        if (result.__isset.success) {
          return result.Success;
        }
        throw new global::Thrift.TApplicationException(global::Thrift.TApplicationException.ExceptionType.MissingResult, "SendComicSubscriptionsWithTimestamp failed: unknown result");
      }

      /// <summary>
      /// Sends only auth and returns lists of history ids keyed by int.
      /// </summary>
      public Dictionary<int, List<int>> FetchComicReadHistoryIds(Identifier auth)
      {
        send_FetchComicReadHistoryIds(auth);
        return recv_FetchComicReadHistoryIds();
      }

      /// <summary>
      /// Args carry just the Auth field.
      /// </summary>
      public void send_FetchComicReadHistoryIds(Identifier auth)
      {
        // Wire name is "FetchComicReadHistoryIds".
        oprot_.WriteMessageBegin(new global::Thrift.Protocol.TMessage("FetchComicReadHistoryIds", global::Thrift.Protocol.TMessageType.Call, seqid_));
        FetchComicReadHistoryIds_args args = new FetchComicReadHistoryIds_args();
        args.Auth = auth;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        oprot_.Transport.Flush();
      }

      /// <summary>
      /// Decodes the id lists; a result without success raises MissingResult.
      /// </summary>
      public Dictionary<int, List<int>> recv_FetchComicReadHistoryIds()
      {
        global::Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == global::Thrift.Protocol.TMessageType.Exception) {
          global::Thrift.TApplicationException x = global::Thrift.TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        FetchComicReadHistoryIds_result result = new FetchComicReadHistoryIds_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        if (result.__isset.success) {
          return result.Success;
        }
        throw new global::Thrift.TApplicationException(global::Thrift.TApplicationException.ExceptionType.MissingResult, "FetchComicReadHistoryIds failed: unknown result");
      }

      /// <summary>
      /// Takes history ids, typically ones obtained from FetchComicReadHistoryIds, and returns
      /// ComicReadHistory lists keyed by int.
      /// </summary>
      public Dictionary<int, List<ComicReadHistory>> FetchComicReadHistories(Identifier auth, List<int> historyIds)
      {
        send_FetchComicReadHistories(auth, historyIds);
        return recv_FetchComicReadHistories();
      }

      /// <summary>
      /// historyIds is written without filtering.
      /// </summary>
      public void send_FetchComicReadHistories(Identifier auth, List<int> historyIds)
      {
        // Wire name is "FetchComicReadHistories".
        oprot_.WriteMessageBegin(new global::Thrift.Protocol.TMessage("FetchComicReadHistories", global::Thrift.Protocol.TMessageType.Call, seqid_));
        FetchComicReadHistories_args args = new FetchComicReadHistories_args();
        args.Auth = auth;
        args.HistoryIds = historyIds;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        oprot_.Transport.Flush();
      }

      /// <summary>
      /// Returns the decoded history lists or throws.
      /// </summary>
      public Dictionary<int, List<ComicReadHistory>> recv_FetchComicReadHistories()
      {
        global::Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == global::Thrift.Protocol.TMessageType.Exception) {
          global::Thrift.TApplicationException x = global::Thrift.TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        FetchComicReadHistories_result result = new FetchComicReadHistories_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        if (result.__isset.success) {
          return result.Success;
        }
        throw new global::Thrift.TApplicationException(global::Thrift.TApplicationException.ExceptionType.MissingResult, "FetchComicReadHistories failed: unknown result");
      }

      /// <summary>
      /// Sends history ids to remove and returns a bool map from the reply.
      /// </summary>
      public Dictionary<int, bool> RemoveComicReadHistories(Identifier auth, List<int> historyIds)
      {
        send_RemoveComicReadHistories(auth, historyIds);
        return recv_RemoveComicReadHistories();
      }

      /// <summary>
      /// Uses a different args struct from the fetch call even though the argument list is the
      /// same, because the wire name selects the server method.
      /// </summary>
      public void send_RemoveComicReadHistories(Identifier auth, List<int> historyIds)
      {
        // Wire name is "RemoveComicReadHistories".
        oprot_.WriteMessageBegin(new global::Thrift.Protocol.TMessage("RemoveComicReadHistories", global::Thrift.Protocol.TMessageType.Call, seqid_));
        RemoveComicReadHistories_args args = new RemoveComicReadHistories_args();
        args.Auth = auth;
        args.HistoryIds = historyIds;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        oprot_.Transport.Flush();
      }

      /// <summary>
      /// Decodes the bool map; any exception reply is rethrown after the message is ended.
      /// </summary>
      public Dictionary<int, bool> recv_RemoveComicReadHistories()
      {
        global::Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == global::Thrift.Protocol.TMessageType.Exception) {
          global::Thrift.TApplicationException x = global::Thrift.TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        RemoveComicReadHistories_result result = new RemoveComicReadHistories_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        if (result.__isset.success) {
          return result.Success;
        }
        throw new global::Thrift.TApplicationException(global::Thrift.TApplicationException.ExceptionType.MissingResult, "RemoveComicReadHistories failed: unknown result");
      }

      /// <summary>
      /// Sends full ComicReadHistory structs rather than ids and returns a bool map.
      /// </summary>
      public Dictionary<int, bool> SendComicReadHistories(Identifier auth, List<ComicReadHistory> comicReadHistories)
      {
        send_SendComicReadHistories(auth, comicReadHistories);
        return recv_SendComicReadHistories();
      }

      /// <summary>
      /// The list of history structs is serialised through the args struct.
      /// </summary>
      public void send_SendComicReadHistories(Identifier auth, List<ComicReadHistory> comicReadHistories)
      {
        // Wire name is "SendComicReadHistories".
        oprot_.WriteMessageBegin(new global::Thrift.Protocol.TMessage("SendComicReadHistories", global::Thrift.Protocol.TMessageType.Call, seqid_));
        SendComicReadHistories_args args = new SendComicReadHistories_args();
        args.Auth = auth;
        args.ComicReadHistories = comicReadHistories;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        oprot_.Transport.Flush();
      }

      /// <summary>
      /// Reads the reply and returns the bool map once success is set.
      /// </summary>
      public Dictionary<int, bool> recv_SendComicReadHistories()
      {
        global::Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == global::Thrift.Protocol.TMessageType.Exception) {
          global::Thrift.TApplicationException x = global::Thrift.TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        SendComicReadHistories_result result = new SendComicReadHistories_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        if (result.__isset.success) {
          return result.Success;
        }
        throw new global::Thrift.TApplicationException(global::Thrift.TApplicationException.ExceptionType.MissingResult, "SendComicReadHistories failed: unknown result");
      }

      /// <summary>
      /// Takes one comicId and returns lists of episode read-history ids keyed by int.
      /// </summary>
      public Dictionary<int, List<int>> FetchEpisodeReadHistoryIds(Identifier auth, int comicId)
      {
        send_FetchEpisodeReadHistoryIds(auth, comicId);
        return recv_FetchEpisodeReadHistoryIds();
      }

      /// <summary>
      /// Writes auth and comicId, then flushes.
      /// </summary>
      public void send_FetchEpisodeReadHistoryIds(Identifier auth, int comicId)
      {
        // Wire name is "FetchEpisodeReadHistoryIds".
        oprot_.WriteMessageBegin(new global::Thrift.Protocol.TMessage("FetchEpisodeReadHistoryIds", global::Thrift.Protocol.TMessageType.Call, seqid_));
        FetchEpisodeReadHistoryIds_args args = new FetchEpisodeReadHistoryIds_args();
        args.Auth = auth;
        args.ComicId = comicId;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        oprot_.Transport.Flush();
      }

      /// <summary>
      /// Decodes the id lists or throws.
      /// </summary>
      public Dictionary<int, List<int>> recv_FetchEpisodeReadHistoryIds()
      {
        global::Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == global::Thrift.Protocol.TMessageType.Exception) {
          global::Thrift.TApplicationException x = global::Thrift.TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        FetchEpisodeReadHistoryIds_result result = new FetchEpisodeReadHistoryIds_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        if (result.__isset.success) {
          return result.Success;
        }
        throw new global::Thrift.TApplicationException(global::Thrift.TApplicationException.ExceptionType.MissingResult, "FetchEpisodeReadHistoryIds failed: unknown result");
      }

      /// <summary>
      /// Takes history ids and returns EpisodeReadHistory lists keyed by int.
      /// </summary>
      public Dictionary<int, List<EpisodeReadHistory>> FetchEpisodeReadHistories(Identifier auth, List<int> historyIds)
      {
        send_FetchEpisodeReadHistories(auth, historyIds);
        return recv_FetchEpisodeReadHistories();
      }

      /// <summary>
      /// historyIds is assigned unchanged.
      /// </summary>
      public void send_FetchEpisodeReadHistories(Identifier auth, List<int> historyIds)
      {
        // Wire name is "FetchEpisodeReadHistories".
        oprot_.WriteMessageBegin(new global::Thrift.Protocol.TMessage("FetchEpisodeReadHistories", global::Thrift.Protocol.TMessageType.Call, seqid_));
        FetchEpisodeReadHistories_args args = new FetchEpisodeReadHistories_args();
        args.Auth = auth;
        args.HistoryIds = historyIds;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        oprot_.Transport.Flush();
      }

      /// <summary>
      /// Reads the reply in the same header, exception, result, end order as the other recv_
      /// methods.
      /// </summary>
      public Dictionary<int, List<EpisodeReadHistory>> recv_FetchEpisodeReadHistories()
      {
        global::Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == global::Thrift.Protocol.TMessageType.Exception) {
          global::Thrift.TApplicationException x = global::Thrift.TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        FetchEpisodeReadHistories_result result = new FetchEpisodeReadHistories_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        if (result.__isset.success) {
          return result.Success;
        }
        throw new global::Thrift.TApplicationException(global::Thrift.TApplicationException.ExceptionType.MissingResult, "FetchEpisodeReadHistories failed: unknown result");
      }

      /// <summary>
      /// Sends episode history ids to remove and returns a bool map.
      /// </summary>
      public Dictionary<int, bool> RemoveEpisodeReadHistories(Identifier auth, List<int> historyIds)
      {
        send_RemoveEpisodeReadHistories(auth, historyIds);
        return recv_RemoveEpisodeReadHistories();
      }

      /// <summary>
      /// Mirrors send_RemoveComicReadHistories but uses its own args struct and wire name.
      /// </summary>
      public void send_RemoveEpisodeReadHistories(Identifier auth, List<int> historyIds)
      {
        // Wire name is "RemoveEpisodeReadHistories".
        oprot_.WriteMessageBegin(new global::Thrift.Protocol.TMessage("RemoveEpisodeReadHistories", global::Thrift.Protocol.TMessageType.Call, seqid_));
        RemoveEpisodeReadHistories_args args = new RemoveEpisodeReadHistories_args();
        args.Auth = auth;
        args.HistoryIds = historyIds;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        oprot_.Transport.Flush();
      }

      /// <summary>
      /// Last operation in the client; as with the others, it either returns the success map or
      /// throws a TApplicationException.
      /// </summary>
      public Dictionary<int, bool> recv_RemoveEpisodeReadHistories()
      {
        global::Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == global::Thrift.Protocol.TMessageType.Exception) {
          global::Thrift.TApplicationException x = global::Thrift.TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        RemoveEpisodeReadHistories_result result = new RemoveEpisodeReadHistories_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        if (result.__isset.success) {
          return result.Success;
        }
        // Raised when the reply decoded but carried no success field.
        throw new global::Thrift.TApplicationException(global::Thrift.TApplicationException.ExceptionType.MissingResult, "RemoveEpisodeReadHistories failed: unknown result");
      }

    }
  }
}
