/*
 * Shows one mode button's look from a three-value state: disabled shows only the inactive graphic,
 * enabled shows the active one, and selected shows the active one plus the selection overlay.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiMenuMap_ModesButtons : MonoBehaviour {

    [SerializeField]
    GameObject _Selected = null;

    [SerializeField]
    GameObject _Active = null;

    [SerializeField]
    GameObject _Inactive = null;

    public void SetState( UiMenuMap_ModesButtonsManager.eButtonState state ) {

        _Inactive.SetActive( state == UiMenuMap_ModesButtonsManager.eButtonState.disabled);
        _Active.SetActive( state != UiMenuMap_ModesButtonsManager.eButtonState.disabled );
        _Selected.SetActive( state == UiMenuMap_ModesButtonsManager.eButtonState.selected );
    }
}
