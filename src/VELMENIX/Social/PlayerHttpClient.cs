/*
 * A Unity component that creates, updates, looks up and removes player accounts on a server over
 * HTTP and reports each outcome through a callback. Each public method first needs `session` to be
 * set; without it, the method calls back at once with error 20003. Otherwise it builds an
 * HttpRequest, adds the session's player id and token, a timestamp and finally an ICC hash, then
 * runs the GET or POST as a coroutine on this MonoBehaviour. Responses are parsed as JSON in the
 * same way throughout: a transport failure gives code -1, an "error" object gives the server's
 * code and message, and otherwise the result is read from "result", "player_list" or the root
 * player object. The two GetOrCreatePlayer overloads share one stored callback and one handler,
 * while the other methods handle their responses in lambdas.
 */
using VELMENIX.Util;
using VELMENIX.Social.Model;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace VELMENIX.Social
{
    /// <summary>
    /// Needs to sit on an active GameObject, since every request is run with StartCoroutine.
    /// </summary>
    public class PlayerHttpClient : MonoBehaviour
    {
        /// <summary>
        /// Both GetOrCreatePlayer overloads assign this inside their completion lambda just before
        /// calling the handler, so it holds the callback of the response being handled at that
        /// moment.
        /// </summary>
        private Action<Player, VELMENIXError> m_getOrCreatePlayerCallback;

        /// <summary>
        /// Each request URL is this value, a slash and one of the page names below; being
        /// serialized, the Inspector value replaces the default.
        /// </summary>
        [SerializeField]
        private string m_server = "https://yourdomain:port";

        [SerializeField]
        private string m_createPlayerUrl = "CreatePlayer.aspx";

        [SerializeField]
        private string m_updatePlayerInfoUrl = "UpdatePlayer.aspx";

        [SerializeField]
        private string m_getOrCreatePlayerUrl = "GetOrCreatePlayer.aspx";

        [SerializeField]
        private string m_getPlayerListUrl = "GetPlayerList.aspx";

        [SerializeField]
        private string m_getRandomPlayerListUrl = "GetRandomPlayerList.aspx";

        [SerializeField]
        private string m_removePlayerDataUrl = "RemovePlayerData.aspx";

        // Properties
        public UserSession session { get; set; }

        /// <summary>
        /// Sends a prepared update as a POST; the callback gets true only when the server answers
        /// with a "result" node that reads as true.
        /// </summary>
        public void UpdatePlayerInfo(PlayerUpdateRequest request, Action<bool, VELMENIXError> callback)
        {
            // The callback runs synchronously here, before any request is made, with code 20003
            // and a false result.
            if (session == null)
            {
                VELMENIXError error = new VELMENIXError();
                error.Code = 20003;
                error.Message = "User session not initialized! Did you authenticate?";
                callback(false, error);
                return;
            }

            // Overwrites any URL the request had; PlayerUpdateRequest's constructor leaves it
            // empty.
            request.Url(m_server + "/" + m_updatePlayerInfoUrl);
            // The Security helpers return the very object they receive, because Parameter returns
            // this, so these casts keep the PlayerUpdateRequest.
            request = Security.FillRequestWithSessionData(request, session) as PlayerUpdateRequest;
            request = Security.FillRequestWithTimestamp(request, session) as PlayerUpdateRequest;
            // ICC must come last: its hash covers the values of all parameters present at this
            // point, including the session data and timestamp just added.
            request = Security.FillRequestWithICC(request) as PlayerUpdateRequest;

            StartCoroutine(request.Post((WWW www) =>
            {
                VELMENIXError error = null;
                bool success = false;
                if (string.IsNullOrEmpty(www.error))
                {
                    //OK!
                    JSONNode rootNode = JSON.Parse(www.text);

                    // A server error object holds its code in "c" and its message in "m"; when it
                    // is present, no result is read and success stays false.
                    JSONNode errorNode = rootNode["error"];
                    if (null != errorNode)
                    {
                        error = new VELMENIXError();
                        error.Code = errorNode["c"].AsInt;
                        error.Message = (string)errorNode["m"];
                    }
                    else
                    {
                        // A missing "result" node leaves success false and error null.
                        JSONNode resultNode = rootNode["result"];
                        if (null != resultNode)
                        {
                            success = resultNode.AsBool;
                        }
                    }
                }
                else
                {
                    error = new VELMENIXError();
                    error.Code = -1;
                    error.Message = www.error;
                }

                callback(success, error);
            }));
        }

        /// <summary>
        /// Builds a full update from a Player (custom data, nickname and platform ids) with the
        /// replace flag set to true, then reuses the request overload.
        /// </summary>
        public void UpdatePlayerInfo(Player player, Action<bool, VELMENIXError> callback)
        {
            if (session == null)
            {
                VELMENIXError error = new VELMENIXError();
                error.Code = 20003;
                error.Message = "User session not initialized! Did you authenticate?";
                callback(false, error);
                return;
            }

            PlayerUpdateRequest request = new PlayerUpdateRequest(player.PlayerId);
            // Empty nickname or data are dropped by HttpRequest.Parameter, so they are not sent; a
            // null PlayerIdCollection sends no platform_ids but still sends
            // platform_ids_replace=true.
            request.CustomData(player.Data).Nickname(player.Nickname).PlatformIdCollection(player.PlayerIdCollection, true);

            UpdatePlayerInfo(request, callback);
        }

        /// <summary>
        /// Looks up a player by id, or has the server create one, with a GET whose response goes
        /// through OnGetOrCreatePlayerRequestFinished.
        /// </summary>
        public void GetOrCreatePlayer(string playerId, Action<Player, VELMENIXError> callback)
        {
            if (session == null)
            {
                VELMENIXError error = new VELMENIXError();
                error.Code = 20003;
                error.Message = "User session not initialized! Did you authenticate?";
                callback(null, error);
                return;
            }

            HttpRequest request = new HttpRequest(m_server + "/" + m_getOrCreatePlayerUrl);
            // A null or empty playerId is dropped by Parameter, leaving only the session,
            // timestamp and ICC values in the request.
            request.Parameter("player_id", playerId);
            request = Security.FillRequestWithSessionData(request, session);
            request = Security.FillRequestWithTimestamp(request, session);
            request = Security.FillRequestWithICC(request);

            // The callback is stored in the shared field only when the response arrives, right
            // before the handler reads it.
            StartCoroutine(request.Get((WWW www) => { m_getOrCreatePlayerCallback = callback; OnGetOrCreatePlayerRequestFinished(www); }));
        }

        /// <summary>
        /// Looks up the player by platform ids instead; only the Facebook and Google+ ids are sent,
        /// each only when non-empty, so with both empty no lookup key is sent.
        /// </summary>
        public void GetOrCreatePlayer(PlayerPlatformIdCollection ids, Action<Player, VELMENIXError> callback)
        {
            if (session == null)
            {
                VELMENIXError error = new VELMENIXError();
                error.Code = 20003;
                error.Message = "User session not initialized! Did you authenticate?";
                callback(null, error);
                return;
            }

            HttpRequest request = new HttpRequest(m_server + "/" + m_getOrCreatePlayerUrl);
            if (!string.IsNullOrEmpty(ids.FacebookId))
            {
                request.Parameter("fb_id", ids.FacebookId);
            }

            if (!string.IsNullOrEmpty(ids.GooglePlus))
            {
                request.Parameter("gplus_id", ids.GooglePlus);
            }

            request = Security.FillRequestWithSessionData(request, session);
            request = Security.FillRequestWithTimestamp(request, session);
            request = Security.FillRequestWithICC(request);

            StartCoroutine(request.Get((WWW www) => { m_getOrCreatePlayerCallback = callback; OnGetOrCreatePlayerRequestFinished(www); }));
        }

        /// <summary>
        /// Exactly one of player and error ends up non-null: the success branch always yields a
        /// Player, and both failure branches leave player null.
        /// </summary>
        private void OnGetOrCreatePlayerRequestFinished(WWW www)
        {
            Player player = null;
            VELMENIXError error = null;
            if (string.IsNullOrEmpty(www.error))
            {
                //OK!
                JSONNode rootNode = JSON.Parse(www.text);

                JSONNode errorNode = rootNode["error"];
                if (null != errorNode)
                {
                    error = new VELMENIXError();
                    error.Code = errorNode["c"].AsInt;
                    error.Message = (string) errorNode["m"];
                }
                else
                {
                    // The player object sits at the root of the response, not under a "result"
                    // key.
                    player = PlayerSerializer.Deserialize(rootNode, new Player());
                }
            }
            else
            {
                error = new VELMENIXError();
                error.Code = -1;
                error.Message = www.error;
            }

            if (null != m_getOrCreatePlayerCallback)
            {
                m_getOrCreatePlayerCallback(player, error);
            }
        }

        /// <summary>
        /// Creates a new player.
        /// </summary>
        /// <param name="callback">Callback.</param>
        /// <param name="nickname">Nickname.</param>
        /// <param name="deviceId">Device identifier.</param>
        /// <param name="ids">Ids.</param>
        /// <param name="customData">Custom data.</param>
        public void CreatePlayer(Action<Player, VELMENIXError> callback, string nickname = "", string deviceId = "", PlayerPlatformIdCollection ids = null, string customData = "")
        {
            if (session == null)
            {
                VELMENIXError error = new VELMENIXError();
                error.Code = 20003;
                error.Message = "User session not initialized! Did you authenticate?";
                callback(null, error);
                return;
            }

            // Empty defaults and a null ids collection are later dropped from the request by
            // Parameter, so only supplied values reach the server.
            Player newPlayer = new Player();
            newPlayer.Nickname = nickname;
            newPlayer.DeviceId = deviceId;
            newPlayer.PlayerIdCollection = ids;
            newPlayer.Data = customData;
            CreatePlayer(newPlayer, callback);
        }

        /// <summary>
        /// Sends a POST to create the player; on success, the server's JSON is written into the
        /// same Player instance that was passed in.
        /// </summary>
        public void CreatePlayer(Player player, Action<Player, VELMENIXError> callback)
        {
            if (session == null)
            {
                VELMENIXError error = new VELMENIXError();
                error.Code = 20003;
                error.Message = "User session not initialized! Did you authenticate?";
                callback(null, error);
                return;
            }

            HttpRequest request = new HttpRequest(m_server + "/" + m_createPlayerUrl);
            request.Parameter("nickname", player.Nickname);
            request.Parameter("device_id", player.DeviceId);
            // Platform ids travel as the text of one JSON object; a null collection becomes an
            // empty string, which Parameter drops.
            request.Parameter("platform_ids", (player.PlayerIdCollection != null)?PlayerSerializer.Serialize(player.PlayerIdCollection).ToString():string.Empty);
            request.Parameter("custom_data", player.Data);
            request = Security.FillRequestWithSessionData(request, session);
            request = Security.FillRequestWithTimestamp(request, session);
            request = Security.FillRequestWithICC(request);

            StartCoroutine(request.Post((WWW www) =>
                {
                    VELMENIXError error = null;

                    if (string.IsNullOrEmpty(www.error))
                    {
                        //OK!
                        JSONNode rootNode = JSON.Parse(www.text);

                        JSONNode errorNode = rootNode["error"];
                        if (null != errorNode)
                        {
                            error = new VELMENIXError();
                            error.Code = errorNode["c"].AsInt;
                            error.Message = (string)errorNode["m"];
                        }
                        else
                        {
                            // Deserialize overwrites the passed player's fields in place, so the
                            // caller's object is updated as well.
                            player = PlayerSerializer.Deserialize(rootNode, player);
                        }
                    }
                    else
                    {
                        error = new VELMENIXError();
                        error.Code = -1;
                        error.Message = www.error;
                    }

                    // On failure, the callback still receives the original player, not null, so a
                    // non-null player alone does not mean success.
                    callback(player, error);
                }));
        }

        /// <summary>
        /// Fetches several players by id with one GET; the callback gets null only without a
        /// session, and otherwise a list that is empty on any error.
        /// </summary>
        public void GetPlayerList(List<string> ids, Action<List<Player>, VELMENIXError> callback)
        {
            if (session == null)
            {
                VELMENIXError error = new VELMENIXError();
                error.Code = 20003;
                error.Message = "User session not initialized! Did you authenticate?";
                callback(null, error);
                return;
            }

            // Ids are comma-joined, so ["a","b"] becomes "a,b"; an empty list gives an empty
            // string, which Parameter drops.
            string parameterStr = string.Join(",", ids.ToArray());
            HttpRequest request = new HttpRequest(m_server + "/" + m_getPlayerListUrl);
            request.Parameter("player_ids", parameterStr);
            request = Security.FillRequestWithSessionData(request, session);
            request = Security.FillRequestWithTimestamp(request, session);
            request = Security.FillRequestWithICC(request);

            StartCoroutine(request.Get((WWW www) =>
                {
                    VELMENIXError error = null;
                    List<Player> list = new List<Player>();
                    if (string.IsNullOrEmpty(www.error))
                    {
                        //OK!
                        JSONNode rootNode = JSON.Parse(www.text);

                        JSONNode errorNode = rootNode["error"];
                        if (null != errorNode)
                        {
                            error = new VELMENIXError();
                            error.Code = errorNode["c"].AsInt;
                            error.Message = (string)errorNode["m"];
                        }
                        else
                        {
                            // When AsArray yields null, the list stays empty and error stays null.
                            JSONArray list_node = rootNode["player_list"].AsArray;
                            if (null != list_node)
                            {
                                foreach (JSONNode node in list_node)
                                {
                                    // Each entry is read into a fresh Player, so entries share no
                                    // state.
                                    list.Add(PlayerSerializer.Deserialize(node, new Player()));
                                }
                            }
                        }
                    }
                    else
                    {
                        error = new VELMENIXError();
                        error.Code = -1;
                        error.Message = www.error;
                    }

                    callback(list, error);
                }));
        }

        /// <summary>
        /// Asks for count random players; the signed-in player's id is read from session.Player,
        /// which therefore must be set.
        /// </summary>
        public void GetRandomPlayerList(int count, Action<List<Player>, VELMENIXError> callback)
        {
            if (session == null)
            {
                VELMENIXError error = new VELMENIXError();
                error.Code = 20003;
                error.Message = "User session not initialized! Did you authenticate?";
                callback(null, error);
                return;
            }

            HttpRequest request = new HttpRequest(m_server + "/" + m_getRandomPlayerListUrl);
            request.Parameter("player_id", session.Player.PlayerId);
            // count is always sent, even 0, since its text is never empty.
            request.Parameter("count", count.ToString());
            request = Security.FillRequestWithSessionData(request, session);
            request = Security.FillRequestWithTimestamp(request, session);
            request = Security.FillRequestWithICC(request);

            StartCoroutine(request.Get((WWW www) =>
                {
                    VELMENIXError error = null;
                    List<Player> list = new List<Player>();
                    if (string.IsNullOrEmpty(www.error))
                    {
                        //OK!
                        JSONNode rootNode = JSON.Parse(www.text);

                        JSONNode errorNode = rootNode["error"];
                        if (null != errorNode)
                        {
                            error = new VELMENIXError();
                            error.Code = errorNode["c"].AsInt;
                            error.Message = (string)errorNode["m"];
                        }
                        else
                        {
                            // Parsed exactly as in GetPlayerList.
                            JSONArray list_node = rootNode["player_list"].AsArray;
                            if (null != list_node)
                            {
                                foreach (JSONNode node in list_node)
                                {
                                    list.Add(PlayerSerializer.Deserialize(node, new Player()));
                                }
                            }
                        }
                    }
                    else
                    {
                        error = new VELMENIXError();
                        error.Code = -1;
                        error.Message = www.error;
                    }

                    callback(list, error);
                }));
        }

        /// <summary>
        /// Delete only player's data.
        /// </summary>
        /// <param name="player">The player's account.</param>
        /// <param name="callback">Callback.</param>
        public void RemovePlayerData(Player player, Action<bool, VELMENIXError> callback)
        {
            if (session == null)
            {
                VELMENIXError error = new VELMENIXError();
                error.Code = 20003;
                error.Message = "User session not initialized! Did you authenticate?";
                callback(false, error);
                return;
            }

            HttpRequest request = new HttpRequest(m_server + "/" + m_removePlayerDataUrl);
            // Only the player's id is sent, so player must be non-null.
            request.Parameter("player_id", player.PlayerId);
            request = Security.FillRequestWithSessionData(request, session);
            request = Security.FillRequestWithTimestamp(request, session);
            request = Security.FillRequestWithICC(request);

            // Sent as a GET; success is read from "result" as in UpdatePlayerInfo, and stays false
            // when that node is absent.
            StartCoroutine(request.Get((WWW www) =>
                {
                    VELMENIXError error = null;
                    var success = false;
                    if (string.IsNullOrEmpty(www.error))
                    {
                        //OK!
                        JSONNode rootNode = JSON.Parse(www.text);

                        JSONNode errorNode = rootNode["error"];
                        if (null != errorNode)
                        {
                            error = new VELMENIXError();
                            error.Code = errorNode["c"].AsInt;
                            error.Message = (string)errorNode["m"];
                        }
                        else
                        {
                            JSONNode result_node = rootNode["result"];
                            if (null != result_node)
                            {
                                success = result_node.AsBool;
                            }
                        }
                    }
                    else
                    {
                        error = new VELMENIXError();
                        error.Code = -1;
                        error.Message = www.error;
                    }

                    callback(success, error);
                }));
        }
    }
}
