/*
 * Defines two numbered enums, the wire encoding for the arguments and the result of the call that
 * sends episode read histories, and the interface that lists the service's operations. Each Read
 * loops over incoming fields until a Stop marker, picks a field by its ID, and skips any field
 * whose ID or type it does not expect. Each Write emits a field only when its value is non-null
 * and its Isset flag is true, then ends the struct with a Stop marker that the matching Read waits
 * for. The result's Success map has the same shape, an int key to a bool, as the return type of
 * SendEpisodeReadHistories in Iface.
 */
namespace IxbeVo.Api.Thrift.Cloud {
  /// <summary>
  /// Explicit values start at 1, so default(AccessResult), which is 0, matches no named member.
  /// </summary>
  public enum AccessResult {
    Successful = 1,
    Failure_UnknownError = 2,
    Failure_TokenInvalid = 3,
    Failure_UserNameNotExist = 4,
    Failure_PasswordNotMatch = 5,
    Failure_NickNameNotMatch = 6,
    Failure_UserNameInvalid = 7,
    Failure_PasswordInvalid = 8,
  }
  /// <summary>
  /// As with AccessResult, numbering starts at 1, so a zero value matches none of the four client
  /// kinds.
  /// </summary>
  public enum ClientType {
    WinPc = 1,
    Iphone = 2,
    Android = 3,
    Web = 4,
  }
  public partial class Cloud {
    public partial class SendEpisodeReadHistories_args : global::Thrift.Protocol.TBase {
      /// <summary>
      /// Fields can arrive in any order and each is handled on its own. A field with an unknown ID
      /// is skipped rather than rejected, so a struct carrying extra fields still reads. Fields
      /// that never arrive leave their properties as they were before the call.
      /// </summary>
      public void Read (global::Thrift.Protocol.TProtocol iprot)
      {
        iprot.ReadStructBegin();
        while (true)
        {
          global::Thrift.Protocol.TField field = iprot.ReadFieldBegin();
          // The Stop field has no payload, so the loop exits before ReadFieldEnd is called for it.
          if (field.Type == global::Thrift.Protocol.TType.Stop) { 
            break;
          }
          switch (field.ID)
          {
            case 1:
              // If ID 1 arrives with a type other than Struct, its bytes are skipped and Auth
              // keeps its earlier value instead of failing the read.
              if (field.Type == global::Thrift.Protocol.TType.Struct) {
                Auth = new global::IxbeVo.Api.Thrift.Cloud.Identifier();
                Auth.Read(iprot);
              } else { 
                global::Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 2:
              if (field.Type == global::Thrift.Protocol.TType.List) {
                {
                  // A new list replaces any earlier one, so reading into a reused instance drops
                  // old entries. The element count comes from the list header: a header with Count
                  // 3 reads exactly three EpisodeReadHistory structs, in order.
                  EpisodeReadHistories = new global::System.Collections.Generic.List<global::IxbeVo.Api.Thrift.Cloud.EpisodeReadHistory>();
                  global::Thrift.Protocol.TList _list55 = iprot.ReadListBegin();
                  for( int _i56 = 0; _i56 < _list55.Count; ++_i56)
                  {
                    global::IxbeVo.Api.Thrift.Cloud.EpisodeReadHistory _elem57 = new global::IxbeVo.Api.Thrift.Cloud.EpisodeReadHistory();
                    _elem57 = new global::IxbeVo.Api.Thrift.Cloud.EpisodeReadHistory();
                    _elem57.Read(iprot);
                    EpisodeReadHistories.Add(_elem57);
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
          // Called once for each field that was read or skipped, which keeps the protocol's field
          // framing balanced.
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
      }

      /// <summary>
      /// A property that is null, or whose Isset flag is false, is left out of the output entirely.
      /// A receiver using Read above then leaves its own copy of that property unchanged.
      /// </summary>
      public void Write(global::Thrift.Protocol.TProtocol oprot) {
        global::Thrift.Protocol.TStruct struc = new global::Thrift.Protocol.TStruct("SendEpisodeReadHistories_args");
        oprot.WriteStructBegin(struc);
        // One TField instance is reused, and its name, type and ID are overwritten before each
        // WriteFieldBegin.
        global::Thrift.Protocol.TField field = new global::Thrift.Protocol.TField();
        if (Auth != null && __isset.auth) {
          field.Name = "auth";
          field.Type = global::Thrift.Protocol.TType.Struct;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          Auth.Write(oprot);
          oprot.WriteFieldEnd();
        }
        if (EpisodeReadHistories != null && __isset.episodeReadHistories) {
          field.Name = "episodeReadHistories";
          field.Type = global::Thrift.Protocol.TType.List;
          field.ID = 2;
          oprot.WriteFieldBegin(field);
          {
            // The header states the element type and the count before any elements are written.
            // The list must not change during the foreach, or the count in the header would not
            // match the elements written.
            oprot.WriteListBegin(new global::Thrift.Protocol.TList(global::Thrift.Protocol.TType.Struct, EpisodeReadHistories.Count));
            foreach (global::IxbeVo.Api.Thrift.Cloud.EpisodeReadHistory _iter58 in EpisodeReadHistories)
            {
              _iter58.Write(oprot);
            }
            oprot.WriteListEnd();
          }
          oprot.WriteFieldEnd();
        }
        // Ends the struct with the Stop marker that stops the loop in Read.
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

      /// <summary>
      /// A null Auth prints as "&lt;null&gt;". The list is passed to StringBuilder.Append(object),
      /// so it prints whatever the list's own ToString returns.
      /// </summary>
      public override string ToString() {
        System.Text.StringBuilder __sb = new System.Text.StringBuilder("SendEpisodeReadHistories_args(");
        __sb.Append("Auth: ");
        __sb.Append(Auth== null ? "<null>" : Auth.ToString());
        __sb.Append(",EpisodeReadHistories: ");
        __sb.Append(EpisodeReadHistories);
        __sb.Append(")");
        return __sb.ToString();
      }

      [global::System.SerializableAttribute()]
      public struct Isset {
        public bool auth;
        public bool episodeReadHistories;
      }
    }

    [global::System.SerializableAttribute()]
    public class SendEpisodeReadHistories_result : global::Thrift.Protocol.TBase {
      private System.Collections.Generic.Dictionary<int, bool> _success;

      public System.Collections.Generic.Dictionary<int, bool> Success {
        get {
          return _success;
        }
        // The flag is set even when value is null; Write still skips the field then, because it
        // also checks for null.
        set {
          __isset.success = true;
          this._success = value;
        }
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
              if (field.Type == global::Thrift.Protocol.TType.Map) {
                {
                  // Each entry is read as an I32 key followed by a Bool value, the same order
                  // Write uses. Assignment through the indexer means a repeated key keeps its last
                  // value: entries (5, true) then (5, false) leave Success[5] as false.
                  Success = new System.Collections.Generic.Dictionary<int, bool>();
                  global::Thrift.Protocol.TMap _map78 = iprot.ReadMapBegin();
                  for( int _i79 = 0; _i79 < _map78.Count; ++_i79)
                  {
                    int _key80 = 0;
                    bool _val81 = false;
                    _key80 = iprot.ReadI32();
                    _val81 = iprot.ReadBool();
                    Success[_key80] = _val81;
                  }
                  iprot.ReadMapEnd();
                }
              } else { 
                // A field 0 that is not a Map is skipped, which leaves Success and its flag as
                // they were.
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
        global::Thrift.Protocol.TStruct struc = new global::Thrift.Protocol.TStruct("SendEpisodeReadHistories_result");
        oprot.WriteStructBegin(struc);
        global::Thrift.Protocol.TField field = new global::Thrift.Protocol.TField();
        // Both conditions are needed: a fresh instance has success false, so it writes only the
        // Stop marker.
        if (this.__isset.success && Success != null) {
          field.Name = "Success";
          field.Type = global::Thrift.Protocol.TType.Map;
          field.ID = 0;
          oprot.WriteFieldBegin(field);
          {
            // The map header fixes the key type as I32, the value type as Bool, and the entry
            // count before any entries are written.
            oprot.WriteMapBegin(new global::Thrift.Protocol.TMap(global::Thrift.Protocol.TType.I32, global::Thrift.Protocol.TType.Bool, Success.Count));
            // Each key is written and then its value is looked up, so every entry goes out as key
            // then value, matching the order in Read.
            foreach (int _iter85 in Success.Keys)
            {
              oprot.WriteI32(_iter85);
              oprot.WriteBool(Success[_iter85]);
            }
            oprot.WriteMapEnd();
          }
          oprot.WriteFieldEnd();
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

      public override string ToString() {
        System.Text.StringBuilder __sb = new System.Text.StringBuilder("SendEpisodeReadHistories_result(");
        __sb.Append("Success: ");
        __sb.Append(Success);
        __sb.Append(")");
        return __sb.ToString();
      }

      [global::System.SerializableAttribute()]
      public struct Isset {
        public bool success;
      }
      /// <summary>
      /// A public struct field, so its flags start false and can be set directly as well as through
      /// the Success setter.
      /// </summary>
      public Isset __isset;
    }

    /// <summary>
    /// Every operation takes an Identifier as its first argument and returns a Dictionary keyed by
    /// int. The Send and Remove operations return a map from int to bool, the same shape as
    /// SendEpisodeReadHistories_result.Success.
    /// </summary>
    public interface Iface {
      global::System.Collections.Generic.Dictionary<int, global::System.Collections.Generic.List<global::IxbeVo.Api.Thrift.Cloud.ComicStatistics>> FetchComicStatistics(global::IxbeVo.Api.Thrift.Cloud.Identifier auth, global::System.Collections.Generic.List<int> ids);
      global::System.Collections.Generic.Dictionary<int, global::System.Collections.Generic.List<global::IxbeVo.Api.Thrift.Cloud.Comic>> FetchComics(global::IxbeVo.Api.Thrift.Cloud.Identifier auth, global::System.Collections.Generic.List<int> ids);
      global::System.Collections.Generic.Dictionary<int, global::System.Collections.Generic.List<global::IxbeVo.Api.Thrift.Cloud.Episode>> FetchEpisodesByComicId(global::IxbeVo.Api.Thrift.Cloud.Identifier auth, int comicId);
      global::System.Collections.Generic.Dictionary<int, global::System.Collections.Generic.Dictionary<int, global::IxbeVo.Api.Thrift.Cloud.Episode>> FetchEpisodesByIds(global::IxbeVo.Api.Thrift.Cloud.Identifier auth, global::System.Collections.Generic.List<int> episodeIds);
      global::System.Collections.Generic.Dictionary<int, global::System.Collections.Generic.List<global::IxbeVo.Api.Thrift.Cloud.Image>> FetchImages(global::IxbeVo.Api.Thrift.Cloud.Identifier auth, int episodeId);
      global::System.Collections.Generic.Dictionary<int, global::System.Collections.Generic.Dictionary<int, int>> FetchEpisodesCounts(global::IxbeVo.Api.Thrift.Cloud.Identifier auth, global::System.Collections.Generic.List<int> comicIds);
      global::System.Collections.Generic.Dictionary<int, global::System.Collections.Generic.List<int>> FetchFavoriteComicIds(global::IxbeVo.Api.Thrift.Cloud.Identifier auth);
      global::System.Collections.Generic.Dictionary<int, bool> SendFavoriteComicIds(global::IxbeVo.Api.Thrift.Cloud.Identifier auth, global::System.Collections.Generic.Dictionary<int, bool> idFavorites);
      global::System.Collections.Generic.Dictionary<int, bool> SendFavoritecomicIdsWithTimestamp(global::IxbeVo.Api.Thrift.Cloud.Identifier auth, global::System.Collections.Generic.Dictionary<int, int> idFavorites);
      global::System.Collections.Generic.Dictionary<int, global::System.Collections.Generic.Dictionary<int, int>> FetchUpdatedComicIdsWithTimestamp(global::IxbeVo.Api.Thrift.Cloud.Identifier auth, global::System.Collections.Generic.List<int> comicIds);
      global::System.Collections.Generic.Dictionary<int, bool> SendSubscriptionComicIds(global::IxbeVo.Api.Thrift.Cloud.Identifier auth, global::System.Collections.Generic.Dictionary<int, bool> idSubscriptions);
      global::System.Collections.Generic.Dictionary<int, bool> SendComicSubscriptionsWithTimestamp(global::IxbeVo.Api.Thrift.Cloud.Identifier auth, global::System.Collections.Generic.List<global::IxbeVo.Api.Thrift.Cloud.ComicSubscription> comicSubscriptions);
      global::System.Collections.Generic.Dictionary<int, global::System.Collections.Generic.List<int>> FetchComicReadHistoryIds(global::IxbeVo.Api.Thrift.Cloud.Identifier auth);
      global::System.Collections.Generic.Dictionary<int, global::System.Collections.Generic.List<global::IxbeVo.Api.Thrift.Cloud.ComicReadHistory>> FetchComicReadHistories(global::IxbeVo.Api.Thrift.Cloud.Identifier auth, global::System.Collections.Generic.List<int> historyIds);
      global::System.Collections.Generic.Dictionary<int, bool> RemoveComicReadHistories(global::IxbeVo.Api.Thrift.Cloud.Identifier auth, global::System.Collections.Generic.List<int> historyIds);
      global::System.Collections.Generic.Dictionary<int, bool> SendComicReadHistories(global::IxbeVo.Api.Thrift.Cloud.Identifier auth, global::System.Collections.Generic.List<global::IxbeVo.Api.Thrift.Cloud.ComicReadHistory> comicReadHistories);
      global::System.Collections.Generic.Dictionary<int, global::System.Collections.Generic.List<int>> FetchEpisodeReadHistoryIds(global::IxbeVo.Api.Thrift.Cloud.Identifier auth, int comicId);
      global::System.Collections.Generic.Dictionary<int, global::System.Collections.Generic.List<global::IxbeVo.Api.Thrift.Cloud.EpisodeReadHistory>> FetchEpisodeReadHistories(global::IxbeVo.Api.Thrift.Cloud.Identifier auth, global::System.Collections.Generic.List<int> historyIds);
      global::System.Collections.Generic.Dictionary<int, bool> RemoveEpisodeReadHistories(global::IxbeVo.Api.Thrift.Cloud.Identifier auth, global::System.Collections.Generic.List<int> historyIds);
      /// <summary>
      /// Its parameters match the Auth and EpisodeReadHistories fields of
      /// SendEpisodeReadHistories_args, with IDs 1 and 2, and its return type matches
      /// SendEpisodeReadHistories_result.Success.
      /// </summary>
      global::System.Collections.Generic.Dictionary<int, bool> SendEpisodeReadHistories(global::IxbeVo.Api.Thrift.Cloud.Identifier auth, global::System.Collections.Generic.List<global::IxbeVo.Api.Thrift.Cloud.EpisodeReadHistory> episodeReadHistories);
    }
  }
}
