/*
 * Lets the player pick Facebook challenge or quickmatch for multiplayer races and offers a
 * Facebook login with a one-time coin reward. Start reads the first play mode, and mode picking
 * and the login prompts depend on its Inactive flag. selectMode saves the choice to PlayerPrefs
 * and Configuration and moves the selection marker. The login path first checks for an internet
 * connection, then logs in, then grants the reward.
 */
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;

public class UiMenuMap_Panel_Multiplayer : MonoBehaviour {

	[SerializeField] GameObject _imgChallengeSelected;
	[SerializeField] GameObject _imgQuickmatchSelected;
	[SerializeField] GameObject _loginFB;
	[SerializeField] GameObject _loginFBReward;
	[SerializeField] Language.Components.StringLanguageSettings _txtCoins;
	SGameMode _FirstActiveMode;

	// Use this for initialization
	void Start () {
		_FirstActiveMode = Configuration.Instance.GameMode.GetFirstPlayMode();

		// The reward banner needs three things: the reward not yet shown, the player not logged
		// in, and the first play mode inactive. The plain login button skips the reward check.
		_loginFBReward.SetActive(!Configuration.Instance.getFacebookLoginRewardShowed() && !FacebookManagerRTTM.Instance.isPlayerLogged && _FirstActiveMode.Inactive);
		_loginFB.SetActive(!FacebookManagerRTTM.Instance.isPlayerLogged && _FirstActiveMode.Inactive);
		_txtCoins.SetAttribute(ScoresManager.Instance.GetFacebookLoginReward());
	}
	
	void Update()
	{
		
	}

	public void Show() {
		gameObject.SetActive(true);

		eRaceMode mode = Configuration.Instance.GameMode.getRaceMode();
		_imgChallengeSelected.SetActive(mode == eRaceMode.RaceFBChallenge);
		_imgQuickmatchSelected.SetActive(mode == eRaceMode.Quickmatch);
	}

	void selectMode (eRaceMode racemode) {
		// Saves 0 for Quickmatch and 1 for any other race mode.
		PlayerPrefs.SetInt("menumap_multiplayer_quickmatch", racemode == eRaceMode.Quickmatch ? 0 : 1);
		Configuration.Instance.GameMode.setRaceMode(racemode);
		_imgChallengeSelected.SetActive(racemode == eRaceMode.RaceFBChallenge);
		_imgQuickmatchSelected.SetActive(racemode == eRaceMode.Quickmatch);
	}

	public void SelectChallenge(){
		// While the first play mode is still active, presses are ignored and nothing is recorded
		// or changed.
		if (_FirstActiveMode.Inactive) {
			JPAnalyticsController.Instance.ButtonPress("SelectChallenge");
			selectMode (eRaceMode.RaceFBChallenge);
		}
	}

	public void SelectQuickmatch(){
		if (_FirstActiveMode.Inactive) {
			JPAnalyticsController.Instance.ButtonPress("SelectQuickmatch");
			selectMode (eRaceMode.Quickmatch);
		}
	}

	public void OnPressLoginFB(){
		JPAnalyticsController.Instance.ButtonPress("OnPressLoginFB");
		goLoginReward ();
	}

	/// <summary>
	/// Runs asynchronously in two steps: the login starts only if the connection check reports
	/// true, and the result is judged by isPlayerLogged rather than by the login result object.
	/// </summary>
	void goLoginReward() {
		Main.Instance.ChallengesWebService.GetInternetConnectionAvailable((bool a) => {
			if (a) {
				FacebookManagerRTTM.Instance.Login((ILoginResult callback) => {
					if (FacebookManagerRTTM.Instance.isPlayerLogged) {
						_loginFB.SetActive(false);
						_loginFBReward.SetActive(false);
						selectMode(eRaceMode.RaceFBChallenge);

						// The shown flag is set before the coins are given, so the reward is only
						// granted while the flag is still unset. The coin animation starts at the
						// login button's position, which is still readable after the button is
						// hidden.
						if (!Configuration.Instance.getFacebookLoginRewardShowed()) {
							Configuration.Instance.setFacebookLoginRewardShowed();
							FindObjectOfType<UiCoinPool>().ShowCoins(ScoresManager.Instance.GetFacebookLoginReward(), _loginFB.transform.position);
							MyStore.Instance.GiveCoins(ScoresManager.Instance.GetFacebookLoginReward(), eCurrency.coin1);
						}
						selectMode(eRaceMode.RaceFBChallenge);
					} else {
						// The login finished but the player is still not logged in, so a
						// notification asks them to connect Facebook.
						GuiManager.Instance.AddGui("UiGenericPopUp").GetComponent<UIGenericPopUp>().SetProperties(ePopUpType.Notification, Language.LanguageSettings.GetString("txtConectFacebookToChallengeTitle"), Language.LanguageSettings.GetString("txtConectFacebookToChallenge"), null);
					}
				});
			} else {
				// With no connection a warning pops up, and its callback does nothing.
				GuiManager.Instance.AddGui("UiGenericPopUp").GetComponent<UIGenericPopUp>().SetProperties(ePopUpType.Warning, Language.LanguageSettings.GetString("txtNoInternetTitle"), Language.LanguageSettings.GetString("txtNoInternetDesc"), (bool b) => {
				});
			}
		});
	}
}
