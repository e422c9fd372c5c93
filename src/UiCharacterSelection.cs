/*
 * Runs the rider-selection menu. At Start it spawns one hidden 3D model for every driver in a
 * fixed male-then-female list. It adds one icon button per driver to the male or female snap
 * scroller and centres on the last-viewed driver. instantiateCharacter shows a chosen driver: it
 * activates that model, saves it as last viewed, and sets the price display and buttons from the
 * store entry. A per-frame coroutine slides the shown model on screen and pushes the others off.
 * Each exit path also starts a sweep coroutine and plays an exit animation before switching GUI.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.UI.Extensions;
using Language.Components;

public class UiCharacterSelection : MonoBehaviour
{
    [SerializeField]
    private HorizontalScrollSnap _hspMale;
    [SerializeField]
    private HorizontalScrollSnap _hspFemale;
    [SerializeField]
    private GameObject _btnPrefab;

    [SerializeField]
    private Text _textCoins;
    [SerializeField]
    private GameObject _btnPlay;
    [SerializeField]
    private GameObject _btnBack;

    [SerializeField]
    private GameObject _btnMoto;
    [SerializeField]
    private GameObject _btnBuy;
    [SerializeField]
    private GameObject _btnStore;
    [SerializeField]
    private GameObject _priceCoins;
    [SerializeField]
    private GameObject _priceCash;
    [SerializeField]
    private Text _textPrice;
    [SerializeField]
    private Text _textPriceCash;

    private bool _isIap;

    [SerializeField]
    private GameObject _btnGet;
    [SerializeField]
    private StringLanguageSettings _txtGetDriver;

    [SerializeField]
    private bool _canDrag = false;

    /// <summary>
    /// Models spawned by instantiateCharacterList, in the same order as drivers; getCharacter and
    /// GetIsMale search it linearly, and OnDestroy destroys every entry.
    /// </summary>
    private List<GameObject> _characterList;
    /// <summary>
    /// Driver currently shown, read by every purchase and refresh path; Start seeds it from
    /// LastDriverViewed and instantiateCharacter replaces it.
    /// </summary>
    private eDriver _selectedCharacterType;
    /// <summary>
    /// Stays null until instantiateCharacter runs; dragDriver rotates this model.
    /// </summary>
    private GameObject _selectedCharacter;
    /// <summary>
    /// Page of the last-viewed driver inside each scroller, found by fillScroll; centerPage and the
    /// Select methods centre on these stored pages.
    /// </summary>
    private int startIndexMale = 0;
    private int startIndexFemale = 0;

    DragMouseOrbit _dragMouseOrbit;

    List<sCharacterImage> _listImage;

    Camera cam;
    float _aspect;
    Animator _animator;
    bool _inTutorial;

    public bool soundInitialized;

    /// <summary>
    /// Set by fillScroll to the gender of the last-viewed driver; if that driver is in neither list
    /// it keeps true and the male scroller is shown.
    /// </summary>
    private bool _selectedIsMale = true;

    /// <summary>
    /// Master order of all drivers: it fixes spawn order and, split by gender, the page order
    /// inside each scroller.
    /// </summary>
    List<eDriver> drivers = new List<eDriver>();

    /// <summary>
    /// Parking spot left of the camera: models spawn here hidden and are sent back here when not
    /// selected.
    /// </summary>
    Vector3 _offScreenPosition = new Vector3(-10, 0, -2.5f);
    Vector3 _onScreenPosition = new Vector3(-0.1f, -0.2f, -2.5f);
    Vector3 _onScreenRotation = new Vector3(0, 180, 0);

    /// <summary>
    /// Vector3.zero means no drag in progress, so the next dragDriver event only records the press
    /// point.
    /// </summary>
    Vector3 _lastPosition = Vector3.zero;

    public HorizontalScrollSnap HspMale
    {
        get { return _hspMale; }
    }

    public HorizontalScrollSnap HspFemale
    {
        get { return _hspFemale; }
    }

    private void Start()
    {
        GameMessenger.AddListener(GameMessageType.give_dailygift, OnDailyGift);

        // Back is hidden until the tutorial is finished; Update also ignores Escape while
        // _inTutorial is set.
        _inTutorial = Configuration.Instance.GetTutorialState() != MenuTutorial.eTutorialState.finished;
        _btnBack.SetActive(!_inTutorial);

        _animator = GetComponent<Animator>();

        _listImage = PrefabsList.Instance.GetCharacterIcons();
       
        _selectedCharacterType = Configuration.Instance.LastDriverViewed;

        // The list must exist before instantiateCharacterList fills it, and drivers must be filled
        // before fillScroll reads it, hence this order.
        _characterList = new List<GameObject>();

        instantiateCharacterList();
        _dragMouseOrbit = FindObjectOfType<DragMouseOrbit>();
        fillScroll();

        // _selectedIsMale was just decided by fillScroll from the last-viewed driver.
        if (_selectedIsMale)
            SelectMaleDrivers();
        else
            SelectFemaleDrivers();

        // Centres again a tenth of a second later; Invoke finds the method by its string name, so
        // renaming centerPage silently breaks this call.
        Invoke("centerPage", .1f);

        // fillScroll has already cloned the template, so the template itself can be hidden.
        _btnPrefab.SetActive(false);

        RefreshTextCoins();

        StartCoroutine(iMoveCharacter());

        cam = FindObjectOfType<Camera>();
        _aspect = cam.aspect;

        // Camera height grows with distance from 16:9: for a 4:3 screen (aspect 1.333), newY =
        // 0.437 / 2 ≈ 0.218, giving y ≈ 1.518; at 16:9 newY is nearly 0.
        float newY = (Mathf.Abs(_aspect - 1.77f)) / 2;

        cam.transform.localPosition = new Vector3(cam.transform.localPosition.x, 1.3f + newY, cam.transform.localPosition.z);
    }

    /// <summary>
    /// Loops until the object is destroyed, easing every model, hidden or not, toward a point 5
    /// units past the parking spot. Exit paths start it next to animAndChangeGui; iMoveCharacter
    /// keeps running, so both act on the same transforms each frame.
    /// </summary>
    private IEnumerator iMoveCharacterBack()
    {
        while (true)
        {
            yield return null;
           
            foreach(GameObject o in _characterList)
            {
                // Lerp by a fraction of deltaTime is exponential easing: at 60 fps each frame
                // covers about 3.3% of the distance left.
                o.transform.position = Vector3.Lerp(o.transform.position, _offScreenPosition - new Vector3(5, 0, 0), 2 * Time.deltaTime);
                o.transform.eulerAngles = Vector3.Lerp(o.transform.eulerAngles, _onScreenRotation, 4 * Time.deltaTime);
            }            
        }      
    }

    /// <summary>
    /// Loops for the object's lifetime. Each frame it eases the selected active model to the
    /// on-screen point. Every other active model eases back to the parking spot and is hidden once
    /// close.
    /// </summary>
    private IEnumerator iMoveCharacter()
    {
        while (true)
        {
            yield return null;
            foreach (GameObject o in _characterList)
            {
                if (o.activeSelf)
                {
                    if (o == _selectedCharacter)
                    {
                        // Only position is eased here, so the yaw set by dragDriver stays.
                        o.transform.position = Vector3.Lerp(o.transform.position, _onScreenPosition, 4 * Time.deltaTime);
                    }
                    else
                    {
                        o.transform.position = Vector3.Lerp(o.transform.position, _offScreenPosition, 4 * Time.deltaTime);
                        o.transform.eulerAngles = Vector3.Lerp(o.transform.eulerAngles, _onScreenRotation, 4 * Time.deltaTime);

                        // Parking x is −10, so a model is hidden once x < −8; the Lerp only
                        // approaches −10, so a margin is needed for the test ever to pass.
                        if (o.transform.position.x < _offScreenPosition.x + 2)
                        {
                            o.SetActive(false);
                        }
                    }
                }
            }
        }

    }

    /// <summary>
    /// Plays the animator state for the male scroller and centres on the stored page, not on the
    /// current selection.
    /// </summary>
    public void SelectMaleDrivers()
    {
        _animator.Play("SelectMale");
        HspMale.centerPage(startIndexMale);
    }

    public void SelectFemaleDrivers()
    {
        _animator.Play("SelectFemale");
        HspFemale.centerPage(startIndexFemale);
    }

    /// <summary>
    /// Fills drivers in a fixed order and spawns one model per entry at the parking spot, facing
    /// the camera and scaled by n.
    /// </summary>
    private void instantiateCharacterList()
    {
        drivers.Add(eDriver.DriverMale1);
        drivers.Add(eDriver.DriverMale2);
        drivers.Add(eDriver.DriverMale3);
        drivers.Add(eDriver.DriverMaleBadBunny);
        drivers.Add(eDriver.DriverMaleAstronaut);
        drivers.Add(eDriver.DriverMale4);
        drivers.Add(eDriver.DriverMale5);
        drivers.Add(eDriver.DriverMale6);
        drivers.Add(eDriver.DriverMale7);
        drivers.Add(eDriver.DriverMale8);
        drivers.Add(eDriver.DriverMale9);
        drivers.Add(eDriver.DriverMale10);
        drivers.Add(eDriver.DriverMale11);
        drivers.Add(eDriver.DriverMale12);
        drivers.Add(eDriver.DriverMale13);
        drivers.Add(eDriver.DriverMale14);
        drivers.Add(eDriver.DriverMale15);

        drivers.Add(eDriver.DriverFemale1);
        drivers.Add(eDriver.DriverFemale2);
        drivers.Add(eDriver.DriverFemale3);
        drivers.Add(eDriver.DriverFemaleAzuka);
        drivers.Add(eDriver.DriverFemale4);
        drivers.Add(eDriver.DriverFemale5);
        drivers.Add(eDriver.DriverFemale6);
        drivers.Add(eDriver.DriverFemale7);
        drivers.Add(eDriver.DriverFemale8);
        drivers.Add(eDriver.DriverFemale9);
        drivers.Add(eDriver.DriverFemale10);
        drivers.Add(eDriver.DriverFemale11);
        drivers.Add(eDriver.DriverFemale12);
        drivers.Add(eDriver.DriverFemale13);
        drivers.Add(eDriver.DriverFemale14);
        drivers.Add(eDriver.DriverFemale15);

        cam = FindObjectOfType<Camera>();
        _aspect = cam.aspect;
        // Scale n = (1.75 − aspect) / 10 + 1: at 16:9 (1.778) n ≈ 0.997, at 4:3 (1.333) n ≈ 1.042,
        // so narrower screens get slightly larger models.
        float n = (1.75f - _aspect) / 10 + 1;
        
        for (int i = 0; i < drivers.Count; i++)
        {
            GameObject go = Instantiate(PrefabsList.Instance.getDriver(drivers[i]), _offScreenPosition, Quaternion.Euler(_onScreenRotation));            
            go.transform.eulerAngles = _onScreenRotation;
            go.transform.localScale = Vector3.one * n;
            // All models start hidden; getCharacter shows one on demand and iMoveCharacter hides
            // it again.
            go.SetActive(false);
            _characterList.Add(go);
        }
    }

    /// <summary>
    /// Returns the first model whose CarDriver.DriverType matches and activates it as a side
    /// effect; returns null when none match.
    /// </summary>
    GameObject getCharacter(eDriver pType)
    {
        GameObject go = null;

        foreach (GameObject o in _characterList)
        {
            if (o.GetComponent<CarDriver>().DriverType == pType)
            {
                go = o;
                go.SetActive(true);
                return go;
            }
        }

        return go;
    }

    /// <summary>
    /// Reads IsMale from the first model of that type; a type with no model yields false, so
    /// fillScroll puts it in the female scroller.
    /// </summary>
    bool GetIsMale(eDriver mDriver)
    {
        bool result = false;
        foreach (GameObject o in _characterList)
        {
            if (o.GetComponent<CarDriver>().DriverType == mDriver)
            {
                if (o.GetComponent<CarDriver>().IsMale)
                {
                    result = true;
                }
               
                break;
            }
        }

        return result;
    }

    /// <summary>
    /// Clones one button per driver into the male or female scroller, each with its own running
    /// page index. For example DriverMaleBadBunny, the fourth male entry, gets male page 3, and
    /// DriverFemale1 gets female page 0. On the last-viewed driver it stores that page, flattens
    /// the other scroller to zero height and records the gender.
    /// </summary>
    void fillScroll()
    {
        // Declared outside the loop, so a driver with no matching icon reuses the previous
        // driver's sprite, or null for the first.
        Sprite _spriteAux = null;
        int idxM = 0;
        int idxF = 0;

        for (int i = 0; i < drivers.Count; i++)
        {
            GameObject go = Instantiate(_btnPrefab) as GameObject;

            eDriver _type = drivers[i];

            foreach (sCharacterImage o in PrefabsList.Instance.GetCharacterIcons())
            {
                if (o.type == _type)
                {
                    _spriteAux = o.image;
                    break;
                }
            }

            if (GetIsMale(_type))
            {
                go.GetComponent<ButtonCharacter>().createButton(_type, HspMale, idxM, _spriteAux);
                HspMale.AddChild(go);

                
                if (_type == _selectedCharacterType)
                {
                    startIndexMale = idxM;

                    HspFemale.gameObject.transform.localScale = new Vector3(1, 0, 1);
                    _selectedIsMale = true;
                }

                idxM++;
                
            }
            else
            {
                go.GetComponent<ButtonCharacter>().createButton(_type, HspFemale, idxF, _spriteAux);
                HspFemale.AddChild(go);
                
                
                if (_type == _selectedCharacterType)
                {
                    startIndexFemale = idxF;
                    HspMale.gameObject.transform.localScale = new Vector3(1, 0, 1);
                    _selectedIsMale = false;
                }

                idxF++;     
            }
        }
    }

    void centerPage()
    {
        if (_selectedIsMale)
        {
            _hspMale.centerPage(startIndexMale);
        }
        else
        {
            _hspFemale.centerPage(startIndexFemale);
        }
    }

    /// <summary>
    /// Shows a driver: activates its model, saves it as last viewed and fills the price and button
    /// state from its store entry.
    /// </summary>
    public void instantiateCharacter(eDriver pChar)
    {
        _selectedCharacterType = pChar;

        _selectedCharacter = getCharacter(pChar);        

        // Saving here makes the next Start reopen on this driver even if it was never bought or
        // played.
        Configuration.Instance.LastDriverViewed = _selectedCharacterType;

        _selectedCharacter.GetComponent<CarDriver>().setMenuFocus();

        ProductDriver driverTicket = MyStore.Instance.FindDriver(_selectedCharacterType);

        if (driverTicket == null)
        {
            Debug.Log("driverTicket Null");
        }

        // A driver counts as owned when its store stock is above zero.
        bool buyed = driverTicket.stock > 0;

        RefreshButtons(buyed);

        // IAP-priced drivers show the store's localized price string; coin-priced drivers show the
        // raw quantity.
        if (driverTicket.Price.Currency == eCurrency.IapCash)
        {
            _priceCoins.SetActive(false);
            _priceCash.SetActive(true);

            eStoreId storeId = driverTicket.Price.StoreId;

            ProductIAP product = MyStore.Instance.FindProduct(storeId);

            _textPriceCash.text = product.LocalizedPriceString;

        }
        else
        {
            _priceCoins.SetActive(true);
            _priceCash.SetActive(false);

            _textPrice.text = driverTicket.Price.Quantity.ToString();
        }

    }

    /// <summary>
    /// The models were instantiated without a parent, so they are scene roots and outlive this GUI
    /// unless destroyed here.
    /// </summary>
    void OnDestroy()
    {
        GameMessenger.RemoveListener(GameMessageType.give_dailygift, OnDailyGift);
        for (int i = 0; i < _characterList.Count; i++)
        {
            Destroy(_characterList[i]);
        }
    }

    void Update()
    {
        // Escape acts as Back only when this GUI is frontmost and the tutorial is over.
        if( Input.GetKeyDown(KeyCode.Escape) && GuiManager.Instance.getIsFrontGui(this.gameObject) && !_inTutorial )
        {
            goBack();
        }
    }

    /// <summary>
    /// Plays exit, waits half the length reported for layer 0's current state, then switches GUI; a
    /// 1 s state switches after about 0.5 s.
    /// </summary>
    IEnumerator animAndChangeGui(string _targetGui)
    {
        _animator.Play("exit");

        float _time = _animator.GetCurrentAnimatorStateInfo(0).length / 2;

        while (_time > 0)
        {
            _time -= Time.deltaTime;

            yield return null;
        }

        GuiManager.Instance.ChangeGui(_targetGui);
    }


    /// <summary>
    /// Moves the garage backdrop left twice (goMoto moves it once), then sweeps models away and
    /// returns to UiPlay.
    /// </summary>
    public void goBack()
    {
        UISoundController.Instance.playButtonSound();

        GarageBackground _garage = FindObjectOfType<GarageBackground>();
        if (_garage)
        {
            _garage.moveLeft();
            _garage.moveLeft();
        }

        StartCoroutine(iMoveCharacterBack());
        StartCoroutine(animAndChangeGui("UiPlay"));
        JPAnalyticsController.Instance.ButtonPress("goBack");
    }

    public void goMoto()
    {
        UISoundController.Instance.playButtonSound();

        GarageBackground _garage = FindObjectOfType<GarageBackground>();
        if (_garage)
        {
            _garage.moveLeft();
        }

        StartCoroutine(iMoveCharacterBack());
        StartCoroutine(animAndChangeGui("UiMotoSelection"));
        JPAnalyticsController.Instance.ButtonPress("goMoto");

    }

    public void goNext()
    {
        UISoundController.Instance.playButtonSound();

        GarageBackground _garage = FindObjectOfType<GarageBackground>();
        if (_garage)
        {
            _garage.moveRight();
        }

        // Marks that a driver has been chosen; goModeSelection sets the same key.
        PlayerPrefs.SetInt("CharacterSelected", 1);

        // Browsing only changes LastDriverViewed; the active driver is set here and in the
        // purchase callbacks.
        Configuration.Instance.setDriverType(_selectedCharacterType);

        StartCoroutine(iMoveCharacterBack());
        StartCoroutine(animAndChangeGui(Configuration.Instance.GetUiModeSelectionName()));
        JPAnalyticsController.Instance.ButtonPress("goNext");
    }
    /// <summary>
    /// Asks for confirmation before spending a free-driver credit; GetDriverConfirm does the grant.
    /// </summary>
    public void goGetFreeDriver()
    {
        UISoundController.Instance.playButtonSound();

        GuiManager.Instance.AddGui("UiGenericPopUp").GetComponent<UIGenericPopUp>()
        .SetProperties(ePopUpType.Desition, Language.LanguageSettings.GetString("txtUnlock"), Language.LanguageSettings.GetString("txtAreYouSure"), GetDriverConfirm);
        JPAnalyticsController.Instance.ButtonPress("GetFreeDriver" + _selectedCharacterType.ToString());
    }

    private void GetDriverConfirm(bool confirm)
    {
        if (confirm)
        {
            MyStore.Instance.GiveDriver(_selectedCharacterType);
            // Decrements the credit count after granting, so RefreshButtons then shows the new
            // count on the Get label.
            Configuration.Instance.Bike.SetFreeDrivers(Configuration.Instance.Bike.GetFreeDrivers() - 1);
            RefreshButtons(confirm);
        }
    }


    /// <summary>
    /// Acts only when the driver is not owned, but logs the press either way. IAP drivers need a
    /// connection. Coin drivers get a confirmation popup showing the price with group separators,
    /// such as 15,000.
    /// </summary>
    public void goBuyDriver()
    {       
        UISoundController.Instance.playButtonSound();

        ProductDriver driver = MyStore.Instance.FindDriver(_selectedCharacterType);

        if (driver.stock == 0)
        {
            if (driver.Price.Currency == eCurrency.IapCash)
            {
                if (Configuration.Instance.GetInternetConnectionAvailable())
                {
                    eStoreId storeId = driver.Price.StoreId;
                    // Hides Buy so the purchase can't be started twice; buyCallback shows it again
                    // on failure.
                    _btnBuy.SetActive(false);

                    MyStore.Instance.BuyIAPProduct(storeId, buyCallback);
                }
                else
                {
                    GuiManager.Instance.AddGui("UiGenericPopUp").GetComponent<UIGenericPopUp>()
                                 .SetProperties(ePopUpType.Warning, Language.LanguageSettings.GetString("txtNoInternetTitle"), Language.LanguageSettings.GetString ("txtConectionLost"), delegate (bool a) { return; });
                }
            }
            else
            {
                GuiManager.Instance.AddGui("UiGenericPopUp").GetComponent<UIGenericPopUp>()
                    .SetProperties(ePopUpType.Desition, Language.LanguageSettings.GetString("txtUnlock") + " " + driver.description, Language.LanguageSettings.GetString("txtPrice") + " " + driver.Price.Quantity.ToString("n0") + "\n" + Language.LanguageSettings.GetString("txtAreYouSure"), goBuyDriverConfirm);
            }
        }

        JPAnalyticsController.Instance.ButtonPress("BuyDriver" + _selectedCharacterType.ToString());
    }

    /// <summary>
    /// On success it grants the driver, makes it active, queues the tutorial popup when in
    /// tutorial, and shows the success popup. On failure it brings Buy back.
    /// </summary>
    private void buyCallback(bool p)
    {
        if (p)
        {
            ProductDriver driver = MyStore.Instance.FindDriver(_selectedCharacterType);
            MyStore.Instance.GiveDriver(_selectedCharacterType);

            Configuration.Instance.setDriverType(_selectedCharacterType);

            if (_inTutorial)
            {
                if (!Configuration.Instance.OpenFromDynamicLink)
                {
                    GuiManager.Instance.AddGui("UiGenericPopUp").GetComponent<UIGenericPopUp>()
                        .SetProperties(ePopUpType.Notification, Language.LanguageSettings.GetString("txtTutorialTitle"), Language.LanguageSettings.GetString("txtTutorialCanPlay"), goModeSelection);
                }
                else
                {
                    GuiManager.Instance.AddGui("UiGenericPopUp").GetComponent<UIGenericPopUp>()
                        .SetProperties(ePopUpType.Notification, Language.LanguageSettings.GetString("txtTutorialTitle"), Language.LanguageSettings.GetString("txtTutorialCanPlayFacebook"), goLoginFacebook);
                }
            }

            RefreshTextCoins();

            GuiManager.Instance.AddGui("UiGenericPopUp").GetComponent<UIGenericPopUp>()
                   .SetProperties(ePopUpType.Notification, Language.LanguageSettings.GetString("txtBuySucces"), Language.LanguageSettings.GetString("txtBuyDescription"), null);

            RefreshButtons(p);
        }
        else
        {
            _btnBuy.SetActive(true);

            GuiManager.Instance.AddGui("UiGenericPopUp").GetComponent<UIGenericPopUp>()
                      .SetProperties(ePopUpType.Warning, Language.LanguageSettings.GetString("txtError"), Language.LanguageSettings.GetString("txtErrorDescription"), null);
        }
    }

    /// <summary>
    /// Spends the driver's listed price in its listed currency; the store reports the outcome to
    /// goBuyDriverCallback.
    /// </summary>
    void goBuyDriverConfirm(bool _confirm)
	{
		if (_confirm)
		{
			ProductDriver _driver = MyStore.Instance.FindDriver( _selectedCharacterType );

			MyStore.Instance.BuyDriver( _selectedCharacterType, _driver.Price.Quantity, _driver.Price.Currency, goBuyDriverCallback );
		}
	}

    /// <summary>
    /// On success it commits the driver. Outside the tutorial it floats the negative price over
    /// Buy, for example −500. In the tutorial it shows the tutorial popup instead. Any failure is
    /// reported as too few coins, with an offer to open the store.
    /// </summary>
    private void goBuyDriverCallback(AlbeTix.Store.TransactionVirtual transaction, bool success)
    {
        if (success)
        {

            ProductDriver _driver = MyStore.Instance.FindDriver(_selectedCharacterType);

            Configuration.Instance.setDriverType(_selectedCharacterType);
            if (!_inTutorial)
            {
                FindObjectOfType<UiCoinPool>().ShowCoins(-MyStore.Instance.FindDriver(_selectedCharacterType).Price.Quantity, _btnBuy.gameObject.transform.position);
            }
            else
            {
                if (!Configuration.Instance.OpenFromDynamicLink)
                {
                    GuiManager.Instance.AddGui("UiGenericPopUp").GetComponent<UIGenericPopUp>()
                        .SetProperties(ePopUpType.Notification, Language.LanguageSettings.GetString("txtTutorialTitle"), Language.LanguageSettings.GetString("txtTutorialCanPlay"), goModeSelection);
                }
                else
                {
                    GuiManager.Instance.AddGui("UiGenericPopUp").GetComponent<UIGenericPopUp>()
                        .SetProperties(ePopUpType.Notification, Language.LanguageSettings.GetString("txtTutorialTitle"), Language.LanguageSettings.GetString("txtTutorialCanPlayFacebook"), goLoginFacebook);
                }
            }


            RefreshTextCoins();
            RefreshButtons(success);

            // Logs the coin spend with the driver name as item and the price as value.
            FirebaseManager.Instance.Analytics.SendEvent("spend_virtual_currency", "item_name", _selectedCharacterType.ToString(), "virtual_currency_name", "coin1" , "value", _driver.Price.Quantity);

        }
        else
        {
            GuiManager.Instance.AddGui("UiGenericPopUp").GetComponent<UIGenericPopUp>()
            .SetProperties(ePopUpType.Desition, Language.LanguageSettings.GetString("txtInsufficientCoins"), Language.LanguageSettings.GetString("txtNotEnought") + "\n" + Language.LanguageSettings.GetString("txtGoStore"), NotEnoughtCallback);
        }
    }

    private void NotEnoughtCallback(bool p)
    {
        if(p)
        {
            goStore();
        }
    }

    /// <summary>
    /// Sets button visibility. Owned shows Play and Moto. Not owned shows Get when free credits
    /// remain and the driver is coin-priced, otherwise Buy. For example 1 credit with a coin driver
    /// gives Get, 1 credit with an IAP driver gives Buy, and 0 credits give Buy. Buy and Get are
    /// never shown together.
    /// </summary>
    void RefreshButtons(bool buyed)
    {
        bool _iapDriver = MyStore.Instance.FindDriver(_selectedCharacterType).Price.Currency == eCurrency.IapCash;

        bool _useGameDrivers = Configuration.Instance.Bike.GetFreeDrivers() > 0;

        _btnPlay.SetActive(buyed);
        _btnMoto.SetActive(buyed);
        _btnBuy.SetActive(!buyed && (!_useGameDrivers || _iapDriver));
        _btnGet.SetActive(!buyed && _useGameDrivers && !_iapDriver);

        // The Get label shows the remaining free-driver credits.
        _txtGetDriver.SetAttribute(Configuration.Instance.Bike.GetFreeDrivers());

    }

    /// <summary>
    /// Forces the unowned button state whatever the current stock.
    /// </summary>
    public void ShownTutorialCoins()
    {
        RefreshTextCoins();
        RefreshButtons(false);
    }

    public void goDragDriver(bool pValue)
    {
        _canDrag = pValue;
    }

    /// <summary>
    /// Turns horizontal drag into yaw at half a degree per pixel, with leftward drag raising y. For
    /// example, moving from x = 500 to x = 460 adds 20°.
    /// </summary>
    public void dragDriver(BaseEventData pValue)
    {
        if (_lastPosition == Vector3.zero)
        {
            PointerEventData delta = (PointerEventData)pValue;
            _lastPosition = delta.pressPosition;
        }
        else
        {
            PointerEventData delta = (PointerEventData)pValue;
            float finalY = _selectedCharacter.transform.eulerAngles.y + ((_lastPosition.x - delta.position.x) * 0.5f);
            _selectedCharacter.transform.eulerAngles = new Vector3(_selectedCharacter.transform.eulerAngles.x, finalY, _selectedCharacter.transform.eulerAngles.z);

            _lastPosition = delta.position;
        }
    }

    /// <summary>
    /// Clearing the last point makes the next drag start from its own press position instead of
    /// jumping.
    /// </summary>
    public void resetRotation()
    {
        _lastPosition = Vector3.zero;
    }


    public void goStore()
    {
        UISoundController.Instance.playButtonSound();

        StartCoroutine(iMoveCharacterBack());
        // Saved so the store can return to this screen.
        GuiManager.Instance.LastGui = "UiCharacterSelection";
        StartCoroutine(animAndChangeGui("UiStore"));

        GarageBackground _garage = FindObjectOfType<GarageBackground>();
        if (_garage)
        {
            _garage.moveRight();
        }
        JPAnalyticsController.Instance.ButtonPress("goStore");
    }

    public void pressButton(string pString)
    {
        JPAnalyticsController.Instance.ButtonPress(pString);
    }

    /// <summary>
    /// Shows the coin1 balance with group separators.
    /// </summary>
    public void RefreshTextCoins()
    {
        _textCoins.text = MyStore.Instance.FindCurrency(eCurrency.coin1).stock.ToString("n0");
    }

    

    /// <summary>
    /// May be called before Start has cached _animator, so the coroutine waits frames until it
    /// exists.
    /// </summary>
    public void setInTutorial()
    {
        StartCoroutine(setInTutorialDelay());
    }

    IEnumerator setInTutorialDelay()
    {
        while (_animator == null)
            yield return null;

        _inTutorial = true;
        // Hides every way off the screen except buying, which the tutorial then drives via the
        // BuyAnimation trigger.
        _btnMoto.SetActive(false);
        _btnBack.SetActive(false);
        _btnStore.SetActive(false);

        RefreshTextCoins();
        _animator.SetTrigger("BuyAnimation");
    }

    /// <summary>
    /// Popup callback; the flag is ignored, so closing the popup in any way moves on to mode
    /// selection.
    /// </summary>
    private void goModeSelection(bool pValue)
    {
        PlayerPrefs.SetInt("CharacterSelected", 1);
        StartCoroutine(animAndChangeGui(Configuration.Instance.GetUiModeSelectionName()));
    }

    /// <summary>
    /// Only on a successful login does it set the challenge race mode, mark the login reward as
    /// shown, pay the reward in coins and switch to UiChallenge; otherwise the screen stays.
    /// </summary>
    private void goLoginFacebook(bool pValue)
    {
        FacebookManagerRTTM.Instance.Login((result) =>
        {
            if (FacebookManagerRTTM.Instance.isPlayerLogged)
            {
                Configuration.Instance.GameMode.setGameMode(eGameMode.Race);
                Configuration.Instance.GameMode.setRaceMode(eRaceMode.RaceFBChallenge);
                Configuration.Instance.setFacebookLoginRewardShowed();
                MyStore.Instance.GiveCoins(ScoresManager.Instance.GetFacebookLoginReward(), eCurrency.coin1);

                StartCoroutine(animAndChangeGui("UiChallenge"));
            }
        });
    }

    /// <summary>
    /// Refreshes for the selected rider, since the daily gift message does not carry a rider.
    /// </summary>
    private void OnDailyGift()
    {
        RefreshTextCoins();
        // Same ownership test as instantiateCharacter: stock above zero.
        RefreshButtons(MyStore.Instance.FindDriver(_selectedCharacterType).stock > 0);
    }
}
