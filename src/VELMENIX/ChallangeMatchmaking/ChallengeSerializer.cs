/*
 * Converts challenges and head-to-head stats between model objects and the JSON nodes exchanged
 * with the matchmaking service. Serialize builds a fresh object and hands embedded players and
 * matches to PlayerSerializer and MatchSerializer. Deserialize fills an object the caller supplies
 * and returns it, so a caller can pass a partly filled Challenge and keep values the response
 * leaves out. Both directions share the key names and the date pattern, so a change on one side
 * must be mirrored on the other.
 */
using System;
using System.Globalization;

using VELMENIX.Social;
using VELMENIX.Social.Model;
using VELMENIX.ChallangeMatchmaking;
using VELMENIX.ChallangeMatchmaking.Model;
using VELMENIX.Util;

namespace VELMENIX.ChallangeMatchmaking
{
	/// <summary>
	/// Challenge serializer - transfer Challenge structure to JSON Node and vice versa. 
	/// </summary>
	public class ChallengeSerializer
	{
		/// <summary> 
		/// Serializes Challenge to a JSON Node.
		/// Example of output JSON chunk:
		/// {"challenge_id":"14","created":"07/16/2015 16:58","result":"0","status":"1","custom_data":"2","player1":{"e":"12518","b":"1","player_id":"1181644","n":"PlayerOne","p":"VELMENIXService_5","m":"434724733631580","a":"0","nick":"99acb03e7281fa52a2c0fb4aea7fd2d6","f":"2","ch":"0.78","sh":"1.3","g":"37","ct":"186.0"},"player2":{"e":"14667","b":"1","player_id":"1181646","n":"PlayerTwo","p":"VELMENIXService_5","m":"434724733631489","a":"0","nick":"886309544c0318a26c5c3b33ebacb826","f":"9","ch":"1.1","sh":"1.4","g":"71","ct":"187.0"},"match1":{"s":"0","m_id":"26","map":"RkVOOjE2OjE2OjU6IzIjIyMwMDAwMDAwMDAjMTAwMDAjMCMjMCM2OTIjMTQ5IixhMzQsYjM0LGwzNCxibyIsInAwZTAwMDAwMCIsIiIsMyIsMCwwLCIxIgoxMDowOk8KMzU6MTU6TwowOjE5Ok8KMzU6MzU6TyIxLCIsNCIsMSwwLDAsIjI1LCIsNTMiLCIsMzUiLCIxNSIsIzYuNTE2Mjk4MTk1MDYyNTYyIyIj"},"match2":{"s":"0","m_id":"25","map":"P3wxfDB8MHx8fDIzfDB8fDJ8MHwwfDB8NnwxNmANCjB8MXwxfDF8fDIzfDB8fDJ8MHwwfDB8Nnw1NmBgDQowYAANCiMyM3wwfDB8fDIzNHwyfDJ8MnwxfDF8M3wxMTYNCiMKMTM5IwpoYQpodGd0DQogI2VlZWVlZWVlb29lb29vb2VlZWVlZWU=","c":"22.0"},"p1_acknowledged_result":"false","p2_acknowledged_result":"false"}
		/// </summary>
		public static JSONNode Serialize(Challenge challenge)
		{
			// A null challenge yields an empty JSON object rather than null, so the result can
			// always be embedded or sent.
			if (challenge == null) 
			{
				return new JSONObject();
			}
			
			JSONNode node = new JSONObject ();
			node ["challenge_id"] = new JSONString (challenge.ChallangeId);
			// The format must match the one Deserialize parses, so the invariant culture is given here.
			node ["created"] = new JSONString (challenge.CreatedTime.ToString("MM/dd/yyyy HH:mm", CultureInfo.InvariantCulture));
			node ["result"] = new JSONString (challenge.Result);
			// Status goes out as a JSON number built from its decimal string, and Deserialize
			// reads it back with AsInt.
			node ["status"] = new JSONNumber (challenge.Status.ToString());
			node ["custom_data"] = new JSONString (challenge.CustomData);
			// bool.ToString gives "True" or "False", so ToLower turns them into "true" and
			// "false".
			node ["p1_acknowledged_result"] = new JSONString (challenge.Player1AcknowledgedResult.ToString().ToLower());
			node ["p2_acknowledged_result"] = new JSONString (challenge.Player2AcknowledgedResult.ToString().ToLower());

            if(challenge.Player1 != null)
            {
                // Players and matches are embedded as objects; Deserialize hands both to the
                // matching serializer.
                node ["player1"] = PlayerSerializer.Serialize(challenge.Player1);
            }
            
            if(challenge.Player2 != null)
            {
                node ["player2"] = PlayerSerializer.Serialize(challenge.Player2);
            }
            
            if (challenge.Player1Match != null) 
            {
                node ["match1"] = MatchSerializer.Serialize (challenge.Player1Match);
            }
            
            if (challenge.Player2Match != null) 
            {
                node ["match2"] = MatchSerializer.Serialize (challenge.Player2Match);
            }
            
            return node;
		}
		
		/// <summary> 
		/// Deserializes JSON Node to Challenge.
		/// </summary>
		public static Challenge Deserialize(JSONNode root, Challenge challenge)
		{
			// Each scalar key is copied only when it is present and non-empty, so an absent or
			// empty value leaves the caller's field unchanged. This is how StartChallenge and
			// EndChallenge keep the fields they sent when the response omits them.
			if(!string.IsNullOrEmpty(root["challenge_id"]))
			{
				challenge.ChallangeId = root["challenge_id"];
			}      

			if(!string.IsNullOrEmpty(root["created"]))
			{
				// ParseExact accepts only this exact pattern, and a string in any other shape
				// throws FormatException out of this method. The pattern stops at minutes, so
				// seconds are lost on a Serialize and Deserialize round trip.
				challenge.CreatedTime = DateTime.ParseExact(root["created"], "MM/dd/yyyy HH:mm", CultureInfo.InvariantCulture);
			}   
			
			if(!string.IsNullOrEmpty(root["result"]))
			{
				challenge.Result = root["result"];
			}   

			if(!string.IsNullOrEmpty(root["status"]))
			{
				challenge.Status = root["status"].AsInt;
			}   

			if(!string.IsNullOrEmpty(root["custom_data"]))
			{
				challenge.CustomData = root["custom_data"];
			}   

            // Each embedded object that is found gets a fresh Player or Match, which replaces any
            // existing one on the challenge instead of merging into it.
            JSONNode objNode = root ["player1"];
            if (objNode != null) 
            {
                Player player = new Player();
                challenge.Player1 = PlayerSerializer.Deserialize (objNode, player);
            }

            objNode = root ["player2"];
            if (objNode != null) 
            {
                Player player = new Player();
                challenge.Player2 = PlayerSerializer.Deserialize (objNode, player);
            }

            objNode = root ["match1"];
            if (objNode != null) 
            {
                Match match = new Match ();
                challenge.Player1Match = MatchSerializer.Deserialize (objNode, match);
            }
            
            objNode = root ["match2"];
            if (objNode != null) 
            {
                Match match = new Match ();
                challenge.Player2Match = MatchSerializer.Deserialize (objNode, match);
            }

            // The acknowledgement flags follow the same present-and-non-empty rule as the scalar
            // fields above.
            if(!string.IsNullOrEmpty(root["p1_acknowledged_result"]))
            {
                challenge.Player1AcknowledgedResult = root["p1_acknowledged_result"].AsBool;
            }
            
            if(!string.IsNullOrEmpty(root["p2_acknowledged_result"]))
            {
                challenge.Player2AcknowledgedResult = root["p2_acknowledged_result"].AsBool;
            }

			return challenge;
		}    

		/// <summary>
		/// Deserialize string containing JSON data to Challenge structure
		/// </summary>
		public static Challenge Deserialize(string data, Challenge challange)
		{
			// Parses the text and hands the node to the overload above, so the same partial-update
			// rules apply.
			JSONNode root = JSON.Parse(data);
			return Deserialize(root, challange);
		}

        /// <summary> 
        /// Serializes ChallengeStats to a JSON Node.
        /// Example of output JSON chunk:
        /// {"p1":{"e":"12518","b":"1","player_id":"1186872","n":"PlayerOne","p":"VELMENIXService_5","m":"486093076350978","a":"0","nick":"99acb03e7281fa52a2c0fb4aea7fd2d6","f":"2","ch":"0.78","sh":"1.3","g":"37","ct":"352.0"},
        /// "p2":{"e":"14667","b":"1","player_id":"1186873","n":"PlayerTwo","p":"VELMENIXService_5","m":"486093076350887","a":"0","nick":"886309544c0318a26c5c3b33ebacb826","f":"9","ch":"1.1","sh":"1.4","g":"71","ct":"353.0"},
        /// "draws":"0",
        /// "matches":"11",
        /// "p1_wins":"6",
        /// "p1_defeats":"1",
        /// "p2_wins":"3",
        /// "p2_defeats":"5"}
        /// </summary>
        public static JSONNode Serialize(ChallengeStats stats)
        {
            // As with challenges, a null input gives an empty object rather than null.
            if (stats == null) 
            {
                return new JSONObject();
            }

            JSONNode node = new JSONObject ();
            node ["p1"] = PlayerSerializer.Serialize(stats.Player1);
            node ["p2"] = PlayerSerializer.Serialize(stats.Player2);
            // Counts are stored as floats, which hold whole numbers exactly up to 16,777,216;
            // Deserialize reads them back as doubles and casts them to uint.
            node ["draws"] = (float)stats.DrawCount;
            node ["matches"] = (float)stats.TotalMatches;
            node ["p1_wins"] = (float)stats.Player1VictoryCount;
            node ["p1_defeats"] = (float)stats.Player1DefeatCount;
            node ["p2_wins"] = (float)stats.Player2VictoryCount;
            node ["p2_defeats"] = (float)stats.Player2DefeatCount;
            
            return node;
        }
        
        /// <summary> 
        /// Deserializes JSON Node to ChallengeStats.
        /// </summary>
        public static ChallengeStats Deserialize(JSONNode root, ChallengeStats stats)
        {
            // Unlike the Challenge overload, every key is read without a presence check, so all of
            // these fields are overwritten by whatever the node holds.
            stats.Player1 = PlayerSerializer.Deserialize(root["p1"], new Player());
            stats.Player2 = PlayerSerializer.Deserialize(root["p2"], new Player());
            stats.DrawCount = (uint)root["draws"].AsDouble;
            stats.Player1VictoryCount = (uint)root["p1_wins"].AsDouble;
            stats.Player1DefeatCount = (uint)root["p1_defeats"].AsDouble;
            stats.Player2VictoryCount = (uint)root["p2_wins"].AsDouble;
            stats.Player2DefeatCount = (uint)root["p2_defeats"].AsDouble;
            
            return stats;
        }
	}
}
