/*
 * Offers a button that plays a rewarded video ad and, when the ad closes, grants coins and shows a
 * result popup. Start hides the video button when an ad is already being watched or none is
 * available, and fills the pack quantity label. WatchVideo sets a viewing flag that
 * onAdRewardedClosed checks, so only a close that follows a press is handled. The flag is cleared
 * before any coins are given.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonReward : MonoBehaviour
{
    [SerializeField]
    private Text _quantity;
    [SerializeField]
    private Text _textCoins;
    [SerializeField]
    private GameObject _buttonVideo;
    private int _coins;
    private bool _viewingVideoReward = false;
    private int _scoreCoins = 0;

    public void Start()
    {
        SetRewardButton();
        SetTexts();
    }

    private void Update()
    {
    }

    private void SetRewardButton()
    {
        bool available = !_viewingVideoReward && BxWrapper.Instance.IsRewardedAdAvailableToShow();
        _buttonVideo.SetActive(available);
    }

    private void SetTexts()
    {
        _quantity.text = PushiapManager.Instance.GetPackCoins(eStoreId.PackRewarded).ToString();
    }

    public void WatchVideo()
    {
        _viewingVideoReward = true;
        // The flag is set and the button hidden before the ad is shown, which blocks a second
        // press while the ad runs.
        _buttonVideo.SetActive(false);
        BxWrapper.Instance.ShowRewardedAd("ShowRewardedAd", new OnRewardedAdClosedDelegate(onAdRewardedClosed));
        FirebaseManager.Instance.Analytics.SendEvent("ui_rewarded_pressed");
        JPAnalyticsController.Instance.ButtonPress("WatchVideo");
    }

    public void onAdRewardedClosed(bool value)
    {
        if (_viewingVideoReward)
        {
            _viewingVideoReward = false;
            // The amount is read when the ad closes, not when the button was pressed, and it is
            // read whether or not coins are granted.
            _coins = BxWrapper.Instance.GetIntProperty("reward", 200);
            // A true value grants the coins, refreshes the coin label and shows the success text;
            // false shows the error text and grants nothing.
            if (value)
            {
                MyStore.Instance.GiveCoins(_coins, eCurrency.coin1);
                RefreshTextCoins();
                GuiManager.Instance.AddGui("UiGenericPopUp").GetComponent<UIGenericPopUp>().SetProperties(ePopUpType.Notification, Language.LanguageSettings.GetString("txtPackRewarded"), Language.LanguageSettings.GetString("txtRewardedOK"), RewardedAdPopupCallback);
            }
            else
            {
                GuiManager.Instance.AddGui("UiGenericPopUp").GetComponent<UIGenericPopUp>().SetProperties(ePopUpType.Notification, Language.LanguageSettings.GetString("txtPackRewarded"), Language.LanguageSettings.GetString("txtRewardedError"), RewardedAdPopupCallback);
            }
        }
    }
    public void RewardedAdPopupCallback(bool _bool)
    {
    }

    public void RefreshTextCoins()
    {
        // Formats the coin1 stock with group separators, so 12345 shows as "12,345" under an
        // English culture.
        _textCoins.text = MyStore.Instance.FindCurrency(eCurrency.coin1).stock.ToString("n0");
    }
}
