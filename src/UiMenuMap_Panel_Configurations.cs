/*
 * Shows the match settings (game mode, AI level with its coin reward, day or night, weather) and
 * lets the player step through them with buttons. LoadOptions copies the values from
 * Configuration.Instance into local fields, and SetCoins works out the reward. ShowOptions then
 * switches on the matching icon in each group. Every button handler first steps its local field,
 * then writes it back to Configuration and redraws the panel. The handlers step from these cached
 * fields, so LoadOptions must run first (Start calls it) and must run again if Configuration is
 * changed elsewhere.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiMenuMap_Panel_Configurations : MonoBehaviour {

	[SerializeField] GameObject _IaLevels_group;
	[SerializeField] GameObject _IaLevels_Easy;
	[SerializeField] GameObject _IaLevels_Normal;
	[SerializeField] GameObject _IaLevels_Hard;
	[SerializeField] GameObject _IaLevels_Extreme;
	[SerializeField] Text _IaLevels_Coins;

	[SerializeField] GameObject _EndlessType_group;
	[SerializeField] GameObject _EndlessType_OneWay;
	[SerializeField] GameObject _EndlessType_TwoWay;

	[SerializeField] GameObject _Day;
	[SerializeField] GameObject _Night;
		
	[SerializeField] GameObject _weather_Clear;
	[SerializeField] GameObject _weather_Fog;
	[SerializeField] GameObject _weather_Snow;
	[SerializeField] GameObject _weather_Storm;

	/// <summary>
	/// Cached copy of the configured AI level; the Next/Prev handlers step from this value, not
	/// from Configuration.
	/// </summary>
	eIALevel _currentIalevel;
	/// <summary>
	/// Coins shown for winning at the current AI level, floored to a whole number by SetCoins.
	/// </summary>
	int _coins;

	bool _currentNight;
	eWeather _currentWeather;
	eGameMode _currentGameMode;	

	// Use this for initialization
	void Start () {	
		LoadOptions();
	}

	void Update()
	{

	}


	/// <summary>
	/// Also called by the story level panel before it shows itself, so the two panels are never
	/// visible together.
	/// </summary>
	public void Hide() {		
		gameObject.SetActive(false);
	}

	/// <summary>
	/// The panel is switched on first, so calling this method both opens the panel and brings it
	/// back in sync with Configuration.
	/// </summary>
	public void LoadOptions() {
		gameObject.SetActive(true);		

		_currentGameMode = Configuration.Instance.GameMode.getGameMode();
		_currentIalevel = Configuration.Instance.GameMode.getIALevel();

		_currentNight = Configuration.Instance.Weather.getNightMode();
		_currentWeather = Configuration.Instance.Weather.getWeather();

		SetCoins();
		ShowOptions();
	}

	/// <summary>
	/// Multiplies the base race-win score for the current AI level by the shared coin coefficient
	/// and floors the result. For example, a base of 15 with a coefficient of 0.3 gives 4.5, which
	/// shows as 4. A level matching none of the four cases gives 0.
	/// </summary>
	void SetCoins() {
		float ret = 0;
		switch (_currentIalevel)
		{
		case eIALevel.Easy: ret = ScoresManager.Instance.BaseScoreWinRaceBasic * ScoresManager.Instance.CoeficienteScoreCoins; break;
		case eIALevel.Normal: ret = ScoresManager.Instance.BaseScoreWinRaceMedium * ScoresManager.Instance.CoeficienteScoreCoins; break;
		case eIALevel.Hard: ret = ScoresManager.Instance.BaseScoreWinRaceHard * ScoresManager.Instance.CoeficienteScoreCoins; break;
		case eIALevel.Extreme: ret = ScoresManager.Instance.BaseScoreWinRaceExtreme * ScoresManager.Instance.CoeficienteScoreCoins; break;
		}
		_coins = Mathf.FloorToInt(ret);
	}

	void ShowOptions() {

		// Race mode shows the AI level group, and any other mode shows the endless type group
		// instead (see the last three lines of this method). Inside each group only the icon that
		// matches the cached value is switched on.
		_IaLevels_group.SetActive(_currentGameMode == eGameMode.Race);
		_IaLevels_Easy.SetActive(_currentIalevel == eIALevel.Easy);
		_IaLevels_Normal.SetActive(_currentIalevel == eIALevel.Normal);
		_IaLevels_Hard.SetActive(_currentIalevel == eIALevel.Hard);
		_IaLevels_Extreme.SetActive(_currentIalevel == eIALevel.Extreme);
		
		// The text comes from _coins, so after a level change SetCoins has to run before this
		// method. Day/night and weather changes leave the reward alone and skip SetCoins.
		_IaLevels_Coins.text = _coins.ToString();

		_Day.SetActive(!_currentNight);
		_Night.SetActive(_currentNight);

		_weather_Clear.SetActive(_currentWeather == eWeather.cleared);
		_weather_Fog.SetActive(_currentWeather == eWeather.fog);
		_weather_Snow.SetActive(_currentWeather == eWeather.snow);
		_weather_Storm.SetActive(_currentWeather == eWeather.storm);
		
		_EndlessType_group.SetActive(_currentGameMode != eGameMode.Race);		
		_EndlessType_OneWay.SetActive(_currentGameMode == eGameMode.OneWay);
		_EndlessType_TwoWay.SetActive(_currentGameMode == eGameMode.TwoWay);
	}

	/// <summary>
	/// Cycles Easy, Normal, Hard, Extreme, then back to Easy. The new level is saved before the
	/// coins are recomputed and the panel redrawn.
	/// </summary>
	public void OnIALevelNext() {
		switch (_currentIalevel)
		{
		case eIALevel.Easy: _currentIalevel = eIALevel.Normal; break;
		case eIALevel.Normal: _currentIalevel = eIALevel.Hard; break;
		case eIALevel.Hard: _currentIalevel = eIALevel.Extreme; break;
		case eIALevel.Extreme: _currentIalevel = eIALevel.Easy; break;
		}		
		Configuration.Instance.GameMode.setIALevel(_currentIalevel);

		SetCoins();
		ShowOptions();
	}
	/// <summary>
	/// Same cycle run backwards: Easy wraps round to Extreme.
	/// </summary>
	public void OnIALevelPrev() {
		switch (_currentIalevel)
		{
		case eIALevel.Easy: _currentIalevel = eIALevel.Extreme; break;
		case eIALevel.Extreme: _currentIalevel = eIALevel.Hard; break;
		case eIALevel.Hard: _currentIalevel = eIALevel.Normal; break;
		case eIALevel.Normal: _currentIalevel = eIALevel.Easy; break;
		}
		Configuration.Instance.GameMode.setIALevel(_currentIalevel);

		SetCoins();
		ShowOptions();
	}

	public void OnDayNightNext() {
		_currentNight = !_currentNight;
		Configuration.Instance.Weather.setNightMode(_currentNight);

		ShowOptions();
	}

	/// <summary>
	/// Any mode other than OneWay becomes OneWay, so from Race the first press leads to OneWay and
	/// later presses toggle between OneWay and TwoWay.
	/// </summary>
	public void OnEndlesstNext() {
		if(_currentGameMode == eGameMode.OneWay)
			_currentGameMode = eGameMode.TwoWay;
		else
			_currentGameMode = eGameMode.OneWay;
		Configuration.Instance.GameMode.setGameMode(_currentGameMode);

		// The stored value is 1 for TwoWay and 0 for OneWay, the mapping UiMenuMap.OnEndlessSelected
		// reads back.
		PlayerPrefs.SetInt("menumap_endless_twoway", _currentGameMode == eGameMode.TwoWay ? 1 : 0);
		ShowOptions();
	}

	/// <summary>
	/// Reverse of OnWeatherNext: cleared, snow, storm, fog, then cleared again.
	/// </summary>
	public void OnWeatherPrev() {
		switch (_currentWeather)
		{
		case eWeather.snow: _currentWeather = eWeather.storm; break;
		case eWeather.storm: _currentWeather = eWeather.fog; break;
		case eWeather.fog: _currentWeather = eWeather.cleared; break;
		case eWeather.cleared: _currentWeather = eWeather.snow; break;
		}
		Configuration.Instance.Weather.setWeather(_currentWeather);

		ShowOptions();
	}
	/// <summary>
	/// Cycles cleared, fog, storm, snow, then back to cleared.
	/// </summary>
	public void OnWeatherNext() {
		switch (_currentWeather)
		{
		case eWeather.cleared: _currentWeather = eWeather.fog; break;
		case eWeather.fog: _currentWeather = eWeather.storm; break;
		case eWeather.storm: _currentWeather = eWeather.snow; break;
		case eWeather.snow: _currentWeather = eWeather.cleared; break;
		}
		Configuration.Instance.Weather.setWeather(_currentWeather);

		ShowOptions();
	}
	
}
