/*
 * Converts a Match to and from a JSON object with the keys match_id, created, filter, raw_data and
 * creator_player, and hands the creator to PlayerSerializer. Serialize builds a new node.
 * Deserialize writes into a Match the caller supplies and returns that same instance.
 */
using VELMENIX.Util;
using VELMENIX.Social;
using VELMENIX.ChallangeMatchmaking.Model;
using System;
using System.Globalization;

namespace VELMENIX.ChallangeMatchmaking
{
    public class MatchSerializer
    {
        public static JSONNode Serialize(Match match)
        {
            // A null match, or one without an id, yields an empty object rather than a partial
            // one.
            if(match == null)
                return new JSONObject();

            if(string.IsNullOrEmpty(match.MatchId))
                return new JSONObject();

            JSONNode node = new JSONObject();
            node["match_id"] = new JSONString(match.MatchId);
            // Minutes are the finest unit kept: a creation time of 14:05:37 is written as 14:05
            // and reads back with zero seconds.
            node["created"] = new JSONString(match.CreationDate.ToString("MM/dd/yyyy HH:mm", CultureInfo.InvariantCulture));
            node["filter"] = new JSONNumber(match.FilterBitmask.ToString());

            if(!string.IsNullOrEmpty(match.RawData))
                node["raw_data"] = new JSONString(match.RawData);

            if(match.Creator != null)
                node["creator_player"] = PlayerSerializer.Serialize(match.Creator);

            return node;
        }

        public static Match Deserialize(JSONNode root, Match match)
        {
            // Each field is copied only when its string value is non-empty, so those keys leave
            // the caller's existing values in place.
            if(!string.IsNullOrEmpty(root["match_id"]))
                match.MatchId = root["match_id"];
            if(!string.IsNullOrEmpty(root["created"]))
                match.CreationDate = DateTime.ParseExact(root["created"], "MM/dd/yyyy HH:mm", CultureInfo.InvariantCulture);
            if(!string.IsNullOrEmpty(root["filter"]))
                match.FilterBitmask = (long) root["filter"].AsDouble;
            if(!string.IsNullOrEmpty(root["raw_data"]))
                match.RawData = root["raw_data"];

            JSONNode playerNode = root["creator_player"];
            if(playerNode != null)
                match.Creator = PlayerSerializer.Deserialize(playerNode, new Social.Model.Player());

            return match;
        }
    }
}
