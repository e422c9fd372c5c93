/*
 * Converts players, friend lists and platform-id collections to and from the JSON node types in
 * VELMENIX.Util, for request parameters and for parsing server and session data. Serialize writes
 * optional text fields only when they are non-empty. Deserialize fills an object supplied by the
 * caller and returns that same object, recursing into nested platform ids and friends.
 */
using VELMENIX.Social.Model;
using VELMENIX.Util;
using System.Collections.Generic;

namespace VELMENIX.Social
{
    public class PlayerSerializer
    {
        public static JSONNode Serialize(Player player)
        {
            if (null == player)
                return new JSONObject();

            JSONNode root = new JSONObject();
            // player_id is always written, while the other text fields are written only when
            // non-empty.
            root["player_id"] = player.PlayerId;
            if (!string.IsNullOrEmpty(player.Nickname))
                root["nickname"] = player.Nickname;
            if (!string.IsNullOrEmpty(player.DeviceId))
                root["device_id"] = player.DeviceId;
            if (!string.IsNullOrEmpty(player.Data))
                root["custom_data"] = player.Data;
            if (null != player.PlayerIdCollection)
                root["platform_ids"] = Serialize(player.PlayerIdCollection);
            if (null != player.Friends)
                root["friends"] = Serialize(player.Friends);

            return root;
        }

        public static JSONNode Serialize(FriendList friends)
        {
            if (null == friends)
                return new JSONObject();

            JSONNode root = new JSONObject();
            // Count is stored as its own field and is not derived from the list, either here or
            // when reading.
            root["count"] = friends.Count;

            JSONArray array = new JSONArray();
            foreach (KeyValuePair<string, Player> pair in friends.Players)
            {
                // Only the players are written; the dictionary keys are rebuilt from each player's
                // player_id when reading.
                array.Add(string.Empty, Serialize(pair.Value));
            }

            root["list"] = array;
            return root;
        }

        public static FriendList Deserialize(JSONNode root, FriendList friends)
        {
            friends.Count = root["count"].AsInt;
            JSONArray array = root["list"].AsArray;
            if (null != array)
            {
                foreach (JSONNode node in array)
                {
                    var player = Deserialize(node, new Player());
                    if (null != player)
                    {
                        // Players are keyed by id, so a later entry with the same id replaces an
                        // earlier one.
                        friends.Players[player.PlayerId] = player;
                    }
                }
            }

            return friends;
        }

        public static Player Deserialize(string data, Player player)
        {
            JSONNode root = JSON.Parse(data);
            return Deserialize(root, player);
        }

        public static Player Deserialize(JSONNode root, Player player)
        {
            // These fields are overwritten from the node; platform ids and friends are replaced
            // only when their nodes exist, otherwise the player keeps its previous values.
            player.PlayerId = root["player_id"];
            player.Nickname = root["nickname"];
            player.DeviceId = root["device_id"];
            player.Data = root["custom_data"];
            JSONNode ids_node = root["platform_ids"];
            if (null != ids_node)
            {
                player.PlayerIdCollection = Deserialize(ids_node, new PlayerPlatformIdCollection());
            }
            JSONNode friends_node = root["friends"];
            if (null != friends_node)
            {
                player.Friends = Deserialize(friends_node, new FriendList());
            }

            return player;
        }

        public static JSONNode Serialize(PlayerPlatformIdCollection ids)
        {
            JSONNode root = new JSONObject();
            if (ids.Ids.Count > 0)
            {
                foreach (KeyValuePair<string, string> pair in ids.Ids)
                {
                    // Each id becomes one flat key/value pair, so a collection with n entries
                    // gives an object with n keys.
                    root[pair.Key] = pair.Value;
                }
            }

            return root;
        }

        public static PlayerPlatformIdCollection Deserialize(JSONNode root, PlayerPlatformIdCollection ids)
        {
            foreach (string id in root.Keys)
            {
                // Entries are added to the existing collection, overwriting any with the same key.
                ids.Ids[id] = root[id];
            }

            return ids;
        }
    }
}
