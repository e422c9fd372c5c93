/*
 * Runs the bike garage screen: it spawns one model per bike in a fixed roster, builds a
 * snap-scroll of buttons for them, and slides the chosen model on screen while it spins. Start
 * must run first, because it fills the roster, instantiates the models, computes the per-stat
 * maxima and builds the scroll before any selection happens. Button presses then go through the
 * store and Configuration singletons to buy bikes, upgrades and paint. Purchase callbacks read
 * shared fields (_selectedCarType, _BuyedAccesory, _nextBuyedAaccesoryIndex, _color) that the
 * initiating method set. Every purchase path ends in ShowBikeInfo, which redraws the stat bars,
 * prices and buttons.
 */
using System;
using System.Collections.Generic;
using AlbeTix.Store;
using Language;
using Language.Components;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

/// <summary>
/// Selection screen component; ButtonMoto entries call SelectMoto, and UI events call the public
/// go*, drag and color methods.
/// </summary>
public class UiMotoSelection : MonoBehaviour
{
    [SerializeField] private HorizontalScrollSnap _hsp;
    [SerializeField] private GameObject _btnPlay;
    [SerializeField] private GameObject _btnBack;
    [SerializeField] private GameObject _btnBuy;
    [SerializeField] private GameObject _btnBuyCash;
    [SerializeField] private GameObject _btnStore;
    [SerializeField] private GameObject _btnCharacter;
    [SerializeField] private GameObject _btnGet;
    [SerializeField] private StringLanguageSettings _txtGetBike;
    [SerializeField] private Text _textCoins;
    [SerializeField] private GameObject _btnPrefab;
    [SerializeField] private LevelBar _levelSpeed;

    [SerializeField] private LevelBar _levelHandling;

    [SerializeField] private LevelBar _levelBrake;

    [SerializeField] private LevelBar _levelNitro;

    /// <summary>
    /// Serialized but replaced with a fresh list in InstantiateMotoList, so anything assigned in
    /// the inspector is discarded; index i matches bikes[i].
    /// </summary>
    [SerializeField] private List<GameObject> _motoList;

    /// <summary>
    /// Written by goDragMoto but not read by any code in this class.
    /// </summary>
    [SerializeField] private bool _canDrag = false;
    /// <summary>
    /// Cleared by dragMoto and set again only through enableAutoRot; while true, Update spins the
    /// selected model.
    /// </summary>
    private bool _autoRot = true;

    [SerializeField] private int _rotSpeed = 50;

    [SerializeField] private UiMotoColors _uiMotoColors;

    private Color _color = Color.black;

    /// <summary>
    /// Bike roster in display order; the scroll buttons and _motoList are built from it index by
    /// index.
    /// </summary>
    private List<eBike> bikes = new List<eBike>();

    /// <summary>
    /// Parking spot left of the view: unselected models slide here and are deactivated once x drops
    /// below -5.
    /// </summary>
    private Vector3 _offScreenPosition = new Vector3(-7.0f, 0f, -2.5f);

    private Vector3 _onScreenPosition = new Vector3(-0.5f, 0, -2.5f);

    private Vector3 _onScreenRotation = new Vector3(0, 100f, 0);

    /// <summary>
    /// Vector3.zero marks "no drag in progress"; dragMoto then records the press point instead of
    /// rotating.
    /// </summary>
    private Vector3 _lastPosition = Vector3.zero;

    private int startIndex;

    /// <summary>
    /// Largest max level of each stat across all bikes, filled by LoadMaxValues and passed to every
    /// LevelBar so bars share one scale.
    /// </summary>
    private float _maxEngineLevel = 0;
    private float _maxBrakeLevel = 0;

    private float _maxNitroLevel = 0;

    private float _maxHandlingLevel = 0;

    /// <summary>
    /// Remembers which accessory the pending purchase is for, because the store callback only
    /// receives a success flag.
    /// </summary>
    private eAccesory _BuyedAccesory;

    /// <summary>
    /// Target level of the pending upgrade purchase, stored under the same rule as _BuyedAccesory.
    /// </summary>
    private int _nextBuyedAaccesoryIndex;

    private DragMouseOrbit _dragMouseOrbit;

    /// <summary>
    /// Bike currently shown; the store, Configuration and analytics calls all use it as the key.
    /// </summary>
    private eBike _selectedCarType;
    private GameObject _MotoSelected;
    private Camera cam;
    private Animator _animator;
    private float _aspect;
    /// <summary>
    /// True until the tutorial state is finished, or after setInTutorial; it hides Back, blocks
    /// Escape and changes post-purchase flow.
    /// </summary>
    private bool _inTutorial;

    private static Action<bool> acv;

    public HorizontalScrollSnap Hsp => _hsp;

    private void Start()
    {

        GameMessenger.AddListener(GameMessageType.give_dailygift, OnDailyGift);
        // Tutorial counts as running for every state except finished.
        _inTutorial = !(Configuration.Instance.GetTutorialState() == MenuTutorial.eTutorialState.finished);
        _btnBack.SetActive(!_inTutorial);

        // Order matters: LoadMaxValues scans _motoList, and createScroll reads bikes, both of
        // which InstantiateMotoList fills.
        InstantiateMotoList();
        LoadMaxValues();
        RefreshTextCoins();
        _btnCharacter.SetActive(PlayerPrefs.GetInt("CharacterSelected", 0) != 0);

        // Must be set before createScroll, which compares each bike against it to find startIndex.
        _selectedCarType = Configuration.Instance.Bike.LastViewedBike;
        _dragMouseOrbit = FindObjectOfType<DragMouseOrbit>();
        createScroll();
        // Deferred call by method name, so renaming centerPage would silently break it.
        Invoke("centerPage", 0.01f);
        _btnPrefab.SetActive(false);
        // This coroutine loops for the life of the object and drives all slide-in and slide-out
        // motion.
        StartCoroutine(iMoveBikes());
        // Replaces the camera found in InstantiateMotoList with the object named "Camera".
        cam = GameObject.Find("Camera").GetComponent<Camera>();
        _aspect = cam.aspect;
        // Raises the camera by half the distance from a 1.77 aspect: at 1.77 y stays 1.3, at 4:3
        // (1.33) fix is 0.22 so y becomes 1.52.
        float fix = Mathf.Abs(_aspect - 1.77f) / 2;
        cam.transform.localPosition = new Vector3(cam.transform.localPosition.x, 1.3f + fix, cam.transform.localPosition.z);
        _animator = GetComponent<Animator>();
        DailyGiftManager.Instance.ShowDailyGift();
    }

    private void Update()
    {
        // Escape acts as Back only when this screen is the front GUI and no tutorial is running.
        if (Input.GetKeyDown(KeyCode.Escape) && GuiManager.Instance.getIsFrontGui(gameObject) && !_inTutorial)
        {
            goBack();
        }

        // auto rotate determined moto

        if (_autoRot && _MotoSelected != null)
        {
            // Adds _rotSpeed/100 degrees of yaw per frame, not scaled by deltaTime; with 50 that
            // is 0.5 degrees a frame.
            _MotoSelected.transform.eulerAngles = new Vector3(_MotoSelected.transform.eulerAngles.x,
                _MotoSelected.transform.eulerAngles.y + _rotSpeed / 100f, _MotoSelected.transform.eulerAngles.z);
        }
    }

    /// <summary>
    /// Each frame it eases the selected model toward _onScreenPosition and every other active model
    /// toward the parking spot. Inactive models are skipped.
    /// </summary>
    private System.Collections.IEnumerator iMoveBikes()
    {
        while (true)
        {
            yield return null;

            foreach (GameObject _moto in _motoList)
            {
                if (_moto.activeSelf)
                {
                    if (_moto == _MotoSelected)
                    {
                        // Lerp by 4*deltaTime moves a fixed fraction of the remaining gap; at 60
                        // fps about 6.7 percent a frame, so the motion slows as it nears the
                        // target.
                        _moto.transform.position = Vector3.Lerp(_moto.transform.position, _onScreenPosition, 4 * Time.deltaTime);
                    }
                    else
                    {
                        _moto.transform.position = Vector3.Lerp(_moto.transform.position, _offScreenPosition, 4 * Time.deltaTime);
                        // Also resets yaw toward 100 degrees, so a model spun by auto-rotation or
                        // dragging comes back in its default pose next time.
                        _moto.transform.eulerAngles = Vector3.Lerp(_moto.transform.eulerAngles, _onScreenRotation, 4 * Time.deltaTime);

                        // Target x is -7, so deactivation happens at x below -5, before the model
                        // reaches its spot; getMoto reactivates it where it stopped.
                        if (_moto.transform.position.x < _offScreenPosition.x + 2f)
                        {
                            _moto.SetActive(false);
                        }

                    }
                }


            }
        }
    }

    /// <summary>
    /// Started on leaving the screen; pushes every model, active or not, toward x -12 at half the
    /// usual rate. It runs until the object is destroyed.
    /// </summary>
    private System.Collections.IEnumerator iMoveBikesBack()
    {
        while (true)
        {
            yield return null;
            foreach (GameObject _moto in _motoList)
            {
                _moto.transform.position = Vector3.Lerp(_moto.transform.position, _offScreenPosition - new Vector3(5f, 0, 0), 2f * Time.deltaTime);
                _moto.transform.eulerAngles = Vector3.Lerp(_moto.transform.eulerAngles, _onScreenRotation, 4 * Time.deltaTime);
            }

        }
    }

    /// <summary>
    /// Fills the roster, then spawns one model per entry at the parking spot, hidden and kinematic,
    /// scaled to the screen aspect.
    /// </summary>
    private void InstantiateMotoList()
    {
        bikes.Add(eBike.Vespa);
        bikes.Add(eBike.YamahaXmax);
        bikes.Add(eBike.HusqvarnaNuda);
        bikes.Add(eBike.KawasakiVn900);
        bikes.Add(eBike.HondaXR650L);
        bikes.Add(eBike.HarleyChopper);
        bikes.Add(eBike.YamahaXv750);
        bikes.Add(eBike.DucatiM1200);
        bikes.Add(eBike.HondaVt750);
        bikes.Add(eBike.BmwR1200);
        bikes.Add(eBike.DucatiMini);
        bikes.Add(eBike.KTMDakar);
        bikes.Add(eBike.VespaTurbo);
        bikes.Add(eBike.YamahaR1);
        bikes.Add(eBike.YamahaYZR);
        bikes.Add(eBike.HusqvarnaVitpilen);
        bikes.Add(eBike.DucatiPanigale1199);
        bikes.Add(eBike.LotusC01);
        bikes.Add(eBike.Confederate);


        _motoList = new List<GameObject>();
        cam = FindObjectOfType<Camera>();
        _aspect = cam.aspect;
        // Scale grows a fifth of the aspect above 1: at 1.77 it is about 1.154, at 1.33 about
        // 1.066.
        float _escale = ((_aspect - 1) / 5) + 1f;
        for (int i = 0; i < bikes.Count; i++)
        {
            GameObject _newMoto = Instantiate(PrefabsList.Instance.getBike(bikes[i]), _offScreenPosition, Quaternion.Euler(_onScreenRotation));

            // If paint slot 0 is not owned, the saved color is reset to the prefab's default
            // before upgrades load, so loadUpgrades applies that default.
            if (!MyStore.Instance.FindAccesory(bikes[i], eAccesory.Paint, 0).IsBought())
            {
                Configuration.Instance.Bike.SetCarColorRGB(bikes[i], _newMoto.GetComponent<CarAccesories>().DefaultColor);
            }

            _newMoto.GetComponent<CarAccesories>().loadUpgrades();
            // Removes the audio listener the bike prefab carries, since the spawned models are
            // only for display here.
            Destroy(_newMoto.GetComponent<AudioListener>());
            _newMoto.transform.localScale = Vector3.one * _escale;
            _motoList.Add(_newMoto);
            _newMoto.SetActive(false);
            Rigidbody _rb = _newMoto.GetComponent<Rigidbody>();
            if (_rb != null)
            {
                // Made kinematic so physics cannot move the model while the coroutines set its
                // position directly.
                _rb.isKinematic = true;
            }
        }
    }

    /// <summary>
    /// Finds the model whose CarController type matches and activates it so iMoveBikes slides it
    /// in; returns null when no model matches.
    /// </summary>
    private GameObject getMoto(eBike pType)
    {
        GameObject _moto = null;

        foreach (GameObject _tempMoto in _motoList)
        {
            if (_tempMoto.GetComponent<CarController>().BikeType == pType)
            {
                _moto = _tempMoto;
                _moto.SetActive(true);
                return _moto;
            }

        }

        return _moto;
    }

    public void SelectMoto(eBike pMoto)
    {
        _selectedCarType = pMoto;
        _MotoSelected = getMoto(pMoto);
        Configuration.Instance.Bike.LastViewedBike = _selectedCarType;
        // Each call adds a new empty child under the model to serve as the orbit target; the
        // camera orbit follows the selected model through it.
        GameObject _target = new GameObject();
        _target.transform.parent = _MotoSelected.transform;
        _dragMouseOrbit.setTarget(_target.transform);
        ShowBikeInfo();
    }

    private void RefreshTextCoins()
    {
        // Formats coin1 stock with group separators and no decimals, e.g. 12500 becomes "12,500"
        // under an English culture.
        _textCoins.text = MyStore.Instance.FindCurrency(eCurrency.coin1).stock.ToString("n0");
    }

    public void ShownTutorialCoins()
    {
        ShowBikeInfo();
    }

    /// <summary>
    /// Takes the maximum of each stat's max level over all spawned models; the fields start at 0,
    /// so the results are never negative.
    /// </summary>
    private void LoadMaxValues()
    {
        foreach (GameObject _moto in _motoList)
        {
            CarController _carController = _moto.GetComponent<CarController>();

            if (_carController.getMaxSpeedLevel() > _maxEngineLevel)
            {
                _maxEngineLevel = _carController.getMaxSpeedLevel();
            }

            if (_carController.Handling.getMaxLevel() > _maxHandlingLevel)
            {
                _maxHandlingLevel = _carController.Handling.getMaxLevel();
            }

            if (_carController.BreakSystem.getMaxLevel() > _maxBrakeLevel)
            {
                _maxBrakeLevel = _carController.BreakSystem.getMaxLevel();
            }

            if (_carController.getNitro().getMaxLevel() > _maxNitroLevel)
            {
                _maxNitroLevel = _carController.getNitro().getMaxLevel();
            }
        }
    }

    private void ShowBikeInfo()
    {
        RefreshTextCoins();
        iShowBikeInfo();
    }

    private void iShowBikeInfo()
    {
        CarController _carController = _MotoSelected.GetComponent<CarController>();
        CarAccesories _carAccesories = _MotoSelected.GetComponent<CarAccesories>();

        // Each bar gets current level, this bike's max, next level and the global max, so bars of
        // different bikes compare on one scale.
        _levelSpeed.setLevel(_carController.getSpeedLevel(),
                                _carController.getMaxSpeedLevel(),
                                    _carController.getNextSpeedLevel(),
                                        _maxEngineLevel);


        _levelHandling.setLevel(_carController.Handling.getLevel(),
                                _carController.Handling.getMaxLevel(),
                                _carController.Handling.getNextLevel(),
                                _maxHandlingLevel);


        _levelBrake.setLevel(_carController.BreakSystem.getLevel(),
                                _carController.BreakSystem.getMaxLevel(),
                                    _carController.BreakSystem.getNextLevel(),
                                        _maxBrakeLevel);

        _levelNitro.setLevel(_carController.getNitro().getLevel(),
                                _carController.getNitro().getMaxLevel(),
                                _carController.getNitro().getNextLevel(),
                                _maxNitroLevel);

        ProductCar _pc = MyStore.Instance.FindCar(_selectedCarType);

        // A bike counts as owned when its product stock is positive.
        bool _buyed = _pc.stock > 0 ? true : false;

        _btnPlay.SetActive(_buyed && Configuration.Instance.GetTutorialState() == MenuTutorial.eTutorialState.finished);
        _btnCharacter.SetActive(_buyed);

        if (_buyed)
        {
            // Owned bikes show their saved color as selected; unowned ones preview the prefab
            // default.
            setButtonsColors(_carAccesories.PaintsColors, Configuration.Instance.Bike.GetCarColorRGB(_carController.BikeType));
        }
        else
        {
            setButtonsColors(_carAccesories.PaintsColors, _carAccesories.DefaultColor);
        }

        bool _hasFreeBikes = Configuration.Instance.Bike.GetFreeBikes() > 0;

        bool _isIapPrice = _pc.Price.Currency == eCurrency.IapCash;
        // Visibility rules: coin Buy needs not owned, no free bikes and a non-IAP price. Cash Buy
        // needs not owned and an IAP price, whatever the free-bike count. Get needs not owned,
        // free bikes and a non-IAP price.
        _btnBuy.SetActive(!_buyed && !_hasFreeBikes && !_isIapPrice);
        _btnBuyCash.SetActive(!_buyed && _isIapPrice);

        _btnGet.SetActive(!_buyed && _hasFreeBikes && !_isIapPrice);
        _txtGetBike.SetAttribute(Configuration.Instance.Bike.GetFreeBikes());

        setUpgradeCoins(eAccesory.Speed, _buyed);
        setUpgradeCoins(eAccesory.Brake, _buyed);
        setUpgradeCoins(eAccesory.Handling, _buyed);
        setUpgradeCoins(eAccesory.Nitro, _buyed);
        UiMoto_UpgradesCoins _upgradeCoins = GetComponent<UiMoto_UpgradesCoins>();
        int _price = 0;
        // Paint price is shown only for owned bikes; otherwise 0 is passed.
        if (_buyed)
            _price = MyStore.Instance.FindAccesory(_selectedCarType, eAccesory.Paint, 0).Price.Quantity;
        _upgradeCoins.SetCoins(_price, eAccesory.Paint, _buyed);

        // Checks the buttons set just above, so the bike price label follows whichever buy button
        // is visible; with neither, no bike price is set.
        if (_btnBuy.activeSelf)
        {
            _upgradeCoins.SetBikeCoins(_pc.Price.Quantity, _buyed);
        }
        else if (_btnBuyCash.activeSelf)
        {
            eStoreId _id = _pc.Price.StoreId;
            var _product = MyStore.Instance.FindProduct(_id);
            _upgradeCoins.SetBikeCash(_product.LocalizedPriceString, _buyed);
        }
    }

    private void setUpgradeCoins(eAccesory acc, bool buyed)
    {
        // Stored accessory level plus one; levels above 3 don't exist, so at level 3 the price
        // shown is 0. From level 2 the price of level 3 is looked up.
        int _nextLevel = Configuration.Instance.Bike.GetAccesory(_selectedCarType, acc) + 1;
        int _price = 0;

        if (_nextLevel <= 3)
        {
            _price = MyStore.Instance.FindAccesory(_selectedCarType, acc, _nextLevel).Price.Quantity;
        }
        else
        {
            _price = 0;
        }

        UiMoto_UpgradesCoins _upgradeCoins = GetComponent<UiMoto_UpgradesCoins>();
        _upgradeCoins.SetCoins(_price, acc, buyed);
    }

    private void OnDestroy()
    {
        GameMessenger.RemoveListener(GameMessageType.give_dailygift, OnDailyGift);
        // The spawned models are scene roots, not children of this object, so they are destroyed
        // here explicitly.
        for (int i = 0; i < _motoList.Count; i++)
        {
            Destroy(_motoList[i]);
        }
    }

    /// <summary>
    /// Creates one button per roster entry in order, records the index of the selected bike for
    /// centering, and looks up its icon.
    /// </summary>
    private void createScroll()
    {
        Sprite _image = null;
        for (int i = 0; i < bikes.Count; i++)
        {
            GameObject _newBtn = Instantiate(_btnPrefab) as GameObject;
            eBike _bikeType = bikes[i];
            if (_bikeType == _selectedCarType)
            {
                startIndex = i;
            }

            // Scans the whole icon list; the last matching entry wins. With no match, _image keeps
            // its value from the previous bike, or null for the first.
            foreach (sMotoImage _motoImage in PrefabsList.Instance.GetBikeIcons())
            {
                if (_motoImage.type == _bikeType)
                {
                    _image = _motoImage.image;
                }
            }
            _newBtn.GetComponent<ButtonMoto>().createButton(_bikeType.ToString(), _bikeType, this, i, _image);
            Hsp.AddChild(_newBtn);
        }
    }

    private void centerPage()
    {
        // Uses startIndex from createScroll, which is left at 0 if the last-viewed bike is not in
        // the roster.
        _hsp.centerPage(startIndex);
    }


    private void buyPaint()
    {
        _BuyedAccesory = eAccesory.Paint;
        // Paint is always bought at index 0; the chosen color is already in _color and is applied
        // in the callback.
        MyStore.Instance.BuyAccesory(_selectedCarType, _BuyedAccesory, 0, buyUpgradeCallback);
    }

    private void buyUpgrade(eAccesory pType)
    {
        // Level 3 is the cap: at level 3 the target becomes 4 and nothing is bought or shown.
        _nextBuyedAaccesoryIndex = Configuration.Instance.Bike.GetAccesory(_selectedCarType, pType) + 1;
        Debug.Log("_selectedCarType " + _selectedCarType + "pType" + pType + " " + _nextBuyedAaccesoryIndex);
        if (_nextBuyedAaccesoryIndex <= 3)
        {
            _BuyedAccesory = pType;
            MyStore.Instance.BuyAccesory(_selectedCarType, pType, _nextBuyedAaccesoryIndex, buyUpgradeCallback);
        }
    }

    /// <summary>
    /// Success path stores either the pending color or the new accessory level, then reloads the
    /// model's upgrades and redraws. Failure offers a jump to the store.
    /// </summary>
    private void buyUpgradeCallback(bool p)
    {

        if (p == true)
        {
            UISoundController.Instance.playBuySound();
            if (_BuyedAccesory == eAccesory.Paint)
            {
                // A new Color is built from _color's rgb, so the stored alpha is always 1.
                Configuration.Instance.Bike.SetCarColorRGB(_selectedCarType, new Color(_color.r, _color.g, _color.b));
                _uiMotoColors.buyPaintAttend();
            }
            else
            {
                Configuration.Instance.Bike.SetAccesory
                (_selectedCarType,
                        _BuyedAccesory,
                        _nextBuyedAaccesoryIndex);
            }
            _MotoSelected.GetComponent<CarAccesories>().loadUpgrades();
            ShowBikeInfo();
        }
        else
        {
            GuiManager.Instance.AddGui("UiGenericPopUp").GetComponent<UIGenericPopUp>().
                            SetProperties(ePopUpType.Desition, LanguageSettings.GetString("txtInsufficientCoins"),
                                            LanguageSettings.GetString("txtNotEnought") + "\n" +
                                            LanguageSettings.GetString("txtGoStore"), NotEnoughtCallback);
        }
    }

    public void goGetFreeBike()
    {
        UISoundController.Instance.playButtonSound();

        GuiManager.Instance.AddGui("UiGenericPopUp").GetComponent<UIGenericPopUp>().
                             SetProperties(ePopUpType.Desition, LanguageSettings.GetString("txtUnlock"),
                                            LanguageSettings.GetString("txtAreYouSure"), GetMotoConfirm);

        // Analytics key is the action name with the bike type appended.
        JPAnalyticsController.Instance.ButtonPress("goGetFreeBike" + _selectedCarType);
    }

    private void GetMotoConfirm(bool confirm)
    {
        if (confirm == true)
        {
            MyStore.Instance.GiveCar(_selectedCarType);
            // Gives the bike, then takes one free-bike credit; ShowBikeInfo then hides Get and
            // shows owned-bike buttons.
            Configuration.Instance.Bike.SetFreeBikes(Configuration.Instance.Bike.GetFreeBikes() - 1);
            ShowBikeInfo();

        }
    }

    public void goBuyMoto()
    {
        ProductCar _pc = MyStore.Instance.FindCar(_selectedCarType);
        // Price is compared with the stock of the bike's own currency. For example, 5000 against
        // 4000 coins fails and goes straight to the insufficient-coins popup.
        bool _haveenought = _pc.Price.Quantity <= MyStore.Instance.FindCurrency(_pc.Price.Currency).stock ? true : false;


        if (_haveenought == true)
        {
            UISoundController.Instance.playButtonSound();
            GuiManager.Instance.AddGui("UiGenericPopUp").GetComponent<UIGenericPopUp>().SetProperties

          (ePopUpType.Desition, LanguageSettings.GetString("txtUnlock") + " " + _pc.description,
              LanguageSettings.GetString("txtPrice") + " " + _pc.Price.Quantity.ToString("n0") + "\n" +
              LanguageSettings.GetString("txtAreYouSure"), BuyMotoConfirm);
        }
        else
        {
            // A null transaction goes with the failure flag; BuyMotoCallback reads the transaction
            // only on success.
            BuyMotoCallback(null, false);
        }

        JPAnalyticsController.Instance.ButtonPress("goBuyMoto" + _selectedCarType);
    }

    private void BuyMotoConfirm(bool confirm)
    {
        if (confirm == true)
        {
            ProductCar _pc = MyStore.Instance.FindCar(_selectedCarType);
            MyStore.Instance.BuyCar(_selectedCarType, _pc.Price.Quantity, _pc.Price.Currency, BuyMotoCallback);
        }
    }

    /// <summary>
    /// On success it saves the bike as current and plays a coin animation from the Buy button. It
    /// then grants paint slot 0 in the selected color, redraws and logs the spend.
    /// </summary>
    private void BuyMotoCallback(TransactionVirtual transaction, bool success)
    {
        if (success == true)
        {
            ProductCar _pc = MyStore.Instance.FindCar(_selectedCarType);
            Configuration.Instance.Bike.SetBike(_selectedCarType);
            // Outside the tutorial the normal Play and Character buttons return; in the tutorial
            // the flow is steered to character selection instead.
            if (!_inTutorial)
            {
                FindObjectOfType<UiCoinPool>().ShowCoins(-MyStore.Instance.FindCar(_selectedCarType).Price.Quantity, _btnBuy.gameObject.transform.position);
                _btnPlay.SetActive(Configuration.Instance.GetTutorialState() == MenuTutorial.eTutorialState.finished);
                _btnCharacter.SetActive(PlayerPrefs.GetInt("CharacterSelected", 0) != 0);
            }
            else
            {
                FindObjectOfType<UiCoinPool>().ShowCoins(-MyStore.Instance.FindCar(_selectedCarType).Price.Quantity, _btnBuy.gameObject.transform.position);
                showGoCharacterSelection(true);
            }


            _btnBuy.SetActive(false);

            // The color button selected in the palette becomes the bike's first paint, granted
            // free with slot 0.
            _color = _uiMotoColors.ButtonSelected.PaintColor;
            Configuration.Instance.Bike.SetCarColorRGB(_selectedCarType, new Color(_color.r, _color.g, _color.b));
            _BuyedAccesory = eAccesory.Paint;
            MyStore.Instance.GiveAccesory(_selectedCarType, _BuyedAccesory, 0);
            _uiMotoColors.buyPaintAttend();
            ShowBikeInfo();
            // Logs the amount from the transaction object, which differs from the catalog price
            // re-read above.
            FirebaseManager.Instance.Analytics.SendEvent("spend_virtual_currency", "item_name", _selectedCarType.ToString(), "virtual_currency_name", "coin1", "value", (int)transaction.price);
        }
        else
        {
            GuiManager.Instance.AddGui("UiGenericPopUp").GetComponent<UIGenericPopUp>().
                           SetProperties(ePopUpType.Desition, LanguageSettings.GetString("txtInsufficientCoins"),
                                                          LanguageSettings.GetString("txtNotEnought") + "\n" +
                                             LanguageSettings.GetString("txtGoStore"), NotEnoughtCallback);
        }
    }

    private void NotEnoughtCallback(bool p)
    {
        if (p == true)
        {
            goStore();
        }
    }

    public void goBuyMotoCash()
    {

        // Without a connection it shows a warning with a no-op callback; otherwise the cash button
        // is hidden until buyCallback resolves.
        if (Configuration.Instance.GetInternetConnectionAvailable())
        {
            ProductCar _pc = MyStore.Instance.FindCar(_selectedCarType);
            eStoreId _id = _pc.Price.StoreId;
            _btnBuyCash.SetActive(false);
            MyStore.Instance.BuyIAPProduct(_id, buyCallback);
        }
        else
        {
            GuiManager.Instance.AddGui("UiGenericPopUp").GetComponent<UIGenericPopUp>().
                            SetProperties(ePopUpType.Warning, LanguageSettings.GetString("txtNoInternetTitle"),
                                             LanguageSettings.GetString("txtConectionLost"),
                                 (bool a) => { });
        }
    }

    /// <summary>
    /// Mirrors BuyMotoCallback for real-money purchases, but grants the bike itself with GiveCar
    /// and shows a success notice. On failure it restores the cash button.
    /// </summary>
    private void buyCallback(bool p)
    {
        if (p == true)
        {
            ProductCar _pc = MyStore.Instance.FindCar(_selectedCarType);
            MyStore.Instance.GiveCar(_selectedCarType);
            Configuration.Instance.Bike.SetBike(_selectedCarType);

            if (!_inTutorial)
            {
                _btnPlay.SetActive(Configuration.Instance.GetTutorialState() == MenuTutorial.eTutorialState.finished);
                _btnCharacter.SetActive(PlayerPrefs.GetInt("CharacterSelected", 0) != 0);
            }
            else
            {
                showGoCharacterSelection(true);
            }


            _btnBuy.SetActive(false);

            _color = _uiMotoColors.ButtonSelected.PaintColor;
            Configuration.Instance.Bike.SetCarColorRGB(_selectedCarType, new Color(_color.r, _color.g, _color.b));
            _BuyedAccesory = eAccesory.Paint;
            MyStore.Instance.GiveAccesory(_selectedCarType, _BuyedAccesory, 0);
            _uiMotoColors.buyPaintAttend();
            ShowBikeInfo();

            GuiManager.Instance.AddGui("UiGenericPopUp").GetComponent<UIGenericPopUp>().
                SetProperties(ePopUpType.Notification, LanguageSettings.GetString("txtBuySucces"), LanguageSettings.GetString("txtBuyDescription"), null);
        }
        else
        {
            _btnBuyCash.SetActive(true);
            GuiManager.Instance.AddGui("UiGenericPopUp").GetComponent<UIGenericPopUp>().
                             SetProperties(ePopUpType.Warning, LanguageSettings.GetString("txtError"),
                                             LanguageSettings.GetString("txtErrorDescription"), null);
        }
    }

    public void goDragMoto(bool pValue)
    {
        _canDrag = pValue;
    }

    /// <summary>
    /// First event after a reset only records the press point; later events rotate by the
    /// horizontal change since the previous event and advance the reference.
    /// </summary>
    public void dragMoto(BaseEventData pValue)
    {
        _autoRot = false;

        if (_lastPosition == Vector3.zero)
        {
            PointerEventData _touch = (PointerEventData)pValue;
            _lastPosition = _touch.pressPosition;
        }
        else
        {
            PointerEventData _touch = (PointerEventData)pValue;
            // Half a degree per pixel, opposite to pointer motion: dragging 100 px left adds 50
            // degrees of yaw.
            float _newRotation = _MotoSelected.transform.eulerAngles.y + (_lastPosition.x - _touch.position.x) * .5f;
            _MotoSelected.transform.eulerAngles = new Vector3(_MotoSelected.transform.eulerAngles.x,
                _newRotation, _MotoSelected.transform.eulerAngles.z);

            _lastPosition = _touch.position;
        }
    }

    public void enableAutoRot(bool rot)
    {
        _autoRot = rot;
    }

    /// <summary>
    /// Sets LastGui before leaving so the store can return to this screen; the bikes slide out
    /// while the exit animation plays.
    /// </summary>
    public void goStore()
    {
        UISoundController.Instance.playButtonSound();
        StartCoroutine(iMoveBikesBack());
        GuiManager.Instance.LastGui = "UiMotoSelection";
        GarageBackground _bg = FindObjectOfType<GarageBackground>();
        if (_bg)
            _bg.moveLeft();
        StartCoroutine(animAndChangeGui("UiStore"));
        JPAnalyticsController.Instance.ButtonPress("goStore");
    }

    public void resetRotation()
    {
        // Returns _lastPosition to the zero sentinel so the next drag starts fresh rather than
        // jumping from the old point.
        _lastPosition = Vector3.zero;
    }

    public void changeColor(float pValue)
    {

    }

    /// <summary>
    /// Live preview only: tints the selected model without saving or buying the color.
    /// </summary>
    public void changeColor(Color pColor)
    {
        CarAccesories _accesories = _MotoSelected.GetComponent<CarAccesories>();
        _accesories.SetCarColor(pColor);
    }

    public void setButtonsColors(List<Color> pColors, Color pColorSelected)
    {
        _uiMotoColors.setColorButtons(pColors);
        _uiMotoColors.selectButton(pColorSelected);
    }


    /// <summary>
    /// Plays "exit" and waits half the length of the state the animator reports, counted down frame
    /// by frame, before switching GUI. A 1 s clip waits about 0.5 s.
    /// </summary>
    private System.Collections.IEnumerator animAndChangeGui(string _targetGui)
    {
        _animator.Play("exit");
        float _time = (_animator.GetCurrentAnimatorStateInfo(0).length) / 2;

        while (_time > 0)
        {
            _time -= Time.deltaTime;
            yield return null;
        }

        GuiManager.Instance.ChangeGui(_targetGui);
    }

    public void goBack()
    {
        UISoundController.Instance.playButtonSound();
        GarageBackground _bg = FindObjectOfType<GarageBackground>();
        if (_bg)
            _bg.moveLeft();
        StartCoroutine(iMoveBikesBack());
        StartCoroutine(animAndChangeGui("UiPlay"));
        JPAnalyticsController.Instance.ButtonPress("goBack");
    }

    /// <summary>
    /// During the tutorial Next leads to character selection; afterwards it goes straight to mode
    /// selection.
    /// </summary>
    public void goNext()
    {
        if (Configuration.Instance.GetTutorialState() != MenuTutorial.eTutorialState.finished)
            goCharacter();
        else
            goPlay();
    }
    public void goCharacter()
    {
        UISoundController.Instance.playButtonSound();

        GarageBackground _bg = FindObjectOfType<GarageBackground>();
        if (_bg)
            _bg.moveRight();

        // Saves the viewed bike as the one to ride before leaving.
        Configuration.Instance.Bike.SetBike(_selectedCarType);
        StartCoroutine(iMoveBikesBack());
        StartCoroutine(animAndChangeGui("UiCharacterSelection"));
        JPAnalyticsController.Instance.ButtonPress("goNext");
    }
    public void goPlay()
    {
        UISoundController.Instance.playButtonSound();
        GarageBackground _bg = FindObjectOfType<GarageBackground>();
        if (_bg)
        {
            // Two moves right, against one in goCharacter, matching the screen being one step
            // further along.
            _bg.moveRight();
            _bg.moveRight();
        }

        StartCoroutine(iMoveBikesBack());
        Configuration.Instance.Bike.SetBike(_selectedCarType);
        // The target screen name comes from Configuration rather than being fixed here.
        StartCoroutine(animAndChangeGui(Configuration.Instance.GetUiModeSelectionName()));
        JPAnalyticsController.Instance.ButtonPress("goNext");
    }

    public void goBuyUpgradeSpeed()
    {
        buyUpgrade(eAccesory.Speed);
        JPAnalyticsController.Instance.ButtonPress("goBuyUpgradeSpeed");
    }

    public void goBuyUpgradeHandling()
    {
        buyUpgrade(eAccesory.Handling);
        JPAnalyticsController.Instance.ButtonPress("goBuyUpgradeHandling");
    }

    public void goBuyUpgradeBrake()
    {
        buyUpgrade(eAccesory.Brake);
        JPAnalyticsController.Instance.ButtonPress("goBuyUpgradeBrake");
    }

    public void goBuyUpgradeNitro()
    {
        buyUpgrade(eAccesory.Nitro);
        JPAnalyticsController.Instance.ButtonPress("goBuyUpgradeNitro");
    }

    public void goBuyPaintButtons(Color pColor)
    {
        // The color must be stored before buyPaint, because the purchase callback applies _color.
        _color = pColor;
        buyPaint();
        JPAnalyticsController.Instance.ButtonPress("goBuyPaintButtons");
    }

    public void PressButton(string pString)
    {
        JPAnalyticsController.Instance.ButtonPress("PressButton");

    }

    public void setInTutorial()
    {
        StartCoroutine(setInTutorialDelay());
    }

    /// <summary>
    /// Waits until Start has cached the animator, so setInTutorial can be called before this
    /// component has started.
    /// </summary>
    private System.Collections.IEnumerator setInTutorialDelay()
    {
        while (_animator == null)
        {
            yield return null;
        }
        _animator.SetTrigger("BuyAnimation");
        _inTutorial = true;
        _btnPlay.SetActive(false);
        _btnBack.SetActive(false);
        _btnStore.SetActive(false);
        // Re-enables the animator after the trigger is set; the trigger was queued before, so the
        // buy animation can play.
        _animator.enabled = true;
        _btnCharacter.SetActive(false);
    }

    /// <summary>
    /// Tutorial step after buying a bike: triggers the character-selection animation and leaves
    /// Character as the only way forward. The popup's accept callback repeats the same button
    /// state.
    /// </summary>
    private void showGoCharacterSelection(bool pValue)
    {
        _animator.SetTrigger("CharacterSelection");
        GuiManager.Instance.AddGui("UiGenericPopUp").GetComponent<UIGenericPopUp>().
                            SetProperties(ePopUpType.Notification,
                                         LanguageSettings.GetString("txtTutorialTitle"),
                                         LanguageSettings.GetString("txtTutorialBuyCharacter"), acceptBuyCharacter);

        _btnCharacter.SetActive(true);
        _btnPlay.SetActive(false);
        _btnBack.SetActive(false);
    }

    private void acceptBuyCharacter(bool pValue)
    {
        _btnCharacter.SetActive(true);
        _btnPlay.SetActive(false);
        _btnBack.SetActive(false);
    }

    /// <summary>
    /// Daily-gift message handler registered in Start; redraws so coin totals and buy buttons
    /// reflect the gift.
    /// </summary>
    private void OnDailyGift()
    {
        ShowBikeInfo();
    }
}
