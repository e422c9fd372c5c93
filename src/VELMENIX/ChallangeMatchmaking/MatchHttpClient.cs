/*
 * Fetches a single match by id from the matchmaking service and reports it through a callback.
 * RequestMatchInfo adds the session, timestamp and ICC parameters in the same order as the
 * challenge client and runs a GET as a coroutine on this component. It then turns the reply into
 * either a Match or a VELMENIXError, passing the other as null. The session property must be set
 * first.
 */
using UnityEngine;
using System;

using VELMENIX.Social;
using VELMENIX.Social.Model;
using VELMENIX.ChallangeMatchmaking;
using VELMENIX.ChallangeMatchmaking.Model;
using VELMENIX.Util;

namespace VELMENIX.ChallangeMatchmaking
{
    public class MatchHttpClient : MonoBehaviour
    {
        [SerializeField] private string m_server = "https://yourdomain:port";
        [SerializeField] private string m_requestMatchInfoUrl = "GetMatch.aspx"; // Url to request single match

        /// <summary> Object encapsulating user session data.  </summary>
        public UserSession session { get; set; }

        /// <summary>
        /// Request match information by provided match Id.
        /// </summary>
        public void RequestMatchInfo(string matchId, Action<Match, VELMENIXError> callback)
        {
            // With no session, the callback runs at once with code 20003 and no request is sent.
            if (session == null)
            {
                VELMENIXError error = new VELMENIXError();
                error.Code = 20003;
                error.Message = "User session not initialized! Did you authenticate?";
                callback(null, error);
                return;
            }

            HttpRequest request = new HttpRequest(m_server + "/" + m_requestMatchInfoUrl);
            request = request.Parameter("match_id", matchId);
            request = Security.FillRequestWithSessionData(request, session);
            request = Security.FillRequestWithTimestamp(request, session);
            request = Security.FillRequestWithICC(request);

            StartCoroutine(request.Get((www) =>
            {
                Match match = null;
                VELMENIXError error = null;
                if (string.IsNullOrEmpty(www.error))
                {
                    JSONNode ret = JSON.Parse(www.text);

                    JSONNode serviceError = ret["error"];
                    // A reply that arrives but carries an "error" object is a service failure, and
                    // its c and m fields become the code and message.
                    if(serviceError != null)
                    {
                        error = new VELMENIXError();
                        error.Code = serviceError["c"].AsInt;
                        error.Message = serviceError["m"];
                    }
                    else //If there is no error process the response
                    {
                        match = MatchSerializer.Deserialize(ret, new Match());
                    }                  
                }
                else
                {
                    // Transport failures use code -1 with the www error text, which keeps them
                    // apart from the service's own codes.
                    error = new VELMENIXError();
                    error.Code = -1;
                    error.Message = www.error;
                }
                callback(match, error);
            }));
        }
    }
}
