/*
 * Converts a GhostBike replay to and from JSON text using the VELMENIX.Util JSON node classes.
 * Serialize writes the header fields, a nested "paint" object and a "state_list" array.
 * Deserialize reads the same keys back, so the key names must stay identical in both methods.
 * Per-frame state values are stored as integer hundredths and divided by 100 on load, while the
 * overall time and the paint keep full float precision. Only x/z position, z rotation and x/z
 * velocity survive a round trip; every other component loads as 0.
 */
using System.Globalization;
using UnityEngine;
using VELMENIX.Util;

public class GhostBikeSerializer_JSon : GhostBikeSerializerAbstract
{
    [SerializeField] bool _debug = false;
    /// <summary>
    /// Returned by GetMatchVersion and set in the Inspector; it defaults to 1, while the other two
    /// serializers return a fixed 0.
    /// </summary>
    [SerializeField] float _match_version = 1;

    public override float GetMatchVersion()
    {
        return _match_version;
    }

    public override GhostBike Deserialize(string filedata)
    {
        if (_debug)
            Debug.Log("Loading Ghost Bike...");

        GhostBike _Ghost = new GhostBike();

        JSONNode json = JSON.Parse(filedata);

        // Invariant culture makes the parse independent of the device locale, so "12.5" reads as
        // 12.5 everywhere.
        _Ghost.Time = float.Parse(json["time"], CultureInfo.InvariantCulture);
        _Ghost.Bike = (eBike)int.Parse(json["bike"]);
        _Ghost.Category = (eBikeCategory)int.Parse(json["category"]);

        JSONNode jcolor = json["paint"];
        // Alpha is never stored; the three-argument Color constructor sets it to 1.
        _Ghost.Color = new Color(float.Parse(jcolor["r"], CultureInfo.InvariantCulture), float.Parse(jcolor["g"], CultureInfo.InvariantCulture), float.Parse(jcolor["b"], CultureInfo.InvariantCulture));
        _Ghost.Driver = (eDriver)int.Parse(json["driver"]);

        _Ghost.Country = json["country"];
        _Ghost.PlayerName = json["playername"];
        _Ghost.TrafficSeed = int.Parse(json["trafficseed"]);
        _Ghost.Weather = (eWeather)int.Parse(json["weather"]);
        // Night is written as 1 or 0, and any other number loads as false.
        _Ghost.Night = int.Parse(json["night"]) == 1;
        if (_debug)
            Debug.Log("bike: " + _Ghost.Bike + "  driver:" + json["driver"] + " PlayerName " + _Ghost.PlayerName);

        JSONNode jstates = json["state_list"].AsArray;
        for (int i=0; i<jstates.Count; i++)
        {
            JSONNode node = jstates[i];
            sGhostState state = new sGhostState();
            // Undoes the hundredths scaling from Serialize: a stored px of -124 becomes -1.24.
            state.position = new Vector3((float)node["px"] * 0.01f, 0, (float)node["pz"] * 0.01f);
            state.rotation = new Vector3(0, 0, (float)node["rz"] * 0.01f);
            state.velocity = new Vector3((float)node["vx"] * 0.01f, 0, (float)node["vz"] * 0.01f);
            state.time = (float)node["t"] * 0.01f;
            _Ghost.States.Add(state);
        }
        return _Ghost;
    }

    public override string Serialize(GhostBike ghost)
    {
        var json = new JSONObject();
        json["time"] = new JSONNumber(ghost.Time);
        json["country"] = new JSONString(ghost.Country);
        json["playername"] = new JSONString(ghost.PlayerName);
        json["bike"] = new JSONNumber((int)ghost.Bike);
        json["category"] = new JSONNumber((int)ghost.Category);
        json["driver"] = new JSONNumber((int)ghost.Driver);
        json["trafficseed"] = new JSONNumber(ghost.TrafficSeed);
        json["weather"] = new JSONNumber((int)ghost.Weather);
        if (ghost.Night == true) json["night"] = new JSONNumber(1);
        else json["night"] = new JSONNumber(0);

        JSONObject jcolor = new JSONObject();
        jcolor["r"] = new JSONNumber(ghost.Color.r);
        jcolor["g"] = new JSONNumber(ghost.Color.g);
        jcolor["b"] = new JSONNumber(ghost.Color.b);

        json["paint"] = jcolor;

        JSONArray jstates = new JSONArray();
        for (int i = 0; i < ghost.States.Count; i++)
        {
            JSONObject jstate = new JSONObject();
            // FloorToInt rounds toward negative infinity, so 12.349 becomes 1234 (12.34 after
            // loading) and -1.234 becomes -124 (-1.24 after loading), moving each value by up to
            // 0.01.
            jstate["px"] = Mathf.FloorToInt(ghost.States[i].position.x * 100);
            jstate["pz"] = Mathf.FloorToInt(ghost.States[i].position.z * 100);
            jstate["rz"] = Mathf.FloorToInt(ghost.States[i].rotation.z * 100);
            jstate["vx"] = Mathf.FloorToInt(ghost.States[i].velocity.x * 100);
            jstate["vz"] = Mathf.FloorToInt(ghost.States[i].velocity.z * 100);
            jstate["t"] = Mathf.FloorToInt(ghost.States[i].time * 100);
            jstates.Add(string.Empty,jstate);
        }
        json["state_list"] = jstates;

        return json.ToString();
    }
}
