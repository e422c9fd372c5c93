/*
 * Profile editor for the player's name and country. Start fills the country dropdown with names
 * and flags, preselects the saved country and pre-fills the name. The input field and dropdown
 * then update _userName, _countryCode and _countryName through the two setters. Accept, or a
 * successful Facebook login, saves through AcceptChanges and closes through Exit, which runs the
 * optional callback and destroys the GUI. _active blocks repeated accept, login and back input
 * while one of these is in progress.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class UiUserProfile : UnityEngine.MonoBehaviour
{
    [SerializeField]
    private Dropdown _dropDown;

    private List<CountryCodes> _countryCodesList;

    [SerializeField]
    private InputField _inputFieldName;

    private string _countryName;

    private string _countryCode;

    private string _InitialName;

    [SerializeField]
    private GameObject _buttonLoginFacebook;

    [SerializeField]
    private GameObject _buttonAccept;

    private Action _callback;

    // Aux
    private string _userName = string.Empty;

    private bool _active = true;

    void Start()
    {
        string playerCountry = Configuration.Instance.GetCountry();
        List<UnityEngine.UI.Dropdown.OptionData> dropdownList = new List<UnityEngine.UI.Dropdown.OptionData>();
        _countryCodesList = GameObject.FindObjectOfType<CountryNames>().GetCountryCodes();
        int countIndex = 0;
        int currentIndex = 0;

        foreach (CountryCodes currentCountry in _countryCodesList) 
        {
            Dropdown.OptionData dropDownItem = new UnityEngine.UI.Dropdown.OptionData();
            dropDownItem.text = currentCountry.CountryName;
            dropDownItem.image = PrefabsList.Instance.GetCountryFlag(currentCountry.CountryCode);
            dropdownList.Add(dropDownItem);

            // If the saved country is absent from the list, currentIndex stays 0.
            if (currentCountry.CountryCode == playerCountry)
            {
                currentIndex = countIndex;
            }

            countIndex++;
        }

        _dropDown.ClearOptions();
        _dropDown.AddOptions(dropdownList);
        _dropDown.value = currentIndex;

        // Index 0 covers both a missing country and a saved country that is first in the list. In
        // either case the caption shows the localized txtCountry prompt instead of the first
        // entry's name.
        if (currentIndex == 0)
        {
            _dropDown.captionText.text = Language.LanguageSettings.GetString("txtCountry");
        }

        // Name
        _userName = Configuration.Instance.GetPlayerName();
		_InitialName = _userName;
        _inputFieldName.text = _userName;

        if(FacebookManagerRTTM.Instance.isPlayerLogged)
        {
            // When already logged in, the Facebook button is hidden and Accept moves to x = -50,
            // keeping its y and z.
            _buttonLoginFacebook.SetActive(false);
            _buttonAccept.transform.localPosition = new Vector3(-50, _buttonAccept.transform.localPosition.y, _buttonAccept.transform.localPosition.z);
        }
    }

    void Update()
    {
        // Back
        if (_active && Input.GetKeyDown(KeyCode.Escape))
        {
            if (GuiManager.Instance.getIsFrontGui(this.gameObject))
            {
                Exit();
            }
        }
    }
    
    public void SetCallback(Action callback)
    {
        _callback = callback;
    }

    public void setUserName(string pValue)
    {
        _userName = pValue;
    }

    public void setUserCountry(int pValue)
    {
        // pValue is a dropdown index and matches _countryCodesList because Start added the options
        // in the same order. _countryCode stays null until this runs, and until then AcceptChanges
        // leaves the saved country untouched.
        _countryCode = _countryCodesList[pValue].CountryCode;
        _countryName = _countryCodesList[pValue].CountryName;
    }
    
    public void LoginFacebook()
    {
        if(_active)
        {
            // Cleared before login so that further taps and Escape are ignored. It is restored
            // only if login ends without a logged-in player; otherwise Exit closes the GUI.
            _active = false;
            UISoundController.Instance.playButtonSound();

            FacebookManagerRTTM.Instance.Login(delegate(Facebook.Unity.ILoginResult callback)
            {
                if(FacebookManagerRTTM.Instance.isPlayerLogged)
                {
                    // Get name
                    FacebookManagerRTTM.Instance.GetUserName(FacebookManagerRTTM.Instance.userLocalId, delegate(string result)
                    {
                        // The Facebook name replaces the field only when the player has not typed
                        // a different name (it is still the initial one or empty). Otherwise the
                        // typed name is kept and marked as manually set.
                        if(_userName == _InitialName || _userName == string.Empty)
                        {
                            _userName = result;
                            _inputFieldName.text = _userName;
                        }
                        else
                        {
                            Configuration.Instance.setPlayerNameManually();
                        }

                        // Reward
                        if (!Configuration.Instance.getFacebookLoginRewardShowed())
                        {
                            Configuration.Instance.setFacebookLoginRewardShowed();
                            MyStore.Instance.GiveCoins(ScoresManager.Instance.GetFacebookLoginReward(), eCurrency.coin1);
                        }
                        
                        AcceptChanges();
                        Exit();
                    }
                );
                }
                else
                {
                    _active = true;
                }
            });
        }
    }

    private void AcceptChanges()
    {
        UISoundController.Instance.playButtonSound();
        // An empty name saves nothing, not even a changed country.
        if (_userName != string.Empty)
        {
            Configuration.Instance.SetPlayerName(_userName);

            if (_countryCode != null)
            {
                Configuration.Instance.SetCountry(_countryCode);
            }

            // Example: an initial name A edited to B stores B and marks it manual, while saving A
            // unchanged does not.
            if (_userName != _InitialName)
            {
                Configuration.Instance.setPlayerNameManually();
            }
        }
    }

    public void OnPressAccept()
    {
        if(_userName != string.Empty && _active)
        {
            _active = false;
            AcceptChanges();
            Exit();
        }
    }

    public void Exit()
    {
        if (_callback != null)
        {
            _callback();
        }
        // Cleared after the call so that a second Exit does not run the callback again.
        _callback = null;
        UISoundController.Instance.playButtonSound();
        GuiManager.Instance.DestroyGui(this.gameObject);
    }
}
