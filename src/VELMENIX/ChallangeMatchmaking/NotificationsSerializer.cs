/*
 * Maps NotificationCount to and from a JSON object with player_id and count keys; the string
 * overload parses the text and hands the node to the node overload.
 */
using VELMENIX.Util;
using VELMENIX.ChallangeMatchmaking.Model;

namespace VELMENIX.ChallangeMatchmaking
{
    public class NotificationsSerializer
    {
        public static JSONNode Serialize(NotificationCount notification)
        {
            // Null input or a missing player id both produce an empty object.
            if(notification == null)
                return new JSONObject();

            if(string.IsNullOrEmpty(notification.PlayerId))
                return new JSONObject();

            JSONNode node = new JSONObject();
            node["player_id"] = notification.PlayerId;
            node["count"] = notification.Count;
            return node;
        }

        public static NotificationCount Deserialize(JSONNode root)
        {
            // Reads both keys without checking that they exist and returns a new instance.
            NotificationCount notification = new NotificationCount{
                PlayerId = root["player_id"],
                Count = root["count"].AsInt
            };

            return notification;
        }

        public static NotificationCount Deserialize(string data)
        {
            return Deserialize(JSON.Parse(data));
        }
    }
}
