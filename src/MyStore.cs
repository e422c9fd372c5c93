/*
 * Runs the game's store as a Unity component reached through a lazily found singleton. On Start it
 * builds car, accessory and driver products from the bike and driver prefabs, registers them and
 * two currencies with the Store base class, loads saved stock, grants free items and starts Unity
 * IAP. Buy and Give methods change stock, either through transactions or directly, then report
 * analytics and call SaveStorage. getByteSave and setByte export and import the inventory as
 * bytes. Every product is looked up by an id built in AddProducts, so registration has to happen
 * before loading or granting.
 */
using AlbeTix;
using AlbeTix.Store;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityIAP;

public class MyStore : Store

{
   //Patron singleton 
   private static MyStore _instance;

    //Products
    [SerializeField]
    private ProductIAP[] _products;

    [SerializeField]
    private List<ProductCar> _cars;
    [SerializeField]
    private List<ProductDriver> _drivers;
    [SerializeField]
    private List<ProductAccesory> _accesories;
    [SerializeField]
    private List<Currency> _currencies;

    //Local save player prefs
    private StoragePlayerPrefs _storagePlayerPrefs;

    //IAP
    private UnityIAPPurchaser _storeIAP;
    /// <summary>
    /// Stays false until the IAP initialization callback fires; until then BuyIAPProduct answers
    /// false without starting a purchase.
    /// </summary>
    private bool _IapAvailable;

    //Publics
    public static MyStore Instance { get { if (_instance == null) _instance = FindObjectOfType<MyStore>(); return _instance; } }

    // Use this for initialization
    void Start ()
    {
        // Must run before Load and CheckInitialStoreStock, because both look products up by the
        // ids created here.
        AddProducts();
        //Init Currencies
        _currencies.Add(new Currency(eCurrency.coin1.ToString(), 0f, string.Empty));
        _currencies.Add(new Currency(eCurrency.coin2.ToString(), 0f, string.Empty));
        // The currency ids are the enum names, which is the same string that
        // FindCurrency(eCurrency) passes to the base lookup.
        AddCurrency(_currencies);

        // The storage component is a child of this object and must be found before Load reads
        // through it.
        _storagePlayerPrefs = GetComponentInChildren<StoragePlayerPrefs>();

        Load();

        // Runs after Load, so an item whose price quantity is zero ends up with stock 1 even when
        // the saved stock was 0.
        CheckInitialStoreStock();

        InitializeStoreIAP();
    }

    private void InitializeStoreIAP()
    {
        // If no purchaser instance exists, purchasing is never initialized and _IapAvailable stays
        // false.
        _storeIAP = UnityIAPPurchaser.Instance;
        if (_storeIAP != null)
        {
            List<UnityIAPProductIDs> productIAPs = new List<UnityIAPProductIDs>();
            foreach (var item in _products)
            {
                // Only products reporting IsIAP are sent, each paired with its Google Play id
                // alone.
                if(item.IsIAP())
                   productIAPs.Add(new UnityIAPProductIDs(item.id, item.iapIdProvider.googlePlay));
            }
            
            _storeIAP.InitializePurchasing(productIAPs, OnInitializeStoreIAP);
        }
    }

    /// <summary>
    /// The flag p is not read. Every entry of _products gets its localized price string and numeric
    /// price from the purchaser.
    /// </summary>
    private void OnInitializeStoreIAP(bool p)
    {
        _IapAvailable = true;
        foreach (var item in _products)
        {
            item.LocalizedPriceString = _storeIAP.GetProductLocalizedPriceString(item.id);
            item.Price = _storeIAP.GetProductPrice(item.id);
        }
    }

    /// <summary>
    /// Treats every bike, upgrade level and driver whose prefab price quantity is 0 as owned from
    /// the start, setting its stock to 1. It walks the same prefab lists as AddProducts, so each
    /// lookup targets a product created there. Paint is not included in this pass, and the method
    /// ends by saving.
    /// </summary>
    public void CheckInitialStoreStock()
    {
        // Mete a 1 todos los productos que no tengan precio
        CarAccesories carAccessories;
        foreach (var bike in PrefabsList.Instance.getBikes())
        {
            carAccessories = bike.GetComponent<CarAccesories>();
            eBike eBike = carAccessories.GetComponent<CarController>().BikeType;

            if (carAccessories.Price.Quantity==0)
            {
                Instance.FindCar(eBike).stock = 1;
            }

            foreach (var item in carAccessories.SpeedUpgrades)
            {
                if (item.Price.Quantity==0)
                {
                    Instance.FindAccesory(eBike, eAccesory.Speed, item.Level).stock = 1;
                }
            }

            foreach (var item in carAccessories.HandlingUpgrades)
            {
                if (item.Price.Quantity==0)
                {
                    Instance.FindAccesory(eBike, eAccesory.Handling, item.Level).stock = 1;
                }
            }

            foreach (var item in carAccessories.BrakeUpgrades)
            {
                if (item.Price.Quantity==0)
                {
                    Instance.FindAccesory(eBike, eAccesory.Brake, item.Level).stock = 1;
                }
            }

            foreach (var item in carAccessories.NitroUpgrades)
            {
                if (item.Price.Quantity==0)
                {
                    Instance.FindAccesory(eBike, eAccesory.Nitro, item.Level).stock = 1;
                }
            }
            
        }

        CarDriver carDriver;
        foreach (var driver in PrefabsList.Instance.getDrivers())
        {
            carDriver = driver.GetComponent<CarDriver>();
            eDriver eDriver = carDriver.DriverType;

            if (carDriver.Price.Quantity == 0)
            {
                Instance.FindDriver(eDriver).stock = 1;
            }
        }

        SaveStorage();
    }

    // Update is called once per frame
    void Update () {
		
	}

    /// <summary>
    /// Saves before destruction. The static reference is cleared only when it points at this
    /// object, so destroying some other instance leaves the live one in place.
    /// </summary>
    void OnDestroy()
    {
        SaveStorage();

        if (_instance == this)
            _instance = null;
    }

    /// <summary>
    /// Logs the id of every product that had stock, sets every product's and currency's stock to 0,
    /// then saves the zeroed state.
    /// </summary>
    public void Reset()
    {
        Debug.Log("Reset store - id con stock:");
        foreach (AlbeTix.Store.Product item in products)
        {
            if (item.stock > 0)
            {
                Debug.Log(item.id);
            }
            
            item.stock = 0;
        }

        foreach (Currency item in _currencies)
        {
            item.stock = 0;
        }

        SaveStorage();
    }
    #region Data
    /// <summary>
    /// Builds the product ids used as save keys. A bike with enum value 2 becomes "M2"; its speed
    /// level 1 becomes "M2S1", with H, B and N marking the other upgrade types; its paint becomes
    /// "M2P". A driver with value 3 becomes "D3". Every product starts with stock 0 and an empty
    /// IAPIdProvider.
    /// </summary>
    private void AddProducts()
    {
        //Add Iap Products
        foreach (AlbeTix.Store.Product item in _products)
        {
            // The IAP products configured in the inspector are registered before the generated
            // ones.
            AddProduct(item);
        }

        foreach (var bike in PrefabsList.Instance.getBikes())
        {
            eBike eBike = bike.GetComponent<CarController>().BikeType;
            ProductCar pcar = new ProductCar("M"+(int)eBike, new IAPIdProvider(), eBike.ToString(), string.Empty, 0, eBike, bike.GetComponent<CarAccesories>().Price);
            _cars.Add(pcar);

            CarAccesories carAccessories = bike.GetComponent<CarAccesories>();

            foreach (var item in carAccessories.SpeedUpgrades)
            {
                ProductAccesory pAccesory = new ProductAccesory("M" + (int)eBike + "S" + item.Level, new IAPIdProvider(), string.Empty, string.Empty, 0, eBike, eAccesory.Speed, item.Level, item.Price);
                _accesories.Add(pAccesory);
            }

            foreach (var item in carAccessories.HandlingUpgrades)
            {
                ProductAccesory pAccesory = new ProductAccesory("M" + (int)eBike + "H" + item.Level, new IAPIdProvider(), string.Empty, string.Empty, 0, eBike, eAccesory.Handling, item.Level, item.Price);
                _accesories.Add(pAccesory);
            }

            foreach (var item in carAccessories.BrakeUpgrades)
            {
                ProductAccesory pAccesory = new ProductAccesory("M" + (int)eBike + "B" + item.Level, new IAPIdProvider(), string.Empty, string.Empty, 0, eBike, eAccesory.Brake, item.Level, item.Price);
                _accesories.Add(pAccesory);
            }

            foreach (var item in carAccessories.NitroUpgrades)
            {
                ProductAccesory pAccesory = new ProductAccesory("M" + (int)eBike + "N" + item.Level, new IAPIdProvider(), string.Empty, string.Empty, 0, eBike, eAccesory.Nitro, item.Level, item.Price);
                _accesories.Add(pAccesory);
            }

            // Each bike gets exactly one paint product, at index 0, priced by the prefab's
            // PaintPrice.
            ProductAccesory pPaint = new ProductAccesory("M" + (int)eBike + "P", new IAPIdProvider(), string.Empty, string.Empty, 0, eBike, eAccesory.Paint, 0, carAccessories.PaintPrice);
            _accesories.Add(pPaint);
        }

        //Drivers
        foreach (var driver in PrefabsList.Instance.getDrivers())
        {
            eDriver eDriver = driver.GetComponent<CarDriver>().DriverType;
            ProductDriver pDriver = new ProductDriver("D" + (int)eDriver, new IAPIdProvider(), eDriver.ToString(), string.Empty, 0, eDriver, driver.GetComponent<CarDriver>().Price);
            _drivers.Add(pDriver);
        }

        // The lists are registered with the base store only after they are complete, so the base
        // lookups and the products property include them.
        foreach (ProductCar item in _cars)
        {
            AddProduct(item);
        }

        foreach (ProductAccesory item in _accesories)
        {
            AddProduct(item);
        }

        foreach (var item in _drivers)
        {
            AddProduct(item);
        }

    }

    /// <summary>
    /// Writes every registered product and the two currencies, then calls Save once to commit them.
    /// Every change to stock in this class ends by calling this method.
    /// </summary>
    public void SaveStorage()
    {
        foreach (AlbeTix.Store.Product item in products)
        {
            _storagePlayerPrefs.SetProduct(item.id, item.Serialize());
        }

        Currency curr = FindCurrency(eCurrency.coin1);
        _storagePlayerPrefs.SetCurrency(curr.id, curr.Serialize());

        curr = FindCurrency(eCurrency.coin2);
        _storagePlayerPrefs.SetCurrency(curr.id, curr.Serialize());

        _storagePlayerPrefs.Save();
    }

    /// <summary>
    /// Each stored entry is applied through Deserialize. For a currency, this changes the balance
    /// only when the entry contains "Stock". The item's current serialized state is passed to the
    /// storage getter alongside its id.
    /// </summary>
    void Load()
    {
        foreach (AlbeTix.Store.Product item in products)
        {
            item.Deserialize(_storagePlayerPrefs.GetProduct(item.id, item.Serialize()));
        }

        Currency curr = FindCurrency(eCurrency.coin1);
        curr.Deserialize(_storagePlayerPrefs.GetCurrency(curr.id, curr.Serialize()));

        curr = FindCurrency(eCurrency.coin2);
        curr.Deserialize(_storagePlayerPrefs.GetCurrency(curr.id, curr.Serialize()));
    }

    #endregion
    #region Sales

    /// <summary>
    /// Runs a virtual transaction for one unit paid in pCoin. Analytics and saving follow Excecute
    /// without checking its outcome, and the price is cast to int for analytics, so 12.7 is
    /// reported as 12.
    /// </summary>
    public void BuyProduct(string pId, float pPrice, eCurrency pCoin, TransactionVirtual.ExcecuteDelegate pCallback)
    {
        AlbeTix.Store.Product product = FindProduct(pId);
        TransactionVirtual transation = new TransactionVirtual(pPrice, 1, product, FindCurrency(pCoin), true);
        transation.Excecute(this, pCallback);
        JPAnalyticsController.Instance.ItemBuy(pId, (int)pPrice);

        SaveStorage();
    }

    /// <summary>
    /// Works like BuyProduct for a bike, and also broadcasts buybike.
    /// </summary>
    public void BuyCar(eBike pCar, int pPrice, eCurrency pCoin, TransactionVirtual.ExcecuteDelegate pCallback)
    {
        ProductCar pCarro = FindCar(pCar);
        TransactionVirtual transation = new TransactionVirtual(pPrice, 1, pCarro, FindCurrency(pCoin), true);
        transation.Excecute(this, pCallback);

        GameMessenger.Broadcast(GameMessageType.buybike);

        JPAnalyticsController.Instance.ItemBuy(pCar.ToString(), pPrice);

        SaveStorage();
    }

    public void BuyDriver(eDriver pDriver, int pPrice, eCurrency pCoin, TransactionVirtual.ExcecuteDelegate pCallback)
    {
        ProductDriver pProductDriver = FindDriver(pDriver);
        TransactionVirtual transation = new TransactionVirtual(pPrice, 1, pProductDriver, FindCurrency(pCoin), true);
        transation.Excecute(this, pCallback);

        GameMessenger.Broadcast(GameMessageType.buydriver);

        JPAnalyticsController.Instance.ItemBuy(pDriver.ToString(), pPrice);

        SaveStorage();
    }

    /// <summary>
    /// If IAP is not initialized, the callback receives false at once. Otherwise the purchase
    /// callback always logs a purchase attempt. On success it disables ads for RemoveAds products,
    /// marks an IAP as bought, sets the HasBought flag and logs the purchase. The callback may be
    /// null.
    /// </summary>
    public void BuyIAPProduct(eStoreId pProduct, Action<bool> callback)
    {
        if (_IapAvailable)
        {
            ProductIAP product = FindProduct(pProduct);
            TransactionIAP iapTransaction = new TransactionIAP(product, 1, false);
            iapTransaction.Excecute(this,
                (t, success) =>
                {
                    JPAnalyticsController.Instance.InAppItemTryBuy(t.product.id, ((ProductIAP)t.product).Price.ToString());
                    if (success)
                    {
                        if (((ProductIAP)t.product).RemoveAds)
                        {
                            Configuration.Instance.SetAdsDisabled();
                        }
                        Configuration.Instance.Pushiap.SetIapBought();
                        if (PlayerPrefs.GetInt("HasBought", 0) == 0)
                        {
                            PlayerPrefs.SetInt("HasBought", 1);
                        }
                        JPAnalyticsController.Instance.InAppItemBuy(t.product.id, ((ProductIAP)t.product).Price.ToString());
                    }
                    if (callback != null)
                    {
                        callback(success);
                    }
                });
        }
        else
        {
            if (callback != null)
            {
                callback(false);
            }
        }
    }

    /// <summary>
    /// Holds a single pending callback, so a second BuyAccesory call before the first completes
    /// replaces it.
    /// </summary>
    private Action<bool> _buyAccesoryCallback;

    public void BuyAccesory(eBike pCar, eAccesory pAccesory, int pIndex, Action<bool> pCallback)
    {
        _buyAccesoryCallback = pCallback;
        ProductAccesory product = FindAccesory(pCar, pAccesory, pIndex);
        // Paint is bought as non-consumable and upgrades as consumable. Price and currency come
        // from the product's own Price, not from the caller.
        bool consumible = !(pAccesory == eAccesory.Paint);
        TransactionVirtual transation = new TransactionVirtual(product.Price.Quantity, 1, product, FindCurrency(product.Price.Currency), consumible);
        transation.Excecute(this, buyAccesoryCallback);
        JPAnalyticsController.Instance.ItemBuy(pCar.ToString() + " " + pAccesory.ToString() + " " + pIndex, product.Price.Quantity);
    }

    /// <summary>
    /// Invokes the stored callback once, then clears it. The changepaint broadcast for paint
    /// happens whether or not the purchase succeeded. The Firebase event, sent only on success,
    /// always names the currency "coin1".
    /// </summary>
    void buyAccesoryCallback(TransactionVirtual t, bool p)
    {
        if (_buyAccesoryCallback != null)
        {
            _buyAccesoryCallback(p);
        }
        _buyAccesoryCallback = null;
        if (((ProductAccesory)t.product).AccesoryType == eAccesory.Paint)
        {
            GameMessenger.Broadcast(GameMessageType.changepaint);
        }

        if (p)
        {
            FirebaseManager.Instance.Analytics.SendEvent("spend_virtual_currency", "item_name", ((ProductAccesory)t.product).AccesoryType.ToString(), "virtual_currency_name", "coin1", "value", ((ProductAccesory)t.product).Price.Quantity);
        }

        SaveStorage();
    }

    /// <summary>
    /// Adds to the balance directly, without a transaction. The quantity is cast to int for
    /// analytics, so 2.5 is reported as 2.
    /// </summary>
    public void GiveCoins(float pQuantity, eCurrency pCoin)
    {
        FindCurrency(pCoin).stock += pQuantity;
        SaveStorage();
        JPAnalyticsController.Instance.ItemWin(pCoin.ToString(), (int)pQuantity);
    }

    /// <summary>
    /// Gives one unit directly, then saves and reports it as a win; GiveAccesory and GiveDriver
    /// follow the same pattern.
    /// </summary>
    public void GiveCar(eBike pType)
    {
        FindCar(pType).stock++;
        SaveStorage();
        JPAnalyticsController.Instance.ItemWin(pType.ToString(), 1);
    }

    public void GiveAccesory(eBike pCar, eAccesory pAccesory, int pIndex)
    {
        FindAccesory(pCar, pAccesory, pIndex).stock++;
        SaveStorage();
        JPAnalyticsController.Instance.ItemWin(pCar.ToString() + " " + pAccesory.ToString() + " " + pIndex, 1);
    }

    public void GiveDriver(eDriver pType)
    {
        FindDriver(pType).stock++;
        SaveStorage();
        JPAnalyticsController.Instance.ItemWin(pType.ToString(), 1);
    }
    #endregion
    #region Find Products

    /// <summary>
    /// Delegates to the base class's string lookup, using the enum name as the currency id.
    /// </summary>
    public Currency FindCurrency(eCurrency currency)
    {
        return FindCurrency(currency.ToString());
    }

    public ProductCar FindCar(eBike pType)
    {
        foreach (ProductCar item in _cars)
        {
            if (item.CarType == pType)
                return item;
        }

        return null;
    }

    /// <summary>
    /// Does not stop at the first match: it scans the whole list and returns the last match, or
    /// null if none matches.
    /// </summary>
    public ProductAccesory FindAccesory(eBike pCar, eAccesory pAccesory, int pLevel)
    {
        ProductAccesory accesory = null;
        foreach (ProductAccesory item in _accesories)
        {
            if (item.CarType == pCar && item.AccesoryType == pAccesory && item.Index == pLevel)
                accesory = item;
        }

        return accesory;
    }

    public ProductDriver FindDriver(eDriver pType)
    {
        foreach (var item in _drivers)
        {
            if (item.DriverType == pType)
                return item;
        }

        return null;
    }

    /// <summary>
    /// Matches when a product id equals the enum value's name; returns null if nothing in _products
    /// matches.
    /// </summary>
    public ProductIAP FindProduct(eStoreId id)
    {
        foreach (ProductIAP item in _products)
        {
            if (item.id == id.ToString())
                return item;
        }

        return null;
    }

    /// <summary>
    /// True if any IAP product reports IsBought. The loop visits every product instead of stopping
    /// at the first match.
    /// </summary>
    public bool GetIapBought()
    {
        bool iapBought = false;
        foreach (ProductIAP p in _products)
        {
            if (p.IsBought())
            {
                iapBought = true;
            }
        }
        return iapBought;
    }

    #endregion

    #region  Save load cloud
    /// <summary>
    /// Writes only items with stock above 0 to the serializer component on this object, so
    /// zero-stock items are absent from the byte array.
    /// </summary>
    public byte[] getByteSave()
    {
        AlbeTix.Store.StoreInventorySerializer s = GetComponent<AlbeTix.Store.StoreInventorySerializer>();

        foreach (AlbeTix.Store.Product item in products)
        {
            if(item.stock>0)
                s.SetProduct(item.id, item.Serialize());
        }

        foreach (var item in currencies)
        {
            if(item.stock>0)
                s.SetCurrency(item.id, item.Serialize());
        }

        return s.SerializeToByteArray();
    }

    public void setByte(byte[] pByte)
    {
        Debug.Log("mystore setByte(): "+pByte);
        StoreInventorySerializer s = GetComponent<StoreInventorySerializer>();
        s.DeserializeFromByteArray(pByte);
        // Reset runs after parsing so stock missing from the import ends up at zero.
        Reset();

        Debug.Log("setByte store products:");
        // Only imported keys that match a registered product change stock; everything else stays
        // at the zero set by Reset.
        foreach (var item in s.products)
        {
            // FindProduct with a string key is the base-class lookup; a key not registered here
            // returns null and is skipped.
            var prod= FindProduct(item.Key);
            if (prod == null)
                continue;
            prod.Deserialize(item.Value);
            Debug.Log(prod.id + " " + prod.stock);
        }
        Debug.Log("currencies");
        foreach (var item in s.currencies)
        {
            var curr = FindCurrency(item.Key);
            if (curr == null)
                continue;
            curr.Deserialize(item.Value);
            Debug.Log(curr.id + " " + curr.stock);
        }

        // Persists the imported inventory to player prefs.
        SaveStorage();
    }
    #endregion

    #region S played
    /// <summary>
    /// Returns true at the first bike with stock above 0. Free bikes set to 1 by
    /// CheckInitialStoreStock count as bought.
    /// </summary>
    public bool GetAnyBikeBought()
    {
        bool boughtAny = false;
        foreach (var item in _cars)
        {
            if (item.stock > 0)
            {
                boughtAny = true;
                break;
            }    
        }
        return boughtAny;
    }

    public bool GetAnyDriverBought()
    {
        bool boughtAny = false;
        foreach (var item in _drivers)
        {
            if (item.stock > 0)
            {
                boughtAny = true;
                break;
            }
        }
        return boughtAny;
    }

    #endregion

}
/// <summary>
/// Describes an upgrade or paint item, identified by bike, accessory type and index. BuyAccesory
/// reads its Price for both the amount and the currency.
/// </summary>
[Serializable]
public class ProductAccesory : Product
{
    [SerializeField]
    private eBike _carType;
    [SerializeField]
    private eAccesory _accesoryType;
    [SerializeField]
    private int _index;
    [SerializeField]
    private Price _Price;
    public ProductAccesory(string id, IAPIdProvider iaps, string name, string description, float quantity, eBike pCarType, eAccesory pAccesoryType, int pIndex, Price pPrice) : base(id, iaps, name, description, quantity)
    {
        _carType = pCarType;
        _accesoryType = pAccesoryType;
        _index = pIndex;
        _Price = pPrice;
    }
    public Price Price
    {
        get
        {
            return _Price;
        }
    }
    public int Index
    {
        get
        {
            return _index;
        }
    }
    public eBike CarType
    {
        get
        {
            return _carType;
        }
    }
    public eAccesory AccesoryType
    {
        get
        {
            return _accesoryType;
        }
    }
}
/// <summary>
/// Describes a bike product carrying its prefab price. FindCar matches on CarType.
/// </summary>
[Serializable]
public class ProductCar : Product
{
    [SerializeField]
    private eBike _carType;
    [SerializeField]
    private Price _Price;
    public ProductCar(string id, IAPIdProvider iaps, string name, string description, float quantity, eBike pType, Price pPrice) : base(id, iaps, name, description, quantity)
    {
        _carType = pType;
        _Price = pPrice;
    }
    public Price Price
    {
        get
        {
            return _Price;
        }
    }
    public eBike CarType
    {
        get
        {
            return _carType;
        }
    }
}
/// <summary>
/// Describes a driver product carrying its prefab price. FindDriver matches on DriverType.
/// </summary>
[Serializable]
public class ProductDriver : Product
{
    [SerializeField]
    private eDriver _driverType;
    [SerializeField]
    private Price _Price;
    public ProductDriver(string id, IAPIdProvider iaps, string name, string description, float quantity, eDriver pType, Price pPrice) : base(id, iaps, name, description, quantity)
    {
        _driverType = pType;
        _Price = pPrice;
    }
    public eDriver DriverType
    {
        get
        {
            return _driverType;
        }
    }
    public Price Price
    {
        get
        {
            return _Price;
        }
    }
}
/// <summary>
/// Describes a real-money product. Price and LocalizedPriceString are filled in by
/// OnInitializeStoreIAP, and RemoveAds is read after a successful purchase.
/// </summary>
[Serializable]
public class ProductIAP : Product
{
    [SerializeField]
    private string _LocalizedPriceString;
    [SerializeField]
    private float _Price;
    [SerializeField]
    private bool _removeAds;
    public ProductIAP(string id, IAPIdProvider iaps, string name, string description, float quantity, bool removeads) : base(id, iaps, name, description, quantity)
    {
        _removeAds = removeads;
    }
    public string LocalizedPriceString 
    {
        get
        {
            return _LocalizedPriceString;
        }
        set
        {
            _LocalizedPriceString = value;
        }
    }
    public float Price
    {
        get
        {
            return _Price;
        }
        set
        {
            _Price = value;
        }
    }
    public bool RemoveAds
    {
        get
        {
            return _removeAds;
        }
        set
        {
            _removeAds = value;
        }
    }
}
