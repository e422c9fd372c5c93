/*
 * Runs an options panel that works either as the main-menu options screen or as the in-game pause
 * screen, chosen in Start by whether a Game instance exists. Start reads the player stat type and
 * control mode, then setOptions, setControlsButtons and setFlag switch paired on/off objects to
 * mirror the current settings. The sound, music and language buttons write to Configuration at
 * once, but the chosen control mode stays in _inputMode until checkControlsChanged stores it on
 * exit. Save and load each go through login, a confirmation popup, a waiting overlay and callbacks
 * from Main.Instance.SavedGames. Restart and menu may first show a pushed pack from a coroutine,
 * and the _restartPressed and _menuPressed flags tell the pack callbacks which exit to finish.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.UI.Extensions
{
	public class UiGameOptions : MonoBehaviour {

		/// <summary>
		/// Shown only when opened in game, because setOptions hides it in menu mode; goRestart and
		/// goMenu also hide it.
		/// </summary>
		[SerializeField] GameObject _btnResume;	
		
		[SerializeField] GameObject _btnRrestart;
		[SerializeField] GameObject _btnSurrender;
		
		/// <summary>
		/// Each setting has an enabled and a disabled object, and the code keeps exactly one of
		/// each pair active to match the stored value.
		/// </summary>
		[SerializeField] GameObject _btnSoundEnabled;
		[SerializeField] GameObject _btnSoundDisabled;
		
		[SerializeField] GameObject _btnMusicEnabled;
		[SerializeField] GameObject _btnMusicDisabled;
		
		/// <summary>
		/// Input1On is lit when the mode is Buttons and Input2On is lit for any other mode, such as
		/// Tilt.
		/// </summary>
		[SerializeField] GameObject _btnInput1On;
		[SerializeField] GameObject _btnInput1Off;
		[SerializeField] GameObject _btnInput2On;
		[SerializeField] GameObject _btnInput2Off;
		
		/// <summary>
		/// setOptions keeps one title active, and Start may then switch to the options title during
		/// some races.
		/// </summary>
		[SerializeField] GameObject _TitlePause;
		[SerializeField] GameObject _TitleOptions;
		
		[SerializeField] Text _txtSave;
	
		/// <summary>
		/// setFlag hides all of these and shows only the one for the current language.
		/// </summary>
		[SerializeField] GameObject _btnEn;
		[SerializeField] GameObject _btnEs;
		[SerializeField] GameObject _btnPt;
		[SerializeField] GameObject _btnDe;
		[SerializeField] GameObject _btnFr;
		[SerializeField] GameObject _btnRu;
		[SerializeField] GameObject _btnIt;
				
		/// <summary>
		/// Visible only in menu mode; setOptions hides it during a game.
		/// </summary>
		[SerializeField] GameObject _cloudOptions;
		[SerializeField] GameObject _consentButton;
		
		/// <summary>
		/// Set in Start from whether Game.Instance existed, and decides whether goBack resumes the
		/// game or changes to UiPlay.
		/// </summary>
		private bool _inGame;
		/// <summary>
		/// Pending control choice; Configuration is updated from it only by checkControlsChanged.
		/// </summary>
		private eControls _inputMode;
		
		/// <summary>
		/// Read once in Start, and decides whether restart and menu go through a pushed pack or
		/// through BxWrapper.OnLose.
		/// </summary>
		private ePlayerStatType _PlayerStatType;
		/// <summary>
		/// Together with _menuPressed, records which exit started the pack popup, so its callback
		/// can finish that exit once the popup closes.
		/// </summary>
		private bool _restartPressed;
		private bool _menuPressed;
		
		/// <summary>
		/// Cleared by the first exit action, so goBack and goSurrender ignore repeated taps instead
		/// of resuming or destroying twice.
		/// </summary>
		private bool _enabled = true;	

		private void Start(){
			
			_PlayerStatType = GooglePlayServicesHandler.Instance.PlayerStats.GetPlayerStatType();
			
			_inputMode = Configuration.Instance.getControls();
			
			// With no Game instance the panel acts as the menu options screen; otherwise it is the
			// pause screen.
			if(Game.Instance == null){
				_inGame = false;
				setOptions(true);
			}else{
				_inGame = true;
				// Here this is setOptions(false), which reads Game.Instance and so needs the
				// instance checked above.
				setOptions(!_inGame);
					
				// Overrides the titles setOptions just set, so races other than Quickmatch show
				// the options title even while paused.
				if(Game.Instance.getGameMode() == eGameMode.Race && Game.Instance.getRaceMode() != eRaceMode.Quickmatch){
					
					_TitleOptions.SetActive(true);
					_TitlePause.SetActive(false);
					
				}
			}
			// setFlag runs before showSaveDate because it reapplies the language that the save
			// label text is looked up in.
			setControlsButtons();
			setFlag();
			
			showSaveDate();
			
			
			// Runs after setOptions so it overrides the restart and surrender choice: until the
			// demo race is finished, both stay hidden in every mode.
			if(!Configuration.Instance.GameMode.GetDemoRaceFinished()){
				_btnRrestart.SetActive(false);
				_btnSurrender.SetActive(false);
			}
			
			
		}
		
		private void OnDestroy(){
		}
		
		
		
		/// <summary>
		/// DateTime.MinValue counts as never saved and clears the label; otherwise the date is
		/// appended using DateTime's default string form.
		/// </summary>
		private void showSaveDate(){
			
			DateTime date =Configuration.Instance.Time.getGPSLastSaveTime();
			if(date > DateTime.MinValue){
				_txtSave.text = Language.LanguageSettings.GetString("txtLastSave")+" "+date; 
			}else{
				_txtSave.text = string.Empty; 
			}
		}
		
		/// <summary>
		/// For example, Buttons activates Input1On and Input2Off, and any other mode activates
		/// Input1Off and Input2On.
		/// </summary>
		private void setControlsButtons(){
			if(_inputMode == eControls.Buttons){
			
				_btnInput1On.SetActive(true);
				_btnInput1Off.SetActive(false);
				_btnInput2On.SetActive(false);
				_btnInput2Off.SetActive(true);
			}else{
				_btnInput1On.SetActive(false);
				_btnInput1Off.SetActive(true);
				_btnInput2On.SetActive(true);
				_btnInput2Off.SetActive(false);			
			}		
		}
		
		/// <summary>
		/// Changes only the local field and the buttons; the stored setting is left alone until the
		/// panel is left.
		/// </summary>
		private void setInputMode(eControls control){		
			_inputMode = control;
			setControlsButtons();
		}	
	

		/// <summary>
		/// All flags go off first so that exactly one stays lit. Each case also calls SetLanguage
		/// again with the current language, and any language not listed falls back to English for
		/// both the setting and the flag.
		/// </summary>
		private void setFlag(){
			
			_btnEn.SetActive(false); 
			_btnEs.SetActive(false); 
			_btnPt.SetActive(false); 
			_btnDe.SetActive(false); 
			_btnFr.SetActive(false); 
			_btnRu.SetActive(false); 
			_btnIt.SetActive(false); 
			
			switch(Language.LanguageSettings.currenLanguage){
			
				case SystemLanguage.English:
				Language.LanguageSettings.SetLanguage(SystemLanguage.English);
				_btnEn.SetActive(true);
				break;
				
				case SystemLanguage.Spanish:
				Language.LanguageSettings.SetLanguage(SystemLanguage.Spanish);
				_btnEs.SetActive(true);
				break;
				
				case SystemLanguage.Portuguese:
				Language.LanguageSettings.SetLanguage(SystemLanguage.Portuguese);
				_btnPt.SetActive(true);
				break;
				
				case SystemLanguage.Russian:
				Language.LanguageSettings.SetLanguage(SystemLanguage.Russian);
				_btnRu.SetActive(true);
				break;
				
				case SystemLanguage.Italian:
				Language.LanguageSettings.SetLanguage(SystemLanguage.Italian);
				_btnIt.SetActive(true);
				break;
				
				case SystemLanguage.French:
				Language.LanguageSettings.SetLanguage(SystemLanguage.French);
				_btnFr.SetActive(true);
				break;
				
				case SystemLanguage.German:
				Language.LanguageSettings.SetLanguage(SystemLanguage.German);
				_btnDe.SetActive(true);
				break;
			
				default:
				Language.LanguageSettings.SetLanguage(SystemLanguage.English);
				_btnEn.SetActive(true);
				break;
			}
		}
	
		/// <summary>
		/// Cycles English, Spanish, Portuguese, Russian, Italian, French, German and back to
		/// English, and any other language goes to English. It then redraws the flag and the
		/// localized save label.
		/// </summary>
		public void changeLenguage(){
			UISoundController.Instance.playButtonSound();
			
			SystemLanguage lang = Language.LanguageSettings.currenLanguage;
			
			switch(lang){
			
			
				case SystemLanguage.English:
				lang = SystemLanguage.Spanish;
				break;
				
				case SystemLanguage.Spanish:
				lang = SystemLanguage.Portuguese;
				break;
				
				case SystemLanguage.Portuguese:
				lang = SystemLanguage.Russian;
				break;
				
				case SystemLanguage.Russian:
				lang = SystemLanguage.Italian;
				break;
				
				case SystemLanguage.Italian:
				lang = SystemLanguage.French;
				break;
				
				case SystemLanguage.French:
				lang = SystemLanguage.German;
				break;
				
				case SystemLanguage.German:
				lang = SystemLanguage.English;
				break;
			
				default:
				lang = SystemLanguage.English;
				break;
			}
			
			Language.LanguageSettings.SetLanguage(lang);
			setFlag();
			showSaveDate();
		}
		
		/// <summary>
		/// In menu mode it hides resume, restart and surrender and shows the cloud options, and
		/// shows the consent button only when GDPRManager reports consent as accepted. In game it
		/// hides consent and picks one of restart or surrender by race mode. The sound and music
		/// pairs are refreshed in both modes.
		/// </summary>
		public void setOptions(bool inmenu){
			_btnResume.gameObject.SetActive(!inmenu);
			_TitleOptions.SetActive(inmenu);
			_TitlePause.SetActive(!inmenu);
			if(inmenu){
				
				_btnRrestart.gameObject.SetActive(false);
				_btnSurrender.gameObject.SetActive(false);
				_consentButton.SetActive(GDPRManager.Instance.GetIsConsentAccepted());
			}
			else{
				
				bool isSolo = (Game.Instance.GameMode == eGameMode.Race && Game.Instance.RaceMode == eRaceMode.RaceFBChallenge);
				bool isMultipleChallenge = (Game.Instance.GameMode == eGameMode.Race && Game.Instance.RaceMode == eRaceMode.Quickmatch);
				
				_consentButton.SetActive(false);
				
				// Quickmatch races and local challenges allow only surrender; an RaceFBChallenge
				// race shows surrender only while PlayChallenge is set; every other case allows
				// only restart.
				if(isMultipleChallenge || Main.Instance.GhostBikeManager.PlayChallengeLocal){
					_btnRrestart.gameObject.SetActive(false);					
					_btnSurrender.gameObject.SetActive(true);
				}
				else if(isSolo){
					_btnRrestart.gameObject.SetActive(false);					
					if(Main.Instance.GhostBikeManager.PlayChallenge){
						_btnSurrender.gameObject.SetActive(true);
					}
					else{
						_btnSurrender.gameObject.SetActive(false);
					}
				}
				else{
					_btnRrestart.gameObject.SetActive(true);
					_btnSurrender.gameObject.SetActive(false);
				}
			}
			_cloudOptions.SetActive(inmenu);
			
			
			_btnSoundEnabled.SetActive(Configuration.Instance.getSound());
			_btnSoundDisabled.SetActive(!Configuration.Instance.getSound());
			
			_btnMusicEnabled.SetActive(Configuration.Instance.getMusic());
			_btnMusicDisabled.SetActive(!Configuration.Instance.getMusic());
		}

		void Update(){
			// Escape is also what Unity reports for the Android back key; the front-GUI check
			// stops a panel hidden behind another from closing.
			if(Input.GetKeyDown(KeyCode.Escape)){
				if(GuiManager.Instance.getIsFrontGui(this.gameObject)){
					goBack();
				}
			}
				
		}
		
		/// <summary>
		/// Toggles the setting, reads it back, and sets the global AudioListener.volume to 1 or 0,
		/// which mutes or restores all audio.
		/// </summary>
		public void changeSound(){
			
			UISoundController.Instance.playButtonSound();
			Configuration.Instance.changeSound();
			
			bool enabled = Configuration.Instance.getSound();
			_btnSoundEnabled.SetActive(enabled);
			_btnSoundDisabled.SetActive(!enabled);
			
			if(enabled){
				AudioListener.volume = 1f;
			}else{
				AudioListener.volume = 0f;
			}
				
			
			JPAnalyticsController.Instance.ButtonPress("changeSound");
		}
		
		/// <summary>
		/// Needs a scene object named MusicSource with an AudioSource, looked up on every call,
		/// whose volume is set to 1 or 0.
		/// </summary>
		public void changeMusic(){
						
			UISoundController.Instance.playButtonSound();
			Configuration.Instance.changeMusic();
			
			bool enabled = Configuration.Instance.getMusic();
			_btnMusicEnabled.SetActive(enabled);
			_btnMusicDisabled.SetActive(!enabled);
			
			if(enabled){
				GameObject.Find("MusicSource").GetComponent<AudioSource>().volume = 1f;
			}else{
				GameObject.Find("MusicSource").GetComponent<AudioSource>().volume = 0f;
			}
			
			JPAnalyticsController.Instance.ButtonPress("changeMusic");
		}
		
		/// <summary>
		/// Chooses Tilt, and changeControls2 chooses Buttons; neither is stored until the panel is
		/// left.
		/// </summary>
		public void changeControls1(){
			
			UISoundController.Instance.playButtonSound();
			setInputMode(eControls.Tilt);
			
			JPAnalyticsController.Instance.ButtonPress("changeControlsTilt");
		}
		
		public void changeControls2(){
			
			UISoundController.Instance.playButtonSound();
			setInputMode(eControls.Buttons);
			
			JPAnalyticsController.Instance.ButtonPress("changeControlsButtons");
		}
		
		/// <summary>
		/// When logged in it goes straight to the confirmation popup; otherwise LoginToSave
		/// continues after login. The analytics event is sent in both branches.
		/// </summary>
		public void SaveGame(){
			
			UISoundController.Instance.playButtonSound();
			
			
			if(GooglePlayServicesHandler.Instance.Logued){
				GuiManager.Instance.AddGui("UiGenericPopUp").GetComponent<UIGenericPopUp>().SetProperties(ePopUpType.Desition, Language.LanguageSettings.GetString("txtSaveGame"), Language.LanguageSettings.GetString("txtSaveDescription"), SaveGameConfirm);
				
				
			}else{
				GooglePlayServicesHandler.Instance.Login(LoginToSave);
			}
			
			JPAnalyticsController.Instance.ButtonPress("SaveGame");
		}
		
		/// <summary>
		/// A failed login shows a notification with no callback, so the flow ends there.
		/// </summary>
		private void LoginToSave(bool result){
			
			if(result){
				GuiManager.Instance.AddGui("UiGenericPopUp").GetComponent<UIGenericPopUp>().SetProperties(ePopUpType.Desition, Language.LanguageSettings.GetString("txtSaveGame"), Language.LanguageSettings.GetString("txtSaveDescription"), SaveGameConfirm);
			}else{
				GuiManager.Instance.AddGui("UiGenericPopUp").GetComponent<UIGenericPopUp>().SetProperties(ePopUpType.Notification, Language.LanguageSettings.GetString("txtError"), Language.LanguageSettings.GetString("txtNotLogged"), null);
			}			
		}
		
		/// <summary>
		/// The waiting overlay added here is removed in SaveGameCallback.
		/// </summary>
		private void SaveGameConfirm(bool desition){
			
			if(desition){
				GuiManager.Instance.AddGui("UiWaiting").GetComponent<UIWaiting>().SetProperties(Language.LanguageSettings.GetString("txtSaving"));
				Main.Instance.SavedGames.Save(SaveGameCallback);
				
			}
		}
		
		/// <summary>
		/// Acts only while this panel's object is active. On success it refreshes the last-save
		/// label.
		/// </summary>
		private void SaveGameCallback(bool success){
			if(this.gameObject.activeSelf){
				GuiManager.Instance.DestroyGui("UiWaiting");
				if(success){
					GuiManager.Instance.AddGui("UiGenericPopUp").GetComponent<UIGenericPopUp>().SetProperties(ePopUpType.Notification, Language.LanguageSettings.GetString("txtSavedSucces"), Language.LanguageSettings.GetString("txtSavedSuccesDescription"), null);
					
					showSaveDate();
				}else{
					GuiManager.Instance.AddGui("UiGenericPopUp").GetComponent<UIGenericPopUp>().SetProperties(ePopUpType.Notification, Language.LanguageSettings.GetString("txtError"), Language.LanguageSettings.GetString("txtErrorDescription"), null);
				}
			}
		}
		
		
		/// <summary>
		/// When not logged in, it only records the analytics event; unlike save and load, it does
		/// not prompt a login.
		/// </summary>
		public void ShowSavedGames(){
			UISoundController.Instance.playButtonSound();
			
			
			if(GooglePlayServicesHandler.Instance.Logued){
				Main.Instance.SavedGames.ShowSavedGames();
			}
			
			JPAnalyticsController.Instance.ButtonPress("ShowSavedGames");
		}
		
		public void OpenSavedGame(){
			
			UISoundController.Instance.playButtonSound();
			
			
			if(GooglePlayServicesHandler.Instance.Logued){
				GuiManager.Instance.AddGui("UiGenericPopUp").GetComponent<UIGenericPopUp>().SetProperties(ePopUpType.Desition, Language.LanguageSettings.GetString("txtLoadGame"), Language.LanguageSettings.GetString("txtLoadDescription"), LoadGameConfirm);				
			}else{
				GooglePlayServicesHandler.Instance.Login(LoginToLoad);
			}
			
			JPAnalyticsController.Instance.ButtonPress("OpenSavedGame");
		}
		
		/// <summary>
		/// Same active-object guard as SaveGameCallback.
		/// </summary>
		private void LoginToLoad(bool result){
			if(this.gameObject.activeSelf){
				if(result){
					GuiManager.Instance.AddGui("UiGenericPopUp").GetComponent<UIGenericPopUp>().SetProperties(ePopUpType.Desition, Language.LanguageSettings.GetString("txtLoadGame"), Language.LanguageSettings.GetString("txtLoadDescription"), LoadGameConfirm);
				}else{
					GuiManager.Instance.AddGui("UiGenericPopUp").GetComponent<UIGenericPopUp>().SetProperties(ePopUpType.Notification, Language.LanguageSettings.GetString("txtError"), Language.LanguageSettings.GetString("txtErrorDescription"), null);
				}
			}
		}
		
		/// <summary>
		/// Loading takes two async steps, OpenSavedGame then LoadSavedGame, and the overlay stays
		/// up across both until a failure or the final callback removes it.
		/// </summary>
		private void LoadGameConfirm(bool desition){
			if(desition){
				GuiManager.Instance.AddGui("UiWaiting").GetComponent<UIWaiting>().SetProperties(Language.LanguageSettings.GetString("txtLoadingCloud"));
				Main.Instance.SavedGames.OpenSavedGame(OpenSavedGameCallback);
				
			}
		}
		
		/// <summary>
		/// The played time and description are not used; success goes straight to the second step.
		/// </summary>
		private void OpenSavedGameCallback(bool success,TimeSpan pPlayedTime,string Description){
			
			if(success){
				LoadSavedGame();
			}else{
				GuiManager.Instance.DestroyGui("UiWaiting");
				GuiManager.Instance.AddGui("UiGenericPopUp").GetComponent<UIGenericPopUp>().SetProperties(ePopUpType.Notification, Language.LanguageSettings.GetString("txtError"), Language.LanguageSettings.GetString("txtErrorDescription"), null);
			}
		}
		
		
		private void LoadSavedGame(){
			
			Main.Instance.SavedGames.LoadSavedGame(LoadSavedGameCallback);
		}
		
		/// <summary>
		/// Removes the overlay first in both outcomes, then reports the result.
		/// </summary>
		private void LoadSavedGameCallback(bool success){
			GuiManager.Instance.DestroyGui("UiWaiting");
			if(success){
				GuiManager.Instance.AddGui("UiGenericPopUp").GetComponent<UIGenericPopUp>().SetProperties(ePopUpType.Notification, Language.LanguageSettings.GetString("txtLoadedSucces"), Language.LanguageSettings.GetString("txtLoadedSuccesDescription"), null);
			}else{
				GuiManager.Instance.AddGui("UiGenericPopUp").GetComponent<UIGenericPopUp>().SetProperties(ePopUpType.Notification, Language.LanguageSettings.GetString("txtError"), Language.LanguageSettings.GetString("txtErrorDescription"), null);
			}
		}
		
		
		/// <summary>
		/// Stores the pending control mode before leaving. In game it resumes and destroys this
		/// panel; in the menu it changes to UiPlay. The analytics event is sent even for ignored
		/// repeat calls.
		/// </summary>
		public void goBack(){
			if(_enabled){
				_enabled = false;
				checkControlsChanged();
				UISoundController.Instance.playButtonSound();
				if(_inGame){	
					Game.Instance.backFromPause();	
					GuiManager.Instance.DestroyGui(this.gameObject);
				}else{
					GuiManager.Instance.ChangeGui("UiPlay");
				}
			}
			
			JPAnalyticsController.Instance.ButtonPress("goBack");
		}
		
		/// <summary>
		/// Destroys the panel before calling setSurrender.
		/// </summary>
		public void goSurrender(){
			if(_enabled){
				_enabled = false;
				checkControlsChanged();
				UISoundController.Instance.playButtonSound();
				
				GuiManager.Instance.DestroyGui(this.gameObject);
				Game.Instance.setSurrender();
				
				JPAnalyticsController.Instance.ButtonPress("goBack");
			}
		}
		
		public void goRestart(){
			
			// During an RaceFBChallenge race the whole restart is ignored.
			if(Game.Instance.GameMode != eGameMode.Race || Game.Instance.RaceMode != eRaceMode.RaceFBChallenge){
				

				UISoundController.Instance.playButtonSound();

				_enabled = false;
				_btnRrestart.SetActive(false);
				_btnResume.SetActive(false);
				checkControlsChanged();
				_restartPressed = true;

				// Players of either NPSpenders type see a pushed pack when PushiapManager asks for
				// one, or restart at once; all other players go through BxWrapper.OnLose with
				// goRestartCallback as the continuation.
				if(_PlayerStatType == ePlayerStatType.lowNPSpenders || _PlayerStatType == ePlayerStatType.highNPSpenders ){
					if(PushiapManager.Instance.GetShouldPushPack()){
						StartCoroutine(iShowPushiap());
					}else{
						goRestartCallback();
					}				
				}else{
					BxWrapper.Instance.OnLose(goRestartCallback);
				}

				JPAnalyticsController.Instance.ButtonPress("goRestart");
			}
		}
		
		/// <summary>
		/// Clears _enabled again because it is also reached from the pack callbacks.
		/// </summary>
		private void goRestartCallback(){
			_enabled = false;
			GuiManager.Instance.DestroyGui(this.gameObject);				
			Game.Instance.goRestart(false);
		}
		
	
		/// <summary>
		/// Same routing as goRestart, but with no race-mode check and no _enabled guard.
		/// </summary>
		public void goMenu(){
			
			UISoundController.Instance.playButtonSound();
			_btnRrestart.SetActive(false);
			_btnResume.SetActive(false);
			checkControlsChanged();
			_menuPressed = true;
			
			if(_PlayerStatType == ePlayerStatType.lowNPSpenders || _PlayerStatType == ePlayerStatType.highNPSpenders ){
				if(PushiapManager.Instance.GetShouldPushPack()){
					StartCoroutine(iShowPushiap());
				}else{
					goMenuCallback();
				}				
			}else{
				BxWrapper.Instance.OnLose(goMenuCallback);
			}
			
			JPAnalyticsController.Instance.ButtonPress("goMenu");
		}
		
		private void goMenuCallback(){
			Game.Instance.goMainMenu(false);
		}
		
		public void goPrivacy(){
			GooglePlayServicesHandler.Instance.ShowPrivacyPolicy();
			
			JPAnalyticsController.Instance.ButtonPress("goPrivacy");
		}
		public void goReviewConsent(){
			GDPRManager.Instance.ShowConsentPromp();
		}
		

		
		/// <summary>
		/// Writes only when the choice differs from the stored mode.
		/// </summary>
		private void checkControlsChanged(){
			if(Configuration.Instance.getControls() != _inputMode){
				Configuration.Instance.setControls(_inputMode);
			}
		}	
		
		private IEnumerator iShowPushiap(){
			// WaitForSeconds counts scaled time, so waiting timeScale scaled seconds takes about
			// one real second. For example, at timeScale 0.5 it waits 0.5 scaled seconds, which is
			// one real second.
			yield return new WaitForSeconds(1f*Time.timeScale);
			
			eStoreId pack = PushiapManager.Instance.GetPackToPush();
			
			// Starter packs use StarterPackCallback, which can send the player to bike selection;
			// other packs use PushPackCallback, which finishes the pending exit.
			if(pack == eStoreId.StarterPack1 || pack == eStoreId.StarterPack2){
				GuiManager.Instance.AddGui("UiPushIap").GetComponent<UiPushIap>().SetPack(pack, StarterPackCallback, false);
			}else{
				GuiManager.Instance.AddGui("UiPushIap").GetComponent<UiPushIap>().SetPack(pack, PushPackCallback, false);
			}
			
			
		}
		
		/// <summary>
		/// The purchase result is ignored; the pending exit finishes either way.
		/// </summary>
		private void PushPackCallback(bool p){
			
			if(_menuPressed){
				goMenuCallback();
			}
			
			if(_restartPressed){
				goRestartCallback();
			}
			
		}
		
		/// <summary>
		/// Accepting clears all GUI and returns to the main menu with UiMotoSelection as the first
		/// screen, replacing the pending exit. Declining finishes the exit as PushPackCallback
		/// does.
		/// </summary>
		private void StarterPackCallback(bool p){
			
			
			if(p){
				GuiManager.Instance.DestroyAllGui();
				GuiManager.Instance.FirstGui = "UiMotoSelection";
				Game.Instance.goMainMenu(true);	
				
			}else{
				if(_menuPressed){
					goMenuCallback();
				}
				
				if(_restartPressed){
					goRestartCallback();
				}
			}
			
		}
	
		
	}
}
