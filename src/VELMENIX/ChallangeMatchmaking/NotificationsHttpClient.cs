/*
 * Unity component that asks the server for a player's notification count or clears it, using the
 * UserSession assigned to session. Each call builds a GET request and passes it through Security
 * to add session data, a timestamp and the ICC value, in that order. It then runs the request as a
 * coroutine on this component. Responses are parsed as JSON: an "error" object becomes a
 * VELMENIXError, and otherwise the count is read through NotificationsSerializer.
 */
using UnityEngine;
using VELMENIX.Util;
using VELMENIX.ChallangeMatchmaking.Model;
using VELMENIX.Social.Model;

namespace VELMENIX.ChallangeMatchmaking
{
    public class NotificationsHttpClient : MonoBehaviour
    {
        #region Serialized fields
        /// <summary>
        /// Base address; each endpoint name below is appended to it after a slash.
        /// </summary>
        [SerializeField] private string m_server = "https://yourdomain:port";
        [SerializeField] private string m_requestNotificationCountUrl = "GetNotificationsCount.aspx";
        [SerializeField] private string m_requestClearNotificationCountUrl = "ClearNotificationsCount.aspx";
        #endregion

        #region Session
        /// <summary>
        /// Must be set, normally through VELMENIXClient.AcceptSession, before either request method
        /// is used.
        /// </summary>
        public UserSession session { set; get; }
        #endregion

        #region Public Functions
        public void GetNotificationsCount(string playerId, System.Action<NotificationCount, VELMENIXError> callback) {
            // Without a session the callback fires at once, with code 20003, and no request is
            // sent.
            if(session == null) {
                var errorSession = new VELMENIXError();
                errorSession.Code = 20003;
                errorSession.Message = "User session not initialized! Did you authenticate?";
                callback(null, errorSession);
                return;
            }

            var request = new HttpRequest(m_server + "/" + m_requestNotificationCountUrl)
                .Parameter("player_id", playerId);
            request = Security.FillRequestWithSessionData(request, session);
            request = Security.FillRequestWithTimestamp(request, session);
            request = Security.FillRequestWithICC(request);

            // The callback runs when the coroutine finishes, after this method has returned; the
            // component's GameObject must be active for StartCoroutine to run.
            StartCoroutine(
                request.Get(
                    (www) => {
                        NotificationCount notification = null;
                        VELMENIXError velmenixError = null;
                        // When a response arrives, only one callback argument is set: the parsed
                        // count, or the server's error built from its c code and m message.
                        if(string.IsNullOrEmpty(www.error)) {
                            JSONNode responseJSON = JSON.Parse(www.text);

                            JSONNode node = responseJSON["error"];
                            if(node != null) {
                                velmenixError = new VELMENIXError();
                                velmenixError.Code = node["c"].AsInt;
                                velmenixError.Message = node["m"];
                            } else {
                                notification = NotificationsSerializer.Deserialize(responseJSON);
                            }
                        } else {
                            velmenixError = new VELMENIXError();
                            // Transport failures use code -1 and carry the request's own error
                            // text.
                            velmenixError.Code = -1;
                            velmenixError.Message = www.error;
                        }

                        callback(notification, velmenixError);
                    }
                )
            );
        }

        /// <summary>
        /// Same flow as GetNotificationsCount, but any response without an error object counts as
        /// success and the callback receives null.
        /// </summary>
        public void ClearNotificationsCount(string playerId, System.Action<VELMENIXError> callback) {
            if(session == null) {
                var errorSession = new VELMENIXError();
                errorSession.Code = 20003;
                errorSession.Message = "User session not initialized! Did you authenticate?";
                callback(errorSession);
                return;
            }

            var request = new HttpRequest(m_server + "/" + m_requestClearNotificationCountUrl)
                .Parameter("player_id", playerId);
            request = Security.FillRequestWithSessionData(request, session);
            request = Security.FillRequestWithTimestamp(request, session);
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
                            }
                        } else {
                            velmenixError = new VELMENIXError();
                            velmenixError.Code = -1;
                            velmenixError.Message = www.error;
                        }

                        callback(velmenixError);
                    }
                )
            );
        }
        #endregion
    }
}
