/*
 * Shows a popup for one store offer. The caller must call SetPack right after AddGui, because
 * Start, which Unity runs later, builds the layout from the pack stored there. The popup shows a
 * starter-pack body, a remove-ads body, a coin-multiplier body or a generic coin-pack body, with a
 * price, a coin count and a matching icon; the rewarded-ad pack shows a Watch button instead of
 * Buy. Purchases go through MyStore and ads through BxWrapper, and their callbacks grant coins,
 * show a generic popup and then destroy this gui, reporting _bought once to the caller. _active
 * blocks repeated taps while a purchase, ad or popup is pending.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UiPushIap : MonoBehaviour
{
	[SerializeField]
	private GameObject[] _PackIcons;

	[SerializeField]
	private Text _title;

	[SerializeField]
	private Text _textPrice;

	[SerializeField]
	private Text _textCoins;

	[SerializeField]
	private GameObject _bodyPushiap;

	[SerializeField]
	private GameObject _bodyStarterpack;

	[SerializeField]
	private GameObject _bodyRemoveAds;

	[SerializeField]
	private GameObject _bodyX2Coins;
	
	[SerializeField]
	private GameObject _buttonBuy;

	[SerializeField]
	private GameObject _buttonWatch;

	[SerializeField]
	private GameObject _itemRemoveAds;

	/// <summary>
	/// GetPlayerStatTypeCallback may replace this with PackCoins1 when the requested offer cannot
	/// be shown, so buying and pricing use the replaced value.
	/// </summary>
	private eStoreId _packType;

	/// <summary>
	/// This is filled only in the non-starter branch, and buyCallback and onAdRewardedClosed grant
	/// this amount.
	/// </summary>
	private int _coins;

	private bool _isStarterPack;

	private bool _videoReward;

	private Action<bool> _callback;

	/// <summary>
	/// This becomes true only after a successful store purchase; a rewarded ad leaves it false, so
	/// the caller's callback sees false in that case.
	/// </summary>
	private bool _bought;

	private bool _active = true;

	private void Start()
	{
		this._active = true;
		// Both buttons are hidden first; the layout step then turns Buy back on and, for the
		// rewarded pack, swaps it for Watch.
		_buttonBuy.SetActive(false);
		_buttonWatch.SetActive(false);
		GetPlayerStatTypeCallback();
	}
	
	private void GetPlayerStatTypeCallback()
	{
		this._bodyStarterpack.SetActive(false);
		this._bodyPushiap.SetActive(false);
        _bodyRemoveAds.SetActive(false);
        _bodyX2Coins.SetActive(false);
        _buttonBuy.SetActive(true);
        // _isStarterPack comes from SetPack; starter packs take their labels from
        // StarterPackLabels and skip the price, coin and icon setup below.
        if (this._isStarterPack)
		{
			this._bodyStarterpack.SetActive(true);
			this._bodyStarterpack.GetComponent<StarterPackLabels>().SetPack(this._packType);
			switch (this._packType)
			{
			case eStoreId.StarterPack1:
				this._title.text = global::Language.LanguageSettings.GetString("txtStarter1");
				break;
			case eStoreId.StarterPack2:
				this._title.text = global::Language.LanguageSettings.GetString("txtStarter2");
				break;
			}
		}
		else
		{
            bool removeAds = false;
            // When ads are already disabled, the remove-ads offer falls back to the first coin
            // pack.
            if (_packType == eStoreId.RemoveAds && !global::Configuration.Instance.GetAdsEnabled())
            {
                _packType = eStoreId.PackCoins1;
            }
            // The rewarded pack needs an ad that is ready right now; otherwise it falls back to
            // PackCoins1, and either way an analytics event records availability.
            if(_packType == eStoreId.PackRewarded)
            {
                bool show = global::BxWrapper.Instance.IsRewardedAdAvailableToShow();
                if (!show)
                {
                    _packType = eStoreId.PackCoins1;
                    FirebaseManager.Instance.Analytics.SendEvent("Reward_Not_Available");
                }
                else
                {
                    FirebaseManager.Instance.Analytics.SendEvent("Reward_Available");
                }
            }
			switch (this._packType)
			{
                case eStoreId.PackRewarded:
                    this._title.text = global::Language.LanguageSettings.GetString("txtPackRewarded");                    
                    _buttonBuy.SetActive(false);
                    _buttonWatch.SetActive(true);                    
                    break;
                case eStoreId.PackCoins1:
					this._title.text = global::Language.LanguageSettings.GetString("txtPackCoins1");
					break;
				case eStoreId.PackCoins2:
					this._title.text = global::Language.LanguageSettings.GetString("txtPackCoins2");
					break;
				case eStoreId.PackCoins3:
					this._title.text = global::Language.LanguageSettings.GetString("txtPackCoins3");
					break;
				case eStoreId.PackCoins4:
					this._title.text = global::Language.LanguageSettings.GetString("txtPackCoins4");
					break;
				case eStoreId.StarterPack1:
					this._title.text = global::Language.LanguageSettings.GetString("txtStarter1");
					break;
				case eStoreId.StarterPack2:
					this._title.text = global::Language.LanguageSettings.GetString("txtStarter2");
					break;
				// Only this case raises removeAds, which selects the remove-ads body further down.
				case eStoreId.RemoveAds:
					removeAds = true;
					this._title.text = string.Empty;
					break;
                case eStoreId.MultiplicadorCoins:
                    this._title.text = string.Empty;
                    break;
                default:
					this._title.text = string.Empty;
					break;
			}
			// The rewarded pack has no store price, so its price label is blanked and the
			// remove-ads item is hidden.
			if (this._packType != eStoreId.PackRewarded)
			{
				this._textPrice.text = global::MyStore.Instance.FindProduct(this._packType).LocalizedPriceString;
			}
			else
			{
				this._textPrice.text = string.Empty;
				_itemRemoveAds.SetActive(false);
			}

			// The coin count is read for the final pack type, after any fallback above.
			this._coins = global::PushiapManager.Instance.GetPackCoins(this._packType);
			this._textCoins.text = this._coins.ToString();
            bool multiplier = _packType == eStoreId.MultiplicadorCoins;
			this._bodyRemoveAds.SetActive(removeAds);
            this._bodyX2Coins.SetActive(multiplier);
            // At most one body shows: remove-ads, multiplier, or the generic coin-pack body when
            // neither applies.
            this._bodyPushiap.SetActive(!removeAds && !multiplier);
			foreach (GameObject gameObject in this._PackIcons)
			{
                // Icons are matched by GameObject name against the enum name; for example, an
                // object named "PackCoins2" is shown only for PackCoins2.
                gameObject.SetActive(gameObject.name == this._packType.ToString());
            }
		}
	}

    private void Update()
    {
        // Escape closes the popup only when it is the front gui, so a popup stacked above it
        // handles the key instead.
        if (Input.GetKeyDown(KeyCode.Escape) && GuiManager.Instance.getIsFrontGui(gameObject))
        {
            Close();
        }
    }

    /// <summary>
    /// _videoReward marks that the next ad-closed callback belongs to this popup; _active stays
    /// false until RewardedAdPopupCallback.
    /// </summary>
    public void WatchVideo()
    {
        if (_active)
        {
            _active = false;
            _videoReward = true;
            _buttonWatch.SetActive(false);
            global::BxWrapper.Instance.ShowRewardedAd("ShowRewardedAd", this.onAdRewardedClosed);
        }
    }

		public void Buy()
	{
		// Buy is hidden and _active cleared before the store call, so a second tap cannot start
		// another purchase.
		if (this._active)
		{
			this._active = false;
			this._buttonBuy.SetActive(false);
			global::UISoundController.Instance.playScrollSound();
			global::MyStore.Instance.BuyIAPProduct(this._packType, new Action<bool>(this.buyCallback));
		}
	}

	/// <summary>
	/// On success, a starter pack is granted through PushiapManager and a confirmation popup defers
	/// ConfirmCallback until it is dismissed; other packs grant _coins as coin1 and close at once.
	/// On failure, a warning popup is shown and ConfirmCallback later reports _bought as false.
	/// </summary>
	private void buyCallback(bool p)
	{
		if (p)
		{
			this._bought = true;
			if (this._isStarterPack)
			{
				Debug.Log("GiveStarterPack");
				global::PushiapManager.Instance.GiveStarterPack(this._packType);
                int coin1 = 0;
                int diamond = 0;
                // These numbers are only formatted into the confirmation text: 1 and 1 for
                // StarterPack1, 2 and 2 for any other starter pack.
                if (_packType == eStoreId.StarterPack1)
                {
                    coin1 = 1;
                    diamond = 1;
                }
                else
                {
                    coin1 = 2;
                    diamond = 2;
                }
				global::GuiManager.Instance.AddGui("UiGenericPopUp").GetComponent<global::UIGenericPopUp>().SetProperties(ePopUpType.Notification, Language.LanguageSettings.GetString("txtBuySucces"), string.Format(global::Language.LanguageSettings.GetString("txtBuyStarterConfirm"), coin1, diamond), this.ConfirmCallback);
			}
			else
			{
				global::MyStore.Instance.GiveCoins(this._coins, eCurrency.coin1);
				ConfirmCallback(this._bought);
			}
		}
		else
		{
			global::GuiManager.Instance.AddGui("UiGenericPopUp").GetComponent<global::UIGenericPopUp>().SetProperties(ePopUpType.Warning, global::Language.LanguageSettings.GetString("txtError"), global::Language.LanguageSettings.GetString("txtErrorDescription"), this.ConfirmCallback);
		}
	}

	/// <summary>
	/// The popup's own result p is ignored; the caller gets _bought, the callback is cleared so it
	/// runs at most once, and the gui is destroyed.
	/// </summary>
	private void ConfirmCallback(bool p)
	{
		this._active = true;
		if (this._callback != null)
		{
			this._callback(this._bought);
			this._callback = null;
		}
		global::GuiManager.Instance.DestroyGui(gameObject);
	}

	public void Close()
	{
		// Close does nothing while an action is pending; the gui is destroyed before the callback
		// runs, and clearing the callback keeps it from firing twice.
		if (this._active)
        {
            this._active = false;
            global::UISoundController.Instance.playScrollSound();
            global::GuiManager.Instance.DestroyGui(gameObject);
            if (this._callback != null)
            {
                this._callback(this._bought);
                this._callback = null;
            }
        }            
	}

	/// <summary>
	/// Any call with a starter pack sets _isStarterPack, which is never reset here. When fromBtn is
	/// false, Configuration records that the push was shown, with separate records for starter
	/// packs and other offers.
	/// </summary>
	public void SetPack(eStoreId pack, Action<bool> callback, bool fromBtn = false)
	{
		if (pack == eStoreId.StarterPack1 || pack == eStoreId.StarterPack2)
		{
			if (!fromBtn)
			{
				global::Configuration.Instance.Pushiap.SetStarterPackPushed();
			}
			this._isStarterPack = true;
		}
		else if (!fromBtn)
		{
			global::Configuration.Instance.Pushiap.SetPushIapShowed();
		}
		this._callback = callback;
		this._packType = pack;
	}

    /// <summary>
    /// This reacts only when WatchVideo started the ad. A completed ad grants _coins as coin1; both
    /// outcomes show a popup whose answer goes to RewardedAdPopupCallback.
    /// </summary>
    public void onAdRewardedClosed(bool value)
    {
        if (_videoReward)
        {
            _videoReward = false;
            if (value)
            {
                global::MyStore.Instance.GiveCoins(this._coins, eCurrency.coin1);
                global::GuiManager.Instance.AddGui("UiGenericPopUp").GetComponent<global::UIGenericPopUp>().SetProperties(ePopUpType.Notification, global::Language.LanguageSettings.GetString("txtPackRewarded"), global::Language.LanguageSettings.GetString("txtRewardedOK"), this.RewardedAdPopupCallback);                
            }
            else
            {
                global::GuiManager.Instance.AddGui("UiGenericPopUp").GetComponent<global::UIGenericPopUp>().SetProperties(ePopUpType.Notification, global::Language.LanguageSettings.GetString("txtPackRewarded"), global::Language.LanguageSettings.GetString("txtRewardedError"), this.RewardedAdPopupCallback);
            }
        }        
    }

    public void RewardedAdPopupCallback(bool value)
    {
        // _active is restored first, so the Close call below is not blocked by its own guard.
        _active = true;
        if (value)
        {
            Close();
        }
        else
        {            
            // When the popup is declined, the Watch button returns only if another ad is ready,
            // and availability is logged either way.
            bool show = global::BxWrapper.Instance.IsRewardedAdAvailableToShow();
            if (show)
            {
                _buttonWatch.SetActive(true);                
                FirebaseManager.Instance.Analytics.SendEvent("Reward_Available");
            }
            else
            {
                FirebaseManager.Instance.Analytics.SendEvent("Reward_Not_Available");
            }
        }
    }
}
