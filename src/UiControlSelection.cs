/*
 * Runs the control-choice popup for tilt or buttons. Start shows the saved choice, and each Select
 * method saves at once and swaps the on/off images. Close, also reached by Escape when frontmost,
 * marks the popup as shown, destroys the GUI, then runs the optional callback.
 */
using System;
using UnityEngine;

public class UiControlSelection : MonoBehaviour
{
    [SerializeField]
    private GameObject _imgTiltOn;
    [SerializeField]
    private GameObject _imgTiltOff;
    [SerializeField]
    private GameObject _imgButtonsOn;
    [SerializeField]
    private GameObject _imgButtonsOff;

    private System.Action _callback;

    void Start()
    {
        eControls _controls = Configuration.Instance.getControls();

        setImages(_controls);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && GuiManager.Instance.getIsFrontGui(this.gameObject))
        {
            Close();
        }
    }

    public void SetCallback(Action callback)
    {
        _callback = callback;
    }

    public void SelectTilt()
    {
        Configuration.Instance.setControls(eControls.Tilt);
        setImages(eControls.Tilt);
    }

    public void SelectButtons()
    {
        Configuration.Instance.setControls(eControls.Buttons);
        setImages(eControls.Buttons);
    }

    /// <summary>
    /// One image of each on/off pair is active; any value other than these two shows both options
    /// as off.
    /// </summary>
    void setImages(eControls controls)
    {
        _imgButtonsOn.SetActive(controls == eControls.Buttons);
        _imgButtonsOff.SetActive(controls != eControls.Buttons);

        _imgTiltOn.SetActive(controls == eControls.Tilt);
        _imgTiltOff.SetActive(controls != eControls.Tilt);
    }

    public void Close()
    {
        Configuration.Instance.SetControlSelectionShowed();
        GuiManager.Instance.DestroyGui(this.gameObject);

        // Runs after the GUI is destroyed; skipped when no callback was set.
        if(_callback != null)
        {
            _callback();
        }
    }
}
