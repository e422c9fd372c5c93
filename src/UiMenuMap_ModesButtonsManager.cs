/*
 * Holds the four mode buttons of the map menu and a shared animator. UiMenuMap.SetButtons first
 * resets every button with HideSelections or DisableButtons, then calls ShowSelection, which sets
 * one button to selected and fires that mode's animator trigger.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiMenuMap_ModesButtonsManager : MonoBehaviour {

    /// <summary>
    /// Both enabled and selected show the active graphic; only disabled shows the inactive one.
    /// </summary>
    public enum eButtonState {
        enabled,
        disabled,
        selected
    }

    [SerializeField]
    UiMenuMap_ModesButtons _ButtonEndless = null;

    [SerializeField]
    UiMenuMap_ModesButtons _ButtonRaceIA = null;

    [SerializeField]
    UiMenuMap_ModesButtons _ButtonMultiplayer = null;

    [SerializeField]
    UiMenuMap_ModesButtons _ButtonStoryMode = null;

    [SerializeField]
    Animator _Animator = null;

    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }

    public void HideSelections() {

        _ButtonEndless.SetState( eButtonState.enabled );
        _ButtonRaceIA.SetState( eButtonState.enabled );
        _ButtonMultiplayer.SetState( eButtonState.enabled );
        _ButtonStoryMode.SetState( eButtonState.enabled );
    }

    public void DisableButtons() {
        Debug.Log(" DisableButtons()");
        _ButtonEndless.SetState( eButtonState.disabled );
        _ButtonRaceIA.SetState( eButtonState.disabled );
        _ButtonMultiplayer.SetState( eButtonState.disabled );
        _ButtonStoryMode.SetState( eButtonState.disabled );
    }

    /// <summary>
    /// The story level view highlights the story button without firing a trigger. unasigned changes
    /// nothing, so after a reset no button stays selected.
    /// </summary>
    public void ShowSelection( UiMenuMap.eActiveMode mode ) {

        switch( mode ) {
            case UiMenuMap.eActiveMode.endless:
                _ButtonEndless.SetState( eButtonState.selected );
                _Animator.SetTrigger( "ENDLESS" );
                break;
            case UiMenuMap.eActiveMode.raceia:
                _ButtonRaceIA.SetState( eButtonState.selected );
                _Animator.SetTrigger( "RACEIA"  );
                break;
            case UiMenuMap.eActiveMode.multiplayer:
                _ButtonMultiplayer.SetState( eButtonState.selected );
                _Animator.SetTrigger( "MULTIPLAYER" );
                break;
            case UiMenuMap.eActiveMode.story:
                _ButtonStoryMode.SetState( eButtonState.selected );
                _Animator.SetTrigger( "HISTORY" );
                break;
            case UiMenuMap.eActiveMode.storylevel:
                _ButtonStoryMode.SetState( eButtonState.selected );
                break;
            case UiMenuMap.eActiveMode.unasigned:
                break;
        }

    }
}
