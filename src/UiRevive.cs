/*
 * Drives the revive offer: a countdown bar, the distance to the checkpoint, the score bonus, and
 * up to three ways to continue (spending a life, watching a rewarded ad or buying a lives pack).
 * The _active flag lets only one action run at a time. Buying or watching pauses the countdown,
 * and the follow-up popups re-enable the screen. Running out of time, Escape or Close ends the
 * game and removes the screen, while a successful revive removes the screen and calls the game's
 * revive.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UiRevive : MonoBehaviour
{
    [SerializeField]
    private GameObject _VideoButton;
    [SerializeField]
    private GameObject _ReviveLivesButton;
    [SerializeField]
    private GameObject _BuyLivesButton;
    [SerializeField]
    private Text _distance;
    [SerializeField]
    private Language.Components.StringLanguageSettings _reviveCost;
    [SerializeField]
    private Language.Components.StringLanguageSettings _reviveBonus;
    [SerializeField]
    private Language.Components.StringLanguageSettings _revivePackQuantity;
    [SerializeField]
    private Text _txtRevivesPrice;
    /// <summary>
    /// Run by Close after the screen is removed, if it has been set.
    /// </summary>
    private Action _callback;

    private float _timer;
    private float _totalTime;
    private bool _timerActive;
    [SerializeField]
    private Image _imageTimer;

    /// <summary>
    /// Guards every action. It is cleared when an action starts and set again only by the popup
    /// callbacks.
    /// </summary>
    private bool _active = true;

    // Use this for initialization
    void Start()
    {
        // Get Time
        InitTimer();

        // Get Distance
        float _distanceToCheckpoint = (Game.Instance.Checkpoint.Position - Game.Instance.getPlayerBike().transform.position.z) * 0.001f;
        // The distance is scaled by 0.001 and floored at 0.1. A gap of 1200 shows 1.2 Kmts, while
        // a gap of 50, or a negative one, shows 0.1.
        if (_distanceToCheckpoint < 0.1f)
            _distanceToCheckpoint = 0.1f;
        _distance.text = _distanceToCheckpoint.ToString("n1") + " Kmts";

        // Set Text
        _reviveBonus.SetAttribute((ScoresManager.Instance.BaseScoreMultiplierCheckpoint * (ScoresManager.Instance.Checkpoints + 1) * 100).ToString("n0"));
        // The bonus text above is the checkpoint multiplier times (checkpoints + 1) times 100; for
        // example, 0.5 with 2 checkpoints gives 150. Reviving with lives is priced at one life.
        _reviveCost.SetIdString("txtUseRevives", 1);
        _revivePackQuantity.SetIdString("txtQuantityPackLives", PushiapManager.Instance.GetRevivePackLives());
        _txtRevivesPrice.text = MyStore.Instance.FindProduct(eStoreId.Revives).LocalizedPriceString;

        // Set Buttons
        setButtons();

        _active = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (GuiManager.Instance.getIsFrontGui(gameObject))
            {
                Close();
            }
        }

        UpdateTimer();
    }

    private void InitTimer()
    {
        // Seconds come from a remote property, with Common.ReviveUiTime as the default. Setting
        // both values refills the bar completely.
        _timer = BxWrapper.Instance.GetIntProperty("ReviveUiTime", Common.ReviveUiTime);
        _totalTime = _timer;
        _timerActive = true;
    }

    private void UpdateTimer()
    {
        if (_timerActive)
        {
            _timer -= Time.deltaTime;
            // The bar fraction is time left over total time, so with 10 seconds total and 2.5
            // elapsed it is 0.75.
            _imageTimer.fillAmount = _timer / _totalTime;
            if (_timer < 0)
            {
                Close();
            }
        }
    }
    private void setButtons()
    {
        // With at least one life, only the lives button shows. Without lives, the video button
        // shows when rewarded revives are enabled and an ad is ready, and the buy button shows
        // when there is no video or it has been offered fewer than 5 times.
        bool lives = Configuration.Instance.Bike.GetLives() >= 1;
        bool store = Configuration.Instance.Pushiap.RevivesPushedTimes < 5;
        bool rewarded = Configuration.Instance.Pushiap.GetShowRewardedRevives();


        if (lives)
        {
            store = false;
            rewarded = false;
        }
        else
        {
            if (rewarded)
            {
                rewarded = BxWrapper.Instance.IsRewardedAdAvailableToShow();
                if (rewarded)
                {
                    Configuration.Instance.Pushiap.ResetReviveRewardedPlayedTimes();
                    FirebaseManager.Instance.Analytics.SendEvent("Reward_Available");
                }
                else
                {
                    FirebaseManager.Instance.Analytics.SendEvent("Reward_Not_Available");
                }
            }

            if (!rewarded)
                store = true;
        }

        // Every time the buy button is offered it counts toward the limit of 5 used above,
        // including the recount after a purchase.
        if (store)
            Configuration.Instance.Pushiap.RevivesPushedTimes++;

        _BuyLivesButton.SetActive(store);
        _ReviveLivesButton.SetActive(lives);
        _VideoButton.SetActive(rewarded);

        // When only one of the video or buy buttons remains, it is moved to x 0 so it sits
        // centered.
        if (!rewarded)
        {
            Vector3 PosInAnim = _BuyLivesButton.transform.localPosition;
            PosInAnim.x = 0;
            _BuyLivesButton.transform.localPosition = PosInAnim;
        }
        if (!store)
        {
            Vector3 PosInAnim = _VideoButton.transform.localPosition;
            PosInAnim.x = 0;
            _VideoButton.transform.localPosition = PosInAnim;
        }
    }

    public void GoBuyReviveLives()
    {
        if (_active)
        {
            _active = false;
            _ReviveLivesButton.SetActive(false);
            _BuyLivesButton.SetActive(false);
            _VideoButton.SetActive(false);
            // The countdown is paused during the purchase so UpdateTimer cannot close the screen
            // meanwhile.
            _timerActive = false;
            MyStore.Instance.BuyIAPProduct(eStoreId.Revives, buyCallback);
            JPAnalyticsController.Instance.ButtonPress("BuyReviveLives");
        }
    }

    private void buyCallback(bool p)
    {
        if (p)
        {
            // A successful purchase adds the pack's lives, so the recount below switches to the
            // lives button.
            Configuration.Instance.Bike.SetLives(Configuration.Instance.Bike.GetLives() + PushiapManager.Instance.GetRevivePackLives());
            GuiManager.Instance.AddGui("UiGenericPopUp").GetComponent<UIGenericPopUp>().SetProperties(ePopUpType.Notification, Language.LanguageSettings.GetString("txtBuySucces"),
            Language.LanguageSettings.GetString("txtBuyDescription"), popupCallback);
        }
        else
        {
            GuiManager.Instance.AddGui("UiGenericPopUp").GetComponent<UIGenericPopUp>().SetProperties(ePopUpType.Warning, Language.LanguageSettings.GetString("txtError"),
            Language.LanguageSettings.GetString("txtErrorDescription"), popupCallback);
        }

        // _active stays false here. It returns, together with a fresh full countdown, only when
        // the popup is dismissed.
        setButtons();
    }

    private void popupCallback(bool p)
    {
        _active = true;
        InitTimer();
    }

    public void GoReviveLives()
    {
        if (_active)
        {
            _active = false;
            _ReviveLivesButton.SetActive(false);
            _VideoButton.SetActive(false);
            // Spends one life. The timer needs no pause because Revive removes the screen straight
            // away.
            Configuration.Instance.Bike.SetLives(Configuration.Instance.Bike.GetLives() - 1);
            Revive();
            JPAnalyticsController.Instance.LevelRevive("Lives");
            JPAnalyticsController.Instance.ButtonPress("ReviveLives");
        }
    }

    public void GoReviveVideo()
    {
        if (_active)
        {
            _active = false;
            _ReviveLivesButton.SetActive(false);
            _VideoButton.SetActive(false);
            _timerActive = false;
            BxWrapper.Instance.ShowRewardedAd("revive", onAdRewardedClosed);
            JPAnalyticsController.Instance.LevelRevive("Video");
            JPAnalyticsController.Instance.ButtonPress("ReviveVideo");
        }
    }
    private void Revive()
    {
        GuiManager.Instance.DestroyGui(gameObject);
        Game.Instance.setRevive();
    }
    public void Close()
    {
        if (_active)
        {
            _active = false;
            Game.Instance.setGameState(eGameState.end);
            GuiManager.Instance.DestroyGui(gameObject);
            if (_callback != null)
                _callback();

            JPAnalyticsController.Instance.ButtonPress("closeRevive");
        }
    }

    public void onAdRewardedClosed(bool value)
    {
        if (value)
        {
            Revive();
        }
        else
        {
            // If the ad was not completed, the screen is re-enabled after this popup closes and
            // the countdown resumes where it stopped, whereas after a purchase it restarts.
            GuiManager.Instance.AddGui("UiGenericPopUp").GetComponent<UIGenericPopUp>().SetProperties(ePopUpType.Notification, Language.LanguageSettings.GetString("txtPackRewarded"),
            Language.LanguageSettings.GetString("txtRewardedError"), RewardedAdPopupCallback);
        }
    }

    public void RewardedAdPopupCallback(bool value)
    {
        _active = true;
        _timerActive = true;
    }
}
