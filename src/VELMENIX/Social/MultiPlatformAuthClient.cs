using UnityEngine;
using VELMENIX.Util;
using VELMENIX.Social.Model;

namespace VELMENIX.Social {
    /// <summary>
    /// Representation of an HTTP authentication client.
    /// </summary>
    public class MultiPlatformAuthClient : MonoBehaviour {
        #region Serialized fields
        [SerializeField] private string m_server = "https://yourdomain:port";
        [SerializeField] private string m_authenticateUrl = "Authenticate.aspx";
        #endregion

        #region Properties
        public UserSession session { set; get; }
        #endregion

        #region Public functions 
        /// <summary>
        /// Authenticate a Player with the specified server. The server will later
        /// verify if your Id is valid.
        /// </summary>
        /// <param name="playerId">The Player ID to authenticate, obtained from the cross platform services.</param>
        /// <param name="callback">This method must receive an UserSession and a VELMENIXError, one of them being null.</param>
        public void Authenticate(string playerId, System.Action<UserSession, VELMENIXError> callback) {
            // Signs in with a single game player id.
            var request = new HttpRequest()
                .Url(m_server + "/" + m_authenticateUrl)
                .Parameter("player_id", playerId);
            Authenticate(request, callback);
        }

        /// <summary>
        /// Authenticate a Player based on its Platform Player Id collection. Note that this System
        /// is implemented in a way that can be later extended with more platform ids.
        /// </summary>
        /// <param name="ids"></param>
        /// <param name="callback"></param>
        public void Authenticate(PlayerPlatformIdCollection ids, System.Action<UserSession, VELMENIXError> callback) {
            // Only non-empty platform ids are sent. With none set, the request carries no id at
            // all.
            var request = new HttpRequest()
                .Url(m_server + "/" + m_authenticateUrl);
            if(!string.IsNullOrEmpty(ids.FacebookId))
                request.Parameter("fb_id", ids.FacebookId);
            if(!string.IsNullOrEmpty(ids.GooglePlus))
                request.Parameter("gplus_id", ids.GooglePlus);
            Authenticate(request, callback);
        }

        private void Authenticate(HttpRequest request, System.Action<UserSession, VELMENIXError> callback) {
            // Only the ICC is added here, since there is no session yet to supply session data or
            // a timestamp.
            request = Security.FillRequestWithICC(request);

            StartCoroutine(
                request.Get(
                    (www) => {
                        VELMENIXError velmenixError = null;
                        if(string.IsNullOrEmpty(www.error)) {
                            JSONNode responseJSON = JSON.Parse(www.text);

                            JSONNode node = responseJSON["error"];
                            if(node != null) {
                                velmenixError = new VELMENIXError();
                                velmenixError.Code = node["c"].AsInt;
                                velmenixError.Message = node["m"];
                            } else {
                                // The new session replaces this client's session before the
                                // callback runs. Other clients get it only through AcceptSession.
                                session = SessionSerializer.Deserialize(responseJSON, new UserSession());
                                // Resets the start time so Elapsed counts from when the reply
                                // arrived.
                                session.Start();

                                // When the server sends no token, one is built from the MD5 of the
                                // key, so the token stays non-empty when a key is present.
                                if(string.IsNullOrEmpty(session.Token)) {
                                    session.Token = Security.GenerateMD5Hash(session.Key);
                                }
                            }
                        } else {
                            velmenixError = new VELMENIXError();
                            velmenixError.Code = -1;
                            velmenixError.Message = www.error;
                        }
                        // On failure this passes a null session together with the error.
                        callback(velmenixError == null ? session : null, velmenixError);
                    }
                )
            );
        }
        #endregion
    }
}
