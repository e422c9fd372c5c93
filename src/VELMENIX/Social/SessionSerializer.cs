/*
 * Saves and restores a UserSession as JSON: key, optional token, creation date, duration and the
 * nested player. Serialize returns an empty object when there is no session or no player, and
 * Deserialize fills the session passed in.
 */
using System;
using System.Globalization;
using VELMENIX.Social.Model;
using VELMENIX.Util;

namespace VELMENIX.Social
{
    public class SessionSerializer
    {
        public static JSONNode Serialize(UserSession session, bool includeToken = true)
        {
            if (null == session)
                return new JSONObject();

            if (null == session.Player)
                return new JSONObject();

            JSONNode root = new JSONObject();
            root["key"] = session.Key;
            if (includeToken)
                root["token"] = session.Token;
            // The invariant culture and the same fixed pattern as Deserialize let the date
            // round-trip, though sub-second precision is lost.
            root["created"] = session.CreationDate.ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
            root["duration"] = session.Duration.ToString();
            root["player"] = PlayerSerializer.Serialize(session.Player);

            return root;
        }

        public static UserSession Deserialize(string data, UserSession session)
        {
            if (string.IsNullOrEmpty(data))
                return null;

            JSONNode root = JSON.Parse(data);
            return Deserialize(root, session);
        }

        public static UserSession Deserialize(JSONNode root, UserSession session)
        {
            session.Key = root["key"];
            session.Token = root["token"];
            // Unlike the creation date, duration has no fallback: text that TimeSpan.Parse can't
            // read makes it throw.
            session.Duration = TimeSpan.Parse(root["duration"]);
            DateTime time;
            // When the text doesn't match the pattern, CreationDate keeps its previous value.
            if (DateTime.TryParseExact(root["created"], "MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out time))
            {
                session.CreationDate = time;
            }

            JSONNode player_node = root["player"];
            if (null != player_node)
            {
                session.Player = new Player();
                session.Player = PlayerSerializer.Deserialize(player_node, session.Player);
            }

            return session;
        }
    }
}
