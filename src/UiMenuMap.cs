/*
 * Drives the map-style menu where the player picks a play mode (endless, race against AI,
 * multiplayer or story) or a single story level, then starts a game or goes back. Start reads a
 * first play mode from Configuration and builds the story level buttons before opening a default
 * panel. While that first mode is not marked Inactive, choosing any other mode shows a locked
 * popup instead. Each selection method writes story, game and race values into
 * Configuration.Instance.GameMode and updates the titles, panels, mode buttons and animator
 * triggers. OnPlay later reads those values back to choose how to launch. The _levelSelected flag
 * links SelectStoryLevel, OnStoryModeSelected, OnPlay and goBack, so the order of calls changes
 * what Play and Back do.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class UiMenuMap : MonoBehaviour {

    /// <summary>
    /// Passed to the modes button manager to choose which mode button is highlighted; storylevel
    /// highlights the story button and unasigned highlights none.
    /// </summary>
    public enum eActiveMode {
        endless,
        raceia,
        multiplayer,
        story,
        storylevel,
        unasigned
    }

    [SerializeField]
    ScrollRectEnsureVisible _Scroll_Center = null;

    [SerializeField]
    UiMenuMap_Panel_StoryLevel _Panel_StoryLevel = null;

    [SerializeField]
    UiMenuMap_Panel_Multiplayer _Panel_Multiplayer = null;

    [SerializeField]
    UiMenuMap_Panel_Configurations _Panel_Configurations = null;

    [SerializeField]
    UiMenuMap_Panel_StoryMode _Panel_StoryMode = null;

    [SerializeField]
    UiMenuMap_LevelButtonsManager _StoryLevelsButtonsManager = null;

    [SerializeField]
    UiMenuMap_ModesButtonsManager _ModesButtonsManager = null;

    [SerializeField]
    GameObject _ButtonsStoryLevels = null;

    [SerializeField]
    Language.Components.StringLanguageSettings _textTitle = null;

    [SerializeField]
    Language.Components.StringLanguageSettings _textDesc = null;

    [SerializeField]
    GameObject _ButtonPlay = null;

    [SerializeField]
    GameObject _ModesMapCenter = null;

    Animator _animator;
    bool _animating;
    eActiveMode _activePanel;
    bool _onlyShowPanel;
    int _activeLevel;
    /// <summary>
    /// Read once in Start. While Inactive is false, each selection method checks its own flag here
    /// before going on, and SetButtons gets blockall true, so every mode button looks disabled
    /// except the selected one.
    /// </summary>
    SGameMode _FirstActiveMode;
    /// <summary>
    /// Set true by SelectStoryLevel and false by OnStoryModeSelected. OnPlay launches a story game
    /// only when it is true, and goBack returns to the story panel instead of leaving the menu.
    /// </summary>
    bool _levelSelected;

    void Start() {
        _FirstActiveMode = Configuration.Instance.GameMode.GetFirstPlayMode();

        _animator = GetComponent<Animator>();
        
        // Equivalent to Inactive || StoryMode. For example, Inactive false with StoryMode false
        // passes true to Init, which gives every level button the disabled look.
        bool unlockAllLevels = _FirstActiveMode.Inactive || ( !_FirstActiveMode.Inactive && _FirstActiveMode.StoryMode ) ; 
        _StoryLevelsButtonsManager.Init( !unlockAllLevels );
        // Must come after Init, because the default can be a story level, and CenterMap(int) walks
        // the button list that Init fills.
        ShowDefaultMode();
    }

    void Update() {
        if(Input.GetKeyDown( KeyCode.Escape ) && GuiManager.Instance.getIsFrontGui( gameObject ) ) {
            goBack();
        }
    }

	void CenterMap( GameObject item){
		_Scroll_Center.CenterOnItem (item.transform as RectTransform);
	}

	/// <summary>
	/// Centers the scroll view on the button whose Level equals nLevel and marks it selected while
	/// deselecting all the others. If no button matches, nothing is centered and every button ends
	/// up deselected.
	/// </summary>
	void CenterMap( int nLevel){
		foreach( var b in _StoryLevelsButtonsManager.ButtonList){
			if( b.Level == nLevel){
				_Scroll_Center.CenterOnItem (b.transform as RectTransform);
                b.SetSelected( true );
			}
			else{
                 b.SetSelected( false );
            }
		}
	}

    /// <summary>
    /// Copies the first mode's story, game and race values into Configuration only when it is
    /// active; the return value tells whether that copy happened.
    /// </summary>
    bool SetFirstMode() {
        if( !_FirstActiveMode.Inactive ) {
            Configuration.Instance.GameMode.SetStoryMode( _FirstActiveMode.StoryMode );
            Configuration.Instance.GameMode.setGameMode( _FirstActiveMode.Game );
            Configuration.Instance.GameMode.setRaceMode( _FirstActiveMode.Race );        
        }

        return !_FirstActiveMode.Inactive;
    }

    /// <summary>
    /// Builds the unlock notification. For each flag set on the first mode, the localized
    /// txtPlayMode text is run through string.Format with that mode's lowercased name. The result
    /// is appended after a newline and a dash to the unlock description.
    /// </summary>
    public void ShowModesLockedPopup() {
        string txtModes = Language.LanguageSettings.GetString( "txtPlayMode" );

        if( _FirstActiveMode.StoryMode  ) {
            txtModes = string.Format( txtModes, Language.LanguageSettings.GetString( "txtStory" ).ToLower()  );
        }

        if( _FirstActiveMode.Quickmatch) {
            txtModes = string.Format( txtModes, Language.LanguageSettings.GetString( "txtQuickmatch" ).ToLower() );
        }
        
        if( _FirstActiveMode.Training  ) {
            txtModes = string.Format( txtModes, Language.LanguageSettings.GetString( "txtTraining" ).ToLower() );
        }
        
        if( _FirstActiveMode.EndlessTwoWay   ) {
            txtModes = string.Format( txtModes, (Language.LanguageSettings.GetString( "txtEndless" ) + " " + Language.LanguageSettings.GetString( "txtTwoWay" )).ToLower());
        }
        
        if( _FirstActiveMode.EndlessOneWay ) {
            txtModes = string.Format( txtModes, (Language.LanguageSettings.GetString( "txtEndless" ) + " " + Language.LanguageSettings.GetString( "txtOneWay" )).ToLower()  );
        }

        GuiManager.Instance.AddGui( "UiGenericPopUp" ).GetComponent<UIGenericPopUp>().SetProperties( global::ePopUpType.Notification,
        Language.LanguageSettings.GetString("txtToUnlockTitle"),
        Language.LanguageSettings.GetString( "txtToUnlockDesc" ) + "\n -" + txtModes );
    }

    /// <summary>
    /// Runs SetFirstMode first so that an active first mode decides the default. Story mode opens
    /// the last available level when coming back from a game, and the story panel otherwise. Other
    /// modes are routed by game mode and, for Race, by race mode; a game or race mode not listed
    /// here opens no panel.
    /// </summary>
    void ShowDefaultMode() {
        _onlyShowPanel = true;
        _activePanel = eActiveMode.unasigned;

        SetFirstMode();

        if( Configuration.Instance.GameMode.GetStoryMode() ) {
            if( GuiManager.Instance.FromIngame ) {
                // Cleared here so the level is reopened only on the first open after a game.
                GuiManager.Instance.FromIngame = false;
                SelectStoryLevel( Main.Instance.StoryMode.GetLastLevelAvailable() );
            }
            else {
                OnStoryModeSelected();
            }
        }
        else {
            switch( Configuration.Instance.GameMode.getGameMode() ) {
                case eGameMode.OneWay:
                case eGameMode.TwoWay:
                    OnEndlessSelected();
                    break;
                case eGameMode.Race:
                    switch( Configuration.Instance.GameMode.getRaceMode() ) {
                        case eRaceMode.RaceIA:
                            OnRaceIASelected();
                            break;
                        case eRaceMode.Quickmatch:
                        case eRaceMode.RaceFBChallenge:
                            OnMultiplayerSelected();
                            break;
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// The title fills the txtMission format with the level number. The description names the mode,
    /// and for Race it appends the opponent count: RaceOpponentsCount 3 gives the txtMode text
    /// followed by " 1 VS 3". Any other game mode leaves the description empty.
    /// </summary>
    void SetTitle( StoryModeLevel level ) {
        string txtMode = string.Empty;

        switch( level.GameMode ) {
            case eGameMode.OneWay:
                txtMode = Language.LanguageSettings.GetString( "txtOneWay" );
                break;
            case eGameMode.TwoWay:
                txtMode = Language.LanguageSettings.GetString( "txtTwoWay" );
                break;
            case eGameMode.Race:
                txtMode = Language.LanguageSettings.GetString( "txtMode" ) + " 1 VS " + level.RaceOpponentsCount;
                break;
        }

        _textTitle.SetText( string.Format( Language.LanguageSettings.GetString( "txtMission" ), level.Level ) );
        _textDesc.SetText( txtMode );
    }

    /// <summary>
    /// The title is set by localization id, while the description gets literal or already localized
    /// text. Race against AI and multiplayer both show "1 VS 1". An unlisted combination sets an
    /// empty id and an empty description.
    /// </summary>
    void SetTitle( eGameMode GameMode, eRaceMode racemode ) {
        string txtid = string.Empty;
        string txt = string.Empty;
        switch( GameMode ) {
            case eGameMode.OneWay:
                txtid = "txtEndless";
                txt = Language.LanguageSettings.GetString( "txtOneWay" );
                break;
            case eGameMode.TwoWay:
                txtid = "txtEndless";
                txt = Language.LanguageSettings.GetString( "txtTwoWay" );
                break;
            case eGameMode.Race:
                switch( racemode ) {
                    case eRaceMode.RaceIA:
                        txtid = "txtMode";
                        txt = "1 VS 1";
                        break;
                    case eRaceMode.Quickmatch:
                    case eRaceMode.RaceFBChallenge:
                        txtid = "txtMultiplayer";
                        txt = "1 VS 1";

                        break;
                }

                break;
        }

        _textTitle.SetIdString( txtid );
        _textDesc.SetText( txt );
    }

    void SetTextStoryMode() {
        string txtid = "txtStory";
        string txt = string.Empty;

        _textTitle.SetIdString( txtid );
        _textDesc.SetText( txt );
    }

    /// <summary>
    /// With blockall, every mode button first takes the disabled look; otherwise all of them go
    /// back to enabled. ShowSelection then sets the chosen button to selected, which turns its
    /// active graphic back on.
    /// </summary>
    void SetButtons( eActiveMode mode , bool blockall) {
        if( blockall )
            _ModesButtonsManager.DisableButtons();
        else _ModesButtonsManager.HideSelections();
        _ModesButtonsManager.ShowSelection( mode );
    }

    /// <summary>
    /// Opens the detail view for one story level. When an active first mode is not story, it only
    /// shows the locked popup and recenters on the modes area. Otherwise it centers on the level
    /// and stores it in the story mode. It then copies the level's game mode into Configuration,
    /// hides Play for disabled levels and marks a level as selected for OnPlay and goBack.
    /// </summary>
    public void SelectStoryLevel( int nlevel ) {

        UISoundController.Instance.playButtonSound();

        if( !_FirstActiveMode.Inactive && !_FirstActiveMode.StoryMode ) {
            ShowModesLockedPopup();
            CenterMap ( _ModesMapCenter );
            return;
        }

        CenterMap( nlevel );
        JPAnalyticsController.Instance.ButtonPress( "SelectStoryLevel" );

        _animator.SetTrigger( "SHOW_LEVEL" );

        _activeLevel = nlevel;
        Main.Instance.StoryMode.SetLevel( nlevel );
        StoryModeLevel level = Main.Instance.StoryMode.GetStoryLevel( nlevel );

        Configuration.Instance.GameMode.setGameMode( level.GameMode );

        // Story race levels are always set to the Quickmatch race mode.
        if( level.GameMode == eGameMode.Race ) {
            Configuration.Instance.GameMode.setRaceMode( eRaceMode.Quickmatch );
        }

        _levelSelected = true;

        SetTitle( level );
        _Panel_StoryLevel.SetValues( level );

        _ButtonPlay.SetActive( level.State != eStoryLevelState.disabled );

        SetButtons( eActiveMode.storylevel, !_FirstActiveMode.Inactive );
    }

    public void OnStoryModeSelected() {
		
        UISoundController.Instance.playButtonSound();

        if( !_FirstActiveMode.Inactive && !_FirstActiveMode.StoryMode ) {
            ShowModesLockedPopup();
            return;
        }

        JPAnalyticsController.Instance.ButtonPress( "OnStoryModeSelected" );
        CenterMap (_ModesMapCenter);
        _animator.SetTrigger( "SHOW_HISTORY" );
        _activePanel = eActiveMode.story;

        Configuration.Instance.GameMode.SetStoryMode( true );

        _Panel_StoryMode.Show();

        SetButtons( eActiveMode.story, !_FirstActiveMode.Inactive );
        
        // With this cleared, the next Play first selects the last available level instead of
        // loading a game, and Back leaves the menu.
        _levelSelected = false;

        SetTextStoryMode();

        _ButtonPlay.SetActive( true );
    }

    public void OnEndlessSelected() {
        
        UISoundController.Instance.playButtonSound();

        if( !_FirstActiveMode.Inactive && !_FirstActiveMode.EndlessOneWay && !_FirstActiveMode.EndlessTwoWay ) {
            ShowModesLockedPopup();
            return;
        }
        CenterMap (_ModesMapCenter);

        JPAnalyticsController.Instance.ButtonPress( "OnEndlessSelected" );

        _animator.SetTrigger( "SHOW_ENDLESS" );

        Configuration.Instance.GameMode.SetStoryMode( false );

        // The endless direction comes from PlayerPrefs only when the current game mode is Race. A
        // stored 0 or a missing key gives OneWay, and any other value gives TwoWay; an existing
        // OneWay or TwoWay setting is kept as it is.
        if( Configuration.Instance.GameMode.getGameMode() == eGameMode.Race ) {
            eGameMode EndlessMode = PlayerPrefs.GetInt( "menumap_endless_twoway" , 0 ) == 0 ? eGameMode.OneWay : eGameMode.TwoWay;
            Configuration.Instance.GameMode.setGameMode( EndlessMode );
        }

        _Panel_Configurations.LoadOptions();
        // OneWay gives the title id txtEndless with the one-way description text; the race mode
        // argument is not read for non-race modes.
        SetTitle(  eGameMode.OneWay  ,eRaceMode.RaceIA );

        _ButtonPlay.SetActive( true );

        SetButtons( eActiveMode.endless , !_FirstActiveMode.Inactive );
    }

    public void OnRaceIASelected() {

        UISoundController.Instance.playButtonSound();   
        
        if( !_FirstActiveMode.Inactive && !_FirstActiveMode.Training ) {
            ShowModesLockedPopup();
            return;
        }

        JPAnalyticsController.Instance.ButtonPress( "OnRaceIASelected" );
        CenterMap (_ModesMapCenter);
        _animator.SetTrigger( "SHOW_RACEIA" );
        Configuration.Instance.GameMode.SetStoryMode( false );
        Configuration.Instance.GameMode.setGameMode( eGameMode.Race );
        Configuration.Instance.GameMode.setRaceMode( eRaceMode.RaceIA );

        SetButtons( eActiveMode.raceia , !_FirstActiveMode.Inactive );

        _Panel_Configurations.LoadOptions();
        SetTitle( eGameMode.Race  ,eRaceMode.RaceIA );

        _ButtonPlay.SetActive( true );
    }

    public void OnMultiplayerSelected() {

        UISoundController.Instance.playButtonSound();
        // This is logged before the lock check, so a press that only shows the locked popup is
        // still recorded.
        JPAnalyticsController.Instance.ButtonPress( "OnMultiplayerSelected" );
        
        if( !_FirstActiveMode.Inactive && !_FirstActiveMode.Quickmatch ) {
            ShowModesLockedPopup();
            return;
        }

        CenterMap( _ModesMapCenter );
        // A stored 0 or a missing key selects Quickmatch; any other value selects the Facebook
        // challenge race mode.
        eRaceMode MPMode = ( PlayerPrefs.GetInt( "menumap_multiplayer_quickmatch" , 0 ) == 0 ) ? eRaceMode.Quickmatch : eRaceMode.RaceFBChallenge;

        Configuration.Instance.GameMode.SetStoryMode( false );
        Configuration.Instance.GameMode.setGameMode( eGameMode.Race );
        Configuration.Instance.GameMode.setRaceMode( MPMode );

        SetButtons( eActiveMode.multiplayer , !_FirstActiveMode.Inactive );

        _Panel_Multiplayer.Show();
        SetTitle( eGameMode.Race  , MPMode );
        _animator.SetTrigger( "SHOW_MULTIPLAYER" );

        _ButtonPlay.SetActive( true );
    }

    public void OnPlay() {

        GuiManager.Instance.FirstGui = "UiMenuMap";

        bool storyMode = Configuration.Instance.GameMode.GetStoryMode();
        eGameMode gameMode = Configuration.Instance.GameMode.getGameMode();
        eRaceMode raceMode = Configuration.Instance.GameMode.getRaceMode();
        
        if( storyMode ) {
            // In story mode with no level picked, the first Play only opens the last available
            // level. A second Play takes the else branch and loads the game.
            if(!_levelSelected) SelectStoryLevel( Main.Instance.StoryMode.GetLastLevelAvailable() );
            else {
                Configuration.Instance.GameMode.SetFirstPlayModePlayed();
                UISoundController.Instance.playButtonSound();
                JPAnalyticsController.Instance.ButtonPress( "goPlay" );
                StartCoroutine( animAndChangeGui( "UiLoading" ) );
            }
        }
        else{
        
            UISoundController.Instance.playButtonSound();

            // Outside story mode, the first mode is marked as played only while one is active; the
            // story branch above marks it on every launch.
            if( !_FirstActiveMode.Inactive){
                Configuration.Instance.GameMode.SetFirstPlayModePlayed();
            }

            // Non-AI races go through the challenge UI or quickmatch, which both need the network.
            // RaceIA and endless load the game scene directly.
            if( gameMode == eGameMode.Race && raceMode != eRaceMode.RaceIA ) {
                if( raceMode == eRaceMode.RaceFBChallenge ) {
                    goChallengeUI();
                    JPAnalyticsController.Instance.ButtonPress( "goPlay" );
                }
                if( raceMode == eRaceMode.Quickmatch ) {
                    goQuickmatch();
                    JPAnalyticsController.Instance.ButtonPress( "goPlay" );
                }
            }
            else {
                StartCoroutine( animAndChangeGui( "UiLoading" ) );
                JPAnalyticsController.Instance.ButtonPress( "goPlay" );
            }
        }
    }

    public void OnBack() {
        goBack();
    }

    /// <summary>
    /// A selected level backs out to the story panel. Otherwise the garage background moves left
    /// twice, and the menu animates out to UiMotoSelection.
    /// </summary>
    void goBack() {
        if( _levelSelected ) {

            OnStoryModeSelected();
            return;
        }

        JPAnalyticsController.Instance.ButtonPress( "goBack" );
        GarageBackground background = GameObject.FindObjectOfType<GarageBackground>();
        if( background ) {
            background.moveLeft();
            background.moveLeft();
        }

        StartCoroutine( animAndChangeGui( "UiMotoSelection" ) );
    }

    /// <summary>
    /// Fires EXIT_LEVEL, then waits one frame before reading the current state length on layer 0,
    /// so the animator has a frame to act on the trigger. That length is counted down with
    /// Time.deltaTime; a 0.5 s state at 60 fps waits about 30 frames. UiLoading and the
    /// searching-players GUI both end by loading SceneInGame, and any other name does a plain
    /// ChangeGui.
    /// </summary>
    IEnumerator animAndChangeGui( string _targetGui ) {
        _animator.SetTrigger( "EXIT_LEVEL" );
        yield return null;
        float _time = _animator.GetCurrentAnimatorStateInfo( 0 ).length;
        while( _time > 0.0f ) {
            _time -= Time.deltaTime;
            yield return null;
        }
        if( _targetGui == "UiLoading" ) {
            GuiManager.Instance.AddGui( "UiLoading" ).GetComponent<UILoading>().SetTips();

            GuiManager.Instance.LoadScene( eScenes.SceneInGame );
        }
        else if( _targetGui == Configuration.Instance.GetUiSearchingPlayersName() ) {

            // The callback passed here repeats the loading overlay and scene load of the UiLoading
            // branch whenever it is invoked.
            GuiManager.Instance.ChangeGui( Configuration.Instance.GetUiSearchingPlayersName() )
				.GetComponent<UiSearchingPlayers>().SetProperties(
                    5f,
                    8f,
                    () => {
                        GuiManager.Instance.AddGui( "UiLoading" ).GetComponent<UILoading>().SetTips();
                        GuiManager.Instance.LoadScene( eScenes.SceneInGame );

                    }

                );
        }
        else {

            GuiManager.Instance.ChangeGui( _targetGui );
        }
    }

    /// <summary>
    /// Prepares the quickmatch before any network check. It clears any challenge, takes the bike
    /// category from the selected bike's prefab and sets the quickmatch level from it. It then
    /// applies the weather and night mode of the first ghost bike returned for the opponent number
    /// and category. Only after that does it check the connection, then either animates to the
    /// searching-players GUI or shows a no-internet warning.
    /// </summary>
    void goQuickmatch() {

        Main.Instance.GhostBikeManager.SetNoChallenge();
        eBikeCategory bikeCategory = PrefabsList.Instance.getBike( Configuration.Instance.Bike.GetBike() ).GetComponent<CarController>().BikeCategory;
        Configuration.Instance.GameMode.SetQuickmatchLevel( bikeCategory );
        int opponentLevel = Configuration.Instance.GameMode.GetQuickmatchOpponentNumber();
        GhostBike opponent = Main.Instance.GhostBikeManager.GetGhostBikes( opponentLevel , bikeCategory )[0];

        Configuration.Instance.Weather.setWeather( opponent.Weather , false , true , false );
        Configuration.Instance.Weather.setNightMode( opponent.Night , false , true , false );
        Main.Instance.ChallengesWebService.GetInternetConnectionAvailable(
           ( bool _IsInternetAvailable ) => {
               if(_IsInternetAvailable ) {
                   StartCoroutine( animAndChangeGui( Configuration.Instance.GetUiSearchingPlayersName() ) );

               }
               else {
                   GuiManager.Instance.AddGui( "UiGenericPopUp" ).GetComponent<UIGenericPopUp>().SetProperties(
                       global::ePopUpType.Warning
                       , Language.LanguageSettings.GetString( "txtNoInternetTitle" )
                       , Language.LanguageSettings.GetString( "txtNoInternetDesc" ),
                       ( bool b ) => {
                       } );
               }
           } );

    }

    /// <summary>
    /// Needs both a connection and a Facebook login. The login callback checks isPlayerLogged
    /// rather than the login result, opening UiChallenge when logged in and a connect-to-Facebook
    /// notice otherwise. With no connection it shows the no-internet warning without trying to log
    /// in.
    /// </summary>
    void goChallengeUI() {
        Main.Instance.ChallengesWebService.GetInternetConnectionAvailable(
            ( bool _IsInternetAvailable ) => {
                if(_IsInternetAvailable ) {
                    Debug.Log( "FBLogin No Rewarded" );
                    FacebookManagerRTTM.Instance.Login(
                        ( Facebook.Unity.ILoginResult callback ) => {
                            if(FacebookManagerRTTM.Instance.isPlayerLogged) {
                                StartCoroutine( animAndChangeGui( "UiChallenge" ) );
                            }
                            else {
                                GuiManager.Instance.AddGui( "UiGenericPopUp" ).GetComponent<UIGenericPopUp>().SetProperties(
                                    global::ePopUpType.Notification
                                    , Language.LanguageSettings.GetString( "txtConectFacebookToChallengeTitle" )
                                    , Language.LanguageSettings.GetString( "txtConectFacebookToChallenge" ),
                                    ( bool b ) => {
                                    } );
                            }

                        } );
                }
                else {
                    GuiManager.Instance.AddGui( "UiGenericPopUp" ).GetComponent<UIGenericPopUp>().SetProperties(
                        global::ePopUpType.Warning
                        , Language.LanguageSettings.GetString( "txtNoInternetTitle" )
                        , Language.LanguageSettings.GetString( "txtNoInternetDesc" ),
                         ( bool b ) => {
                         } );
                }
            } );

    }

}
