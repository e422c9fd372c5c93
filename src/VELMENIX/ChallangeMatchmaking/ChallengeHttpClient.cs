using UnityEngine;
using System.Collections.Generic;
using System;

using VELMENIX.Social;
using VELMENIX.Social.Model;
using VELMENIX.ChallangeMatchmaking;
using VELMENIX.ChallangeMatchmaking.Model;
using VELMENIX.Util;

namespace VELMENIX.ChallangeMatchmaking
{
    /**
     * @brief HTTP REST API client for VELMENIX Challange Matchmaking service. It should be attached to GameObject acting as controller for your network related needs.
     * Example URL: https://yourdomain:port/StartChallenge.aspx
     * Where m_server = "https://yourdomain:port"  and  m_startChallengeUrl = "StartChallenge.aspx"
     */
    public class ChallengeHttpClient : MonoBehaviour
    {
        [SerializeField] private string m_server = "https://yourdomain:port";                    // Url to server implementing VELMENIXService layer
        [SerializeField] private string m_startChallengeUrl = "StartChallenge.aspx";             // Url to request challange matchmaking initialization
        [SerializeField] private string m_endChallengeUrl = "ChallengeResult.aspx";              // Url to request challange result
        [SerializeField] private string m_requestActiveChallengeUrl = "GetActiveChallenge.aspx"; // Url to request active game rooms
        [SerializeField] private string m_requestChallengeResultUrl = "GetChallengeResult.aspx"; // Url to request finished challange rooms
        [SerializeField] private string m_requestChallengeStatsUrl = "GetChallengeStats.aspx";   // Url to request challange statistics
        [SerializeField] private string m_logChallengeStats = "LogChallengeStats.aspx";          // Url to request log challange result in to the stats
        [SerializeField] private string m_acknowledgeChallengeResultUrl = "AcknowledgeChallengeResult.aspx"; // Url to acknowledge finished challenge that player has seen.
        [SerializeField] private string m_serviceInfoUrl = "GetServiceInfo.aspx";   // Url to currently used service labels encoding   
                
        /// <summary> Object encapsulating user session data.  </summary>
        public UserSession session { get; set; }

        /// <summary> 
        /// Request finished challange for current player.
        /// Example request:
        /// GET https://yourdomain:port/GetChallengeResult.aspx?challenge_id=14&timestamp=1428055442954&api_id=velmenix_test&eid=e138f619b43943e6f239&sig=123776e64b64da99217d38ee9b1e39a1 HTTP/1.1
        /// </summary> 
        /// <remarks>
        /// Response of the service is callback function with Challenge as an input if successfull. In case of an error VELMENIXError is provided as an input parameter instead.
        /// </remarks>
        /// <param name="callback"> Called when the service is finished loading provided finished challange id. </param> 
        public void RequestFinishedChallenge(string challangeId, Action<Challenge, VELMENIXError> callback)
        {
            // The session guard reports code 20003 synchronously through the callback, so callers
            // receive the error before this method returns and no request is sent.
            if (session == null)
            {
                VELMENIXError error = new VELMENIXError();
                error.Code = 20003;
                error.Message = "User session not initialized! Did you authenticate?";
                callback(null, error);
                return;
            }

            // Base URL and endpoint are joined with a single slash, so m_server must not end with
            // one and the endpoint names must not start with one.
            HttpRequest request = new HttpRequest(m_server + "/" + m_requestChallengeResultUrl);
            request = request.Parameter("challenge_id", challangeId);
            // Session data, then timestamp, then the ICC step are applied in this order on every
            // signed call; keep the same order when adding parameters, and add them before these
            // three lines so they are part of the filled request.
            request = Security.FillRequestWithSessionData(request, session);
            request = Security.FillRequestWithTimestamp(request, session);
            request = Security.FillRequestWithICC(request);

            // The callback runs later from a coroutine on this MonoBehaviour; if the GameObject is
            // disabled or destroyed before the response arrives, the callback may never be called.
            StartCoroutine(request.Get((www) =>
            {
                Challenge challange = null;
                VELMENIXError error = null;
                if (string.IsNullOrEmpty(www.error))
                {
                    JSONNode ret = JSON.Parse(www.text);

                    // A service error is any response with an "error" member; when it is present
                    // the body is not parsed as a challenge and the callback receives null.
                    JSONNode serviceError = ret["error"];
                    if(serviceError != null)
                    {
                        error = new VELMENIXError();
                        error.Code = serviceError["c"].AsInt;
                        error.Message = serviceError["m"];
                    }
                    else
                    {
                        challange = ChallengeSerializer.Deserialize(ret, new Challenge());
                    }
                }
                else
                {
                    error = new VELMENIXError();
                    error.Code = -1;
                    error.Message = www.error;
                }
                // Exactly one of challange and error is non-null here, except when the body parses
                // to an empty object, which yields a Challenge with default fields and no error.
                callback(challange, error);
            }));
        }

        /// <summary> 
        /// Request from index - N finished challangings for the player with id of playerId, where N = <count>. 
        /// Example request:
        /// GET https://yourdomain:port/GetChallengeResult.aspx?player_id=e138f619b43943e6f239&from=0&count=3&timestamp=1428055442954&api_id=velmenix_test&eid=e138f619b43943e6f239&sig=123776e64b64da99217d38ee9b1e39a1 HTTP/1.1
        /// </summary> 
        /// <remarks>
        /// Response of the service is callback function with list of Challenge structures as an input if successfull. In case of an error VELMENIXError is provided as an input parameter instead.
        /// </remarks>
        /// <param name="callback"> Called when the service is finished with list of Challange structures </param> 
        public void RequestPlayerFinishedChallenges(string playerId, int from, int count, Action<List<Challenge>, VELMENIXError> callback)
        {
            if (session == null)
            {
                VELMENIXError error = new VELMENIXError();
                error.Code = 20003;
                error.Message = "User session not initialized! Did you authenticate?";
                callback(null, error);
                return;
            }

            HttpRequest request = new HttpRequest(m_server + "/" + m_requestChallengeResultUrl);
            request = request.Parameter("player_id", playerId).Parameter("from", from.ToString()).Parameter("count", count.ToString());
            request = Security.FillRequestWithSessionData(request, session);
            request = Security.FillRequestWithTimestamp(request, session);
            request = Security.FillRequestWithICC(request);

            StartCoroutine(request.Get((www) =>
            {
                // The list is created up front, so on any error the callback still receives an
                // empty list rather than null, unlike RequestChallangeStatList.
                List<Challenge> challenge_list = new List<Challenge>();
                VELMENIXError error = null;
                if (string.IsNullOrEmpty(www.error))
                {
                    JSONNode ret = JSON.Parse(www.text);

                    JSONNode serviceError = ret["error"];
                    if(serviceError != null)
                    {
                        error = new VELMENIXError();
                        error.Code = serviceError["c"].AsInt;
                        error.Message = serviceError["m"];
                    }
                    else
                    {
                        // A missing "challenge_list" leaves the list empty with no error, so an
                        // empty page and an absent array look the same to the caller.
                        JSONArray result = ret["challenge_list"].AsArray;
                        if(result != null)
                        {
                            // Items are added in server order; from and count are passed through
                            // unchecked, so paging limits are enforced only by the server.
                            foreach(JSONNode iterator in result)
                            {
                                Challenge challange = ChallengeSerializer.Deserialize(iterator, new Challenge());
                                challenge_list.Add(challange);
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
                callback(challenge_list, error);
            }));
        }

        /// <summary> 
        /// Request active challange for the player with id of playerId. Returned Challenge has to be equal to challengeId even if it is from the player1 or player2 perspective 
        /// Example request:
        /// GET https://yourdomain:port/GetActiveChallenge.aspx?challenge_id=14&timestamp=1428055442954&api_id=velmenix_test&eid=e138f619b43943e6f239&sig=123776e64b64da99217d38ee9b1e39a1 HTTP/1.1
        /// </summary> 
        /// <remarks>
        /// Response of the service is callback function with queried Challenge as an input if successfull. In case of an error VELMENIXError is provided as an input parameter instead.
        /// </remarks>
        /// <param name="callback"> Called when the service is finished with the queried Challange structure </param> 
        public void RequestActiveChallenge(string challangeId, Action<Challenge, VELMENIXError> callback)
        {
            if (session == null)
            {
                VELMENIXError error = new VELMENIXError();
                error.Code = 20003;
                error.Message = "User session not initialized! Did you authenticate?";
                callback(null, error);
                return;
            }

            HttpRequest request = new HttpRequest(m_server + "/" + m_requestActiveChallengeUrl);
            request = request.Parameter("challenge_id", challangeId);
            request = Security.FillRequestWithSessionData(request, session);
            request = Security.FillRequestWithTimestamp(request, session);
            request = Security.FillRequestWithICC(request);

            // Same response handling as RequestFinishedChallenge; only the endpoint differs.
            StartCoroutine(request.Get((www) =>
            {
                Challenge challange = null;
                VELMENIXError error = null;
                if (string.IsNullOrEmpty(www.error))
                {
                    JSONNode ret = JSON.Parse(www.text);

                    JSONNode serviceError = ret["error"];
                    if(serviceError != null)
                    {
                        error = new VELMENIXError();
                        error.Code = serviceError["c"].AsInt;
                        error.Message = serviceError["m"];
                    }
                    else
                    {
                        challange = ChallengeSerializer.Deserialize(ret, new Challenge());
                    }
                }
                else
                {
                    error = new VELMENIXError();
                    error.Code = -1;
                    error.Message = www.error;
                }
                callback(challange, error);
            }));
        }

        /// <summary> 
        /// Request active challanges for the player with id of playerId from index <from>. The count of the returned challanges should be limited by the <count> parameter. 
        /// Example request:
        /// GET https://yourdomain:port/GetActiveChallenge.aspx?player_id=e138f619b43943e6f239&from=0&count=3&timestamp=1428055442954&api_id=velmenix_test&eid=e138f619b43943e6f239&sig=123776e64b64da99217d38ee9b1e39a1 HTTP/1.1
        /// </summary> 
        /// <remarks>
        /// Response of the service is callback function with list of Challenge structures as an input, retrieved from index <from> and max count in the list <count> if successfull. In case of an error VELMENIXError is provided as an input parameter instead.
        /// </remarks>
        /// <param name="callback"> Called when the service is finished with list of Challange structures </param> 
        public void RequestPlayerActiveChallenges(string playerId, int from, int count, Action<List<Challenge>, VELMENIXError> callback)
        {
            if (session == null)
            {
                VELMENIXError error = new VELMENIXError();
                error.Code = 20003;
                error.Message = "User session not initialized! Did you authenticate?";
                callback(null, error);
                return;
            }

            HttpRequest request = new HttpRequest(m_server + "/" + m_requestActiveChallengeUrl);
            request = request.Parameter("player_id", playerId).Parameter("from", from.ToString()).Parameter("count", count.ToString());
            request = Security.FillRequestWithSessionData(request, session);
            request = Security.FillRequestWithTimestamp(request, session);
            request = Security.FillRequestWithICC(request);

            // Same list handling as RequestPlayerFinishedChallenges: errors still deliver an
            // empty, non-null list.
            StartCoroutine(request.Get((www) =>
            {
                List<Challenge> challenge_list = new List<Challenge>();
                VELMENIXError error = null;
                if (string.IsNullOrEmpty(www.error))
                {
                    JSONNode ret = JSON.Parse(www.text);

                    JSONNode serviceError = ret["error"];
                    if(serviceError != null)
                    {
                        error = new VELMENIXError();
                        error.Code = serviceError["c"].AsInt;
                        error.Message = serviceError["m"];
                    }
                    else
                    {
                        JSONArray result = ret["challenge_list"].AsArray;
                        if(result != null)
                        {
                            foreach(JSONNode iterator in result)
                            {
                                Challenge challange = ChallengeSerializer.Deserialize(iterator, new Challenge());
                                challenge_list.Add(challange);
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
                callback(challenge_list, error);
            }));
        }

        /// <summary> 
        /// Request start of the challange with parameters of sender player id - playerSenderId, receiver player id - playerReceiverId, custom data - customData, sender match data - matchData and status - status. Match data is packed in string containing serialized match parameters. 
        /// Example request:
        /// POST https://yourdomain:port/StartChallenge.aspx?sender_id=e138f619b43943e6f239&receiver_id=e138f619b43943e6f240&match_data=FEN:5:5:2:#2:##1:p:2:2:18.4:8:5.37:0.55?timestamp=1428055442954&api_id=velmenix_test&eid=e138f619b43943e6f239&sig=123776e64b64da99217d38ee9b1e39a1 HTTP/1.1
        /// </summary> 
        /// <remarks>
        /// Response of the service is callback function with Challenge as an input if successfull. In case of an error VELMENIXError is provided as an input parameter instead.
        /// </remarks>
        /// <param name="callback"> Called when the service is finished and returned either error in the form of VELMENIXError or successfully initated challenge in the form of Challenge structure </param> 
        public void StartChallenge(string playerSenderId, string playerReceiverId, string customData, string matchData, int status, Action<Challenge, VELMENIXError> callback)
        {
            if (session == null)
            {
                VELMENIXError error = new VELMENIXError();
                error.Code = 20003;
                error.Message = "User session not initialized! Did you authenticate?";
                callback(null, error);
                return;
            }
            
            // Sender becomes Player1 and receiver Player2, and only the sender's match data is
            // set; the receiver's side is filled later by EndChallenge.
            Challenge challange = new Challenge();
            challange.Player1 = new Player();
            challange.Player1.PlayerId = playerSenderId;
            challange.Player2 = new Player();
            challange.Player2.PlayerId = playerReceiverId;
            challange.Player1Match = new Match();
            challange.Player1Match.RawData = matchData;
            challange.Status = status;
            challange.CustomData = customData;

            // Delegates to the Challenge overload, which repeats the session check.
            StartChallenge(challange, callback);
        }
        
        /// <summary> 
        /// Request start of the challange with sender player, receiver player and match parameters passed by challange structure parameter. 
        /// Example request:
        /// POST https://yourdomain:port/StartChallenge.aspx?sender_id=e138f619b43943e6f239&receiver_id=e138f619b43943e6f240&match_data=FEN:5:5:2:#2:##1:p:2:2:18.4:8:5.37:0.55?timestamp=1428055442954&api_id=velmenix_test&eid=e138f619b43943e6f239&sig=123776e64b64da99217d38ee9b1e39a1 HTTP/1.1
        /// Note: challenge parameter should contain Player1, Player2 and Match1 objects set with the raw match data.
        /// </summary> 
        /// <remarks>
        /// Response of the service is callback function with Challenge as an input if successfull. In case of an error VELMENIXError is provided as an input parameter instead.
        /// </remarks>
        /// <param name="callback"> Called when the service is finished and returned either error in the form of VELMENIXError or successfully initated challenge in the form of Challenge structure </param> 
        public void StartChallenge(Challenge challange, Action<Challenge, VELMENIXError> callback)
        {
            if (session == null)
            {
                VELMENIXError error = new VELMENIXError();
                error.Code = 20003;
                error.Message = "User session not initialized! Did you authenticate?";
                callback(null, error);
                return;
            }

            HttpRequest request = new HttpRequest(m_server + "/" + m_startChallengeUrl);
            // Player1, Player2 and Player1Match must be non-null here, because their fields are
            // read directly to build the request.
            request = request.Parameter("sender_id", challange.Player1.PlayerId).Parameter("receiver_id", challange.Player2.PlayerId).Parameter("match_data", challange.Player1Match.RawData).Parameter("status", challange.Status.ToString()).Parameter("custom_data", challange.CustomData);
            request = Security.FillRequestWithSessionData(request, session);
            request = Security.FillRequestWithTimestamp(request, session);
            request = Security.FillRequestWithICC(request);

            StartCoroutine(request.Post((www) =>
            {
                VELMENIXError error = null;
                if (string.IsNullOrEmpty(www.error))
                {
                    JSONNode ret = JSON.Parse(www.text);

                    JSONNode serviceError = ret["error"];
                    if(serviceError != null)
                    {
                        error = new VELMENIXError();
                        error.Code = serviceError["c"].AsInt;
                        error.Message = serviceError["m"];
                    }
                    else
                    {
                        // The server response is merged into the caller's own Challenge object, so
                        // fields the response omits keep the values the caller sent.
                        challange = ChallengeSerializer.Deserialize(ret, challange);
                    }
                }
                else
                {
                    error = new VELMENIXError();
                    error.Code = -1;
                    error.Message = www.error;
                }
                // On error the callback still receives the caller's Challenge unchanged, not null,
                // unlike the request methods that create a new Challenge.
                callback(challange, error);
            }));
        }

        /// <summary> 
        /// Request end of the challange with challange Id - challangeId, and receiver challange data - matchData. Data is packed in string containing serialized match parameters.
        /// Example request:
        /// POST https://yourdomain:port/ChallengeResult.aspx?challenge_id=9&match_data=FEN:5:5:2:#2:##1:p:2:2:18.4:8:5.37:0.55?timestamp=1428055442954&api_id=velmenix_test&eid=e138f619b43943e6f239&sig=123776e64b64da99217d38ee9b1e39a1 HTTP/1.1
        /// </summary> 
        /// <remarks>
        /// Response of the service is callback function with Challenge as an input if successfull. In case of an error VELMENIXError is provided as an input parameter instead.
        /// </remarks>
        /// <param name="callback"> Called when the service is finished and returned either error in the form of VELMENIXError or successfully finished challenge in the form of Challenge structure </param> 
        public void EndChallenge(string challangeId, string customData, string matchData, string result, int status, Action<Challenge, VELMENIXError> callback)
        {
            if (session == null)
            {
                VELMENIXError error = new VELMENIXError();
                error.Code = 20003;
                error.Message = "User session not initialized! Did you authenticate?";
                callback(null, error);
                return;
            }
            
            // Only the receiver's side is set: Player2Match holds the match data, and Player1 and
            // Player2 stay unset.
            Challenge challange = new Challenge();
            challange.ChallangeId = challangeId;
            challange.Player2Match = new Match();
            challange.Player2Match.RawData = matchData;
            challange.Result = result;
            challange.Status = status;
            challange.CustomData = customData;

            EndChallenge(challange, callback);
        }

        /// <summary> 
        /// Request end of the challange with challange parameter containing Challenge Id and receiver challange data. 
        /// Example request:
        /// POST https://yourdomain:port/ChallengeResult.aspx?challenge_id=9&match_data=FEN:5:5:2:#2:##1:p:2:2:18.4:8:5.37:0.55?timestamp=1428055442954&api_id=velmenix_test&eid=e138f619b43943e6f239&sig=123776e64b64da99217d38ee9b1e39a1 HTTP/1.1
        /// Note: Challenge parameter should contain ChallangeId and Player2Match objects set with raw match data, as well as Result and Status attributes.
        /// </summary> 
        /// <remarks>
        /// Response of the service is callback function with Challenge as an input if successfull. In case of an error VELMENIXError is provided as an input parameter instead.
        /// </remarks>
        /// <param name="callback"> Called when the service is finished and returned either error in the form of VELMENIXError or successfully finished challenge in the form of Challenge structure </param> 
        public void EndChallenge(Challenge challange, Action<Challenge, VELMENIXError> callback)
        {
            if (session == null)
            {
                VELMENIXError error = new VELMENIXError();
                error.Code = 20003;
                error.Message = "User session not initialized! Did you authenticate?";
                callback(null, error);
                return;
            }

            HttpRequest request = new HttpRequest(m_server + "/" + m_endChallengeUrl);
            // ChallangeId and Player2Match must be set; a null Player2Match makes this line throw
            // before any request is sent.
            request = request.Parameter("challenge_id", challange.ChallangeId).Parameter("match_data", challange.Player2Match.RawData).Parameter("result", challange.Result).Parameter("status", challange.Status.ToString()).Parameter("custom_data", challange.CustomData);
            request = Security.FillRequestWithSessionData(request, session);
            request = Security.FillRequestWithTimestamp(request, session);
            request = Security.FillRequestWithICC(request);

            StartCoroutine(request.Post((www) =>
            {
                VELMENIXError error = null;
                if (string.IsNullOrEmpty(www.error))
                {
                    JSONNode ret = JSON.Parse(www.text);

                    JSONNode serviceError = ret["error"];
                    if(serviceError != null)
                    {
                        error = new VELMENIXError();
                        error.Code = serviceError["c"].AsInt;
                        error.Message = serviceError["m"];
                    }
                    else
                    {
                       // Merges the response into the caller's object, as in StartChallenge; on
                       // error the unchanged object is returned.
                       challange = ChallengeSerializer.Deserialize(ret, challange);
                    }
                }
                else
                {
                    error = new VELMENIXError();
                    error.Code = -1;
                    error.Message = www.error;
                }
                callback(challange, error);
            }));
        }

        /// <summary> 
        /// Request log of the stats from playerId perspective. Provide Id of player's oponent: oponentId and result of challenge: result.
        /// Example request:
        /// POST https://yourdomain:port/LogChallengeStats.aspx?player_id=e138f619b43943e6f239&oponent_id=e138f619b43943e6f240&result=2&timestamp=1428055442954&api_id=velmenix_test&eid=e138f619b43943e6f239&sig=123776e64b64da99217d38ee9b1e39a1 HTTP/1.1
        /// </summary> 
        /// <remarks>
        /// Response of the service is callback function with ChallengeStats as an input if successfull. In case of an error VELMENIXError is provided as an input parameter instead.
        /// </remarks>
        /// <param name="callback"> Called when the service is finished with either successfull response with ChallengeStats or error structure </param> 
        public void LogChallengeStats(string playerId, string oponentId, ChallengeResultType result, Action<ChallengeStats, VELMENIXError> callback)
        {
            // This method has no session guard, so a null session goes straight into the signing
            // helpers instead of producing error 20003.
            HttpRequest request = new HttpRequest(m_server + "/" + m_logChallengeStats);
            // The enum is sent as its integer value, so reordering or renumbering
            // ChallengeResultType changes what the server records.
            request = request.Parameter("player_id", playerId).Parameter("oponent_id", oponentId).Parameter("result", ((int)result).ToString());
            request = Security.FillRequestWithSessionData(request, session);
            request = Security.FillRequestWithTimestamp(request, session);
            request = Security.FillRequestWithICC(request);

            StartCoroutine(request.Post((www) =>
            {
                VELMENIXError error = null;
                ChallengeStats stats = null;
                if (string.IsNullOrEmpty(www.error))
                {
                    JSONNode ret = JSON.Parse(www.text);

                    JSONNode serviceError = ret["error"];
                    if(serviceError != null)
                    {
                        error = new VELMENIXError();
                        error.Code = serviceError["c"].AsInt;
                        error.Message = serviceError["m"];
                    }
                    else
                    {
                        stats = ChallengeSerializer.Deserialize(ret, new ChallengeStats());
                    }
                }
                else
                {
                    error = new VELMENIXError();
                    error.Code = -1;
                    error.Message = www.error;
                }
                callback(stats, error);
            }));
        }

        /// <summary> 
        /// Request stats for specific versus between player1 and player2. 
        /// Example request:
        /// GET https://yourdomain:port/GetChallengeStats.aspx?player_id=e138f619b43943e6f239&player2_id=e138f619b43943e6f240&timestamp=1428055442954&api_id=velmenix_test&eid=e138f619b43943e6f239&sig=123776e64b64da99217d38ee9b1e39a1 HTTP/1.1
        /// </summary> 
        /// <remarks>
        /// Response of the service is callback function with ChallengeStats as an input if successfull. In case of an error VELMENIXError is provided as an input parameter instead.
        /// </remarks>
        /// <param name="callback"> Called when the service is finished with either successfull response with ChallengeStats or error structure </param> 
        public void RequestChallangeStats(string player1Id, string player2Id, Action<ChallengeStats, VELMENIXError> callback)
        {
            // Also unguarded against a null session, like LogChallengeStats.
            HttpRequest request = new HttpRequest(m_server + "/" + m_requestChallengeStatsUrl);
            request = request.Parameter("player_id", player1Id).Parameter("player2_id", player2Id);
            request = Security.FillRequestWithSessionData(request, session);
            request = Security.FillRequestWithTimestamp(request, session);
            request = Security.FillRequestWithICC(request);

            StartCoroutine(request.Get((www) =>
            {
                VELMENIXError error = null;
                ChallengeStats stats = null;
                if (string.IsNullOrEmpty(www.error))
                {
                    JSONNode ret = JSON.Parse(www.text);

                    JSONNode serviceError = ret["error"];
                    if(serviceError != null)
                    {
                        error = new VELMENIXError();
                        error.Code = serviceError["c"].AsInt;
                        error.Message = serviceError["m"];
                    }
                    else
                    {
                        stats = ChallengeSerializer.Deserialize(ret, new ChallengeStats());
                    }
                }
                else
                {
                    error = new VELMENIXError();
                    error.Code = -1;
                    error.Message = www.error;
                }
                callback(stats, error);
            }));
        }

        /// <summary> 
        /// Request stat list for specific playerId. 
        /// Example request:
        /// GET https://yourdomain:port/GetChallengeStats.aspx?player_id=e138f619b43943e6f239&timestamp=1428055442954&api_id=velmenix_test&eid=e138f619b43943e6f239&sig=123776e64b64da99217d38ee9b1e39a1 HTTP/1.1
        /// </summary> 
        /// <remarks>
        /// Response of the service is callback function with List of ChallengeStats as an input if successfull. In case of an error VELMENIXError is provided as an input parameter instead.
        /// </remarks>
        /// <param name="callback"> Called when the service is finished with either successfull response with ChallengeStats or error structure </param> 
        public void RequestChallangeStatList(string playerId, Action<List<ChallengeStats>, VELMENIXError> callback)
        {
            HttpRequest request = new HttpRequest(m_server + "/" + m_requestChallengeStatsUrl);
            request = request.Parameter("player_id", playerId);
            request = Security.FillRequestWithSessionData(request, session);
            request = Security.FillRequestWithTimestamp(request, session);
            request = Security.FillRequestWithICC(request);
            
            StartCoroutine(request.Get((www) =>
            {
                VELMENIXError error = null;
                // Unlike the challenge lists, this stays null when "stat_list" is missing or on
                // any error, so callers must check for null.
                List<ChallengeStats> ret_stats = null;
                if (string.IsNullOrEmpty(www.error))
                {
                    JSONNode ret = JSON.Parse(www.text);

                    JSONNode serviceError = ret["error"];
                    if(serviceError != null)
                    {
                        error = new VELMENIXError();
                        error.Code = serviceError["c"].AsInt;
                        error.Message = serviceError["m"];
                    }
                    else
                    {
                        JSONArray stats = ret["stat_list"].AsArray;
                        if(stats != null)
                        {
                            ret_stats = new List<ChallengeStats>();
                            foreach(JSONNode iterator in stats)
                            {
                                ret_stats.Add(ChallengeSerializer.Deserialize(iterator, new ChallengeStats()));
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
                callback(ret_stats, error);
            }));
        }

        /// <summary> 
        /// Let server know that client has seen the local notification about challenge being finished. This will be stored on server and send in challenge structure whenever challenge is requested.
        /// </summary> 
        public void AcknowledgeChallengeResult(string challengeId, string playerId, Action<Challenge, VELMENIXError> callback)
        {
            // No session guard here either; the acknowledgement is tied to both the player and the
            // challenge.
            HttpRequest request = new HttpRequest(m_server + "/" + m_acknowledgeChallengeResultUrl);
            request = request.Parameter("player_id", playerId).Parameter("challenge_id", challengeId);
            request = Security.FillRequestWithSessionData(request, session);
            request = Security.FillRequestWithTimestamp(request, session);
            request = Security.FillRequestWithICC(request);
            
            StartCoroutine(request.Post((www) =>
            {
                VELMENIXError error = null;
                Challenge challenge = null;
                if (string.IsNullOrEmpty(www.error))
                {
                    JSONNode ret = JSON.Parse(www.text);

                    JSONNode serviceError = ret["error"];
                    if(serviceError != null)
                    {
                        error = new VELMENIXError();
                        error.Code = serviceError["c"].AsInt;
                        error.Message = serviceError["m"];
                    }
                    else
                    {
                        challenge = ChallengeSerializer.Deserialize(ret, new Challenge());
                    }
                }
                else
                {
                    error = new VELMENIXError();
                    error.Code = -1;
                    error.Message = www.error;
                }
                callback(challenge, error);
            }));
        }

        /// <summary> 
        /// Request labels in textual encoding for currently used service.
        /// </summary> 
        public void RequestServiceInfo(Action<Dictionary<string, string>, VELMENIXError> callback)
        {
            // This call is unsigned: no session, timestamp or ICC data is added, so it can be made
            // before authentication.
            HttpRequest request = new HttpRequest(m_server + "/" + m_serviceInfoUrl);

            StartCoroutine(request.Get((www) =>
            {
                VELMENIXError error = null;
                Dictionary<string, string> serviceInfo = null;
                if (string.IsNullOrEmpty(www.error))
                {
                    // Every top-level key is copied as a string; a body containing an "error"
                    // member is returned as ordinary labels, not as an error.
                    serviceInfo = new Dictionary<string, string>();
                    JSONNode ret = JSON.Parse(www.text);
                    foreach(string key in ret.Keys)
                    {
                        serviceInfo[key] = ret[key];
                    }
                }
                else
                {
                    error = new VELMENIXError();
                    error.Code = -1;
                    error.Message = www.error;
                }
                callback(serviceInfo, error);
            }));
        }
    }
}
