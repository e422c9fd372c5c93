/*
 * Unity component that adds a friend for the signed-in player and fetches pages of that player's
 * friend list from the server. Both calls need session to be set and take the player id from
 * session.Player. Each request goes through Security for session data, a timestamp and the ICC
 * value, and runs as a GET coroutine. The response handler turns a transport error, a server error
 * object or an unexpected body into a VELMENIXError before calling back once.
 */
using UnityEngine;
using VELMENIX.Util;
using VELMENIX.Social.Model;

namespace VELMENIX.Social {
    public class FriendHttpClient : MonoBehaviour {
        #region Serialized fields
        /// <summary>
        /// Server base address; the endpoint names below are joined to it with a slash.
        /// </summary>
        [SerializeField]
        private string m_server = "https://yourdomain:port";
        [SerializeField]
        private string m_addFriendUrl = "AddFriend.aspx";
        [SerializeField]
        private string m_getFriendListUrl = "GetFriendList.aspx";
        #endregion

        #region Properties
        /// <summary>
        /// Assigned by VELMENIXClient.AcceptSession; its Player must also be set, since both
        /// requests read Player.PlayerId.
        /// </summary>
        public UserSession session { set; get; }
        #endregion

        #region Public Functions
        public void AddFriend(string friendId, System.Action<VELMENIXError> callback) {
            // A missing session is reported at once with code 20003, and no request is made.
            if(session == null) {
                var errorSession = new VELMENIXError();
                errorSession.Code = 20003;
                errorSession.Message = "User session not initialized! Did you authenticate?";
                callback(errorSession);
                return;
            }

            // The requester's id comes from the session, while friendId names the player to add.
            var request = new HttpRequest(m_server + "/" + m_addFriendUrl)
                .Parameter("player_id", session.Player.PlayerId)
                .Parameter("friend_id", friendId);
            request = Security.FillRequestWithSessionData(request, session);
            request = Security.FillRequestWithTimestamp(request, session);
            request = Security.FillRequestWithICC(request);
            
            // The callback runs later, when the coroutine completes on this component's
            // GameObject.
            StartCoroutine(
                request.Get(
                    (www) => {
                        VELMENIXError velmenixError = null;
                        if(string.IsNullOrEmpty(www.error)) {
                            JSONNode responseJSON = JSON.Parse(www.text);

                            JSONNode node = responseJSON["error"];
                            // A server error object takes precedence over the result field: its c
                            // and m values become the error code and message.
                            if(node != null) {
                                velmenixError = new VELMENIXError();
                                velmenixError.Code = node["c"].AsInt;
                                velmenixError.Message = node["m"];
                            } else {
                                // Without an error object, a false result is reported as code 1000
                                // with no message, and a true result yields a null error.
                                bool result = responseJSON["result"].AsBool;
                                if(!result) {
                                    velmenixError = new VELMENIXError();
                                    velmenixError.Code = 1000;
                                }
                            }
                        } else {
                            velmenixError = new VELMENIXError();
                            // Code -1 marks a transport failure and carries the request's error
                            // text.
                            velmenixError.Code = -1;
                            velmenixError.Message = www.error;
                        }

                        callback(velmenixError);
                    }
                )
            );
        }

        /// <summary>
        /// Retrieve a list of Player objects. By specifying the From field and the Count field, it
        /// is possible to wait for the first batch of players, load it, and wait for the rest of the
        /// players.
        /// </summary>
        /// <param name="from">The position where we should begin fetching the Player list.</param>
        /// <param name="count">The total number of players to fetch.</param>
        /// <param name="callback"></param>
        public void GetFriendList(
            int from,
            int count,
            System.Action<FriendList, VELMENIXError> callback
        ) {
            // The session check matches AddFriend, but here the callback also receives a null
            // list.
            if(session == null) {
                var errorSession = new VELMENIXError();
                errorSession.Code = 20003;
                errorSession.Message = "User session not initialized! Did you authenticate?";
                callback(null, errorSession);
                return;
            }

            var request = new HttpRequest(m_server + "/" + m_getFriendListUrl)
                .Parameter("player_id", session.Player.PlayerId)
                .Parameter("from", from.ToString())
                .Parameter("count", count.ToString());

            request = Security.FillRequestWithSessionData(request, session);
            request = Security.FillRequestWithTimestamp(request, session);
            request = Security.FillRequestWithICC(request);

            StartCoroutine(
                request.Get(
                    (www) => {
                        VELMENIXError velmenixError = null;
                        FriendList friendList = null;
                        if(string.IsNullOrEmpty(www.error)) {
                            JSONNode responseJSON = JSON.Parse(www.text);

                            JSONNode node = responseJSON["error"];
                            if(node != null) {
                                velmenixError = new VELMENIXError();
                                velmenixError.Code = node["c"].AsInt;
                                velmenixError.Message = node["m"];
                            } else {
                                // The same node variable is reused for the friends array, and
                                // PlayerSerializer fills a new FriendList from it.
                                node = responseJSON["friends"];
                                if(node != null) {
                                    friendList = PlayerSerializer.Deserialize(node, new FriendList());
                                } else {
                                    // A successful reply that has no friends node is reported as
                                    // code 0 with a message, rather than as an empty list.
                                    velmenixError = new VELMENIXError();
                                    velmenixError.Code = 0;
                                    velmenixError.Message = "Missing friends node";
                                }
                            }
                        } else {
                            velmenixError = new VELMENIXError();
                            velmenixError.Code = -1;
                            velmenixError.Message = www.error;
                        }

                        callback(friendList, velmenixError);
                    }
                )
            );
        }
        #endregion
    }
}
