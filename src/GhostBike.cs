/*
 * Holds one recorded ghost run: details about the rider, the bike and the conditions, the traffic
 * seed that Game copies into the traffic spawner so the same traffic appears, and a list of timed
 * states that GhostBikeController interpolates during replay.
 */
using UnityEngine;
using System.Collections.Generic;

public class GhostBike
{
	eBikeCategory _category;
	eBike _bike;
	eDriver _driver;
	Color _color;
	float _time;
	string _playerName;
	string _country;
	int _trafficSeed;
	eWeather _weather;
	bool _night;

	/// <summary>
	/// Starts empty but can be replaced through States. Replay expects at least two entries in
	/// ascending time order.
	/// </summary>
	List<sGhostState> _states;
	public GhostBike()
	{
		_states = new List<sGhostState>();
	}

	public eBikeCategory Category
	{
		set
		{
			_category = value;
		}
		get
		{
			return _category;
		}
	}

	public eBike Bike
	{
		set
		{
			_bike = value;
		}
		get
		{
			return _bike;
		}
	}

	public eDriver Driver
	{
		set
		{
			_driver = value;
		}
		get
		{
			return _driver;
		}
	}

	public float Time
	{
		set
		{
			_time = value;
		}
		get
		{
			return _time;
		}
	}

	public string PlayerName
	{
		set
		{
			_playerName = value;
		}
		get
		{
			return _playerName;
		}
	}

	public string Country
	{
		set
		{
			_country = value;
		}
		get
		{
			return _country;
		}
	}

	public List<sGhostState> States
	{
		set
		{
			_states = value;
		}
		get
		{
			return _states;
		}
	}

	public Color Color
	{
		set
		{
			_color = value;
		}
		get
		{
			return _color;
		}
	}

    /// <summary>
    /// Copied by Game into the traffic spawner when this ghost is first in a race.
    /// </summary>
    public int TrafficSeed
    {
        get
        {
            return _trafficSeed;
        }
        set
        {
            _trafficSeed = value;
        }
    }

    public eWeather Weather
    {
        get
        {
            return _weather;
        }
        set
        {
            _weather = value;
        }
    }

    public bool Night
    {
        get
        {
            return _night;
        }
        set
        {
            _night = value;
        }
    }
	
	
}
