/*
 * Wraps the shared VELMENIXClient instance so scene code can sign in with a Facebook id, manage
 * players and friends, start and finish challenges, read stats and notifications, and check
 * connectivity and server compatibility. Every call is asynchronous and reports through a
 * callback. Errors are usually logged and turned into null or false for the caller. Authenticate
 * stores the local Facebook id, and GetPlayerByFacebookId caches the matching player in
 * m_localMatchmakingPlayer, which later challenge, stats and notification calls read. The internet
 * check runs two coroutines that race over one shared callback field.
 */
using UnityEngine;
using VELMENIX;
using VELMENIX.ChallangeMatchmaking;
using VELMENIX.Social;
using VELMENIX.Social.Model;
using VELMENIX.Util;
using VELMENIX.ChallangeMatchmaking.Model;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// Thin wrapper over VELMENIXClient.instance for challenge play. Most calls read
/// m_localMatchmakingPlayer, so GetPlayerByFacebookId must succeed for the id passed to
/// Authenticate before any challenge, stats or notification call.
/// </summary>
public class ChallengesWebService : MonoBehaviour
{
    /// <summary>
    /// Set only by GetPlayerByFacebookId, and only when it is asked for the id stored by
    /// Authenticate. It stays null until then.
    /// </summary>
    Player m_localMatchmakingPlayer;
    Challenge m_playableChallange;
    bool _Authenticated = false;

    [SerializeField]
    string _client_version = "1.0.0";

    [SerializeField]
    float _timeout = 15.0f;

    [SerializeField]
    string _internetCheckUrl = "http://www.google.com";
    /// <summary>
    /// Holds the id from the latest Authenticate call. GetPlayerByFacebookId compares against it to
    /// decide whether a fetched player is the local one.
    /// </summary>
    string _FacebookID = string.Empty;

    // DEBUG
    [SerializeField] bool _test_random_users;
    /// <summary>
    /// Ids handed to GetPlayerList in place of a random query when Main.Instance.DebugTools and
    /// _test_random_users are both on.
    /// </summary>
    [SerializeField] List<string> _test_random_users_list;

    /// <summary>
    /// Exposes the configured value only. The internet check below uses its own fixed 3-second wait
    /// instead.
    /// </summary>
    public float Timeout
    {
        get { return _timeout; }
    }

    public void Authenticate(string fbid, System.Action<bool> callback)
    {
        // Stored before the request, so it is set even when authentication fails.
        _FacebookID = fbid;

        PlayerPlatformIdCollection ids = new PlayerPlatformIdCollection();
        ids.FacebookId = fbid;

        VELMENIXClient.instance.authentication.Authenticate(ids,
            (UserSession session, VELMENIXError e) =>
        {
            if (e == null)
            {
                // The session is accepted before the callback runs, so the caller can make
                // session-bound calls from inside callback(true).
                VELMENIXClient.instance.AcceptSession(session);
                callback(true);
            }
            else
            {

                UnityEngine.Debug.LogError(e.Code + ", " + e.Message);
                callback(false);
            }
        });
    }

    public void AddFriend(string id, System.Action callback)
    {
        VELMENIXClient.instance.friends.AddFriend(id, (VELMENIXError e) =>
        {
            if (e != null)
            {
                UnityEngine.Debug.Log(e.Message);
            }

            callback();
        });
    }

    /// <summary>
    /// Fetches the player for a Facebook id, creating it on the server when needed. It hands null
    /// to the callback on error.
    /// </summary>
    public void GetPlayerByFacebookId(string fbid, System.Action<Player> callback)
    {
        PlayerPlatformIdCollection ids = new PlayerPlatformIdCollection();
        ids.FacebookId = fbid;

        VELMENIXClient.instance.players.GetOrCreatePlayer(ids, (Player p, VELMENIXError e) =>
        {
            if (e == null)
            {
                // Only the id given to Authenticate updates the cached local player. Lookups for
                // friends leave the cache untouched.
                if (_FacebookID == fbid)
                {
                    m_localMatchmakingPlayer = p;
                }

                Debug.Log("GetPlayerByFacebookId " + p.PlayerId);
                callback(p);
            }
            else
            {
                // The callback runs before the error is logged.
                callback(null);
                UnityEngine.Debug.LogError(e.Code + ", " + e.Message);
            }
        });
    }

    /// <summary>
    /// Overwrites the nickname, the "firebase_messaging_token" id and Data on the passed object
    /// itself, then pushes them to the server. A null player does nothing, and the update result is
    /// discarded.
    /// </summary>
    public void UpdatePlayer(Player player, string nickname, string firebaseID, string language, string country)
    {
        if (player != null)
        {
            player.Nickname = nickname;

            player.PlayerIdCollection.Ids["firebase_messaging_token"] = firebaseID;

            PlayerCustomData playerdata = new PlayerCustomData();
            playerdata.language = language;
            playerdata.country = country;
            // Data becomes a JSON string with "language" and "country" keys, which
            // PlayerCustomDataSerializer.Deserialize reads back.
            player.Data = new PlayerCustomDataSerializer().Serialize(playerdata);

            UpdatePlayerInfo(player, (bool result) =>
            {

            });
        }
    }

    void UpdatePlayerInfo(Player player, System.Action<bool> callback)
    {
        // Sends the id collection, nickname and custom data in one request built from the player's
        // current fields.
        PlayerUpdateRequest request =
            new PlayerUpdateRequest(player.PlayerId)
            .PlatformIdCollection(player.PlayerIdCollection, false)
            .Nickname(player.Nickname)
            .CustomData(player.Data);

        VELMENIXClient.instance.players.UpdatePlayerInfo(request,
            (bool result, VELMENIXError e) =>
        {
            if (e == null)
            {
                callback(result);
            }
            else
            {
                callback(false);
                UnityEngine.Debug.LogError(e.Code + ", " + e.Message);
            }
        });
    }

    /// <summary>
    /// First resolves the friend's Facebook id to a player, creating one if needed, then starts a
    /// challenge between the cached local player and that friend. A failure at either step yields
    /// null.
    /// </summary>
    public void StartChallange(string fbfriendId, string customData, string matchdata, System.Action<Challenge> callback)
    {
        PlayerPlatformIdCollection ids = new PlayerPlatformIdCollection();
        ids.FacebookId = fbfriendId;

        VELMENIXClient.instance.players.GetOrCreatePlayer(ids, (Player friend, VELMENIXError e) =>
        {
            if (e == null)
            {
                int version = 2;
                // The local player is always Player1 and the friend Player2. This throws if
                // GetPlayerByFacebookId has not yet cached the local player.
                VELMENIXClient.instance.challenges.StartChallenge(m_localMatchmakingPlayer.PlayerId, friend.PlayerId, customData, matchdata, version, (Challenge challange, VELMENIXError e2) =>
                {
                    if (e2 == null)
                    {
                        callback(challange);
                        UnityEngine.Debug.Log("StartChallenge " + challange.ChallangeId + "  p1=" + challange.Player1.PlayerId + "  p2=" + challange.Player2.PlayerId);
                    }
                    else
                    {
                        callback(null);
                        UnityEngine.Debug.Log("StartChallenge error " + e2.Code + " " + e2.Message);
                    }
                });
            }
            else
            {
                callback(null);
                UnityEngine.Debug.Log("GetOrCreatePlayer error " + e.Code + " " + e.Message);
            }
        });
    }

    public void GetFinishedChallanges(System.Action<List<Challenge>> callback)
    {
        // The list is passed on as received, and the error argument is not checked.
        VELMENIXClient.instance.challenges.RequestPlayerFinishedChallenges(m_localMatchmakingPlayer.PlayerId, 0, 10, (List<Challenge> challanges, VELMENIXError error) =>
        {
            callback(challanges);
        });
    }

    public void GetActiveChallanges(System.Action<List<Challenge>> callback)
    {
        VELMENIXClient.instance.challenges.RequestPlayerActiveChallenges(m_localMatchmakingPlayer.PlayerId, 0, 10, (List<Challenge> challanges, VELMENIXError error) =>
        {
            // An error comes with no list: the caller gets an empty one.
            challanges = challanges ?? new List<Challenge>();
            foreach (Challenge c in challanges)
            {
            }

            callback(challanges);
        });

    }

    /// <summary>
    /// Gets Player1's match data so the receiving player can replay it. On error the callback is
    /// never invoked.
    /// </summary>
    public void ChallangeReceiverPlayMatch(Challenge challenge, System.Action<string> callback)
    {
        VELMENIXClient.instance.matches.RequestMatchInfo(challenge.Player1Match.MatchId, (Match m, VELMENIXError e) =>
        {
            if (e == null)
            {
                callback(m.RawData);
            }
        });
    }

    /// <summary>
    /// Two requests are sent without waiting for each other: EndChallenge and LogChallengeStats.
    /// Their callbacks may arrive in either order.
    /// </summary>
    public void FinishChallange(Challenge challenge, bool challengedwin, System.Action<bool> callback)
    {
        int result_version = 4;
        // The result is from Player2's side: challengedwin true gives Win, which is logged as
        // p2result.
        ChallengeResultType r1 = challengedwin ? ChallengeResultType.Win : ChallengeResultType.Defeat;
        UnityEngine.Debug.Log("ChallengeResultType p2id=" + challenge.Player2.PlayerId + " p2result=" + r1.ToString());


        VELMENIXClient.instance.challenges.EndChallenge(challenge.ChallangeId, challenge.CustomData, "my_2nd_match_generated_game_data", "i_should_find_an_awesome_way_to_serialize_result", result_version, (Challenge c, VELMENIXError e) =>
        {
            if (e == null)
            {
                UnityEngine.Debug.Log("challange_id=" + c.ChallangeId + ", created_time=" + c.CreatedTime.ToShortDateString() + ", p1=" + c.Player1.PlayerId + ", p2=" + c.Player2.PlayerId + ", match1=" + c.Player1Match.MatchId + ", match2=" + c.Player2Match.MatchId + ", p1_acknowledged=" + c.Player1AcknowledgedResult + ", p2_acknowledged=" + c.Player2AcknowledgedResult);

                // Acknowledgement is requested only after a successful end and only when the
                // challenged player won, and its outcome is ignored.
                if (challengedwin)
                {
                    AcknowledgeChallengeResult(c, (bool a) =>
                    {
                    });
                }

                // On an EndChallenge error the callback is not invoked at all, so callers cannot
                // rely on ever hearing false.
                if (callback != null)
                {
                    callback(true);
                }
            }
            else
            {
                UnityEngine.Debug.LogError(e.Code + ", " + e.Message);
            }
        });

        // Player2 is passed first, matching r1 being Player2's result.
        VELMENIXClient.instance.challenges.LogChallengeStats(challenge.Player2.PlayerId, challenge.Player1.PlayerId, r1, (ChallengeStats stats, VELMENIXError e) =>
        {
            if (e == null)
            {
                // Index 0 and index 1 name the two players and prefix the counts. For example, ids
                // "a" and "b" give "a_victories=...,a_defeats=...,b_victories=...".
                Debug.LogFormat("{0}_victories={2},{0}_defeats={3},{1}_victories={4},{1}_defeats={5},draws={6},total={7}", stats.Player1.PlayerId, stats.Player2.PlayerId, stats.Player1VictoryCount, stats.Player1DefeatCount, stats.Player2VictoryCount, stats.Player2DefeatCount, stats.DrawCount, stats.TotalMatches);
            }
            else
            {
                UnityEngine.Debug.LogError(e.Code + ", " + e.Message);
            }
        });
    }

    public void GetChallengeStatList(System.Action<List<ChallengeStats>> callback)
    {
        VELMENIXClient.instance.challenges.RequestChallangeStatList(m_localMatchmakingPlayer.PlayerId, (List<ChallengeStats> list, VELMENIXError e) =>
        {
            if (e == null)
            {
                if (callback != null)
                {
                    callback(list);
                }
            }
            else
            {
                UnityEngine.Debug.LogError(e.Code + ", " + e.Message);
                if (callback != null)
                {
                    callback(null);
                }
            }
        });
    }

    public void GetPlayerList(List<string> ids, System.Action<List<Player>> callback)
    {
        VELMENIXClient.instance.players.GetPlayerList(ids, (List<Player> list, VELMENIXError e) =>
        {
            if (e == null)
            {
                foreach (Player p in list)
                {
                }

                if (callback != null)
                {
                    callback(list);
                }
            }
            else
            {
                UnityEngine.Debug.LogError(e.Code + ", " + e.Message);
                if (callback != null)
                {
                    callback(null);
                }
            }
        });
    }

    /// <summary>
    /// Flattens the returned FriendList into the PlayerId of each entry in friends.Players. On
    /// error the callback gets null.
    /// </summary>
    public void GetFriendList(System.Action<List<string>> callback)
    {
        VELMENIXClient.instance.friends.GetFriendList(0, 10, (FriendList friends, VELMENIXError e) =>
        {
            if (e == null)
            {
                List<string> listfriendIDs = new List<string>();

                foreach (KeyValuePair<string, Player> pair in friends.Players)
                {
                    listfriendIDs.Add(pair.Value.PlayerId);
                }

                callback(listfriendIDs);
            }
            else
            {
                UnityEngine.Debug.LogError(e.Code + ", " + e.Message);
                callback(null);
            }
        });
    }

    /// <summary>
    /// On error the callback gets null and nothing is logged.
    /// </summary>
    public void GetNotifiactionsCount(System.Action<NotificationCount> callback)
    {
        VELMENIXClient.instance.notifications.GetNotificationsCount(m_localMatchmakingPlayer.PlayerId, (NotificationCount count, VELMENIXError error) =>
        {
            if (error == null)
            {
                callback(count);
            }
            else
            {
                callback(null);
            }
        });
    }

    public void ClearNotifiactionsCount(System.Action<bool> callback)
    {
        VELMENIXClient.instance.notifications.ClearNotificationsCount(m_localMatchmakingPlayer.PlayerId, (VELMENIXError error) =>
        {
            if (error == null)
            {
                if (callback != null)
                {
                    callback(true);
                }
            }
            else
            {
                if (callback != null)
                {
                    callback(false);
                }
            }
        });
    }

    public void AcknowledgeChallengeResult(Challenge challenge, System.Action<bool> callback)
    {
        // Tries to acknowledge for Player1 and only tries Player2 when the first call returns an
        // error. The callback reports true when either call succeeds.
        VELMENIXClient.instance.challenges.AcknowledgeChallengeResult(challenge.ChallangeId, challenge.Player1.PlayerId, (Challenge a, VELMENIXError e1) =>
        {
            if (e1 != null)
            {
                VELMENIXClient.instance.challenges.AcknowledgeChallengeResult(challenge.ChallangeId, challenge.Player2.PlayerId, (Challenge b, VELMENIXError e2) =>
                {
                    if (e2 == null)
                    {
                        callback(true);
                        UnityEngine.Debug.Log("AcknowledgeChallengeResult ok");
                    }
                    else
                    {
                        callback(false);
                    }
                });
            }
            else
            {
                callback(true);
            }
        });
    }

    /// <summary>
    /// Resolves with true if the check URL becomes reachable first, or false once 3 seconds pass.
    /// Whichever coroutine finishes first invokes the stored callback and clears it, so the
    /// callback fires once per call. A second call before the first settles replaces the stored
    /// callback.
    /// </summary>
    public void GetInternetConnectionAvailable(Action<bool> callback)
    {
        _callbackGetInternetConnectionAvailable = callback;
        StartCoroutine(iCheckForTimeout());
        StartCoroutine(iWWW());
    }

    IEnumerator iWWW()
    {
        AsyncInternetCheck.StartAsync(_internetCheckUrl);
        bool noInternet = true;
        bool noTimeOut = true;
        // The loop ends when the check reports internet or when the timeout coroutine has already
        // cleared the callback.
        while (noInternet && noTimeOut)
        {
            noInternet = !AsyncInternetCheck.InternetAvailable();
            noTimeOut = _callbackGetInternetConnectionAvailable != null;
            yield return null;
        }

        // Still set here only if internet was found before the timeout fired.
        if (_callbackGetInternetConnectionAvailable != null)
        {
            _callbackGetInternetConnectionAvailable(true);
        }
        _callbackGetInternetConnectionAvailable = null;
    }

    IEnumerator iCheckForTimeout()
    {
        // Fixed at 3 seconds and not tied to _timeout.
        yield return new WaitForSeconds(3);
        bool ok = false;
        if (_callbackGetInternetConnectionAvailable != null)
        {
            _callbackGetInternetConnectionAvailable(ok);
        }
        _callbackGetInternetConnectionAvailable = null;
    }

    Action<bool> _callbackGetInternetConnectionAvailable;

    /// <summary>
    /// Fills an sServerState in one of three ways: no_conection when the configured connectivity
    /// flag is false, error when the service request fails, or otherwise the service's reply.
    /// </summary>
    public void GetServiceInfo(System.Action<sServerState> callback)
    {
        sServerState info = new sServerState();

        // Reads the flag from Configuration, not from GetInternetConnectionAvailable in this
        // class.
        bool availableinternet = Configuration.Instance.GetInternetConnectionAvailable();

        if (!availableinternet)
        {
            info.no_conection = true;
            callback(info);
            return;
        }

        VELMENIXClient.instance.challenges.RequestServiceInfo((Dictionary<string, string> data, VELMENIXError e) =>
        {
            if (e == null)
            {
                bool healthy = bool.Parse(data["healthy"]);
                // Only the part before the first dot is compared. For example, service "2.1.0"
                // against local "1.0.0" compares "2" with "1" and sets no_compatible, while
                // "1.4.2" against "1.0.0" stays compatible.
                string[] versions = data["version"].Split('.');
                string versionservice = versions[0];
                string[] localversions = _client_version.Split('.');
                string versionlocal = localversions[0];
                info.no_compatible = (versionlocal != versionservice);
                info.no_available = !healthy;
                callback(info);
            }
            else
            {
                info.error = true;
                callback(info);
                UnityEngine.Debug.LogError("RequestServiceInfo error: " + e.Message);
            }
        });
    }
    public void GetRandomPlayerList(int count, System.Action<List<Player>> callback)
    {
        // In debug mode the fixed test list is fetched by id, and count is ignored.
        if (Main.Instance.DebugTools && _test_random_users)
        {
            GetPlayerList(_test_random_users_list, callback);
        }
        else
        {
            VELMENIXClient.instance.players.GetRandomPlayerList(count, (List<Player> players, VELMENIXError e) =>
            {
                if (e == null)
                {
                    callback(players);
                }
                else
                {
                    UnityEngine.Debug.LogError(e.Code + ", " + e.Message);
                    callback(null);
                }
            });
        }
    }

    /// <summary>
    /// Reports the server's result on success and false on error. A null callback is skipped in
    /// both cases.
    /// </summary>
    public void RemovePlayerData(Player player, System.Action<bool> callback)
    {
        VELMENIXClient.instance.players.RemovePlayerData(player, (bool result, VELMENIXError e) =>
        {
            if (e == null)
            {
                if (callback != null) callback(result);
            }
            else
            {
                if (callback != null) callback(false);
                UnityEngine.Debug.LogError(e.Code + ", " + e.Message);
            }
        });
    }

    
}
