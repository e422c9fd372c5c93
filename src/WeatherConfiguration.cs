/*
 * Holds weather and night settings for four contexts. Story, race and random modes keep theirs in
 * memory, while the default context reads and writes PlayerPrefs. Each getter and setter tests its
 * flags in the order story, race, random, so when several are true only the first counts. In
 * random mode the setters store a new random pick instead of the passed value.
 */
using UnityEngine;
public class WeatherConfiguration
{
    private eWeather _WeatherRaceMode = eWeather.cleared;
	private eWeather _WeatherStoryMode = eWeather.cleared;
	private eWeather _WeatherRandom = eWeather.cleared;

	private bool _NightRaceMode = false;
	private bool _NightStoryMode = false;
	private bool _NightRandomMode = false;

	public eWeather getWeather(bool storymode = false, bool racemode = false, bool randommode = false)
	{
		eWeather l_eWeather;
		
		if (storymode)
		{
			l_eWeather = _WeatherStoryMode;
		}
        else
        if (racemode)
        {
            l_eWeather = _WeatherRaceMode;
        }
		else
		if (randommode)
		{
			l_eWeather = _WeatherRandom;
		}
		else
		{
			l_eWeather = (eWeather)PlayerPrefs.GetInt("weather_mode", (int)eWeather.cleared);
		}
		
		return l_eWeather;
	}

	public void setWeather(eWeather w, bool storymode = false, bool racemode = false, bool randommode = false)
	{
		if (storymode)
		{
			_WeatherStoryMode = w;
		}
        else
        if (racemode)
        {
            _WeatherRaceMode = w;
        }
		else
		if (randommode)
		{
			// Stores a fresh draw from calcRandomWeather(50) in place of w.
			_WeatherRandom = calcRandomWeather(50);
		}
		else
		{
			PlayerPrefs.SetInt("weather_mode", (int)w);
		}
	}
	
	/// <summary>
	/// Random.Range(0, 100) returns 0 to 99, so values from 0 through clearedProbability give
	/// cleared; with 50 that is 51 of 100 outcomes. Otherwise Random.Range(1, 4) returns 1, 2 or 3,
	/// cast to eWeather, so those three enum values share the rest evenly.
	/// </summary>
	private eWeather calcRandomWeather(int clearedProbability)
	{
		eWeather l_eWeather;
		
		int l_rnd = Random.Range(0, 100);
		
		if (l_rnd <= clearedProbability)
		{
			l_eWeather = eWeather.cleared;
		}
		else
		{
			l_eWeather = (eWeather)Random.Range(1, 4);
		}
		
		return l_eWeather;
	}
	
	public bool GetWeatherRandomMode()
	{
		return (PlayerPrefs.GetInt("weather_random_mode", 0) == 1);
	}
	
	public void SetWeatherRandomMode(bool p)
	{
		PlayerPrefs.SetInt("weather_random_mode", p ? 1 : 0);
	}

	public bool getNightMode(bool storymode = false, bool racemode = false, bool randommode = false)
	{
		bool l_NightMode = false;
		
		if (storymode)
		{
			l_NightMode = _NightStoryMode;
		}
        else
        if (racemode)
        {
            l_NightMode = _NightRaceMode;
        }
		else
		if (randommode)
		{
			l_NightMode = _NightRandomMode;
		}
		else
		{
			l_NightMode = PlayerPrefs.GetInt("night_mode", 0) == 1;
		}
		
		return l_NightMode;
	}

	public void setNightMode(bool pMode, bool storymode = false, bool racemode = false, bool randommode = false)
	{
		if (storymode)
		{
			_NightStoryMode = pMode;
		}
        else
        if (racemode)
        {
            _NightRaceMode = pMode;
        }
		else
		if (randommode)
		{
			// Stores a coin flip instead of pMode. Random.Range(0, 2) returns 0 or 1, so night
			// comes up half the time.
			_NightRandomMode = calcRandomNight();
		}
		else
		{
			PlayerPrefs.SetInt("night_mode", pMode ? 1 : 0);
		}
	}
	
	private bool calcRandomNight()
	{
		return (Random.Range(0, 2) == 1); 
	}
}
