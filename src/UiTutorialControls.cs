/*
 * Shows the tutorial panel for the player's control scheme, first opening the control selection
 * screen if it has never been shown, and runs an optional callback when closed.
 */
using UnityEngine;
using System;

public class UiTutorialControls : MonoBehaviour
{
    [SerializeField]
    private GameObject _tilt;

    [SerializeField]
    private GameObject _buttons;

    private Action _callback;

    void Start()
    {
        Configuration.Instance.SetTutorialControlsShowed();

        // setControls is passed as the callback so that the tilt or buttons panel is chosen only
        // after the player picks a scheme.
        if (!Configuration.Instance.GetControlSelectionShowed())
        {
            // open control Selection
            GuiManager.Instance.AddGui("UiControlSelection").GetComponent<UiControlSelection>().SetCallback(setControls);
        }
        else
        {
            setControls();
        }
    }
    
    void Update()
    {
        // Back
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape closes this only when it is the front GUI, so a selection screen on top gets
            // the key instead.
            if (GuiManager.Instance.getIsFrontGui(this.gameObject))
            {
                Close();
            }
        }
    }

    private void setControls()
    {
        eControls selectedControl = Configuration.Instance.getControls();
        
        _tilt.SetActive(selectedControl == eControls.Tilt);
        _buttons.SetActive(selectedControl == eControls.Buttons);
    }

    public void Init(Action callback)
    {
        _callback = callback;
    }

    public void Close()
    {
        // Destroy is deferred to the end of the frame, so the callback still runs while this
        // object is alive.
        Destroy(this.gameObject);
        if (_callback != null)
        {
            _callback();
        }
    }
}
