/*
 * Mode selection screen. Start copies the first play mode into Configuration when it is active and
 * caches the resulting game and race mode. It highlights the matching button 0.1 s later, and
 * shows either the login reward button or the challenge button. Mode buttons change only the
 * cached _gameMode and _raceMode. goPlay writes those to Configuration and routes to quickmatch,
 * the in-game scene, difficulty selection or the challenge screen. _active blocks repeated goPlay
 * taps and is set back to true when a connection or login check fails, so the player can retry.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Language;
using Language.Components;
using Facebook.Unity;

namespace UnityEngine.UI.Extensions
{
public class UiModeSelection : MonoBehaviour
{
	[SerializeField]private ButtonModeSelection _buttonOneOnOne;
	[SerializeField]private ButtonModeSelection _buttonRaceVsGhost;
	[SerializeField]private ButtonModeSelection _buttonOnWay;
	[SerializeField]private ButtonModeSelection _buttonTwoWay;
	[SerializeField]private ButtonModeSelection _buttonChallenge;
	[SerializeField]private ButtonModeSelection _buttonLoginReward;
	[SerializeField]private GameObject _buttonPlay;
    [SerializeField] private GameObject _weatherBlockImage;
	[SerializeField] private StringLanguageSettings _loginText;
	private Animator _animator;
	/// <summary>
	/// The pending selection, written to Configuration only by goPlay and goWeatherSelection.
	/// </summary>
	private eGameMode _gameMode;
	private bool _nightMode;
	private eRaceMode _raceMode;
	private bool _active = true;
	/// <summary>
	/// Set by animExit halfway through the exit clip and destroyed by the callbacks of the failure
	/// popups.
	/// </summary>
	private GameObject _loadingScreen;

    private void Start(){

        // The delayed call runs after the rest of this Start, so setDefaultOptions sees the
        // _gameMode and _raceMode assigned below.
        Invoke("setDefaultOptions", 0.1f);

		_animator = GetComponent<Animator>();
		SGameMode SGM = Configuration.Instance.GameMode.GetFirstPlayMode();

		if(! SGM.Inactive){

			Configuration.Instance.GameMode.setGameMode(SGM.Game);
			Configuration.Instance.GameMode.setRaceMode(SGM.Race);
		}

		_gameMode = Configuration.Instance.GameMode.getGameMode();
		_raceMode = Configuration.Instance.GameMode.getRaceMode();


		ChallengeVersion();
	}

	private void ChallengeVersion(){

		// Exactly one of these two buttons ends up visible. The reward button is shown while the
		// player is not logged in and the reward has not been given.
		_buttonLoginReward.gameObject.SetActive(!Configuration.Instance.getFacebookLoginRewardShowed() && !FacebookManagerRTTM.Instance.isPlayerLogged);
		_buttonChallenge.gameObject.SetActive(!_buttonLoginReward.gameObject.activeSelf);

		// Shown once, because the flag is set right after. It needs the player logged out and at
		// least the remote matches_played_to_show_login_facebook games played this session (3 when
		// the property is missing).
		if(!FacebookManagerRTTM.Instance.isPlayerLogged && !Configuration.Instance.getFacebookLoginRewardPopupShowed() && Configuration.Instance.GameMode.GamesPlayedInSession >= BxWrapper.Instance.GetIntProperty("matches_played_to_show_login_facebook", 3))
		{
			GuiManager.Instance.AddGui("UiGenericPopUp").GetComponent<UIGenericPopUp>().SetProperties(ePopUpType.Notification, 
				LanguageSettings.GetString("txtLoginToGetRewardTitle"),
				LanguageSettings.GetString("txtLoginToGetReward"),
				null);
			
			Configuration.Instance.setFacebookLoginRewardPopupShowed();
		}

		if(_buttonLoginReward.gameObject.activeSelf)
		{
			_loginText.SetAttribute(new object[]{ScoresManager.Instance.GetFacebookLoginReward()});

		}else if(FacebookManagerRTTM.Instance.isPlayerLogged 
				 && Configuration.Instance.GameMode.getQuickMatchPlayed() >= BxWrapper.Instance.GetIntProperty("quickmatch_plays_to_invite", 3)
				 && !Configuration.Instance.getShowInvite())
		{
			// The flag is set before the popup opens, so the invite is offered once to logged-in
			// players with at least quickmatch_plays_to_invite quick matches (default 3).
			Configuration.Instance.ShowInvite();

			GuiManager.Instance.AddGui("UiGenericPopUp").GetComponent<UIGenericPopUp>().SetProperties(ePopUpType.Desition, 
				LanguageSettings.GetString("txtInviteToChallengeTitle"),
				LanguageSettings.GetString("txtInviteToChallengeDescription"),
				InviteToChallengeResult);

		}
	}

	private void InviteToChallengeResult(bool pResult){

		if(pResult){
			
			FirebaseManager.Instance.DynamicLinks.CreateLongDynamicLink(FacebookManagerRTTM.Instance.userLocalId, string.Empty, string.Empty);
		}
	}

	private void setDefaultOptions(){

		// Race with a race mode not listed here highlights no button, and _gameMode and _raceMode
		// keep their values.
		switch(_gameMode){
		case eGameMode.OneWay:
			goOneWay(); break;
		case eGameMode.Race:
			switch(_raceMode){
			case eRaceMode.RaceIA:
				goOneOnOne(); break;
			case eRaceMode.Quickmatch:
				goRaceVsGhost(); break;
            case eRaceMode.RaceFBChallenge:
                goChallenge(); break;
			}
			break;
		case eGameMode.TwoWay:
			goTwoWay(); break;
		default:
			goOneWay(); break;
		}
	}

	private void Update(){

		// The front-GUI check makes Escape act only when no other GUI is on top of this screen.
		if (Input.GetKeyDown(KeyCode.Escape) && GuiManager.Instance.getIsFrontGui(gameObject)) {
			goBack();
		}
	}

	private IEnumerator animAndChangeGui(string _targetGui){

		_animator.Play("exit");
		// Waits half of the clip length reported by layer 0 before switching GUI.
		float _time = (_animator.GetCurrentAnimatorStateInfo(0).length / 2);
		while(_time > 0){

			_time -= Time.deltaTime;
			yield return null;
		}
		GuiManager.Instance.ChangeGui(_targetGui);
	}

	private IEnumerator animExit(){

		_animator.Play ("exit");
		float _time = (_animator.GetCurrentAnimatorStateInfo(0).length / 2);
		while(_time > 0){

			_time -= Time.deltaTime;
			yield return null;
		}
		_loadingScreen = GuiManager.Instance.AddGui("UiLoadingSimple");
	}

	private IEnumerator animNextGui(string _targetGui){
        
		// normalizedTime reaches 1 once the current state has played through once.
		while(_animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1){
			yield return null;
		}
        GuiManager.Instance.ChangeGui (_targetGui);
    }

	public void goBack(){
		SoundManager.Instance.UiSoundController.playButtonSound();

		global::GarageBackground _garage = GameObject.FindObjectOfType<global::GarageBackground> ();
		if (_garage) {

			_garage.moveLeft ();
			_garage.moveLeft ();
		}

		StartCoroutine (animAndChangeGui ("UiMotoSelection"));


		JPAnalyticsController.Instance.ButtonPress("goBack");
	}

	public void goOneWay(){

		SetButtons(eGameMode.OneWay);
	}

	public void goTwoWay(){
		SetButtons(eGameMode.TwoWay);
	}

	public void goOneOnOne(){
		SetButtons(eGameMode.Race, eRaceMode.RaceIA);
	}

	public void goRaceVsGhost(){
		SetButtons(eGameMode.Race, eRaceMode.Quickmatch);
        // SetButtons hides the weather block first, so it must run before this line shows the
        // block again.
        if (_weatherBlockImage)
        {
            _weatherBlockImage.SetActive(true);
        }
	}

    public void goChallenge()
	{
        setChallenge();
        if (_weatherBlockImage)
        {
            _weatherBlockImage.SetActive(false);
        }
	}

	public void goLoginReward(){
		
		// After a connection check and a login: marks the reward as given, swaps the buttons,
		// plays the coin effect from the challenge button, grants the reward in the first
		// currency, then selects challenge 0.1 s later.
		Main.Instance.ChallengesWebService.GetInternetConnectionAvailable((bool result) =>
		{
			if(result)
			{
				FacebookManagerRTTM.Instance.Login((ILoginResult callback)=>
				{					
					if(FacebookManagerRTTM.Instance.isPlayerLogged)
					{
						Configuration.Instance.setFacebookLoginRewardShowed();
						_buttonLoginReward.gameObject.SetActive(false);
						_buttonChallenge.gameObject.SetActive(true);

						FindObjectOfType<UiCoinPool>().ShowCoins(ScoresManager.Instance.GetFacebookLoginReward(), _buttonChallenge.gameObject.transform.position);
						MyStore.Instance.GiveCoins(ScoresManager.Instance.GetFacebookLoginReward(), eCurrency.coin1);

						Invoke("goChallenge",0.1f);

					}else
					{
						GuiManager.Instance.AddGui("UiGenericPopUp").GetComponent<UIGenericPopUp>().SetProperties(ePopUpType.Notification, 
							LanguageSettings.GetString("txtConectFacebookToChallengeTitle"),
							LanguageSettings.GetString("txtConectFacebookToChallenge"),
							null);
						return;
					}	
				});
			}else
			{
				GuiManager.Instance.AddGui("UiGenericPopUp").GetComponent<UIGenericPopUp>().SetProperties(ePopUpType.Warning, 
					LanguageSettings.GetString("txtNoInternetTitle"),
					LanguageSettings.GetString("txtNoInternetDesc"),
					delegate(bool b) {});
				return;
			}
		});
	}

	public void goPlay(){

		if(_active){
			_active = false;
			// True for every mode except Race with RaceIA or RaceFBChallenge. For example, OneWay
			// gives true and goes to the in-game scene, while Race with RaceIA gives false and
			// goes to difficulty selection.
			bool _isFirstPlaymode = (_gameMode != eGameMode.Race || (_gameMode == eGameMode.Race && _raceMode == eRaceMode.Quickmatch));
			Configuration.Instance.GameMode.setGameMode (_gameMode);
			Configuration.Instance.GameMode.setRaceMode (_raceMode);

            if(_isFirstPlaymode)
            {
				Configuration.Instance.GameMode.SetFirstPlayModePlayed();

                if (_raceMode == eRaceMode.Quickmatch)
                {
                    goQuickmatch();
                }else
                {
			    	GuiManager.Instance.AddGui("UiLoading").GetComponent<UILoading>().SetTips();
			    	GuiManager.Instance.LoadScene (eScenes.SceneInGame);
                }

            }else
            {
				// Any race mode other than RaceIA on this path, in practice the challenge, opens
				// the challenge screen.
				if(_raceMode == eRaceMode.RaceIA)
				{
					StartCoroutine (animAndChangeGui ("UiDifficultySelection"));
				}else
				{
					loadChallengeUI();
				}

            }
			UISoundController.Instance.playButtonSound ();
			JPAnalyticsController.Instance.ButtonPress("goPlay");

		}
	}

	public void goWeatherSelection ()
	{
		// Quickmatch skips weather selection; goQuickmatch takes weather and night mode from the
		// ghost instead.
		if (_gameMode != eGameMode.Race || (_gameMode == eGameMode.Race && _raceMode != eRaceMode.Quickmatch)) {

			Configuration.Instance.GameMode.setGameMode (_gameMode);
			Configuration.Instance.GameMode.setRaceMode (_raceMode);

			StartCoroutine (animAndChangeGui ("UiWeatherSelection"));
			
			JPAnalyticsController.Instance.ButtonPress("goWeatherSelection");
		}
	}

	private void SetButtons(eGameMode mode)
	{
		// OneWay and TwoWay therefore store RaceIA as their race mode, and goPlay passes that
		// value to Configuration.
		SetButtons(mode, eRaceMode.RaceIA);
	}


	private void SetButtons(eGameMode mode, eRaceMode racemode){

		// setChallenge sets this to the challenge screen instead.
		GuiManager.Instance.FirstGui = "UiMotoSelection";

        if (_weatherBlockImage)
        {
            _weatherBlockImage.SetActive(false);
        }

		// Highlights at most one mode button and always clears the challenge button.
		_buttonOneOnOne.selectButton (mode == eGameMode.Race && racemode == eRaceMode.RaceIA);
		_buttonOnWay.selectButton (mode == eGameMode.OneWay);
		_buttonTwoWay.selectButton (mode == eGameMode.TwoWay);
		
		// These two buttons are checked for null here, but setChallenge uses _buttonRaceVsGhost
		// without a check, so that path needs it assigned.
		if (_buttonRaceVsGhost){
			_buttonRaceVsGhost.selectButton (mode == eGameMode.Race && racemode == eRaceMode.Quickmatch);
		}

		if (_buttonChallenge){
			_buttonChallenge.selectButton (false);
		}

		_gameMode = mode;
		_raceMode = racemode;

		// The event name is built from the enum names, for example "setOneWay" or
		// "setRace_Quickmatch".
		string _event = "set" + mode;

		if (mode == eGameMode.Race) {
			_event = _event + "_" + racemode;
		}

		JPAnalyticsController.Instance.ButtonPress(_event);
		UISoundController.Instance.playScrollSound ();
	}

	private void setChallenge(){

		GuiManager.Instance.FirstGui = "UiChallenge";

        _buttonOneOnOne.selectButton(false);
		_buttonOnWay.selectButton (false);
		_buttonTwoWay.selectButton (false);
		_buttonRaceVsGhost.selectButton(false);
		_buttonChallenge.selectButton(true);
        _gameMode = eGameMode.Race;
        _raceMode = eRaceMode.RaceFBChallenge;

		string _event = "go" + eGameMode.Race;
		_event = _event + "_" + _raceMode;
		JPAnalyticsController.Instance.ButtonPress("btn_setChallenge");

		UISoundController.Instance.playScrollSound ();
	}

	private void goQuickmatch(){

		// The exit animation runs while the connection check is pending; the loading screen
		// appears halfway through the clip.
		StartCoroutine (animExit());

		Main.Instance.GhostBikeManager.SetNoChallenge();
		// The quickmatch level comes from the category of the configured bike. The first ghost
		// returned for that category sets weather and night mode, so at least one ghost must come
		// back.
		eBikeCategory category = PrefabsList.Instance.getBike (Configuration.Instance.Bike.GetBike()).GetComponent<CarController>().BikeCategory;
		Configuration.Instance.GameMode.SetQuickmatchLevel(category);
		GhostBike _ghost = Main.Instance.GhostBikeManager.GetGhostBikes(Configuration.Instance.GameMode.GetQuickmatchOpponentNumber(), category)[0];
		Configuration.Instance.Weather.setWeather (_ghost.Weather, false, true);
		Configuration.Instance.Weather.setNightMode (_ghost.Night, false, true);

		Main.Instance.ChallengesWebService.GetInternetConnectionAvailable((bool result) =>
		{
			if(result)
			{
				PlayerPrefs.SetInt("first_quickmatch_played", 1);

				// With a connection, the searching-players screen replaces this one, and its
				// callback opens the loading GUI and loads the in-game scene.
				GuiManager.Instance.ChangeGui (Configuration.Instance.GetUiSearchingPlayersName ()).GetComponent<UiSearchingPlayers> ().SetProperties (5, 8, delegate {

					string _player_name = Configuration.Instance.GetPlayerName();
					GuiManager.Instance.AddGui("UiLoading").GetComponent<UILoading>().SetTips();
					GuiManager.Instance.LoadScene (eScenes.SceneInGame);
				});
			}else
			{
				GuiManager.Instance.AddGui("UiGenericPopUp").GetComponent<UIGenericPopUp>().SetProperties(ePopUpType.Warning, 
					LanguageSettings.GetString("txtNoInternetTitle"),
					LanguageSettings.GetString("txtNoInternetDesc"),
					delegate(bool b) {
					
						// Closing the popup removes the loading screen and replays the screen's
						// entry animation; _active is reset below so goPlay works again.
						GuiManager.Instance.DestroyGui(_loadingScreen);
						_animator.Play("ui_mode_selection");
					});
				_active = true;
			}
		});
	}

	private void loadChallengeUI()
	{
		StartCoroutine (animExit());

		Main.Instance.ChallengesWebService.GetInternetConnectionAvailable((bool result) =>
		{
			if(result)
			{
				// A logged-in player goes straight to the challenge screen. Otherwise a login is
				// tried, and failure is handled like the no-connection case.
				if(FacebookManagerRTTM.Instance.isPlayerLogged)
				{
					StartCoroutine (animNextGui ("UiChallenge"));

				}else
				{

					FacebookManagerRTTM.Instance.Login((ILoginResult callback)=>
					{
						if(FacebookManagerRTTM.Instance.isPlayerLogged)
						{
							StartCoroutine (animNextGui ("UiChallenge"));

						}else
						{
							GuiManager.Instance.AddGui("UiGenericPopUp").GetComponent<UIGenericPopUp>().SetProperties(ePopUpType.Notification, 
								LanguageSettings.GetString("txtConectFacebookToChallengeTitle"),
								LanguageSettings.GetString("txtConectFacebookToChallenge"),
								delegate(bool b) {
								
									GuiManager.Instance.DestroyGui(_loadingScreen);
									_animator.Play("ui_mode_selection");
								});
							_active = true;
						}
					});
				
				}
			}else
			{
				GuiManager.Instance.AddGui("UiGenericPopUp").GetComponent<UIGenericPopUp>().SetProperties(ePopUpType.Warning, 
					LanguageSettings.GetString("txtNoInternetTitle"),
					LanguageSettings.GetString("txtNoInternetDesc"),
					delegate(bool b) {

						GuiManager.Instance.DestroyGui(_loadingScreen);
						_animator.Play("ui_mode_selection");
					});
				_active = true;
			}
		});
	}

	public void ChallengeLockedPopup(){
	
		GuiManager.Instance.AddGui("UiGenericPopUp").GetComponent<UIGenericPopUp>().SetProperties(ePopUpType.Notification, 
			LanguageSettings.GetString("txtToUnlockTitle"),
			LanguageSettings.GetString("txtToUnlockDesc") + "\n -" + LanguageSettings.GetString("txtLoginToGetRewardTitle"),
            null);
	}
}
}
