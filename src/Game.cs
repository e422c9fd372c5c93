/*
 * Runs one play session. A coroutine waits for the in-game scene, the lightmap and the weather
 * singletons. It then reads the mode settings, spawns the player bike and, in race mode, ghost or
 * computer-driven opponents, and sets up checkpoint, road, traffic and camera before flagging
 * itself initialized. Update drives a state machine: outside race mode a timer counts down and a
 * crash, zero time or a reached checkpoint ends the run, while in race mode the timer counts up
 * and the finish times decide the win. Checkpoint messages and opponent finish calls set the flags
 * Update reads, and every transition goes through setGameState, which applies its GUI, sound and
 * time-scale effects.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Collections;

public class Game : MonoBehaviour
{

    [SerializeField]
    float _checkpointDistanceIncrementMultiplicator = 1.5f;

    [SerializeField]
    int _checkpointIACarsIncrement=2;


    /// <summary>
    /// Seconds per countdown step, measured in unscaled time. With the default 0.5 and the four
    /// steps set in setCountDown, the countdown lasts about 2 seconds.
    /// </summary>
    [SerializeField]
    float _countDownMaxTimer=0.5f;

    [SerializeField]
    int _CollisionMinVelocity=80;

    /// <summary>
    /// Seconds iWaitEnd waits after showing the finish screen before it saves results or leaves.
    /// </summary>
    [SerializeField]
    int _gameoverDelay=2;


	/// <summary>
	/// Filled lazily by Instance on first access.
	/// </summary>
	private static Game _instance;



	[SerializeField]
	public eGameMode GameMode;
	[SerializeField]
	public eIALevel _IARaceLevel;

	/// <summary>
	/// Starting seconds for non-story, non-race runs, and also the amount onCheckpoint adds at each
	/// checkpoint in those runs.
	/// </summary>
	[SerializeField]
	float InitialTime=45;

	[SerializeField]
	bool _nightMode;
	[SerializeField]
	Checkpoint _checkpoint;

	/// <summary>
	/// Outside race mode this holds the remaining seconds, counting down to 0. In race mode it
	/// holds the elapsed seconds, counting up from 0, and ghost bikes replay against this value.
	/// </summary>
	[SerializeField]
	float _timer=0f;

	[SerializeField]
	BikeSpawner _BikeSpawner;
	
	[SerializeField]
	IACarSpawner _IACarSpawner;
	
	[SerializeField]
	RoadSpawner _roadSpawner;


    /// <summary>
    /// Finish distance for non-story races; _CheckpointDistance is used for non-story, non-race
    /// runs, and story mode takes its distance from the story level.
    /// </summary>
    const int _RaceDistance = 3000;
    const int _CheckpointDistance = 500;
    
    int _distanciaCheckpoint;



    /// <summary>
    /// Where the bike stood when a revivable run ended; Revive respawns the player there.
    /// </summary>
    Vector3 _lastIngamePlayerPosition = Vector3.zero;

	GameObject _playerBike;
	CarController _playerBikeController;
	/// <summary>
	/// Opponents for the current race. Index 0 is handed to the road spawner, and unless a ghost is
	/// being recorded its category sets the traffic category.
	/// </summary>
	List<CarController> _OpponentBikeControllers;
    eGameState _gameState;

	bool _StoryMode=false;
    eRaceMode _RaceMode = eRaceMode.Quickmatch;

	bool _gameFinished=false;
	bool _winRace=false;
	/// <summary>
	/// Set by onCheckpoint (only while _timer &gt; 0) or by setSurrender. The matching opponent
	/// flag is set once by onOpponentFinishRace.
	/// </summary>
	bool _finishRacePlayer;
	bool _finishRaceOpponent;
	float _finishRacePlayerTime;
	float _finishRaceTimeOpponent;

	/// <summary>
	/// Stops SavePlayerGameInfo from granting coins twice in one run; iInit resets it.
	/// </summary>
	bool _saved = false;

	bool _drunkDriverNotice = false;

	/// <summary>
	/// Countdown steps still to show; the countdown ends when it reaches 0.
	/// </summary>
	int _countDownCount;
	float _countDownTime;
	UiCountDown _UiCountDown;

	CameraController _camera;

	BikeRaceInfoController _bikeRaceInfoController;

	bool _ingameActive = false;

	/// <summary>
	/// False until the first run has been completed. While it is false the player rides a fixed
	/// bike, no revive is offered, and the end of the run leads back to the main menu. FinishGame
	/// sets it.
	/// </summary>
	bool _DemoRaceFinished = false;

	/// <summary>
	/// Ensures a race run sends only one level-complete or level-die analytics event.
	/// </summary>
	bool _levelDieEventSended=false;

	/// <summary>
	/// Update does nothing until iInit has finished.
	/// </summary>
	bool initialized = false;

    public static Game Instance
    {
        get
        {
            // Looks up the scene object only when the cache is empty.
            if (_instance == null)
            {
                _instance = GameObject.FindObjectOfType<Game>();
            }

            return _instance;
        }
    }
	void Start () {
		
		SoundManager.Instance.setInGameMusic(true);


		// The listener is added here and not in Init, so restarting through goRestart does not
		// register it twice.
		GameMessenger.AddListener(GameMessageType.checkpoint,onCheckpoint);


        // Created once here; each Init only clears it.
        _OpponentBikeControllers = new List<CarController>();

		_bikeRaceInfoController = FindObjectOfType<BikeRaceInfoController>();


		Init();
	}



	void Init()
	{
		// goRestart also calls this, so iInit must reset every per-run value itself.
		StartCoroutine(iInit());
	}
	IEnumerator iInit()
	{
		_StoryMode = Configuration.Instance.GameMode.GetStoryMode();
		GameMode = Configuration.Instance.GameMode.getGameMode();
        _RaceMode = Configuration.Instance.GameMode.getRaceMode();

		eBikeCategory cat = eBikeCategory.initial;
		_IARaceLevel = Configuration.Instance.GameMode.getIALevel();
        // The two flags are combined and passed to both weather calls below.
        bool isRaceGhost = GameMode == eGameMode.Race && (_RaceMode == eRaceMode.Quickmatch);
        bool isChallengePlay = GameMode == eGameMode.Race && _RaceMode == eRaceMode.RaceFBChallenge && Main.Instance.GhostBikeManager.PlayChallenge;
        bool random = Configuration.Instance.Weather.GetWeatherRandomMode();
        if (random)
        {
            // Set static weather when play random weather game mode
            Configuration.Instance.Weather.setNightMode(false, false, isRaceGhost || isChallengePlay ,  random);
        }
        _nightMode = Configuration.Instance.Weather.getNightMode(Configuration.Instance.GameMode.GetStoryMode(), isRaceGhost || isChallengePlay , random);


        // Avoid init the game until the ingame scene is loaded
        while (GuiManager.Instance.WaitForIngameLoaded)
        {
            yield return null;
        }
        // Avoid init the game prefabs until the lightmap from the ingame scene is loaded
        while (LightmapReferences.Instance == null)
        {
            yield return null;
        }
        //  Avoid init the game until the weather is loaded
        while (WeatherController.Instance == null)
        {
            yield return null;
        }

        // Broadcast only after all three waits, so listeners can rely on the scene, the lightmap
        // and the weather existing.
        GameMessenger.Broadcast(GameMessageType.initIngame);

        _DemoRaceFinished = Configuration.Instance.GameMode.GetDemoRaceFinished();
        // These counters rise on every Init, restarts included.
        Configuration.Instance.GameMode.GamesPlayedInSession++;
        Configuration.Instance.GameMode.AddGamePlayed();
        Configuration.Instance.Pushiap.AddReviveRewardedPlayedTimes();

		_camera = Camera.main.GetComponent<CameraController>();

		// Per-run flags are cleared here because this coroutine runs again on restart.
		_gameFinished = false;
		_winRace = false;
		_finishRacePlayer = false;
		_finishRaceOpponent = false;
		_finishRacePlayerTime = 0f;
		_finishRaceTimeOpponent = 0f;
        _lastIngamePlayerPosition = Vector3.zero;
        _saved = false;
        _levelDieEventSended = false;
        // Stays null unless a quickmatch or a playable challenge fills it below.
        GhostBike[] ghostbikes=null;

       
        

        if (GameMode == eGameMode.Race && _RaceMode == eRaceMode.Quickmatch)
        {
            Configuration.Instance.GameMode.AddQuickMatchPlayed();
        }



      



        setTimer();

		GuiManager.Instance.ChangeGui("UiHudQuest");
		GuiManager.Instance.AddGui("UiJoystick");
		


		FindObjectOfType<UiFadeout>().Init();
		// setCountDown switches to the countdown state first; that adds the countdown GUI, which
		// must exist before the UiCountDown lookup.
		setCountDown();


		//opponentBikes
		_OpponentBikeControllers.Clear();
		// Removes the previous run's computer-driven bikes before any new ones are spawned.
		_BikeSpawner.DestroyIABikes();
		

		// The player bike must exist before the opponents, because Checkpoint.Init, ghost
		// recording and the traffic spawner all take its controller.
		setPlayerbike();

		if(GameMode==eGameMode.Race)
		{
            if (_RaceMode == eRaceMode.Quickmatch)
            {
                //0. Load ghost bike options
               
                if (Main.Instance.GhostBikeManager.PlayChallengeLocal)
                {
                    ghostbikes = new GhostBike[1];
                   ghostbikes[0]= Main.Instance.GhostBikeManager.GetGhostBikeChallengeLocal();
                }
                else
                {
                    ghostbikes = Main.Instance.GhostBikeManager.GetGhostBikes();
                }

                
            }
            else if(_RaceMode == eRaceMode.RaceFBChallenge && Main.Instance.GhostBikeManager.PlayChallenge)
            {
                ghostbikes = new GhostBike[1];
                ghostbikes[0] = Main.Instance.GhostBikeManager.GetGhostBikeWebService(false);
            }
			//2. load IA vs Ghost bike
            if ((_RaceMode == eRaceMode.RaceIA )|| Main.Instance.GhostBikeManager.SendChallenge)
			{
				{
					
					_OpponentBikeControllers.Add(_BikeSpawner.SpawnIABike(1).GetComponent<CarController>());

					foreach(CarController controller in _OpponentBikeControllers)
					{
						// Every opponent gets its collider turned off, so opponents never hit the
						// player.
						controller.Collider.enabled=false;
                        if (Main.Instance.GhostBikeManager.SendChallenge || Main.Instance.GhostBikeManager.SaveGhostFile)
                        {
                            controller.enabled=false;
                            controller.gameObject.SetActive(false);
                        }
					}
                    if (Main.Instance.GhostBikeManager.SaveGhostFile)
                    {
                        _IACarSpawner.TrafficSeed = Main.Instance.GhostBikeManager.GetRecordTrafficSeed();
                    }
                    else
                    {
                        // Random.Range with integers excludes the upper bound, so the seed is 0 to
                        // 99.
                        _IACarSpawner.TrafficSeed = UnityEngine.Random.Range(0, 100);
                    }
				}
			}
			else
			{	
				
				// Reaching this branch needs ghostbikes filled above with at least one entry.
				// Ghosts are numbered from 1, and the traffic seed is copied from the first ghost
				// so that its recorded traffic repeats.
				for(int i=0;i<ghostbikes.Length;i++)
				{
                   
					_OpponentBikeControllers.Add(_BikeSpawner.SpawnGhostBike(ghostbikes[i],i+1).GetComponent<CarController>());
                   
				}
				_IACarSpawner.TrafficSeed = ghostbikes[0].TrafficSeed;
               
			}
			

			

            //3.Set race together Checkpoint
			if(_StoryMode)
                _distanciaCheckpoint = Main.Instance.StoryMode.GetStoryLevel().Distance;
            else
                _distanciaCheckpoint = _RaceDistance;
            // Race checkpoints track both the player and the opponents.
            Checkpoint.Init(_distanciaCheckpoint,_playerBikeController, _OpponentBikeControllers);

            _roadSpawner.IARaceBike = _OpponentBikeControllers[0].gameObject;

            if (Main.Instance.GhostBikeManager.RecordGhostBike)
            {
                Main.Instance.GhostBikeManager.InitRecord(_playerBike, _IACarSpawner.TrafficSeed);
            }

            // When recording a ghost, traffic is matched to the player's category; otherwise it
            // uses the first opponent's category.
            if(Main.Instance.GhostBikeManager.RecordGhostBike)
                cat = _playerBikeController.BikeCategory;
            else
                cat = _OpponentBikeControllers[0].BikeCategory;

			
			_bikeRaceInfoController.Init(Checkpoint.Position);
		}
		else
		{
			_bikeRaceInfoController.Init(Checkpoint.Position);

			if(_StoryMode)
                _distanciaCheckpoint = Main.Instance.StoryMode.GetStoryLevel().Distance;
            else
                _distanciaCheckpoint = _CheckpointDistance;
            // A null opponent list makes the checkpoint track only the player outside race mode.
            Checkpoint.Init(_distanciaCheckpoint,_playerBikeController, null);
		}
		
		_roadSpawner.PlayerBike = _playerBike;
        _roadSpawner.RaceMode = (GameMode == eGameMode.Race);
        // PlayerBike and RaceMode are assigned before Init.
        _roadSpawner.Init();

		

		_IACarSpawner.Init(_playerBikeController,GameMode,_RaceMode,cat);

        _camera.Init(_playerBikeController);
		

        
		FindObjectOfType<CurvyVariationOverTime>().Target = _playerBike;
		FindObjectOfType<CurvyVariationOverTime>().Reset();

		// Set before the start analytics so Update begins gameplay from the next frame.
		initialized = true;

		SendEventGameInit();
    }

    void setTimer()
    {
		// Example: a non-story OneWay run starts at InitialTime (45 by default), while a race
		// always starts at 0 and counts up.
		if(GameMode!=eGameMode.Race)
		{
			if(_StoryMode)
	            _timer = Main.Instance.StoryMode.GetStoryLevel().Time;
	        else
			    _timer = InitialTime;
		}
		else
		{
			_timer = 0;
		}
    }

	

    void setPlayerbike()
    {
		// Stays 0 outside race mode; it is passed as the spawner's second argument.
		int mode=0;

		if(GameMode==eGameMode.Race)
		{
			if(Configuration.Instance.GameMode.GetStoryMode())
            {
                // Example: a quickmatch with 3 opponents gives 4. Later checks override earlier
                // ones, so challenge play and RaceIA both give 2, and sending a challenge gives 1.
                mode = Main.Instance.StoryMode.GetStoryLevel().RaceOpponentsCount + 1;
            }
            else
            {
                if (_RaceMode == eRaceMode.Quickmatch)
               	 {
				    mode = Configuration.Instance.GameMode.GetQuickmatchOpponentNumber()+1;
                }
                else
                {

                    if (_RaceMode == eRaceMode.RaceFBChallenge && Main.Instance.GhostBikeManager.SendChallenge)
                    {
                        mode = 1;
                    }

                    if (_RaceMode == eRaceMode.RaceFBChallenge && Main.Instance.GhostBikeManager.PlayChallenge)
                    {
                        mode = 2;
                    }
                    if (_RaceMode == eRaceMode.RaceIA)
                    {
                        mode = 2;
                    }
                }
            }
		}

		eBike bike;
        // Until the first run is completed, the player always gets this fixed bike and the
        // configured choice is ignored.
        if (_DemoRaceFinished)
        {
            bike = Configuration.Instance.Bike.GetBike();
        }
        else
        {
            bike = eBike.BmwR1200;
        }


        _playerBike = _BikeSpawner.SpawnPlayerBike(bike,mode);

		_playerBikeController = _playerBike.GetComponent<CarController>();

    }

    /// <summary>
    /// Restores the HUD, resets the timer to its full starting value, restarts the countdown and
    /// spawns a new bike at the last saved position. The new controller is then passed to the road
    /// spawner, the checkpoint, traffic and the camera. Traffic near the bike, within the value
    /// passed to DeleteNearCars, is removed and collision flags are cleared, so the ride does not
    /// restart inside a car.
    /// </summary>
    void Revive()
    {
		GuiManager.Instance.ChangeGui("UiHudQuest");
		GuiManager.Instance.AddGui("UiJoystick");

		_gameFinished = false;
    	setTimer();
		setCountDown();

		eBike bike = Configuration.Instance.Bike.GetBike();


        _playerBike = _BikeSpawner.SpawnPlayerBike(bike,_lastIngamePlayerPosition);

		_playerBikeController = _playerBike.GetComponent<CarController>();

		_roadSpawner.PlayerBike = _playerBike;
		Checkpoint.PlayerBike = _playerBikeController;
		_IACarSpawner.SetPlayer(_playerBikeController);
		_IACarSpawner.DeleteNearCars(20);
		_IACarSpawner.SetNotCollided();

		_bikeRaceInfoController.Init(Checkpoint.Position);
		_camera.Init(_playerBikeController);
    }

    void SendEventDemoRaceFinished()
    {
        // Races count as finished only if the player crossed the finish line. Other modes count as
        // finished when time ran out or the bike crashed; anything else is reported as a quit
        // along with the timer.
        if (GameMode == eGameMode.Race)
        {
            if(_finishRacePlayer)
            {
                FirebaseManager.Instance.Analytics.SendEvent("FinishDemoRace", "Time", _finishRacePlayerTime.ToString(), "Position", "pos " + GetPlayerPosition().ToString());
            }
            else
            {
                FirebaseManager.Instance.Analytics.SendEvent("QuitDemoRace", "Time", _timer.ToString());
            }
        }
        else
        {
            if (_timer == 0f || _playerBikeController.Collided)
            {
                FirebaseManager.Instance.Analytics.SendEvent("FinishDemoRace", "Time", _finishRacePlayerTime.ToString(), "Position", "pos " + GetPlayerPosition().ToString());
            }
            else
            {
                FirebaseManager.Instance.Analytics.SendEvent("QuitDemoRace", "Time", _timer.ToString());
            }
        }
    }

    void SendEventGameInit()
    {

        // A level-start event fires on every Init; the demo event fires only until the first run
        // is completed.
        JPAnalyticsController.Instance.LevelStart(getGameMode().ToString());

        if (!_DemoRaceFinished)
        {
            FirebaseManager.Instance.Analytics.SendEvent("StartedDemoRace");
        }

		if(_StoryMode)
        {
			FirebaseManager.Instance.Analytics.SendEvent("StoryModeInit","level",Main.Instance.StoryMode.GetStoryLevel().Level.ToString());
        }
    }

    /// <summary>
    /// Builds a level label for the completion event. Example: a story level 3 that was won gives
    /// "storymode_level_3_status_win". Non-story challenges get only the label "Challenge" and no
    /// separate Firebase event.
    /// </summary>
    void SendEventGameFinished()
    {

		string bike = Configuration.Instance.Bike.GetBike().ToString();
		string driver = Configuration.Instance.getDriverType().ToString();
		int coin = ScoresManager.Instance.Coins.Total;

		string levelTraining=Configuration.Instance.GameMode.getIALevel().ToString();
		string levelQuick = Configuration.Instance.GameMode.GetQuickmatchLevel().ToString();
		string state=string.Empty;
		string game=string.Empty;

		if(_StoryMode)
		{
			if(GameMode==eGameMode.Race)
			{
				if(_winRace)
					state="win";
				else
					state="fail";
			}
			else
			{
				if(_finishRacePlayer)
					state="win";
				else
					state="fail";
			}
			FirebaseManager.Instance.Analytics.SendEvent("StoryModeFinish","level",Main.Instance.StoryMode.GetStoryLevel().Level.ToString(),"status",state);
			
			game = "storymode_level_"+Main.Instance.StoryMode.GetStoryLevel().Level+"_status_"+state;
						
		}
		else
		{
			switch(getGameMode())
			{
			case eGameMode.OneWay:
				game +="OneWay";
				FirebaseManager.Instance.Analytics.SendEvent("OneWay","bike",bike,"driver",driver,"coins",coin);
				break;
			case eGameMode.TwoWay:
				game +="TwoWay";
				FirebaseManager.Instance.Analytics.SendEvent("TwoWay","bike",bike,"driver",driver,"coins",coin);
				break;
			case eGameMode.Race:
				switch(getRaceMode())
				{
				case eRaceMode.RaceIA:
					game +="Training";
					FirebaseManager.Instance.Analytics.SendEvent("Training","difficulty",levelTraining,"bike",bike,"driver",driver,"coins",coin);
					break;
				case eRaceMode.Quickmatch:
					
					FirebaseManager.Instance.Analytics.SendEvent("Quickmatch","difficulty",levelQuick,"bike",bike,"driver",driver,"coins",coin);

					game +="Quickmatch";
					break;
                    case eRaceMode.RaceFBChallenge:
                        game += "Challenge";
                        break;
				}
				break;
			}
		}
		JPAnalyticsController.Instance.LevelComplete(game);
    }

    

    void OnDestroy()
    {
		// Unregisters so messages do not reach a destroyed Game.
		GameMessenger.RemoveListener(GameMessageType.checkpoint,onCheckpoint);
    }

	void SavePlayerGameInfo()
	{
		if(!_saved)
		{
			_saved = true;
            // Coins are multiplied and floored: 125 coins at a 1.5 multiplier give 187.
            int score = Mathf.FloorToInt(ScoresManager.Instance.Coins.Total*ScoresManager.Instance.MultiplicadorCoinsIAP);
			MyStore.Instance.GiveCoins(score,eCurrency.coin1);

			if(_StoryMode)
			{
				// A story level is marked finished only if the race was won or, outside race mode,
				// the checkpoint was reached.
				if(GameMode==eGameMode.Race)
				{
					if(_winRace)
					{
						Main.Instance.StoryMode.SetLevelStateFinished();
					}
				}
				else
				{
					if(_finishRacePlayer)
					{
						Main.Instance.StoryMode.SetLevelStateFinished();
					}
				}
			}
		}
	}

	void updateCountDown()
	{
		if(_countDownCount>0)
		{
			// Uses unscaled time, so the countdown runs whatever time scale setGameState applied.
			_countDownTime -= Time.unscaledDeltaTime;

			// The overshoot is dropped when the value clamps to 0, so each step lasts at least
			// _countDownMaxTimer. The state switches to play only after the fourth decrement.
			if(_countDownTime<0)
				_countDownTime=0;

			if(_countDownTime==0)
			{
			    _countDownTime = _countDownMaxTimer;
				_countDownCount--;
				_UiCountDown.setCount(_countDownCount);
			}
			
			if(_countDownCount==0)
			{
				setGameState(eGameState.play);
				GuiManager.Instance.DestroyGui("UiCountDown");
			}
		}
	}

	bool GetIngameActive()
	{
		bool ret=false;

		// Countdown is never active. In story mode pause stops play. Outside story mode a paused
		// race keeps running unless it is RaceIA. The end and showrevive states count as active.
		if(_gameState!=eGameState.countdown)
		{
			if(_StoryMode)
			{
				if(_gameState!=eGameState.pause)
				{
					ret = true;
				}
			}
			else
			{
				if(_gameState!=eGameState.pause || (_gameState==eGameState.pause && GameMode==eGameMode.Race && _RaceMode!=eRaceMode.RaceIA))
				{
					ret = true;
				}
			}
		}
		return ret;
	}

    // Update is called once per frame
    void Update()
    {
		if(initialized)
		{
			// Cached each frame for the IngameActive property.
			_ingameActive = GetIngameActive();

			if(_ingameActive)
	        {
				if(GameMode!=eGameMode.Race)
				{
					_timer -= Time.deltaTime;
					// The timer is clamped to 0, so the exact equality checks below work.
					if (_timer < 0)
					{
						_timer = 0f;
					}
					
					if (_playerBikeController.Collided || _timer == 0f || _finishRacePlayer)
					{
						// _gameFinished makes this branch run once per run; Revive clears it.
						if (!_gameFinished)
						{
							_gameFinished = true;


                            // Once the first run is completed, a crash or timeout offers a revive.
                            // The position is stored for Revive and the bike is marked finished.
                            if (_DemoRaceFinished && !_finishRacePlayer)
                            {
                                
                                _lastIngamePlayerPosition = _playerBike.transform.position;
                              
                                if (_gameState != eGameState.end)
                                    setGameState(eGameState.showrevive); // Show revive gui
                                
                                _playerBikeController.Finish = true;
                            }
							else 
                            {
                            
                                
                                if (_StoryMode)
                                {
                                    GameMessenger.Broadcast(GameMessageType.finishStoryLevel);
                                }

                                Instance.setGameState(eGameState.end);

                            }
						}
					}
				}
				else
				{
					_timer += Time.deltaTime;
					
					if(_finishRacePlayer  && !_winRace)
					{
						// The opponent's time must be strictly lower for the player to lose: 92.4
						// against 95.1 wins, and a tie loses. On a loss this block runs again
						// every frame, but the event guard and setGameState's same-state check
						// make the repeats harmless.
						if(!_finishRaceOpponent || _finishRacePlayerTime<_finishRaceTimeOpponent)
						{
							GameMessenger.Broadcast(GameMessageType.winrace);

							if(_nightMode)
							{
								GameMessenger.Broadcast(GameMessageType.winnightrace);
							}

							_winRace=true;
							if(_StoryMode)
							{
								GameMessenger.Broadcast(GameMessageType.finishStoryLevel);
							}
							if(!_levelDieEventSended)
							{
								_levelDieEventSended=true;
								JPAnalyticsController.Instance.LevelComplete(getGameMode().ToString());
							}
						}
						else if(!_levelDieEventSended)
						{
							_levelDieEventSended=true;
							JPAnalyticsController.Instance.LevelDie(getGameMode().ToString());
						}

		                    setGameState(eGameState.end);
					}

					// A crash in a race ends the run straight away; races offer no revive.
					if(_playerBikeController.Collided)
					{
						if(!_levelDieEventSended)
						{
							_levelDieEventSended=true;
							JPAnalyticsController.Instance.LevelDie(getGameMode().ToString());
						}
						setGameState(eGameState.end);
						_playerBikeController.Finish = true;
					}
				}
				
				
	        }
			else
			{
				// The countdown advances only in this inactive branch, and sound is kept stopped
				// while it runs.
				if(getGameState()==eGameState.countdown)
				{
					SoundManager.Instance.stopAllSound();
					updateCountDown();
				}
			}
		}
		
    }

	void onCheckpoint()
	{
		if(GameMode!=eGameMode.Race && !_StoryMode)
		{
			// Example: 12 seconds left becomes 57 with the default 45.
			float time = InitialTime;
			if(time>0)
			{
				_timer+=time;
			}
		}
		else
		{
			// In races and story runs the checkpoint is the finish line. A finish counts only
			// while _timer > 0: the race timer has started counting up, or story time has not run
			// out.
			_playerBikeController.Finish = true;
			if(_timer>0)
			{
				_finishRacePlayer=true;
				_finishRacePlayerTime = _timer;
				
			}
		}
	}

    public void onOpponentFinishRace()
    {
		if(!_finishRaceOpponent)
		{
			// Only the first opponent finish is stored, using the current elapsed race time.
			if(GameMode==eGameMode.Race)
			{
				_finishRaceTimeOpponent = Timer;
				_finishRaceOpponent=true;
			}
		}
    }

    public void setGameState(eGameState pState)
    {
		eGameState oldstate = _gameState;
		// Setting the same state again does nothing, so callers may repeat this every frame.
		if(oldstate!=pState)
		{
	        _gameState=pState;

			if(pState == eGameState.showrevive)
	        {
	            StartCoroutine(iWaitRevive());
	        }


			if(pState==eGameState.countdown)
			{
				SoundManager.Instance.playAllSound();
				GuiManager.Instance.AddGui("UiCountDown");
			}

			if(pState==eGameState.play)
			{
				SoundManager.Instance.playAllSound();
			}
			if(pState==eGameState.pause)
			{
				
				GuiManager.Instance.ChangeGui("UiGameOptions");

				SoundManager.Instance.stopAllSound();
			}

			if(pState==eGameState.end)
			{
				float maxZ = 0f;
				foreach(IACarController controller in FindObjectsOfType<IACarController>())
				{
					if(controller.transform.position.z>maxZ)
					{
						maxZ = controller.transform.position.z;
					}
				}

				GameMessenger.Broadcast(GameMessageType.endIngame);

				// After endIngame, iWaitEnd shows the finish screen and decides between the
				// game-over screen and the main menu.
				StartCoroutine(iWaitEnd());
               
				
			}
			// Time scale follows the new state, so it is applied after _gameState changes.
			GuiManager.Instance.SetTimeScale(GetIngameActive());



           
		}



    }
		
    IEnumerator iWaitRevive()
    {
        GuiManager.Instance.ChangeGui("UiFinishGame");

        // The finish screen stays alone for 2 seconds before the revive GUI is added on top.
        yield return new WaitForSeconds(2f);

        GuiManager.Instance.AddGui("UiRevive");

    }
	IEnumerator iWaitEnd()
	{
        // The finish screen may already be showing from the revive flow, so it is not replaced.
        if(FindObjectOfType<UiFinishGame>()==null)
		{
        	GuiManager.Instance.ChangeGui("UiFinishGame");
		}
		yield return new WaitForSeconds(_gameoverDelay);

        // Coins, scores and the high score are saved only once the first run is completed. Before
        // that the game goes straight to the main menu without saving, and FinishGame then marks
        // that first run done.
        if (_DemoRaceFinished)
        {
            SavePlayerGameInfo();
            Configuration.Instance.PushRate.addGamePlayed();
            int score = ScoresManager.Instance.Score.Total;
            Configuration.Instance.Scores.reportScore(score);
            if (score > Configuration.Instance.Scores.getHighScore())
            {
                Configuration.Instance.Scores.setHighScore(score);
            }

            GuiManager.Instance.ChangeGui("UiGameOver");
        }
        else
        {
            goMainMenu(false);
        }
	}
    


	

    public GameObject getPlayerBike()
    {
        return _playerBike;
    }

	public bool getWinRace()
	{
		return _winRace;
	}
    public bool getFinishRace()
    {
        return _finishRacePlayer;
    }

	public float getFinishRaceTime()
	{
		return _finishRacePlayerTime;
	}

	public bool getGameFinished()
	{
		return _gameFinished;
	}

    public eGameMode getGameMode()
    {
        return GameMode;
    }

    public eRaceMode getRaceMode()
    {
        return _RaceMode;
	}

    public eGameState getGameState()
    {
        return _gameState;
    }

	public float Timer
	{
		get
		{
			return _timer;
		}
	}

	public bool NightMode
	{
		get
		{
			return _nightMode;
		}
	}

	public Checkpoint Checkpoint
	{
		get
		{
			return _checkpoint;
		}
	}

	public float CheckpointDistanceIncrementMultiplicator
	{
		get
		{
			return _checkpointDistanceIncrementMultiplicator;
		}
	}

	public int CheckpointIACarsIncrement
	{
		get
		{
			return _checkpointIACarsIncrement;
		}
	}

	public int CollisionMinVelocity
    {
        get
        {
            return _CollisionMinVelocity;
        }
    }

    public eRaceMode RaceMode
    {
        set
        {
            _RaceMode = value;
        }
        get
        {
            return _RaceMode;
        }
    }
	public GameObject MirrorCamera
	{
		get
		{
			return _camera.MirrorCamera;
		}
	}

	public bool IngameActive
	{
		get
		{
			return _ingameActive;
		}
	}

	public bool StoryMode
	{
		get
		{
			return _StoryMode;
		}
	}

	

	public List<BikeRaceInfo> GetBikeRaceInfo()
	{
		return _bikeRaceInfoController.GetBikeRaceInfo();
	}

	public CarController getPlayerBikeController()
	{
		return _playerBikeController;
	}

	public List<CarController> getOpponentBikeController()
	{
		return _OpponentBikeControllers;
	}

	public List<BikeRaceInfo> GetPositionsTable()
	{
		return _bikeRaceInfoController.GetBikeRaceInfo();
	}

	public int GetPlayerPosition()
	{
		// Returns the position of the last entry flagged as the player, or 0 if none is flagged.
		int ret=0;
		for(int i=0;i<_bikeRaceInfoController.GetBikeRaceInfo().Count;i++)
		{
			if(_bikeRaceInfoController.GetBikeRaceInfo()[i].IsPlayer)
			{
				ret = _bikeRaceInfoController.GetBikeRaceInfo()[i].Position;
			}
		}
		return ret;
	}

	void setCountDown()
	{
		// The state is set first so the countdown GUI exists before it is looked up.
		setGameState(eGameState.countdown);
		_UiCountDown = FindObjectOfType<UiCountDown>();
		_countDownTime = _countDownMaxTimer;
		_countDownCount = 4;
	}

	void OnApplicationPause(bool pauseStatus) {
		if(pauseStatus)
		{
	    	// Only play and countdown are paused, so the end and revive states are kept when the
	    	// app is sent to the background.
	    	if(getGameState()==eGameState.play || getGameState()==eGameState.countdown)
				setGameState(eGameState.pause);
		}
	}

	public void setRevive()
	{
		Revive();
	}
	public void setSurrender()
	{
		// The opponent time is 0 and the player time is never below 0, so in a race Update scores
		// this as a loss. Outside race mode, the player finish flag ends the run without a revive.
		// Switching to play lets Update process it.
		_finishRaceTimeOpponent=0;
		_finishRaceOpponent=true;
		_playerBikeController.Finish = true;
		_finishRacePlayer=true;
		setGameState(eGameState.play);
	}
	public void backFromPause()
	{
		GuiManager.Instance.AddGui("UiHudQuest");
		GuiManager.Instance.AddGui("UiJoystick");

		// Non-RaceIA races kept running while paused, so they resume at once; every other mode
		// goes through the countdown again.
		if(getGameMode()==eGameMode.Race && getRaceMode()!=eRaceMode.RaceIA)
		{
			setGameState(eGameState.play);
		}
		else
		{
			setCountDown();
		}
	}

	void FinishGame(bool save)
	{
		// The first completed run is persisted, the next menu opens on bike selection and the demo
		// analytics event is sent.
		if(!_DemoRaceFinished)  
		{

            _DemoRaceFinished = true;
		    Configuration.Instance.GameMode.SetDemoRaceFinished(); 
            GuiManager.Instance.FirstGui = "UiMotoSelection";
            SendEventDemoRaceFinished();
           

        }

        if(save)
		    SavePlayerGameInfo();

        // The end state may already have broadcast this message, so listeners can receive it twice
        // in one run.
        GameMessenger.Broadcast(GameMessageType.endIngame); 
	    SendEventGameFinished();

	}
	public void goRestart(bool save)
	{
		FinishGame(save);
		// Only Init reruns; Start does not, so the checkpoint listener is not added again.
		Init();
	}
	public void goMainMenu(bool save)
	{
		FinishGame(save);
        SoundManager.Instance.setInGameMusic(false);
        GuiManager.Instance.FromIngame = true;
        GuiManager.Instance.LoadScene(eScenes.SceneMenu, null);
        FindObjectOfType<CurvyVariationOverTime>().Reset();
	}

}
