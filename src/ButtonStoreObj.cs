using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One shop entry: createButton fills it for a single product, and purchases or rewarded videos
/// then credit coins or lives and hand control back to the store.
/// </summary>
public class ButtonStoreObj : MonoBehaviour
{
	[SerializeField]
	private Text _text;
	[SerializeField]
	private Text _quantity;
	[SerializeField]
	private Text _price;
	[SerializeField]
	private Text _buy;
	[SerializeField]
	private Text _watch;
	[SerializeField]
	private Image _icon;
	[SerializeField]
	private Image _removeAdsIcon;
    [SerializeField]
    private Image _x2Icon;
	[SerializeField]
	private Sprite[] _iconList;
	[SerializeField]
	private GameObject _quantityContainer;
	[SerializeField]
	private Sprite _quantityYellow;
	[SerializeField]
	private Sprite _quantityRed;
	[SerializeField]
	private GameObject _offerNotice;
	[SerializeField]
	private GameObject _button;
	[SerializeField]
	private GameObject _buttonVideo;
	[SerializeField]
	private int _index;
	/// <summary>
	/// The store-wide Active flag works as a lock, so only one purchase or video runs at a time
	/// across all buttons.
	/// </summary>
	private eStoreId _itemType;
	private UiStore _uiStore;
	private bool _isStarterPack;
	private DateTime _finishTime;
	private DateTime _initTime;
	private int _coins;
	private bool _viewingVideoReward;



	public eStoreId ItemType
	{
		get
		{
			return _itemType;
		}
		set
		{
			_itemType = value;
		}
	}

	/// <summary>
	/// When no UiStore is in the scene, this does nothing.
	/// </summary>
	private void ActiveStore(bool active)
	{
		UiStore store = FindObjectOfType<UiStore>();
		if (store != null)
		{
			store.Active = active;
		}
	}

	/// <summary>
	/// With no UiStore present the store counts as active, so buttons still respond.
	/// </summary>
	private bool IsStoreActive()
	{
		bool isActive = true;
		UiStore store = FindObjectOfType<UiStore>();
		if (store != null)
		{
			isActive = store.Active;
		}
		return isActive;
	}

	private void RefreshStore()
	{
		UiStore store = FindObjectOfType<UiStore>();
		if (store != null)
		{
			store.Refresh();
		}
	}

	/// <summary>
	/// Every visibility flag is reset at the start, so a recycled button shows no state from its
	/// previous product.
	/// </summary>
	public void createButton(string pName, eStoreId pItemType, UiStore pUiStore, int pIndex)
	{
		_button.SetActive (true);
		_buttonVideo.SetActive (false);
		_offerNotice.SetActive (false);
		_isStarterPack = false;
		ItemType = pItemType;
		_quantityContainer.SetActive(ItemType != eStoreId.RemoveAds);
		// The yellow quantity frame is the default; starter packs switch it to red further down.
		_quantityContainer.GetComponent<Image>().sprite = _quantityYellow;
		_coins = PushiapManager.Instance.GetPackCoins(pItemType);
		if (ItemType != eStoreId.RemoveAds)
		{
            if (ItemType != eStoreId.MultiplicadorCoins)
            {
                // Sprites in _iconList are indexed by the enum value, so the list must follow the
                // eStoreId order.
                _icon.sprite = _iconList[(int)ItemType];
                _icon.gameObject.SetActive(true);
                _removeAdsIcon.gameObject.SetActive(false);
            }
            else
            {
                _icon.gameObject.SetActive(false);
                _removeAdsIcon.gameObject.SetActive(false);
                _x2Icon.gameObject.SetActive(true);
                // The x2 multiplier shows no count, so its quantity box is hidden even though the
                // earlier line turned it on.
                _quantityContainer.SetActive(false);
            }

        }
        else
		{
			_icon.gameObject.SetActive(false);
			_removeAdsIcon.gameObject.SetActive(true);
		}

		_buy.text = Language.LanguageSettings.GetString("txtBuy");
		ProductIAP product = MyStore.Instance.FindProduct(ItemType);
		switch (ItemType)
		{
			case eStoreId.PackRewarded:
				_text.text = Language.LanguageSettings.GetString("txtPackRewarded");
				_watch.text = Language.LanguageSettings.GetString("txtWatchRewarded");
				// The rewarded pack only ever shows the video button, and only when an ad is ready
				// to show.
				_button.SetActive(false);
				bool adAvailable = BxWrapper.Instance.IsRewardedAdAvailableToShow();
				if(adAvailable)
                {
					FirebaseManager.Instance.Analytics.SendEvent("Reward_Available");
					_buttonVideo.SetActive(true);
				}
				else
                {
					FirebaseManager.Instance.Analytics.SendEvent("Reward_Not_Available");
				}
				break;
			case eStoreId.PackCoins1:
				_text.text = Language.LanguageSettings.GetString("txtPackCoins1");
				_buy.text = Language.LanguageSettings.GetString("txtBuy");
				break;
			case eStoreId.PackCoins2:
				_text.text = Language.LanguageSettings.GetString("txtPackCoins2");
				_buy.text = Language.LanguageSettings.GetString("txtBuy");
				break;
			case eStoreId.PackCoins3:
				_text.text = Language.LanguageSettings.GetString("txtPackCoins3");
				_buy.text = Language.LanguageSettings.GetString("txtBuy");
				break;
			case eStoreId.PackCoins4:
				_text.text = Language.LanguageSettings.GetString("txtPackCoins4");
				_buy.text = Language.LanguageSettings.GetString("txtBuy");
				break;
			case eStoreId.StarterPack1:
				_text.text = Language.LanguageSettings.GetString("txtStarter1");
				_buy.text = Language.LanguageSettings.GetString("txtMoreInfo");
				break;
			case eStoreId.StarterPack2:
				_text.text = Language.LanguageSettings.GetString("txtStarter2");
				_buy.text = Language.LanguageSettings.GetString("txtMoreInfo");
				break;
			case eStoreId.RemoveAds:
				_text.text = Language.LanguageSettings.GetString("txtRemoveAds");
				_buy.text = Language.LanguageSettings.GetString("txtBuy");
				break;
			case eStoreId.Revives:
				_text.text = Language.LanguageSettings.GetString("txtRevivesItem");
				_buy.text = Language.LanguageSettings.GetString("txtBuy");
				break;
            case eStoreId.MultiplicadorCoins:
                _text.text = Language.LanguageSettings.GetString("txtCoinsx2Desc").ToUpper();
                _buy.text = Language.LanguageSettings.GetString("txtBuy");
                break;
            default:
				break;
		}
		if (ItemType == eStoreId.Revives)
		{
			_quantity.text = string.Format(Language.LanguageSettings.GetString("txtQuantityPackLives"), PushiapManager.Instance.GetRevivePackLives());
		}
		else
		{
			_quantity.text = _coins.ToString();
		}
		// The rewarded pack has no store product to price; every other type needs FindProduct to
		// return one, or this line throws.
		if (ItemType != eStoreId.PackRewarded)
		{
			_price.text = product.LocalizedPriceString;
		}
		else
		{
			_price.text = string.Empty;
		}
		_index = pIndex;
		if (ItemType == eStoreId.StarterPack1 || ItemType == eStoreId.StarterPack2)
		{
			_isStarterPack = true;
			_quantityContainer.GetComponent<Image>().sprite = _quantityRed;
			_finishTime = Configuration.Instance.Pushiap.GetStoreStarterPackLimitTime();
			_offerNotice.SetActive(true);
		}
		_uiStore = pUiStore;
	}

	private void Update()
	{
		if (_isStarterPack)
		{
			// A starter pack's quantity field shows the time left, not a coin count. Example: 1
			// day 3 h 20 min gives "1d 3h 20m ".
			TimeSpan remainingTime = (_finishTime - DateTime.Now);
			string _txt = string.Empty;
			if (remainingTime.Days > 0)
			{
				_txt = remainingTime.Days + "d " + remainingTime.Hours + "h " + remainingTime.Minutes + "m ";
			}
			else
			{
				_txt = remainingTime.Hours + "h " + remainingTime.Minutes + "m ";
			}
			// Once the limit has passed the label stays at zero instead of showing negative parts.
			if (remainingTime.TotalMinutes <= 0)
			{
				_txt = "0h 0m ";
			}
			_quantity.text = _txt;
		}
	}

	public void Buy()
	{
		// The store is locked here; the callbacks below unlock it when the purchase or ad
		// finishes.
		if (IsStoreActive())
		{
			ActiveStore(false);
			if (_isStarterPack)
			{
				GuiManager.Instance.AddGui("UiPushIap").GetComponent<UiPushIap>().SetPack(_itemType, new Action<bool>(PushStarterCallback), true);
			}
			else
			{
				_button.SetActive (false);
				MyStore.Instance.BuyIAPProduct(ItemType, new Action<bool>(buyCallback));
			}
			JPAnalyticsController.Instance.ButtonPress("Buy");
		}
	}

	public void WatchVideo()
	{
		if (IsStoreActive())
		{
			ActiveStore(false);
			// This flag lets the ad-closed handler tell this button's video apart from a late or
			// duplicate callback.
			_viewingVideoReward = true;
			_buttonVideo.SetActive (false);
			
			BxWrapper.Instance.ShowRewardedAd("ShowRewardedAd", onAdRewardedClosed);
			JPAnalyticsController.Instance.ButtonPress("WatchVideo");
		}
	}

	private void PushStarterCallback(bool p)
	{
		ActiveStore(true);
		if (p)
		{
			GuiManager.Instance.ChangeGui("UiMotoSelection");
		}
	}

	private void buyCallback(bool p)
	{
		// The store is unlocked before the outcome is checked, so it reopens on both success and
		// failure.
		ActiveStore(true);
		if (p)
		{
			_button.SetActive (true);
			if (ItemType == eStoreId.Revives)
			{
				// Revives are credited as lives, every other product as the pack's coin count.
				Configuration.Instance.Bike.SetLives(Configuration.Instance.Bike.GetLives() + PushiapManager.Instance.GetRevivePackLives());
			}
			else
			{
				MyStore.Instance.GiveCoins(_coins, eCurrency.coin1);
			}
			RefreshStore();
			GuiManager.Instance.AddGui("UiGenericPopUp").GetComponent<UIGenericPopUp>().SetProperties(ePopUpType.Notification, Language.LanguageSettings.GetString("txtBuySucces"), Language.LanguageSettings.GetString("txtBuyDescription"));
		}
		else
		{
			_button.SetActive (true);
			GuiManager.Instance.AddGui("UiGenericPopUp").GetComponent<UIGenericPopUp>().SetProperties(ePopUpType.Warning, Language.LanguageSettings.GetString("txtError"), Language.LanguageSettings.GetString("txtErrorDescription"));
		}
	}

	public void onAdRewardedClosed(bool value)
	{
		// A close without a pending video only unlocks the store and grants nothing, so a repeated
		// callback cannot pay out twice.
		if (_viewingVideoReward)
		{
			_viewingVideoReward = false;
			if (value)
			{
				MyStore.Instance.GiveCoins(_coins, eCurrency.coin1);
				GuiManager.Instance.AddGui("UiGenericPopUp").GetComponent<UIGenericPopUp>().SetProperties(ePopUpType.Notification, Language.LanguageSettings.GetString("txtPackRewarded"), Language.LanguageSettings.GetString("txtRewardedOK"), RewardedAdPopupCallback);
			}
			else
			{
				GuiManager.Instance.AddGui("UiGenericPopUp").GetComponent<UIGenericPopUp>().SetProperties(ePopUpType.Notification, Language.LanguageSettings.GetString("txtPackRewarded"), Language.LanguageSettings.GetString("txtRewardedError"), RewardedAdPopupCallback);
			}
		}
		else
		{
			ActiveStore(true);
		}
	}

	/// <summary>
	/// The store stays locked until the result popup is dismissed, and only then refreshes.
	/// </summary>
	public void RewardedAdPopupCallback(bool _bool)
	{
		ActiveStore(true);
		RefreshStore();
	}
}
