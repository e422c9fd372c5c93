/*
 * Displays one story level marker on the map. SetValues, called by the level buttons manager,
 * shows one state icon (disabled, available or finished) and one mode icon, and points the Button
 * at the matching state image. Pressing the marker hands its level number to the UiMenuMap in the
 * scene, which toggles the selection background through SetSelected.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiMenuMap_LevelButton : MonoBehaviour {

    [SerializeField]
    GameObject _imgDisabled = null;
    [SerializeField]
    GameObject _imgAvailable = null;
    [SerializeField]
    GameObject _imgCompleted = null;

    [SerializeField]
    GameObject _imgMode_Race = null;
    [SerializeField]
    GameObject _imgMode_EndlessOneWay = null;
    [SerializeField]
    GameObject _imgMode_EndlessTwoWay = null;

	[SerializeField]
	GameObject _img_bgSelected = null;

    StoryModeLevel _StoryLevel;
    int _level;
    public int Level {
        get {
            return _level;
        }
    }

    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }

    /// <summary>
    /// forcedisabled changes only which state icon is visible. An available level with
    /// forcedisabled true shows the disabled icon, yet the Button image still comes from the
    /// available image, because the switch reads the real state. Every call leaves the button
    /// deselected.
    /// </summary>
    public void SetValues( StoryModeLevel level ,bool forcedisabled = false) {
        _StoryLevel = level;

        _level = level.Level;

        _imgDisabled.SetActive(_StoryLevel.State == eStoryLevelState.disabled || forcedisabled );
        _imgAvailable.SetActive( _StoryLevel.State == eStoryLevelState.available && !forcedisabled );
        _imgCompleted.SetActive( _StoryLevel.State == eStoryLevelState.finished && !forcedisabled );

        _imgMode_Race.SetActive( _StoryLevel.GameMode == eGameMode.Race );
        _imgMode_EndlessOneWay.SetActive( _StoryLevel.GameMode == eGameMode.OneWay );
        _imgMode_EndlessTwoWay.SetActive( _StoryLevel.GameMode == eGameMode.TwoWay );

        switch( _StoryLevel.State ) {
            case eStoryLevelState.disabled:
                GetComponent<Button>().image = _imgDisabled.GetComponent<Image>();
                break;
            case eStoryLevelState.available:
                GetComponent<Button>().image = _imgAvailable.GetComponent<Image>();
                break;
            case eStoryLevelState.finished:
                GetComponent<Button>().image = _imgCompleted.GetComponent<Image>();
                break;
        }

		SetSelected (false);
    }

	public void OnPress(){
        GameObject.FindObjectOfType<UiMenuMap>().SelectStoryLevel( _level );
	}

	public void SetSelected(bool p){
		_img_bgSelected.SetActive (p);
	}
}
