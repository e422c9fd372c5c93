/*
 * Converts a GhostBike replay to and from a flat text record. The first '#'-separated segment
 * holds twelve '|'-separated header fields. Every following segment holds one state's six fields,
 * so a replay with two states reads header#state#state. Deserialize reads fields by position with
 * a running index, so the field order in Serialize and Deserialize must stay identical.
 */
using UnityEngine;

public class GhostBikeSerializer_SimpleFormat : GhostBikeSerializerAbstract
{
    [SerializeField] bool _debug = false;

    private char _separador = '|';
    private char _separadorLinea = '#';

    public override float GetMatchVersion()
    {
        return 0;
    }

    public override GhostBike Deserialize(string filedata)
    {
        if (_debug)
            Debug.Log("Loading Ghost Bike...");

        GhostBike _Ghost = new GhostBike();

        string[] lines = filedata.Split(_separadorLinea);

        // Header order is time, bike, category, driver, player name, country, traffic seed,
        // weather, night, then r, g and b.
        string[] array = lines[0].Split(_separador);
        int i = 0;
        _Ghost.Time = float.Parse(array[i++]);
        _Ghost.Bike = (eBike)int.Parse(array[i++]);
        _Ghost.Category = (eBikeCategory)int.Parse(array[i++]);
        _Ghost.Driver = (eDriver)int.Parse(array[i++]);
        // Name and country are copied as raw text, so the format relies on them containing neither
        // '|' nor '#'.
        _Ghost.PlayerName = array[i++];
        _Ghost.Country = array[i++];
        _Ghost.TrafficSeed = int.Parse(array[i++]);
        _Ghost.Weather = (eWeather)int.Parse(array[i++]);
        _Ghost.Night = int.Parse(array[i++]) == 1;
        // C# evaluates arguments left to right, so the three i++ reads take r, g and b in that
        // order; the same holds for the x and z reads below.
        _Ghost.Color = new Color(float.Parse(array[i++]), float.Parse(array[i++]), float.Parse(array[i++]));

        

        if (_debug)
            Debug.Log("bike: " + _Ghost.Bike + "  driver:" + _Ghost.Driver + " PlayerName " + _Ghost.PlayerName);

        // Starts at 1 because segment 0 is the header. With no states, Serialize writes no '#',
        // lines has one entry and the loop is skipped.
        for(int l=1; l<lines.Length; l++)
        {
            i = 0;
            array = lines[l].Split(_separador);
            sGhostState state = new sGhostState();
            state.position = new Vector3(float.Parse(array[i++]), 0, float.Parse(array[i++]));
            state.rotation = new Vector3(0, 0, float.Parse(array[i++]));
            state.velocity = new Vector3(float.Parse(array[i++]), 0, float.Parse(array[i++]));
            state.time = float.Parse(array[i++]);
            _Ghost.States.Add(state);

        }



        return _Ghost;
    }

    public override string Serialize(GhostBike ghost)
    {
        string line = string.Empty;
        // Time and every float use "f2" in the current culture, the same culture Deserialize's
        // float.Parse uses.
        line += ghost.Time.ToString("f2");
        line += _separador + ((int)ghost.Bike).ToString();
        line += _separador + ((int)ghost.Category).ToString();
        line += _separador + ((int)ghost.Driver).ToString();
        line += _separador + ghost.PlayerName;
        line += _separador + ghost.Country;
        line += _separador + ghost.TrafficSeed.ToString();
        line += _separador + ((int)ghost.Weather).ToString();

        if (ghost.Night == true) line += _separador + "1";
        else line += _separador + "0";

        var color = ghost.Color;
        line += _separador + color.r.ToString("f2");
        line += _separador + color.g.ToString("f2");
        line += _separador + color.b.ToString("f2");

        for (int i = 0; i < ghost.States.Count; i++)
        {
            // Each state starts with '#' rather than ending with one, so the text never ends in an
            // empty segment.
            line += _separadorLinea;
            line += ghost.States[i].position.x.ToString("f2");
            line += _separador + ghost.States[i].position.z.ToString("f2");
            line += _separador + ghost.States[i].rotation.z.ToString("f2");
            line += _separador + ghost.States[i].velocity.x.ToString("f2");
            line += _separador + ghost.States[i].velocity.z.ToString("f2");
            line += _separador + ghost.States[i].time.ToString("f2");
            
        }
        return line;
    }
}
