/*
 * Shows the daily gift popup. The caller passes the gift day, coin amount and an optional bike or
 * driver object through Init, and Start reads these fields once, so Init must run first. Start
 * shows either a bike or character icon or a coin sprite in the main panel, then adds one item to
 * each child of the items parent with its day, coins and claimed or current state. Pressing Escape
 * while this popup is the front GUI, or calling goBack, plays a sound and destroys the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiDailyGift : MonoBehaviour {

	// Private Inspector Variables
    [SerializeField]
    private Sprite[] _giftSprites;
    [SerializeField]
    private Image _giftImgCoins;
    [SerializeField]
    private Text _coinsText;
    [SerializeField]
    private Image _giftImgBike;
    [SerializeField]
    private GameObject _giftItemsParent;
    [SerializeField]
    private GameObject _giftItemPrefab;


	// Private Variables
    private eDailyGift _gift;
    private GameObject _bike;
    private GameObject _driver;
    private int _coins;
        

	// Functions

	// Start this instance.
	private void Start () {
        // When both a bike and a driver are given, the driver's character icon overwrites the bike
        // icon.
        Sprite bikeIcon = null;
        if (_bike != null)
        {
            bikeIcon = PrefabsList.Instance.GetBikeIcon(_bike.GetComponent<CarController>().BikeType);
        }
        if (_driver != null)
        {
            bikeIcon = PrefabsList.Instance.GetCharacterIcon(_driver.GetComponent<CarDriver>().DriverType);
        }
        // The large panel shows an icon only on day5 and only when a bike or driver exists. In
        // every other case it shows the coin sprite picked by the gift's enum value, plus the
        // formatted coin count.
        if (_gift == eDailyGift.day5 && (_bike != null || _driver != null))
        {
            _giftImgCoins.transform.parent.gameObject.SetActive(false);
            _giftImgBike.transform.parent.gameObject.SetActive(true);
            _giftImgBike.sprite = bikeIcon;
            _coinsText.text = string.Empty;
        }
        else
        {
            _giftImgCoins.transform.parent.gameObject.SetActive(true);
            _giftImgBike.transform.parent.gameObject.SetActive(false);
            _giftImgCoins.sprite = _giftSprites[(int)_gift];
            _coinsText.text = _coins.ToString("n0");
        }
        
        CreatGiftItems(_gift, bikeIcon);
	}

    /// <summary>
    /// Slot i follows the child order under _giftItemsParent. It is labelled day i+1, gets the
    /// coins for (eDailyGift)i, is current when i equals the gift's value and already given when i
    /// is lower. Example: for a gift whose value is 2, slot 2 is current and slots 0 and 1 are
    /// marked given.
    /// </summary>
    private void CreatGiftItems(eDailyGift gift, Sprite bike)
    {
        int i = 0;
        foreach (Transform id in _giftItemsParent.transform)
        {
            UiDailyGift_Item giftItem = Instantiate(_giftItemPrefab, id.position, Quaternion.identity, id).GetComponent<UiDailyGift_Item>();
            giftItem.gameObject.SetActive(true);

            Sprite spr;
            // Only the fifth slot (i == 4) can show the bike icon, and only when Start found one.
            // Every other slot uses _giftSprites[i], so the array needs at least as many entries
            // as there are children.
            bool isbike = i == 4 && bike != null;
            if (isbike)
            {
                spr = bike;    
            }
            else
            {
                spr = _giftSprites[i];  
            }

            giftItem.SetValues(i+1, DailyGiftManager.Instance.GetGiftCoins((eDailyGift)i), spr, ((int)gift == i), ((int)gift > i), isbike);

            i++;
        }
    }

    private void Update()
    {
        // Escape closes the popup only when GuiManager reports it as the front GUI, so a screen
        // stacked on top keeps the key.
        if (Input.GetKeyDown(KeyCode.Escape) && GuiManager.Instance.getIsFrontGui(gameObject))
        {
            goBack();
        }
    }

	/// <summary>
	/// Only stores the values. Start reads them once, so this must be called before Start runs.
	/// </summary>
	public void Init(eDailyGift gift, int coins, GameObject bike, GameObject driver){
        _gift = gift;
        _bike = bike;
        _driver = driver;
        _coins = coins;
    }


	// Go back.
	public void goBack()
	{
		UISoundController.Instance.playScrollSound ();
        Destroy(gameObject);
    }
}
