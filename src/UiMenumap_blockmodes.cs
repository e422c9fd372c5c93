/*
 * Blocks the mode buttons until the first play mode is done: the blocker is active only while that
 * mode is not Inactive. Its popup lists the mode still to play by formatting the localized mode
 * name into a template.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiMenumap_blockmodes : MonoBehaviour {
	SGameMode _FirstActiveMode;

	// Use this for initialization
	void Start () {
		_FirstActiveMode = Configuration.Instance.GameMode.GetFirstPlayMode ();
		gameObject.SetActive (!_FirstActiveMode.Inactive);
	}

	public void ShowModesLockedPopup() {
		// Each string.Format fills the placeholders left in the current text, in the order
		// quickmatch, training, endless two-way, endless one-way. Once the first flagged mode has
		// filled them, later flags change nothing unless placeholders remain.
		string modes = Language.LanguageSettings.GetString ("txtPlayMode");
		if (_FirstActiveMode.Quickmatch) {
			modes = string.Format (modes, Language.LanguageSettings.GetString ("txtQuickmatch").ToLower());		
		}
		if (_FirstActiveMode.Training) {
			modes = string.Format (modes, Language.LanguageSettings.GetString ("txtTraining").ToLower());		
		} 
		if (_FirstActiveMode.EndlessTwoWay) {
			modes = string.Format (modes, Language.LanguageSettings.GetString ("txtEndless").ToLower());		
		}
		if (_FirstActiveMode.EndlessOneWay) {
			modes = string.Format (modes, Language.LanguageSettings.GetString ("txtEndless").ToLower());		
		}

		GuiManager.Instance.AddGui("UiGenericPopUp").GetComponent<UIGenericPopUp>().SetProperties(
			ePopUpType.Notification,
			Language.LanguageSettings.GetString ("txtToUnlockTitle"), 
			Language.LanguageSettings.GetString ("txtToUnlockDesc")+"\n -"+modes, 
			null);
	}
}
