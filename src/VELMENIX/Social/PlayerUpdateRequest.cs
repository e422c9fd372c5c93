/*
 * An HttpRequest builder for player updates: each fluent method sets one parameter and returns
 * this, so calls chain, and the URL is supplied later through Url().
 */
using VELMENIX.Util;
using System;

namespace VELMENIX.Social
{
    public class PlayerUpdateRequest : HttpRequest
    {
        public PlayerUpdateRequest(string playerId)
        {
            Parameter("player_id", playerId);
        }

        public PlayerUpdateRequest PlatformIdCollection(Model.PlayerPlatformIdCollection ids, bool replace)
        {
            Parameter("platform_ids", (ids != null) ? PlayerSerializer.Serialize(ids).ToString() : string.Empty);
            // bool.ToString gives "True" or "False", which is lowered here to "true" or "false".
            Parameter("platform_ids_replace", replace.ToString().ToLower());
            return this;
        }

        public PlayerUpdateRequest PlayerId(string id)
        {
            Parameter("player_id", id);
            return this;
        }

        public PlayerUpdateRequest Nickname(string s)
        {
            Parameter("nickname", s);
            return this;
        }

        public PlayerUpdateRequest CustomData(string s)
        {
            Parameter("custom_data", s);
            return this;
        }
    }
}
