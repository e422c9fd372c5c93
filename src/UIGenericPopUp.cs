using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Controller of the popup screens (UiGenericPopUp, UiExit, UiTutorialPopUp, UiCustomPack,
/// UiCustomPack_Confirm, UiGDPRConcent). A Desition popup shows a yes/no pair, every other type one
/// OK button. Any button closes the popup and then calls back: yes and OK with true, no with false.
/// </summary>
public class UIGenericPopUp : MonoBehaviour
{
    [SerializeField]
    private Text _title;
    [SerializeField]
    private Text _text;
    [SerializeField]
    private GameObject _buttonOk;
    [SerializeField]
    private GameObject _buttonYes;
    [SerializeField]
    private GameObject _buttonNo;

    private Action<bool> _callback;

    public void SetProperties(ePopUpType pType, string pTitle, string pText)
    {
        SetProperties(pType, pTitle, pText, null);
    }

    public void SetProperties(ePopUpType pType, string pTitle, string pText, Action<bool> pCallback)
    {
        _title.text = pTitle;
        _text.text = pText;
        _callback = pCallback;

        bool desition = pType == ePopUpType.Desition;
        _buttonOk.SetActive(!desition);
        _buttonYes.SetActive(desition);
        _buttonNo.SetActive(desition);
    }

    public void OnPressOk()
    {
        Close(true);
    }

    public void OnPressYes()
    {
        Close(true);
    }

    public void OnPressNo()
    {
        Close(false);
    }

    /// <summary>
    /// The popup is removed before the callback runs, so a callback that opens another popup
    /// stacks it on the screen below.
    /// </summary>
    private void Close(bool pResult)
    {
        GuiManager.Instance.DestroyGui(this.gameObject);
        if (_callback != null)
        {
            _callback(pResult);
        }
    }
}
