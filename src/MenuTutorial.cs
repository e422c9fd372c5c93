/*
 * Runs a first-run menu tutorial that takes the player from the play menu through bike selection
 * to character selection, reacting as GuiManager reports screens being added or removed. Progress
 * is stored in Configuration through SetState and GetState, so every handler reads it afresh and
 * it persists beyond this object. The first time a selection screen opens, buttons are blocked,
 * the player is granted coins for the first bike or driver if short, and a popup appears after a
 * delay. Closing that popup lifts the block and records the step. Opening a map or mode screen, or
 * calling SkipTutorial, marks the tutorial finished.
 */
using System.Collections;
using Language;
using UnityEngine;

public class MenuTutorial : MonoBehaviour, IUiListener
{
    public enum eTutorialState
    {
        eMenuPlay,
        eMotoSelection,
        eCharacterSelection,
        finished
    }

    /// <summary>
    /// Filled lazily by Instance from the scene, not assigned in Awake.
    /// </summary>
    private static MenuTutorial _instance;

    private bool _initialized;
    private bool _listenerAdded;

    /// <summary>
    /// Prices of the Vespa and of DriverMale1, read by iInit one frame after Start; both stay 0
    /// until then.
    /// </summary>
    private int _firstBikeValue;
    private int _firstCharacterValue;

    public static MenuTutorial Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<MenuTutorial>();
            }

            return _instance;
        }
    }

    /// <summary>
    /// A finished tutorial removes its own object without subscribing; otherwise it subscribes to
    /// GUI add and remove events.
    /// </summary>
    private void Start()
    {
        if (GetState() == eTutorialState.finished)
        {
            Destroy(gameObject);
        }
        else
        {
            GuiManager.Instance.AddListener(this);
        }

        StartCoroutine(iInit());
    }

    IEnumerator iInit()
    {
        // Defers the store lookups by one frame, until after the first Update.
        yield return null;
        _firstBikeValue = MyStore.Instance.FindCar(eBike.Vespa).Price.Quantity;
        _firstCharacterValue = MyStore.Instance.FindDriver(eDriver.DriverMale1).Price.Quantity;
        Debug.Log("iInit");
    }

    /// <summary>
    /// GuiManager may already be gone when this is destroyed, hence the null check before
    /// unsubscribing.
    /// </summary>
    private void OnDestroy()
    {
        if (GuiManager.Instance != null)
        {
            GuiManager.Instance.RemoveListener(this);
        }
    }

    private void Update()
    {
    }

    /// <summary>
    /// Called with the name of each screen GuiManager adds; the case labels must match those names
    /// exactly, and any other name does nothing.
    /// </summary>
    public void onUiAdded(string pValue)
    {
        if (GetState() == eTutorialState.finished)
        {
            return;
        }

        switch (pValue)
        {
            case "UiMotoSelection":
                // On the first visit to bike selection the user profile screen is shown first; the
                // tutorial step then starts in onUiRemove once that profile screen closes.
                if (GetState() == eTutorialState.eMenuPlay && Configuration.Instance.GetUiUserProfileShowed() == false)
                {
                    GuiManager.Instance.AddGui("UiUserProfile")
                        .GetComponent<UiUserProfile>()
                        .SetCallback( () =>
                        {
                            FindObjectOfType<UiPlayerName>().UpdateName();
                        });
                }
                else
                {
                    bool anyBikeBought = MyStore.Instance.GetAnyBikeBought();

                    // Starts the bike step by blocking input, setting eMotoSelection and topping
                    // up coins only when short, e.g. with a price of 500 and a stock of 200,
                    // GiveCoins is called with 500.
                    if (GetState() == eTutorialState.eMenuPlay && !anyBikeBought)
                    {
                        GuiManager.Instance.AddGui("UiBlockButtons");
                        SetState(eTutorialState.eMotoSelection);
                        UiMotoSelection mto = FindObjectOfType<UiMotoSelection>();
                        mto.setInTutorial();
                        if (MyStore.Instance.FindCurrency(eCurrency.coin1).stock < _firstBikeValue)
                        {
                            MyStore.Instance.GiveCoins(_firstBikeValue, eCurrency.coin1);
                        }

                        // The popup opens after 1.23 seconds; its callback, OnMotoSelectionEntry,
                        // removes the button block.
                        StartCoroutine(iAddGui(
                            1.23f,
                            "UiGenericPopUp", 
                            LanguageSettings.GetString("txtTutorialTitle"), 
                            string.Format(LanguageSettings.GetString("txtTutorialGiveCoins"),_firstBikeValue.ToString()),
                            OnMotoSelectionEntry));
                    }
                    else if (anyBikeBought)
                    {
                        // A player who already owns a bike goes straight on to character
                        // selection.
                        SetState(eTutorialState.eCharacterSelection);
                    }
                    else if (GetState() == eTutorialState.eMotoSelection)
                    {
                        // Reopening bike selection during this step only puts the screen back into
                        // tutorial mode.
                        UiMotoSelection mto = FindObjectOfType<UiMotoSelection>();
                        mto.setInTutorial();
                    }
                }

                break;


            case "UiCharacterSelection":
                bool anyDriverBought = MyStore.Instance.GetAnyDriverBought();

                // Mirrors the bike step, but the coin top-up happens later, in
                // OnCharacterSelectionEntry, after the popup closes.
                if (GetState() == eTutorialState.eMotoSelection && !anyDriverBought)
                {
                    GuiManager.Instance.AddGui("UiBlockButtons");
                    SetState(eTutorialState.eCharacterSelection);
                    UiCharacterSelection mto = FindObjectOfType<UiCharacterSelection>();
                    mto.setInTutorial();
                    StartCoroutine(iAddGui(
                        1.23f,
                        "UiGenericPopUp",
                        LanguageSettings.GetString("txtTutorialTitle"),
                        string.Format(LanguageSettings.GetString("txtTutorialGiveCharacterCoins"), _firstCharacterValue.ToString()),
                        OnCharacterSelectionEntry));
                }
                else if (anyDriverBought)
                {
                    // Owning a driver moves the state on only from eMotoSelection; any other state
                    // is left as is.
                    if (GetState() == eTutorialState.eMotoSelection)
                    {
                        SetState(eTutorialState.eCharacterSelection);
                    }
                }
                else if (GetState() == eTutorialState.eCharacterSelection)
                {
                    // Reopening character selection during this step tops up coins again if they
                    // have fallen below the driver price.
                    if (MyStore.Instance.FindCurrency(eCurrency.coin1).stock < _firstCharacterValue)
                    {
                        MyStore.Instance.GiveCoins(_firstCharacterValue, eCurrency.coin1);
                    }

                    UiCharacterSelection mto = FindObjectOfType<UiCharacterSelection>();
                    mto.setInTutorial();
                }
                
                break;


            case "UiMenuMap":
            case "UiModeSelectionSingleplayer":
            case "UiModeSelectionMultiplayer":
            case "UiModeSelectionAllModes":
                // Leaving for a map or mode screen ends the tutorial; destroying the object also
                // unsubscribes it through OnDestroy.
                SetState(eTutorialState.finished);
                FirebaseManager.Instance.Analytics.SendEvent("EndTutorial");
                Destroy(gameObject);
                break;
        }
    }

    /// <summary>
    /// Waits the given number of seconds, then opens a notification popup and hands pCallback to it
    /// through SetProperties.
    /// </summary>
    IEnumerator iAddGui(float time, string pGuiName, string pTitle, string pDescription, System.Action<bool> pCallback= null)
    {
        yield return new WaitForSeconds(time);
        GuiManager.Instance.AddGui(pGuiName).GetComponent<UIGenericPopUp>().SetProperties(
           ePopUpType.Notification,
           pTitle,
           pDescription,
           pCallback);
    }


    public void onUiRemove(string pValue)
    {
        if (GetState() != eTutorialState.finished)
        {
            // Only the closing of UiUserProfile matters; it continues the flow that onUiAdded
            // deferred.
            if (pValue == "UiUserProfile")
            {
                bool anyBikeBought = MyStore.Instance.GetAnyBikeBought();

                if (GetState() == eTutorialState.eMenuPlay && !anyBikeBought)
                {
                    GuiManager.Instance.AddGui("UiBlockButtons");
                    SetState(eTutorialState.eMotoSelection);
                    UiMotoSelection mto = FindObjectOfType<UiMotoSelection>();
                    mto.setInTutorial();
                    // Unlike the onUiAdded path, coins are granted here without checking the
                    // current stock.
                    MyStore.Instance.GiveCoins(_firstBikeValue, eCurrency.coin1);

                    StartCoroutine(iAddGui(
                            1.23f,
                            "UiGenericPopUp", 
                            LanguageSettings.GetString("txtTutorialTitle"),
                            string.Format(LanguageSettings.GetString("txtTutorialGiveCoins"), _firstBikeValue.ToString()),
                            OnMotoSelectionEntry));
                }
                else if (anyBikeBought)
                {
                    // Whichever way it is reached, this branch leaves the state at eMotoSelection,
                    // the state the UiCharacterSelection branch of onUiAdded checks for.
                    if (GetState() == eTutorialState.eMenuPlay)
                    {
                        Configuration.Instance.SetTutorialState(eTutorialState.eMotoSelection);
                    }
                    SetState(eTutorialState.eMotoSelection);
                }
                else if (GetState() == eTutorialState.eMotoSelection)
                {
                    UiMotoSelection mto = FindObjectOfType<UiMotoSelection>();
                    mto.setInTutorial();
                }
            }
        }
    }

    /// <summary>
    /// Popup callback that ignores pValue: it removes the block, records eMotoSelection and then
    /// shows the coin hint on the bike screen.
    /// </summary>
    private void OnMotoSelectionEntry(bool pValue)
    {
        GuiManager.Instance.DestroyGui("UiBlockButtons");
        UiMotoSelection mto = FindObjectOfType<UiMotoSelection>();
        Configuration.Instance.SetTutorialState(eTutorialState.eMotoSelection);
        mto.ShownTutorialCoins();
    }

    private void OnCharacterSelectionEntry(bool pValue)
    {
        GuiManager.Instance.DestroyGui("UiBlockButtons");
        UiCharacterSelection mto = FindObjectOfType<UiCharacterSelection>();
        Configuration.Instance.SetTutorialState(eTutorialState.eCharacterSelection);
        // Tops up coins only when short, so a player who already holds enough keeps their balance
        // as it is.
        if (MyStore.Instance.FindCurrency(eCurrency.coin1).stock < _firstCharacterValue)
        {
            MyStore.Instance.GiveCoins(_firstCharacterValue, eCurrency.coin1);
        }
        mto.ShownTutorialCoins();
    }

    /// <summary>
    /// The state lives in Configuration rather than in this object, so every read goes through
    /// GetState.
    /// </summary>
    public void SetState(eTutorialState state)
    {
        Configuration.Instance.SetTutorialState(state);
    }

    private eTutorialState GetState()
    {
        return Configuration.Instance.GetTutorialState();
    }

    public void ShowPopup()
    {
       
    }

    /// <summary>
    /// Gives the player a Vespa and one random driver from the six listed, each only if none is
    /// owned yet, marks the demo race and controls as seen, then finishes the tutorial.
    /// </summary>
    public void SkipTutorial()
    {
        bool anyBikeBought = MyStore.Instance.GetAnyBikeBought();
        bool anyDriverBought = MyStore.Instance.GetAnyDriverBought();
        
        Configuration.Instance.GameMode.SetDemoRaceFinished();
        Configuration.Instance.SetTutorialControlsShowed();

        if (!anyBikeBought)
        {
            MyStore.Instance.FindCar(eBike.Vespa).stock = 1;
            Configuration.Instance.Bike.SetBike(eBike.Vespa);
        }
        if (!anyDriverBought)
        {
            eDriver[] availablesDrivers = {
                eDriver.DriverFemale1,
                eDriver.DriverFemale3,
                eDriver.DriverFemale4,
                eDriver.DriverMale1,
                eDriver.DriverMale5,
                eDriver.DriverMale6,
            };

            // Random.Range with int arguments excludes the upper bound, so the index is 0 to 5.
            int random = Random.Range(0, availablesDrivers.Length);
            Debug.Log("eDriver " + availablesDrivers[random]);
            MyStore.Instance.FindDriver(availablesDrivers[random]).stock = 1;
            Configuration.Instance.setDriverType(availablesDrivers[random]);
        }

        // The stock changes above are saved before the state is set to finished.
        MyStore.Instance.SaveStorage();
        SetState(eTutorialState.finished);
        GuiManager.Instance.SetSelections();
        FirebaseManager.Instance.Analytics.SendEvent("SkipTutorial");
        FirebaseManager.Instance.Analytics.SendEvent("EndTutorial");
        Destroy(this);
    }
}
