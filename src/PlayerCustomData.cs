/*
 * Holds a player's language and country and converts them to and from the JSON string stored in
 * Player.Data.
 */
using VELMENIX.Util;


public class PlayerCustomData
{
    public string language;
    public string country;
}

public class PlayerCustomDataSerializer
{
    public string Serialize(PlayerCustomData customdata)
    {
        JSONNode jsonobject = new JSONObject();

        jsonobject["language"] = customdata.language;
        jsonobject["country"] = customdata.country;

        return jsonobject.ToString();
    }

    public PlayerCustomData Deserialize(string customdata)
    {
        PlayerCustomData playerdata = new PlayerCustomData();
        JSONNode n = JSON.Parse(customdata);
        string result = n["language"];
        playerdata.language = result;
        result = n["country"];
        playerdata.country = result;

        // Country ends up as the stored value, or "default" when n["country"] compares equal to
        // null.
        if (n["country"] != null)
        {
            playerdata.country = n["country"];
        }
        else
        {
            playerdata.country = "default";
        }

        return playerdata;
    }
}
