/*
 * Wraps a Thrift cloud service client as one shared object whose methods each send a single
 * request for the logged-in account and unpack the reply. Every public method goes through
 * QueryServiceWrapper, which checks login and supplies the account's cloud identifier. The request
 * then runs through the inherited Query, whose result is returned to the caller, or QueryAsync,
 * whose result reaches a callback. Each reply is a dictionary keyed by an access result code. Only
 * an entry under the Successful code counts as data, and any other reply sets the account's
 * activity to false in AccountManager. Most logged-out calls get an empty default or a false
 * callback and send nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxbeVo.Api.Thrift.Cloud;
using Thrift.Protocol;
using IxbeVo.Communication;
using WelreZa.SSO;
using System.Threading;

namespace IxbeVo.Cloud.Communication.Thrift
{
    /// <summary>
    /// The three overrides below are what the inherited base is given to reach the service and wrap
    /// its protocol. Query and QueryAsync, used by every method here, come from that base.
    /// </summary>
    public class CloudClient : ThriftClientBase<IxbeVo.Api.Thrift.Cloud.Cloud.Client>
    {
        /// <summary>
        /// Reply dictionaries are keyed by int, so the enum value is cast once here. A reply counts
        /// as a success only when it contains this key, whatever other keys it also holds.
        /// </summary>
        private const int _accessSuccessful = (int)AccessResult.Successful;

        /// <summary>
        /// The constructor is private, so this field is the only instance and every caller shares
        /// it.
        /// </summary>
        public static readonly CloudClient Instance = new CloudClient();

        protected override string Ip
        {
            get
            {
                // The host is read from the ServiceHost app setting on each access. The built-in
                // literal is used only when that key is absent, so a config change needs no
                // rebuild.
                return System.Configuration.ConfigurationManager.AppSettings["ServiceHost"] ?? "192.168.51.205";
            }
        }

        protected override int Port
        {
            // Unlike the host, the port is fixed in code and cannot be changed through
            // configuration.
            get { return 9546; }
        }

        /// <summary>
        /// Factory the base uses to create the generated Cloud client over a given protocol.
        /// </summary>
        protected override IxbeVo.Api.Thrift.Cloud.Cloud.Client NewClient(TProtocol p)
        {
            return new IxbeVo.Api.Thrift.Cloud.Cloud.Client(p);
        }

        private CloudClient() : base()
        {
        }

        /// <summary>
        /// Gate for every request. When no user is logged in, it runs the optional error action and
        /// never calls func, so no request is sent. Otherwise it fetches the current account's
        /// cloud identifier and passes it to func on the calling thread. Any QueryAsync call inside
        /// func is therefore started before this method returns. Both actions are null-checked, so
        /// either may be omitted.
        /// </summary>
        private void QueryServiceWrapper(Action<Identifier> func, Action error = null)
        {
            if (!AccountManager.Instance.IsCurrentUserLogin)
            {
                if (error != null) error();
                return;
            }
            var account = AccountManager.Instance.CurrentAccount;
            // The identifier is taken only after the login check passed; it becomes the uid
            // argument of every service call below.
            var cloudIdentifier = account.GetCloudIdentifier();

            if (func != null) func(cloudIdentifier);
        }

        /// <summary>
        /// Passes the statistics list stored under the success key to callback. A logged-out caller
        /// gets an empty list at once. A reply without the success key invokes no callback; it only
        /// changes the account's activity.
        /// </summary>
        public void FetchComicStatisticsAsync(List<int> ids, Action<List<ComicStatistics>> callback)
        {
            // A null callback returns before the login check, so nothing is sent.
            if (callback == null) return;

            QueryServiceWrapper(uid =>
            {
                QueryAsync(client =>
                {
                    Dictionary<int, List<ComicStatistics>> comicStatis = client.FetchComicStatistics(uid, ids);
                    if (comicStatis.ContainsKey(_accessSuccessful))
                    {
                        callback(comicStatis[_accessSuccessful]);
                    }
                    else
                    {
                        // Any reply lacking the success key is treated as the account having lost
                        // activity. The cloud identifier is converted back to an account
                        // identifier for AccountManager, and the same step follows every
                        // non-success reply in this class.
                        AccountManager.Instance.SetAccountActivityChange(uid.ToAccounIdentifier(), false);
                    }
                });
            }, () => { callback(new List<ComicStatistics>()); });
        }

        /// <summary>
        /// Blocking variant. The lambda replaces the captured list with the server's list, and
        /// whatever the variable holds afterwards is returned. When logged out, or when the reply
        /// lacks the success key, the initial empty list comes back, so an empty result does not
        /// tell failure apart from no data.
        /// </summary>
        public List<Comic> FetchComics(List<int> comicIds)
        {
            List<Comic> comics = new List<Comic>();

            QueryServiceWrapper(uid =>
                {
                    Query(client =>
                    {
                        Dictionary<int, List<Comic>> comicsDict = client.FetchComics(uid, comicIds);
                        if (comicsDict.ContainsKey(_accessSuccessful))
                        {
                            comics = comicsDict[_accessSuccessful];
                        }
                        else
                        {
                            AccountManager.Instance.SetAccountActivityChange(uid.ToAccounIdentifier(), false);
                        }
                    });
                });

            return comics;
        }

        /// <summary>
        /// Returns the episode dictionary the server gives under the success key, or the empty one
        /// created here on logout or non-success.
        /// </summary>
        public Dictionary<int, Episode> FetchEpisodesByIds(IEnumerable<int> episodeIds)
        {
            Dictionary<int, Episode> episodes = new Dictionary<int, Episode>();

            QueryServiceWrapper(uid =>
            {
                Query(client =>
                {
                    // The enumerable is turned into a list only here, inside the query. A
                    // logged-out call therefore never enumerates episodeIds.
                    var episodeIdsArray = episodeIds.ToList();

                    var episodesDic = client.FetchEpisodesByIds(uid, episodeIdsArray);
                    if (episodesDic.ContainsKey(_accessSuccessful))
                    {
                        episodes = episodesDic[_accessSuccessful];
                    }
                    else
                    {
                        AccountManager.Instance.SetAccountActivityChange(uid.ToAccounIdentifier(), false);
                    }
                });
            });

            return episodes;
        }

        /// <summary>
        /// Async form of FetchComics. A logged-out caller gets an empty list, while a non-success
        /// reply leaves callback uncalled.
        /// </summary>
        public void FetchComicsAsync(List<int> ids, Action<List<Comic>> callback)
        {
            if (callback == null) return;

            QueryServiceWrapper(uid =>
            {
                QueryAsync(client =>
                {
                    Dictionary<int, List<Comic>> comicsDict = client.FetchComics(uid, ids);
                    if (comicsDict.ContainsKey(_accessSuccessful))
                    {
                        callback(comicsDict[_accessSuccessful]);
                    }
                    else
                    {
                        AccountManager.Instance.SetAccountActivityChange(uid.ToAccounIdentifier(), false);
                    }
                });
            }, () => { callback(new List<Comic>()); });
        }

        /// <summary>
        /// Delivers the episode list of one comic. FetchEpisodesHasNewAsync builds on this method,
        /// so its callback fires only when this one does.
        /// </summary>
        public void FetchEpisodesByComicIdAsync(int comicId, Action<List<Episode>> callback)
        {
            if (callback == null) return;

            QueryServiceWrapper(uid =>
            {
                QueryAsync(client =>
                {
                    Dictionary<int, List<Episode>> episodesDict = client.FetchEpisodesByComicId(uid, comicId);
                    if (episodesDict.ContainsKey(_accessSuccessful))
                    {
                        var episodes = episodesDict[_accessSuccessful];

                        callback(episodes);
                    }
                    else
                    {
                        AccountManager.Instance.SetAccountActivityChange(uid.ToAccounIdentifier(), false);
                    }
                });
            }, () => { callback(new List<Episode>()); });
        }

        /// <summary>
        /// Here the callback check sits inside the queued lambda, after login has passed and
        /// QueryAsync has been called. A null callback thus skips only the service call. No error
        /// action is given to QueryServiceWrapper, so when logged out neither a request nor a
        /// callback happens.
        /// </summary>
        public void FetchImagesAsync(int episodeId, Action<List<Image>> callback)
        {
            QueryServiceWrapper(uid =>
            {
                QueryAsync(client =>
                {
                    if (callback == null) return;
                    Dictionary<int, List<Image>> comicsDict = client.FetchImages(uid, episodeId);
                    if (comicsDict.ContainsKey(_accessSuccessful))
                    {
                        var images = comicsDict[_accessSuccessful];

                        callback(images);
                    }
                    else
                    {
                        AccountManager.Instance.SetAccountActivityChange(uid.ToAccounIdentifier(), false);
                    }
                });
            });
        }

        /// <summary>
        /// Blocking fetch of an int-to-int dictionary for the given comic ids. It returns an empty
        /// dictionary on logout or on a non-success reply.
        /// </summary>
        public Dictionary<int, int> FetchUpdatedComicIds(List<int> comicIds)
        {
            Dictionary<int, int> updatedComicsWithTimeStamp = new Dictionary<int, int>();
            QueryServiceWrapper(uid =>
                {
                    Query(client =>
                    {
                        // The outer key is the access code; the inner dictionary stored under the
                        // success key is taken whole as the result.
                        Dictionary<int, Dictionary<int, int>> result = client.FetchUpdatedComicIdsWithTimestamp(uid, comicIds);

                        if (result.ContainsKey(_accessSuccessful))
                        {
                            updatedComicsWithTimeStamp = result[_accessSuccessful];
                        }
                        else
                        {
                            AccountManager.Instance.SetAccountActivityChange(uid.ToAccounIdentifier(), false);
                        }
                    });
                });

            return updatedComicsWithTimeStamp;
        }

        /// <summary>
        /// Async form of FetchUpdatedComicIds. Logged out, the callback gets a new empty
        /// dictionary; on a non-success reply it is not called.
        /// </summary>
        public void FetchUpdatedComicIdsAsync(List<int> comicIds, Action<Dictionary<int, int>> callback)
        {
            if (callback == null) return;
            QueryServiceWrapper(uid =>
                {
                    QueryAsync(client =>
                   {
                       Dictionary<int, Dictionary<int, int>> result = client.FetchUpdatedComicIdsWithTimestamp(uid, comicIds);

                       if (result.ContainsKey(_accessSuccessful))
                       {
                           callback(result[_accessSuccessful]);
                       }
                       else
                       {
                           AccountManager.Instance.SetAccountActivityChange(uid.ToAccounIdentifier(), false);
                       }
                   });
                },
                () =>
                {
                    callback(new Dictionary<int, int>());
                });
        }

        /// <summary>
        /// Blocking fetch of the account's favorite comic ids, with an empty list on logout or
        /// non-success.
        /// </summary>
        public List<int> FetchFavoriteComicIds()
        {
            List<int> favoriteIds = new List<int>();
            QueryServiceWrapper(uid =>
               {
                   Query(client =>
                   {
                       Dictionary<int, List<int>> favoriteIdsDict = client.FetchFavoriteComicIds(uid);
                       if (favoriteIdsDict.ContainsKey(_accessSuccessful))
                       {
                           favoriteIds = favoriteIdsDict[_accessSuccessful];
                       }
                       else
                       {
                           AccountManager.Instance.SetAccountActivityChange(uid.ToAccounIdentifier(), false);
                       }
                   });
               });

            return favoriteIds;
        }

        /// <summary>
        /// Async favorites fetch. It follows the same rules as the other async fetches: empty list
        /// when logged out, no callback on a non-success reply.
        /// </summary>
        public void FetchFavoriteComicIdsAsync(Action<List<int>> callback)
        {
            if (callback == null) return;

            QueryServiceWrapper(uid =>
                {
                    QueryAsync(client =>
                    {
                        Dictionary<int, List<int>> favoriteIdsDict = client.FetchFavoriteComicIds(uid);
                        if (favoriteIdsDict.ContainsKey(_accessSuccessful))
                        {
                            var favoriteIds = favoriteIdsDict[_accessSuccessful];

                            callback(favoriteIds);
                        }
                        else
                        {
                            AccountManager.Instance.SetAccountActivityChange(uid.ToAccounIdentifier(), false);
                        }
                    });
                }, () =>
                    {
                        callback(new List<int>());
                    });
        }

        /// <summary>
        /// Compares local episode counts with the server's. For each comic id key, the result is
        /// true only when the cloud count is strictly greater. Example: local {5: 10, 8: 3} against
        /// cloud {5: 12, 8: 3} gives {5: true, 8: false}.
        /// </summary>
        public void FetchComicsHasNewAsync(Dictionary<int, int> comicEpisodeCountDict, Action<Dictionary<int, bool>> callback)
        {
            if (callback == null) return;

            // Created outside the wrapper so the logged-out path can hand back this same
            // dictionary, still empty.
            Dictionary<int, bool> dict = new Dictionary<int, bool>();

            QueryServiceWrapper(uid =>
            {
                QueryAsync(client =>
                {
                    // Only the keys are sent to the service; the values stay local and are used
                    // solely in the comparison below.
                    var comicIds = comicEpisodeCountDict.Keys.ToList();

                    var cloudEpisodes = client.FetchEpisodesCounts(uid, comicIds);
                    if (cloudEpisodes.ContainsKey(_accessSuccessful))
                    {
                        var currentEpisodes = cloudEpisodes[_accessSuccessful];
                        foreach (var id in comicIds)
                        {
                            // The indexer throws KeyNotFoundException if the cloud reply omits a
                            // requested id, so the reply must cover every key. An equal or smaller
                            // cloud count gives false.
                            dict[id] = currentEpisodes[id] > comicEpisodeCountDict[id];
                        }
                        callback(dict);
                    }
                    else
                    {
                        AccountManager.Instance.SetAccountActivityChange(uid.ToAccounIdentifier(), false);
                    }
                });
            }, () =>
            {
                callback(dict);
            });
        }

        /// <summary>
        /// Marks each remote episode of a comic as new when its Name is not found in
        /// localEpisodeNames, keyed by the episode's Index. Example: local ["A"] with remote A
        /// (Index 1) and B (Index 2) gives {1: false, 2: true}. Logged out, callback receives the
        /// empty dict; otherwise it fires only if the inner episode fetch succeeds.
        /// </summary>
        public void FetchEpisodesHasNewAsync(int comicId, List<string> localEpisodeNames, Action<Dictionary<int, bool>> callback)
        {
            if (callback == null) return;

            Dictionary<int, bool> dict = new Dictionary<int, bool>();

            QueryServiceWrapper(uid =>
            {
                // The login check runs a second time inside FetchEpisodesByComicIdAsync, which
                // also makes the actual request on its own identifier.
                FetchEpisodesByComicIdAsync(comicId, remoteEpisodes =>
                {
                    foreach (var episode in remoteEpisodes)
                    {
                        // List.Contains compares strings case-sensitively and scans the whole list
                        // for each remote episode. When two remote episodes share an Index, the
                        // later one's value overwrites the earlier one.
                        if (localEpisodeNames.Contains(episode.Name))
                        {
                            dict[episode.Index] = false;
                        }
                        else
                        {
                            dict[episode.Index] = true;
                        }
                    }

                    callback(dict);
                });
            }, () =>
            {
                callback(dict);
            });
        }

        /// <summary>
        /// Sends comic ids with bool flags to the subscription call and reports the outcome as a
        /// bool. The callback is optional. False is reported when logged out, on a non-success
        /// reply, and through the second action given to QueryAsync, which receives e.
        /// </summary>
        public void SendComicSubscriptionsAsync(Dictionary<int, bool> comicIndexs, Action<bool> callback = null)
        {
            QueryServiceWrapper(uid =>
                {
                    QueryAsync(client =>
                    {
                        var result = client.SendSubscriptionComicIds(uid, comicIndexs);

                        if (result.ContainsKey(_accessSuccessful))
                        {
                            if (callback != null) callback(true);
                        }
                        else
                        {
                            // The callback runs before SetAccountActivityChange is called. Code
                            // inside the callback therefore sees account state from before that
                            // call.
                            if (callback != null) callback(false);
                            AccountManager.Instance.SetAccountActivityChange(uid.ToAccounIdentifier(), false);
                        }
                    }, (e) =>
                    {
                        if (callback != null) callback(false);
                    });
                }, () =>
                {
                    if (callback != null) callback(false);
                });
        }

        /// <summary>
        /// Same outcome rules as SendComicSubscriptionsAsync, but it sends a list of
        /// ComicSubscription objects through the timestamped service call.
        /// </summary>
        public void SendComicSubscriptionsAsyncWithTimestampAsync(List<ComicSubscription> comicSubscriptions, Action<bool> callback)
        {
            QueryServiceWrapper(uid =>
                {
                    QueryAsync(client =>
                        {
                            var result = client.SendComicSubscriptionsWithTimestamp(uid, comicSubscriptions);

                            if (result.ContainsKey(_accessSuccessful))
                            {
                                if (callback != null) callback(true);
                            }
                            else
                            {
                                if (callback != null) callback(false);
                                AccountManager.Instance.SetAccountActivityChange(uid.ToAccounIdentifier(), false);
                            }
                        }, (e) =>
                        {
                            if (callback != null) callback(false);
                        });
                }, () =>
                {
                    if (callback != null) callback(false);
                });
        }

        /// <summary>
        /// Sends comic ids with favorite flags. It reports true only on a reply with the success
        /// key, and false on logout, a non-success reply, or the QueryAsync error action.
        /// </summary>
        public void SendFavoriteComicIdsAsync(Dictionary<int, bool> idFavorites, Action<bool> callback)
        {
            QueryServiceWrapper(uid =>
            {
                QueryAsync(client =>
                {
                    var result = client.SendFavoriteComicIds(uid, idFavorites);

                    if (result.ContainsKey(_accessSuccessful))
                    {
                        if (callback != null) callback(true);
                    }
                    else
                    {
                        if (callback != null) callback(false);
                        AccountManager.Instance.SetAccountActivityChange(uid.ToAccounIdentifier(), false);
                    }
                }, (e) =>
                {
                    if (callback != null) callback(false);
                });
            },()=>
            {
                if (callback != null) callback(false);
            });
        }

        /// <summary>
        /// Same outcome rules as SendFavoriteComicIdsAsync, but every path that reaches the server
        /// waits before reporting: one second per entry, capped at five. Example: 3 entries wait
        /// 3000 ms, 8 entries wait 5000 ms, and an empty dictionary waits 0. The logged-out path
        /// reports false without waiting.
        /// </summary>
        public void SendFavoriteComicIdsWithTimestampAsync(Dictionary<int, int> idFavorites, Action<bool> callback)
        {
            QueryServiceWrapper(uid =>
            {
                QueryAsync(client =>
                {
                    var result = client.SendFavoritecomicIdsWithTimestamp(uid, idFavorites);

                    if (result.ContainsKey(_accessSuccessful))
                    {
                        // Thread.Sleep blocks whichever thread is running this lambda, so the
                        // callback and the account change that follows are both delayed.
                        Thread.Sleep(Math.Min(5000, 1000 * idFavorites.Count()));
                        if (callback != null) callback(true);
                    }
                    else
                    {
                        Thread.Sleep(Math.Min(5000, 1000 * idFavorites.Count()));
                        if (callback != null) callback(false);
                        AccountManager.Instance.SetAccountActivityChange(uid.ToAccounIdentifier(), false);
                    }
                }, (e) =>
                {
                    Thread.Sleep(Math.Min(5000, 1000 * idFavorites.Count()));
                    if (callback != null) callback(false);
                });
            }, () =>
            {
                if (callback != null) callback(false);
            });
        }

        /// <summary>
        /// Sends one comic's favorite flag. On success, the same one-entry dictionary is also sent
        /// to the subscription call. That second reply is not inspected, so true reflects only the
        /// favorite call. An exception from the second call skips callback(true).
        /// </summary>
        public void SendFavoriteComicIdAsync(int id, bool favorite, Action<bool> callback)
        {
            QueryServiceWrapper(uid =>
            {
                QueryAsync(client =>
                {
                    // Built inside the lambda, so the dictionary exists only when a request is
                    // actually made.
                    var idFavorites = new Dictionary<int, bool>() { { id, favorite } };

                    var result = client.SendFavoriteComicIds(uid, idFavorites);

                    if (result.ContainsKey(_accessSuccessful))
                    {
                        client.SendSubscriptionComicIds(uid, idFavorites);
                        if (callback != null) callback(true);
                    }
                    else
                    {
                        if (callback != null) callback(false);
                        AccountManager.Instance.SetAccountActivityChange(uid.ToAccounIdentifier(), false);
                    }
                }, e =>
                    {
                        if (callback != null) callback(false);
                    });
            }, () =>
            {
                if (callback != null) callback(false);
            });
        }

        /// <summary>
        /// Blocking fetch of the account's comic read history ids, with an empty list on logout or
        /// a non-success reply.
        /// </summary>
        public List<int> FetchComicReadHistoryIds()
        {
            List<int> result = new List<int>();
            QueryServiceWrapper(uid =>
            {
                Query(client =>
                {
                    Dictionary<int, List<int>> comicHistoryIdsDic = client.FetchComicReadHistoryIds(uid);
                    if (comicHistoryIdsDic.ContainsKey(_accessSuccessful))
                    {
                        result = comicHistoryIdsDic[_accessSuccessful];
                    }

                    else
                    {
                        AccountManager.Instance.SetAccountActivityChange(uid.ToAccounIdentifier(), false);
                    }
                });
            });

            return result;
        }

        /// <summary>
        /// Blocking fetch of the read history records for the given history ids. It returns an
        /// empty list when logged out or on non-success.
        /// </summary>
        public List<ComicReadHistory> FetchComicReadHistories(List<int> historyIds)
        {
            List<ComicReadHistory> result = new List<ComicReadHistory>();
            QueryServiceWrapper(uid =>
            {
                Query(client =>
                {
                    var comicHistoriesDic = client.FetchComicReadHistories(uid, historyIds);
                    if (comicHistoriesDic.ContainsKey(_accessSuccessful))
                    {
                        result = comicHistoriesDic[_accessSuccessful];
                    }
                    else
                    {
                        AccountManager.Instance.SetAccountActivityChange(uid.ToAccounIdentifier(), false);
                    }
                });
            });

            return result;
        }

        /// <summary>
        /// Async form of FetchComicReadHistoryIds. Logged out, the callback gets an empty list; on
        /// a non-success reply it is not called.
        /// </summary>
        public void FetchComicReadHistoryIdsAsync(Action<List<int>> callback)
        {
            if (callback == null) return;
            QueryServiceWrapper(uid =>
            {
                QueryAsync(client =>
                {
                    Dictionary<int, List<int>> comicHistoryIdsDic = client.FetchComicReadHistoryIds(uid);
                    if (comicHistoryIdsDic.ContainsKey(_accessSuccessful))
                    {
                        callback(comicHistoryIdsDic[_accessSuccessful]);
                    }
                    else
                    {
                        AccountManager.Instance.SetAccountActivityChange(uid.ToAccounIdentifier(), false);
                    }
                });
            }, 
            () =>
            {
                callback(new List<int>());
            });
        }

        /// <summary>
        /// Async form of FetchComicReadHistories, with the same callback rules as
        /// FetchComicReadHistoryIdsAsync.
        /// </summary>
        public void FetchComicReadHistoriesAsync(List<int> historyIds, Action<List<ComicReadHistory>> callback)
        {
            if (callback == null) return;
            QueryServiceWrapper(uid =>
            {
                QueryAsync(client =>
                {
                    var comicHistoriesDic = client.FetchComicReadHistories(uid, historyIds);
                    if (comicHistoriesDic.ContainsKey(_accessSuccessful))
                    {
                        callback(comicHistoriesDic[_accessSuccessful]);
                    }
                    else
                    {
                        AccountManager.Instance.SetAccountActivityChange(uid.ToAccounIdentifier(), false);
                    }
                });
            },
            () =>
            {
                callback(new List<ComicReadHistory>());
            });
        }

        /// <summary>
        /// Removes comic read histories by id. There is no callback, so the caller learns nothing
        /// of the outcome. Logged out, nothing is sent, and a non-success reply only changes the
        /// account's activity.
        /// </summary>
        public void RemoveComicReadHistoriesAsync(List<int> historyIds)
        {
            QueryServiceWrapper(uid =>
            {
                QueryAsync(client =>
                {
                    var comicHistoriesDic = client.RemoveComicReadHistories(uid, historyIds);
                    if (comicHistoriesDic.ContainsKey(_accessSuccessful))
                    {
                        var result = comicHistoriesDic[_accessSuccessful];
                    }
                    else
                    {
                        AccountManager.Instance.SetAccountActivityChange(uid.ToAccounIdentifier(), false);
                    }
                });
            });
        }

        public void RemoveComicReadHistoryAsync(int historyId)
        {
            // Wraps a single id in a one-element list so it follows the exact path of the batch
            // removal.
            RemoveComicReadHistoriesAsync(new List<int>() { historyId });
        }

        /// <summary>
        /// Sends read history records and reports a bool. False comes back on logout, a non-success
        /// reply, or the QueryAsync error action.
        /// </summary>
        public void SendComicReadHistoriesAsync(List<ComicReadHistory> comicReadHistoroies, Action<bool> callback)
        {
            QueryServiceWrapper(uid =>
            {
                QueryAsync(client =>
                {
                    var comicHistoriesDic = client.SendComicReadHistories(uid, comicReadHistoroies);
                    if (comicHistoriesDic.ContainsKey(_accessSuccessful))
                    {
                        if (callback != null) callback(true);
                    }
                    else
                    {
                        if (callback != null) callback(false);
                        AccountManager.Instance.SetAccountActivityChange(uid.ToAccounIdentifier(), false);
                    }
                }, 
                e =>
                {
                    if (callback != null) callback(false);
                });
            },
            () =>
            {
                if (callback != null) callback(false);
            });
        }

        /// <summary>
        /// Single-record form that builds its own one-element list rather than delegating. Its
        /// outcome rules match SendComicReadHistoriesAsync.
        /// </summary>
        public void SendComicReadHistoryAsync(ComicReadHistory comicReadHistory, Action<bool> callback)
        {
            QueryServiceWrapper(uid =>
            {
                QueryAsync(client =>
                {
                    var comicHistoriesDic = client.SendComicReadHistories(uid, new List<ComicReadHistory>() { comicReadHistory });
                    if (comicHistoriesDic.ContainsKey(_accessSuccessful))
                    {
                        if (callback != null) callback(true);
                    }
                    else
                    {
                        if (callback != null) callback(false);
                        AccountManager.Instance.SetAccountActivityChange(uid.ToAccounIdentifier(), false);
                    }
                }, 
                e =>
                {
                    if (callback != null) callback(false);
                });
            },
            () =>
            {
                if (callback != null) callback(false);
            });
        }

        /// <summary>
        /// Unlike most fetches here, a non-success reply also calls back with an empty list. The
        /// callback therefore fires on both reply outcomes and on logout.
        /// </summary>
        public void FetchEpisodeReadHistoryIdsAsync(int comicId, Action<List<int>> callback)
        {
            if (callback == null) return;
            QueryServiceWrapper(uid =>
            {
                QueryAsync(client =>
                {
                    var readHistoryIdsDic = client.FetchEpisodeReadHistoryIds(uid, comicId);
                    if (readHistoryIdsDic.ContainsKey(_accessSuccessful))
                    {
                        var ids = readHistoryIdsDic[_accessSuccessful];
                        callback(ids);
                    }
                    else
                    {
                        // The empty callback runs before the account change is applied.
                        callback(new List<int>());
                        AccountManager.Instance.SetAccountActivityChange(uid.ToAccounIdentifier(), false);
                    }
                });
            }, () =>
            {
                callback(new List<int>());
            });
        }

        /// <summary>
        /// Fetches episode read histories by id. Like FetchEpisodeReadHistoryIdsAsync, it calls
        /// back with an empty list on logout and on a non-success reply.
        /// </summary>
        public void FetchEpisodeReadHistoriesAsync(List<int> historyIds, Action<List<EpisodeReadHistory>> callback)
        {
            if (callback == null) return;
            QueryServiceWrapper(uid =>
            {
                QueryAsync(client =>
                {
                    var readHistoriesDic = client.FetchEpisodeReadHistories(uid, historyIds);
                    if (readHistoriesDic.ContainsKey(_accessSuccessful))
                    {
                        var histories = readHistoriesDic[_accessSuccessful];
                        callback(histories);
                    }
                    else
                    {
                        callback(new List<EpisodeReadHistory>());
                        AccountManager.Instance.SetAccountActivityChange(uid.ToAccounIdentifier(), false);
                    }
                });
            }, () =>
            {
                callback(new List<EpisodeReadHistory>());
            });
        }

        /// <summary>
        /// Removes episode read histories by id and reports a bool. The callback is optional. False
        /// comes back on logout, a non-success reply, or the QueryAsync error action.
        /// </summary>
        public void RemoveEpisodeReadHistoriesAsync(List<int> historyIds, Action<bool> callback)
        {
            QueryServiceWrapper(uid =>
            {
                QueryAsync(client =>
                {
                    var result = client.RemoveEpisodeReadHistories(uid, historyIds);
                    if (result.ContainsKey(_accessSuccessful))
                    {
                        if (callback != null) callback(true);
                    }
                    else
                    {
                        if (callback != null) callback(false);
                        AccountManager.Instance.SetAccountActivityChange(uid.ToAccounIdentifier(), false);
                    }
                }, (e) =>
                {
                    if (callback != null) callback(false);
                });
            }, () =>
            {
                if (callback != null) callback(false);
            });
        }

        /// <summary>
        /// Sends episode read history records and reports true only on a reply with the success
        /// key. Every other path it handles reports false.
        /// </summary>
        public void SendEpisodeReadHistoriesAsync(List<EpisodeReadHistory> episodeReadHistories, Action<bool> callback)
        {
            QueryServiceWrapper(uid =>
            {
                QueryAsync(client =>
                {
                    var comicHistoryIdsDic = client.SendEpisodeReadHistories(uid, episodeReadHistories);
                    if (comicHistoryIdsDic.ContainsKey(_accessSuccessful))
                    {
                        if (callback != null) callback(true);

                    }
                    else
                    {
                        if (callback != null) callback(false);
                        AccountManager.Instance.SetAccountActivityChange(uid.ToAccounIdentifier(), false);
                    }
                }, (e) =>
                {
                    if (callback != null) callback(false);
                });
            }, () =>
            {
                if (callback != null) callback(false);
            });
        }
    }
}
