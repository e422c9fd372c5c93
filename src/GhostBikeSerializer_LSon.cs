/*
 * Converts a GhostBike replay to and from QuasarixSON text, where every value, nested object and
 * array is handled as a string. Serialize turns each state into its own serialized string and
 * joins those strings with SerializeArray. It then places that result and the serialized paint
 * object inside the top-level dictionary. Deserialize walks the same nesting in reverse with
 * ParseArray and Parse. Keys and nesting must match between the two methods, because a missing key
 * makes the dictionary indexer throw KeyNotFoundException on load.
 */
using UnityEngine;
using System.Collections.Generic;
using VELMENIX.Util;

/// <summary>
/// Ghost replay serializer for the QuasarixSON format. Values are stored as text with two decimals,
/// so there is no integer scaling.
/// </summary>
public class GhostBikeSerializer_LSon : GhostBikeSerializerAbstract
{
    [SerializeField] bool _debug = false;

    public override float GetMatchVersion()
    {
        // Fixed at 0, unlike the Inspector-set value of the JSON serializer.
        return 0;
    }

    public override GhostBike Deserialize(string filedata)
    {
        if (_debug)
            Debug.Log("Loading Ghost Bike...");

        GhostBike _Ghost = new GhostBike();

        Dictionary<string,string> json = QuasarixSON.Parse(filedata);

        // Parsing here uses the current culture, as does ToString("f2") in Serialize, so the
        // decimal separator written and read follows the device's culture settings.
        _Ghost.Time = float.Parse(json["time"]);
        _Ghost.Bike = (eBike)int.Parse(json["bike"]);
        _Ghost.Category = (eBikeCategory)int.Parse(json["category"]);

        var jcolor = QuasarixSON.Parse(json["paint"]);
        // Alpha is not stored; the three-argument Color sets it to 1.
        _Ghost.Color = new Color(float.Parse(jcolor["r"]), float.Parse(jcolor["g"]), float.Parse(jcolor["b"]));
        _Ghost.Driver = (eDriver)int.Parse(json["driver"]);

        _Ghost.Country = json["country"];
        _Ghost.PlayerName = json["playername"];
        _Ghost.TrafficSeed = int.Parse(json["trafficseed"]);
        _Ghost.Weather = (eWeather)int.Parse(json["weather"]);
        _Ghost.Night = int.Parse(json["night"]) == 1;

        if (_debug)
            Debug.Log("bike: " + _Ghost.Bike + "  driver:" + json["driver"] + " PlayerName " + _Ghost.PlayerName);


        List<string> jstates = QuasarixSON.ParseArray(json["state_list"]);
        foreach(string jstate in jstates)
        {
            Dictionary<string, string> node = QuasarixSON.Parse(jstate);
            sGhostState state = new sGhostState();
            // No rescaling is needed: "-1.24" parses straight back to -1.24, and the y components
            // and x rotation stay 0.
            state.position = new Vector3(float.Parse(node["px"]),0, float.Parse(node["pz"]));
            state.rotation = new Vector3(0, 0,float.Parse(node["rz"]));
            state.velocity = new Vector3(float.Parse(node["vx"]),0, float.Parse(node["vz"]));
            state.time = float.Parse(node["t"]);
            _Ghost.States.Add(state);
        }
        return _Ghost;
    }

    public override string Serialize(GhostBike ghost)
    {
        Dictionary<string,string> json = new Dictionary<string, string>();
        // One dictionary is reused for every state. Each pass overwrites all six keys and captures
        // them as a string before the next pass changes them.
        Dictionary<string, string> jstate = new Dictionary<string, string>();
        Dictionary<string, string> jcolor = new Dictionary<string, string>();

        json["time"] = ghost.Time.ToString("f2");
        json["country"] = ghost.Country;
        json["playername"] = ghost.PlayerName;
        json["bike"] = ((int)ghost.Bike).ToString();
        json["category"] = ((int)ghost.Category).ToString();
        json["driver"] = ((int)ghost.Driver).ToString();
        json["trafficseed"] = ghost.TrafficSeed.ToString();
        json["weather"] = ((int)ghost.Weather).ToString();

        if (ghost.Night == true) json["night"] = "1";
        else json["night"] = "0";
        
        jcolor["r"] = ghost.Color.r.ToString("f2");
        jcolor["g"] = ghost.Color.g.ToString("f2");
        jcolor["b"] = ghost.Color.b.ToString("f2");

        // The paint object is serialized to a string and passed through Encapsulate before being
        // stored as a single value. Deserialize reads it back by calling Parse on that value.
        json["paint"] = QuasarixSON.Encapsulate(QuasarixSON.Serialize(jcolor));

        List<string> jstates = new List<string>();
        for (int i = 0; i < ghost.States.Count; i++)
        {
            // "f2" rounds to two decimals, so -1.237 is written as "-1.24" and 3.14159 as "3.14".
            jstate["px"] = ghost.States[i].position.x.ToString("f2");
            jstate["pz"] = ghost.States[i].position.z.ToString("f2");
            jstate["rz"] = ghost.States[i].rotation.z.ToString("f2");
            jstate["vx"] = ghost.States[i].velocity.x.ToString("f2");
            jstate["vz"] = ghost.States[i].velocity.z.ToString("f2");
            jstate["t"] = ghost.States[i].time.ToString("f2");
            jstates.Add(QuasarixSON.Serialize(jstate)) ;
        }
        json["state_list"] = QuasarixSON.SerializeArray(jstates);

        return QuasarixSON.Serialize(json);
    }
}
