/*
 * Decides, from the configured first play mode, which lock objects this screen shows, and builds
 * the popup that names the mode to play first. If that mode is inactive the whole object is
 * disabled. Otherwise the flag matching the first play mode hides its own lock object and the
 * remaining ones stay visible. ModesLockedPopup reads the same flags, so Start must run before it.
 */
using UnityEngine;
using Language;

public class UiModes_blockmodes : MonoBehaviour {

	[SerializeField] private GameObject _buttonCH;
	[SerializeField] private GameObject _buttonQM;
	[SerializeField] private GameObject _buttonT;
	[SerializeField] private GameObject _buttonOW;
	[SerializeField] private GameObject _buttonTW;

	private bool OnlyQuickmatch, OnlyTraining, OnlyOneWay, OnlyTwoWay;


	void Start(){

		SGameMode SGM = Configuration.Instance.GameMode.GetFirstPlayMode();

		if(! SGM.Inactive){

			gameObject.SetActive(true);

			// At most one of these four flags can be true, because each test needs a different
			// Game or Race value.
			OnlyQuickmatch = SGM.Game == eGameMode.Race && SGM.Race == eRaceMode.Quickmatch;
			OnlyTraining = SGM.Game == eGameMode.Race && SGM.Race == eRaceMode.RaceIA;
			OnlyOneWay = SGM.Game == eGameMode.OneWay;
			OnlyTwoWay = SGM.Game == eGameMode.TwoWay;

			// This object is shown whenever the first play mode is active, whatever the mode.
			_buttonCH.SetActive(true);
			_buttonQM.SetActive(!OnlyQuickmatch);
			_buttonT.SetActive(!OnlyTraining);
			_buttonOW.SetActive(!OnlyOneWay);
			_buttonTW.SetActive(!OnlyTwoWay);

		}else{

			gameObject.SetActive(false);
		}
	}
	
	void Update(){}

	public void ChallengeLockedPopup(){
	}
	
	public void ModesLockedPopup(){
		
		// The localized text is used as a format pattern with one placeholder. Because the flags
		// exclude each other, at most one Format call runs. If none is true, for example Race with
		// another race mode, the pattern is shown as it is.
		string _message = LanguageSettings.GetString("txtPlayMode");
		if (OnlyQuickmatch) {
		
			_message = string.Format(_message, LanguageSettings.GetString("txtQuickmatch").ToLower());
		}
		if (OnlyTraining) {

			_message = string.Format(_message, LanguageSettings.GetString("txtTraining").ToLower());
		}
		if (OnlyTwoWay) {

			_message = string.Format(_message, (LanguageSettings.GetString("txtEndless") + " " + LanguageSettings.GetString("txtTwoWay")).ToLower());
		}
		if (OnlyOneWay) {

			_message = string.Format(_message, (LanguageSettings.GetString("txtEndless") + " " + LanguageSettings.GetString("txtOneWay")).ToLower());
		}
		
		GuiManager.Instance.AddGui("UiGenericPopUp").GetComponent<UIGenericPopUp>().SetProperties(ePopUpType.Notification, 
			LanguageSettings.GetString("txtToUnlockTitle"),
			LanguageSettings.GetString("txtToUnlockDesc") + "\n -" + _message, 
			null);
	}
}
