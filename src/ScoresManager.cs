/*
 * Tracks one run's gameplay counters, fed by GameMessenger events, and rebuilds a points breakdown
 * and a coins breakdown from them every frame. Init runs at Start and again on each initIngame
 * message. It resets the counters, reads remote config values and the current game mode, and picks
 * the race-win base score and the weather/night bonus. The event handlers only add to counters.
 * CalcScores, called from Update, recomputes both sScore structs from scratch, so nothing piles up
 * across frames. Coins are points times a per-mode percentage, while story rewards and race wins
 * are defined in coins and divided back into points.
 */
using UnityEngine;

public class ScoresManager : MonoBehaviour 
{
	#region Singleton

	/// <summary>
	/// Lazily found with FindObjectOfType on first access to Instance and cached after that; it
	/// stays null if no ScoresManager exists in the scene.
	/// </summary>
	private static ScoresManager _instance;
	public static ScoresManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<ScoresManager>();
			}
			return _instance;	
		}
	}

	#endregion
	
	[SerializeField]
	private int _baseScoreOverTake = 100;
	[SerializeField]
	private int _baseScoreHighSpeedTime = 100;
	[SerializeField]
	private int _baseScoreDistance = 1;
	[SerializeField]
	private int _baseScorBadDirectionTime = 100;
	[SerializeField]
	private float _baseScoreMultiplierCheckpoint = 0.1f;
	[SerializeField]
	private int _baseScoreWinRaceBasic = 1000;
	[SerializeField]
	private int _baseScoreWinRaceMedium = 2000;
	[SerializeField]
	private int _baseScoreWinRaceHard = 5000;
	[SerializeField]
	private int _baseScoreWinRaceExtreme = 10000;
	/// <summary>
	/// These three are whole percentages: CoeficienteScoreCoins multiplies them by 0.01, and Init
	/// overwrites them with remote values, keeping the inspector values as defaults.
	/// </summary>
	[SerializeField]
	//MULTIPLICADOR
	private int _PorcentajeScoreCoinsRace = 2;
	[SerializeField]
	//MULTIPLICADOR
	private int _PorcentajeScoreCoinsOneWay = 2;
	[SerializeField]
	//MULTIPLICADOR
	private int _PorcentajeScoreCoinsTwoWay = 2;
	
	[SerializeField]
	private int _baseScoreWinBronze = 800;
	[SerializeField]
	private int _baseScoreWinSilver = 2000;
	[SerializeField]
	private int _baseScoreWinGold = 4000;
	
	/// <summary>
	/// Set false by Init for quickmatch and FB challenge races; then distance messages are ignored
	/// and no weather bonus is added to points or coins.
	/// </summary>
	private bool _computeDistanceAndWeather = true;
	
	private float _distanceMts;
	private int _overtakes;
	private float _highSpeedSeconds;
	private int _checkpoints;
	private float _badDirectionSeconds;
	private bool _winRace;
	private bool _storyMode;
	private bool _storyLevelFinished = false;
	private bool _modoRace;
	private bool _modoGhost;
	private eBikeCategory _bikeCategory;
	private eRaceMode _raceMode;

	private float _lastHighSpeedTime;
	private float _checkpointsScoreMultiplier;
	/// <summary>
	/// Kept in points, not coins: Init converts coin rewards to points so CalcScores can convert
	/// them back uniformly.
	/// </summary>
	private float _winRaceBaseScore;
	private float _winRaceScore;
	/// <summary>
	/// Sum of the night bonus (0.2) and the weather bonus (storm 0.3, fog or snow 0.1), so a stormy
	/// night gives 0.5; only set when _computeDistanceAndWeather is true.
	/// </summary>
	private float _weatherBonusMultiplier;
	private int _storyLevelRewardCoins;

	private sScore _score = new sScore();
	private sScore _coins = new sScore();

	public int Overtakes
	{
		get
		{
			return _overtakes;
		}
	}
	
	public float LastHighSpeedTime
	{
		get
		{
			return _lastHighSpeedTime;
		}
	}
	public float Distance
	{
		get
		{
			return _distanceMts;
		}
	}
	
	public float HighSpeedTime
	{
		get
		{
			return _highSpeedSeconds;
		}
	}
	
	public int Checkpoints
	{
		get
		{
			return _checkpoints;
		}
	}
	
	/// <summary>
	/// Points-to-coins factor for the current game mode, e.g. the default 2 percent gives 0.02; a
	/// mode not listed in the switch yields 0.
	/// </summary>
	public float CoeficienteScoreCoins
	{
		get
		{
			float coef = 0;
			switch(Configuration.Instance.GameMode.getGameMode())
			{
			case eGameMode.OneWay:
				coef =(float)( _PorcentajeScoreCoinsOneWay * 0.01f);
				break;
			case eGameMode.TwoWay:
				coef = (float)(_PorcentajeScoreCoinsTwoWay * 0.01f);
				break;
			case eGameMode.Race:
				coef = (float)(_PorcentajeScoreCoinsRace * 0.01f);
				break;
			}
			return coef;
		}
	}
	
	/// <summary>
	/// Either 1 or 2, doubling coin rewards once the store product is bought.
	/// </summary>
	public float MultiplicadorCoinsIAP
	{
		get
		{
			float multiplicador = 1;
			if(MyStore.Instance.FindProduct(eStoreId.MultiplicadorCoins).IsBought())
			{
				multiplicador *= 2;
			}
			return multiplicador;
		}
	}
			
	
	
	public float BadDirectionSeconds
	{
		get
		{
			return _badDirectionSeconds;
		}	
	}
	
	public float CheckpointsScoreMultiplier
	{
		get
		{
			return _checkpointsScoreMultiplier;
		}
	}
	
	public float BaseScoreMultiplierCheckpoint
	{
		get
		{
			return _baseScoreMultiplierCheckpoint;
		}
	}
	
	public int BaseScoreWinRaceBasic
	{
		get
		{
			return _baseScoreWinRaceBasic;
		}
	}
	
	public int BaseScoreWinRaceMedium
	{
		get
		{
			return _baseScoreWinRaceMedium;
		}
	}
	
	public int BaseScoreWinRaceHard
	{
		get
		{
			return _baseScoreWinRaceHard;
		}
	}
	
	public int BaseScoreWinRaceExtreme
	{
		get
		{
			return _baseScoreWinRaceExtreme;
		}
	}
	
	public sScore Score
	{
		get
		{
			return _score;
		}
	}
	
	public sScore Coins
	{
		get
		{
			return _coins;
		}
	}
	
	public int GetFacebookLoginReward()
	{
		return Mathf.FloorToInt(_loginFBRewardCoins * MultiplicadorCoinsIAP);
	}
	
	private int _loginFBRewardCoins;
	private int _quickmatch_opponents;
	
	/// <summary>
	/// Resets all per-run counters and flags, so calling it again on initIngame starts a fresh
	/// tally.
	/// </summary>
	private void Init()
	{
		_PorcentajeScoreCoinsOneWay = BxWrapper.Instance.GetIntProperty("PercentScoreCoinsOneWay", _PorcentajeScoreCoinsOneWay);
		_PorcentajeScoreCoinsTwoWay = BxWrapper.Instance.GetIntProperty("PercentScoreCoinsTwoWay", _PorcentajeScoreCoinsTwoWay);
		_PorcentajeScoreCoinsRace = BxWrapper.Instance.GetIntProperty("PercentScoreCoinsRace", _PorcentajeScoreCoinsRace);
		
		_quickmatch_opponents = Configuration.Instance.GameMode.GetQuickmatchOpponentNumber ();
		_winRace = false;
		_storyLevelFinished = false;
		_overtakes = 0;
		_highSpeedSeconds = 0f;
		_lastHighSpeedTime = 0f;
		_distanceMts = 0f;
		_badDirectionSeconds = 0f;
		_checkpoints = 0;
		_winRaceScore = 0f;
		// The login reward base comes from the remote "reward_percent" value, defaulting to 1000
		// coins before the IAP multiplier.
		_loginFBRewardCoins = BxWrapper.Instance.GetIntProperty("reward_percent",1000);
		_storyMode = Configuration.Instance.GameMode.GetStoryMode();
		// Reads the current story level's reward even outside story mode; CalcScores only pays it
		// once _storyLevelFinished is set.
		_storyLevelRewardCoins = Main.Instance.StoryMode.GetStoryLevel().Reward;
		
		_winRaceBaseScore = 0;
		_modoRace = (Configuration.Instance.GameMode.getGameMode () == eGameMode.Race);
		if(_modoRace && !_storyMode)
		{
			_raceMode = Configuration.Instance.GameMode.getRaceMode ();
			GhostBikeManager ghostbikemanager = Main.Instance.GhostBikeManager;
			if(_raceMode == eRaceMode.Quickmatch || (_raceMode == eRaceMode.RaceFBChallenge && ghostbikemanager.PlayChallenge))
			{
				eBikeCategory localUserCategory = PrefabsList.Instance.getBike(Configuration.Instance.Bike.GetBike()).GetComponent<CarController>().BikeCategory;
				if(_raceMode == eRaceMode.RaceFBChallenge)
				{
					_bikeCategory = ghostbikemanager.GetGhostBikeWebService(false).Category;
				}
				else
				{
					_bikeCategory = Configuration.Instance.GameMode.GetQuickmatchLevel();
				}
				_winRaceBaseScore = getWinRaceReward(localUserCategory, _bikeCategory);
				// Turns the coin reward into points: 2000 coins at 0.02 gives 100000 points, which
				// CalcScores later turns back into about 2000 coins.
				_winRaceBaseScore = _winRaceBaseScore / CoeficienteScoreCoins;
			}
			// AI races use the flat inspector scores, which are already points, so no division by
			// the coefficient happens here.
			if(_raceMode == eRaceMode.RaceIA)
			{
				switch(Configuration.Instance.GameMode.getIALevel())
				{
				case eIALevel.Easy:
					_winRaceBaseScore = BaseScoreWinRaceBasic;
					break;
				case eIALevel.Normal:
					_winRaceBaseScore = BaseScoreWinRaceMedium;
					break;
				case eIALevel.Hard:
					_winRaceBaseScore = BaseScoreWinRaceHard;
					break;
				case eIALevel.Extreme:
					_winRaceBaseScore = BaseScoreWinRaceExtreme;
					break;
				}
			}
		}
		bool challenge_modoQuickmarch =  (Configuration.Instance.GameMode.getGameMode () == eGameMode.Race && Configuration.Instance.GameMode.getRaceMode () == eRaceMode.Quickmatch );
		bool challenge_modoFBChallenge = (Configuration.Instance.GameMode.getGameMode () == eGameMode.Race && Configuration.Instance.GameMode.getRaceMode () == eRaceMode.RaceFBChallenge );
		_computeDistanceAndWeather = (!challenge_modoQuickmarch && !challenge_modoFBChallenge);
		if(_computeDistanceAndWeather) {
			float nightModeBonus = 0;
			float weatherModeBonus = 0;
			
			if(Configuration.Instance.Weather.getNightMode(Configuration.Instance.GameMode.GetStoryMode(),false, Configuration.Instance.Weather.GetWeatherRandomMode()))
			{
				nightModeBonus = 0.2f;
			}
			switch(Configuration.Instance.Weather.getWeather(Configuration.Instance.GameMode.GetStoryMode(),false, Configuration.Instance.Weather.GetWeatherRandomMode()))
			{
			case eWeather.storm:
				weatherModeBonus = 0.3f;
				break;
			case eWeather.fog:
				weatherModeBonus = 0.1f;
				break;
			case eWeather.snow:
				weatherModeBonus = 0.1f;
				break;
			default:
				break;
			}
			_weatherBonusMultiplier = weatherModeBonus + nightModeBonus;
		}
	}
	
	/// <summary>
	/// Returns the coin reward for beating an opponent: the opponent's tier picks the remote base
	/// (bronze, silver or gold), and the local bike's tier scales it, more for beating a higher
	/// tier, less for a lower one. A local category not listed returns 0.
	/// </summary>
	public float getWinRaceReward(eBikeCategory pLocalUserCategoryy, eBikeCategory pOponentCategory)
	{
		float coins = 0;
		switch(pOponentCategory)
		{
		case eBikeCategory.initial:
			switch(pLocalUserCategoryy)
			{
			case eBikeCategory.initial:
				coins = BxWrapper.Instance.GetIntProperty("coins_win_bronze",_baseScoreWinBronze);
				break;
			case eBikeCategory.bronze:
				coins = BxWrapper.Instance.GetIntProperty("coins_win_bronze",_baseScoreWinBronze);
				break;
			case eBikeCategory.silver:
				coins = BxWrapper.Instance.GetIntProperty("coins_win_bronze",_baseScoreWinBronze) * 0.75f;
				break;
			case eBikeCategory.gold:
				coins = BxWrapper.Instance.GetIntProperty("coins_win_bronze",_baseScoreWinBronze) * 0.50f;
				break;
			}
			// Initial-tier opponents pay half the bronze-tier table, e.g. a gold bike beating one
			// with the default 800 gets 800 × 0.5 × 0.5 = 200 coins.
			coins = coins * 0.50f;
			break;
		case eBikeCategory.bronze:
			switch(pLocalUserCategoryy)
			{
			case eBikeCategory.initial:
				coins = BxWrapper.Instance.GetIntProperty("coins_win_bronze",_baseScoreWinBronze);
				break;
			case eBikeCategory.bronze:
				coins = BxWrapper.Instance.GetIntProperty("coins_win_bronze",_baseScoreWinBronze);
				break;
			case eBikeCategory.silver:
				coins = BxWrapper.Instance.GetIntProperty("coins_win_bronze",_baseScoreWinBronze) * 0.75f;
				break;
			case eBikeCategory.gold:
				coins = BxWrapper.Instance.GetIntProperty("coins_win_bronze",_baseScoreWinBronze) * 0.50f;
				break;
			}
			break;
		case eBikeCategory.silver:
			switch(pLocalUserCategoryy)
			{
			case eBikeCategory.initial:
				coins = BxWrapper.Instance.GetIntProperty("coins_win_silver",_baseScoreWinSilver) * 1.50f;
				break;
			case eBikeCategory.bronze:
				coins = BxWrapper.Instance.GetIntProperty("coins_win_silver",_baseScoreWinSilver) * 1.50f;
				break;
			case eBikeCategory.silver:
				coins = BxWrapper.Instance.GetIntProperty("coins_win_silver",_baseScoreWinSilver) * 1f;
				break;
			case eBikeCategory.gold:
				coins = BxWrapper.Instance.GetIntProperty("coins_win_silver",_baseScoreWinSilver) * 0.75f;
				break;
			}
			break;
		case eBikeCategory.gold:
			switch(pLocalUserCategoryy)
			{
			case eBikeCategory.initial:
				coins = BxWrapper.Instance.GetIntProperty("coins_win_gold",_baseScoreWinGold) * 2f;
				break;
			case eBikeCategory.bronze:
				coins = BxWrapper.Instance.GetIntProperty("coins_win_gold",_baseScoreWinGold) * 2f;
				break;
			case eBikeCategory.silver:
				coins = BxWrapper.Instance.GetIntProperty("coins_win_gold",_baseScoreWinGold) * 1.5f;
				break;
			case eBikeCategory.gold:
				coins = BxWrapper.Instance.GetIntProperty("coins_win_gold",_baseScoreWinGold) * 1f;
				break;
			}
			break;
		}
		return coins;
	}

	// Use this for initialization
	void Start () 
	{
		Init();
		GameMessenger.AddListener(GameMessageType.initIngame, onInitIngame);
		GameMessenger.AddListener<int>(GameMessageType.distancemts, onDistance);
		GameMessenger.AddListener<int>(GameMessageType.overtake, onOvertake);
		GameMessenger.AddListener<int>(GameMessageType.highspeedseconds, onHighSpeed);
		GameMessenger.AddListener(GameMessageType.checkpoint, onCheckpoint);
		GameMessenger.AddListener<int>(GameMessageType.baddirectionseconds, onBadDirectionSeconds);
		GameMessenger.AddListener(GameMessageType.winrace, onWinRace);
		GameMessenger.AddListener(GameMessageType.finishStoryLevel, onFinishStoryLevel);
	}
	
	// Update is called once per frame	
	void Update () 
	{
		CalcScores();
		
	}
	
	/// <summary>
	/// Unregisters exactly the handlers added in Start so the messenger holds no references after
	/// this object is destroyed.
	/// </summary>
	private void OnDestroy()
	{
		GameMessenger.RemoveListener(GameMessageType.initIngame, onInitIngame);
		GameMessenger.RemoveListener<int>(GameMessageType.distancemts, onDistance);
		GameMessenger.RemoveListener<int>(GameMessageType.overtake, onOvertake);
		GameMessenger.RemoveListener<int>(GameMessageType.highspeedseconds, onHighSpeed);
		GameMessenger.RemoveListener(GameMessageType.checkpoint, onCheckpoint);
		GameMessenger.RemoveListener<int>(GameMessageType.baddirectionseconds, onBadDirectionSeconds);
		GameMessenger.RemoveListener(GameMessageType.winrace, onWinRace);
		GameMessenger.RemoveListener(GameMessageType.finishStoryLevel, onFinishStoryLevel);
	}
	
	/// <summary>
	/// Builds points first, then coins from those points, and both totals are rebuilt in full each
	/// call.
	/// </summary>
	private void CalcScores()
	{
		_score.Distance = Mathf.FloorToInt(_distanceMts * _baseScoreDistance);
		_score.Overtakes = Mathf.FloorToInt(_overtakes * _baseScoreOverTake);
		_score.HighSpeedSeconds = Mathf.FloorToInt(_highSpeedSeconds * _baseScoreHighSpeedTime);
		_score.BadDirectionSeconds = Mathf.FloorToInt(_badDirectionSeconds * _baseScorBadDirectionTime);
		// These components are zeroed each call and only refilled when their condition holds this
		// frame.
		_score.Checkpoints = 0;
		_score.WinRace = 0;
		_score.StoryLevelReward = 0;
		_score.Weather = 0;
		
		if (_storyLevelFinished && _storyMode) 
		{
			// Story rewards are defined in coins, so dividing by the coefficient gives points,
			// e.g. 500 coins at 0.02 gives 25000 points.
			_score.StoryLevelReward = Mathf.FloorToInt(_storyLevelRewardCoins / CoeficienteScoreCoins);
		}
		
		if(_computeDistanceAndWeather)
		{
			if(_weatherBonusMultiplier > 0)
			{
				// The points weather bonus covers only distance, overtakes, high speed and
				// bad-direction points, not the story reward, checkpoints or race wins.
				_score.Weather = Mathf.FloorToInt((_score.Distance + _score.Overtakes + _score.HighSpeedSeconds + _score.BadDirectionSeconds) * _weatherBonusMultiplier);
			}
		}
		
		_score.Total = _score.Distance + _score.Overtakes + _score.HighSpeedSeconds + _score.BadDirectionSeconds + _score.Weather + _score.StoryLevelReward;
		
		if(!_storyMode)
		{
			if(_modoRace)
			{
				// A finished quickmatch against more than one opponent is paid by finishing
				// position instead of the plain _winRace flag.
				if (Game.Instance && Game.Instance.getGameState () == eGameState.end && _raceMode == eRaceMode.Quickmatch && Game.Instance.getFinishRaceTime () > 0 && _quickmatch_opponents > 1) {
					ApplyMultipleOpponentsBonus();
				} else if(_winRace) {
					_score.WinRace = Mathf.FloorToInt(_winRaceBaseScore);
					_score.Total += _score.WinRace;
				}
			}
			else
			{
				// Outside races each checkpoint adds 10 percent by default, e.g. 3 checkpoints on
				// a 1000-point total add 300.
				_checkpointsScoreMultiplier = _checkpoints * BaseScoreMultiplierCheckpoint;
				_score.Checkpoints = Mathf.FloorToInt(_score.Total * CheckpointsScoreMultiplier);
				_score.Total += _score.Checkpoints;
			}
		}
		// Convierto los puntos a coins
		
		_coins.Distance = Mathf.FloorToInt(_score.Distance * CoeficienteScoreCoins);
		_coins.Overtakes = Mathf.FloorToInt(_score.Overtakes * CoeficienteScoreCoins);
		_coins.HighSpeedSeconds = Mathf.FloorToInt(_score.HighSpeedSeconds * CoeficienteScoreCoins);
		_coins.BadDirectionSeconds = Mathf.FloorToInt(_score.BadDirectionSeconds * CoeficienteScoreCoins);
		_coins.Checkpoints = Mathf.FloorToInt(_score.Checkpoints * CoeficienteScoreCoins);
		_coins.WinRace = Mathf.FloorToInt(_score.WinRace * CoeficienteScoreCoins);
		_coins.StoryLevelReward = 0;
		_coins.Weather = 0;
		
		// The coin story reward is taken as-is and is gated only on _storyLevelFinished, not on
		// _storyMode.
		if (_storyLevelFinished) 
		{
			_coins.StoryLevelReward = _storyLevelRewardCoins;
		}
		
		if(_computeDistanceAndWeather)
		{
			if(_weatherBonusMultiplier > 0)
			{
				// Unlike the points bonus, the coins weather bonus also covers checkpoint and
				// race-win coins.
				_coins.Weather = Mathf.FloorToInt((_coins.Distance + _coins.Overtakes + _coins.HighSpeedSeconds + _coins.BadDirectionSeconds + _coins.Checkpoints + _coins.WinRace) * _weatherBonusMultiplier);
			}
		}
		
		_coins.Total = _coins.Distance + _coins.Overtakes + _coins.HighSpeedSeconds + _coins.BadDirectionSeconds + _coins.Checkpoints + _coins.WinRace + _coins.Weather + _coins.StoryLevelReward;
	}

	/// <summary>
	/// Scales the win score by finishing position: 1st 1.25, 2nd 1.0, 3rd 0.75; 4th and any
	/// position outside 1 to 4 give 0.
	/// </summary>
	void ApplyMultipleOpponentsBonus ()
	{
		float winScoreMultiplier = 0;
		switch (Game.Instance.GetPlayerPosition()) {
		case 1:
			winScoreMultiplier = 1.25f;
			break;
		case 2:
			winScoreMultiplier = 1.0f;
			break;
		case 3:
			winScoreMultiplier = 0.75f;
			break;
		case 4:
			winScoreMultiplier = 0f;
			break;
		}
		_score.WinRace = Mathf.FloorToInt(_winRaceBaseScore * winScoreMultiplier);
		_score.Total += _score.WinRace;
	}


	private void onInitIngame()
	{
		Init();
	}
	
	/// <summary>
	/// The argument is the number of metres to add.
	/// </summary>
	private void onDistance( int i )
	{
		if(_computeDistanceAndWeather) {
			_distanceMts += i;
		}
	}
	
	/// <summary>
	/// Overtakes only count while the player's bike is above 100 km/h.
	/// </summary>
	private void onOvertake ( int i )
	{
		if (Game.Instance.getPlayerBikeController().Speedometer.KPH > 100)
		{
			_overtakes += i;
		}
	}
	
	private void onHighSpeed ( int i )
	{
		// high velocity 120km/h
		if (Game.Instance.getPlayerBikeController().Speedometer.KPH > 120)
		{
			_highSpeedSeconds += i;
			// Remembers the largest running total reached since Init.
			if (_highSpeedSeconds >= LastHighSpeedTime)
			{
				_lastHighSpeedTime = _highSpeedSeconds; 
			}
		}
	}
	
	private void onCheckpoint()
	{
		_checkpoints++;
	}
	
	private void onWinRace()
	{
		_winRace = true;
	}
	
	/// <summary>
	/// Bad-direction seconds only accumulate above 120 km/h.
	/// </summary>
	private void onBadDirectionSeconds( int i)
	{
		if (Game.Instance.getPlayerBikeController().Speedometer.KPH > 120)
		{
			_badDirectionSeconds += i;
		}
	}
	
	private void onFinishStoryLevel()
	{
		_storyLevelFinished = true;
	}
	
	/// <summary>
	/// Value type, so Score and Coins hand out copies; changing a copy does not change the stored
	/// breakdown.
	/// </summary>
	public struct sScore 
	{
		public int Distance;
		public int Overtakes;
		public int HighSpeedSeconds;
		public int BadDirectionSeconds;
		public int Checkpoints;
		public int WinRace;
		public int Weather;
		public int StoryLevelReward;
		public int Total;
	}
}
