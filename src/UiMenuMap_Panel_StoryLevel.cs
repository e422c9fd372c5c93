/*
 * Shows the details of a chosen story level and applies its weather, night mode and game mode to
 * Configuration. SetValues hides the configuration panel and then writes the settings. For a race
 * level it also forces quickmatch and asks for ghost bikes. It then fills the texts and switches
 * on one icon in each group to match the level.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiMenuMap_Panel_StoryLevel : MonoBehaviour {

	[SerializeField] UiMenuMap_Panel_Configurations _Panel_Configurations;

	[SerializeField] Text _textDistanceMts;
	[SerializeField] Text _textTime;
	[SerializeField] Text _textOpponents;
	[SerializeField] Text _textReward;

	[SerializeField] GameObject _weatherDay;
	[SerializeField] GameObject _weatherNight;

	[SerializeField] GameObject _weatherClear;
	[SerializeField] GameObject _weatherSnow;
	[SerializeField] GameObject _weatherFog;
	[SerializeField] GameObject _weatherStorm;

	[SerializeField] GameObject _difficultyLevel1;
	[SerializeField] GameObject _difficultyLevel2;
	[SerializeField] GameObject _difficultyLevel3;

	[SerializeField] GameObject _imgBosque;
	[SerializeField] GameObject _imgCiudad;
	[SerializeField] GameObject _imgCampo;
	[SerializeField] GameObject _imgCanyon;
	[SerializeField] GameObject _imgTokio;

	[SerializeField] GameObject _Time;
	[SerializeField] GameObject _Opponents;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SetValues(StoryModeLevel level) {
		// Hiding the configuration panel first keeps the two settings panels from showing at the
		// same time.
		_Panel_Configurations.Hide();
		gameObject.SetActive(true);

		Configuration.Instance.Weather.setWeather(level.Weather, true);
		Configuration.Instance.Weather.setNightMode(level.Night, true);
		Configuration.Instance.GameMode.setGameMode(level.GameMode);

		// Race levels use quickmatch with ghost bikes, requested using the level's opponent count,
		// opponent category and time. They show the opponents row, and other modes show the time
		// row instead.
		if(level.GameMode == eGameMode.Race) {
			Configuration.Instance.GameMode.setRaceMode(eRaceMode.Quickmatch);
			Main.Instance.GhostBikeManager.GetGhostBikes(level.RaceOpponentsCount, level.RaceOpponentsCategory, level.Time);

			_Time.SetActive(false);
			_Opponents.SetActive(true);
		} else {
			_Time.SetActive(true);
			_Opponents.SetActive(false);
		}

		// All four texts are set in every mode, even the one whose row is hidden.
		_textDistanceMts.text = level.Distance.ToString();
		_textTime.text = level.Time.ToString();
		_textReward.text = level.Reward.ToString();
		_textOpponents.text = level.RaceOpponentsCount.ToString();

		_weatherDay.SetActive(!level.Night);
		_weatherNight.SetActive(level.Night);

		_weatherClear.SetActive(level.Weather == eWeather.cleared);
		_weatherFog.SetActive(level.Weather == eWeather.fog);
		_weatherSnow.SetActive(level.Weather == eWeather.snow);
		_weatherStorm.SetActive(level.Weather == eWeather.storm);
		
		// Bronze, silver and gold map to difficulty icons 1 to 3; any other category leaves all
		// three hidden.
		_difficultyLevel1.SetActive(level.RaceOpponentsCategory == eBikeCategory.bronze);
		_difficultyLevel2.SetActive(level.RaceOpponentsCategory == eBikeCategory.silver);
		_difficultyLevel3.SetActive(level.RaceOpponentsCategory == eBikeCategory.gold);

		_imgBosque.SetActive(level.RoadType == eRoadType.bosque);
		_imgCampo.SetActive(level.RoadType == eRoadType.campo);
		_imgCanyon.SetActive(level.RoadType == eRoadType.canyon);
		_imgCiudad.SetActive(level.RoadType == eRoadType.ciudad);
		_imgTokio.SetActive(level.RoadType == eRoadType.tokio);
	}
}
