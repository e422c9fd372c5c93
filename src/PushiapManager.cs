/*
 * Decides which in-app purchase packs the store lists and in what order, and which single pack to
 * push to the player. Both depend on the player's spender type from GooglePlayServicesHandler and
 * on remote properties read through BxWrapper with local defaults. State lives in one lazily
 * created instance: four order lists rebuilt on every GetStorePackOrderList call, and a stored
 * NextPushPack preference that rotates the pushed pack for low and high spenders. It also grants
 * starter pack contents and runs the one-time custom pack offer, whose pop-up callbacks buy the
 * pack and set stock for its bikes and drivers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Language;

public class PushiapManager
{
    /// <summary>
    /// Created on first access to Instance; the public constructor still allows separate instances,
    /// each with its own lists.
    /// </summary>
    private static PushiapManager g_instance;
    [SerializeField] private bool _debug = false;

    public static PushiapManager Instance
    {
        get
        {
            if (g_instance == null)
            {
                g_instance = new PushiapManager();
            }
            return g_instance;
        }
    }

    /// <summary>
    /// Order lists for each spender type; they are cleared and refilled on every
    /// GetStorePackOrderList call, so references returned earlier change with them.
    /// </summary>
    private List<eStoreId> _storePacksOrderChurner = new List<eStoreId>();
    private List<eStoreId> _storePacksOrderNoSpender = new List<eStoreId>();
    private List<eStoreId> _storePacksOrderLowSpender = new List<eStoreId>();
    private List<eStoreId> _storePacksOrderHighSpender = new List<eStoreId>();

    /// <summary>
    /// Fixed packs pushed to churners and non-spenders when starter packs are not being pushed.
    /// </summary>
    private eStoreId _pushiapPacksChurner = eStoreId.PackCoins1;
    private eStoreId _pushiapPacksNoSpender = eStoreId.PackCoins1;

    public PushiapManager()
    {
        
    }

    /// <summary>
    /// Regenerates all four lists and then returns the internal list for the type, not a copy; any
    /// type without a case falls back to the churner list.
    /// </summary>
    public List<eStoreId> GetStorePackOrderList(ePlayerStatType type)
    {
        GenerateStorePackOrderList();

        switch (type)
        {
            case ePlayerStatType.noSpender:
                return _storePacksOrderNoSpender;
            case ePlayerStatType.lowNPSpenders:
                return _storePacksOrderLowSpender;
            case ePlayerStatType.highNPSpenders:
                return _storePacksOrderHighSpender;
            case ePlayerStatType.churner:
                return _storePacksOrderChurner;
        }
        return _storePacksOrderChurner;
    }

    private void GenerateStorePackOrderList()
    {
        // Positions at which PackRewarded is inserted in each list, from remote properties with
        // defaults of 2 for churners and non-spenders and 8 for low and high spenders.
        int indexCH = BxWrapper.Instance.GetIntProperty("RewardedIndexCH", 2);
        int indexNS = BxWrapper.Instance.GetIntProperty("RewardedIndexNS", 2);
        int indexLS = BxWrapper.Instance.GetIntProperty("RewardedIndexLS", 8);
        int indexHS = BxWrapper.Instance.GetIntProperty("RewardedIndexHS", 8);

        bool showMultiplicador = Configuration.Instance.Pushiap.GetShowMultiplicadorCoins();
        
        _storePacksOrderChurner.Clear();
        _storePacksOrderChurner.Add(eStoreId.StarterPack1);
        _storePacksOrderChurner.Add(eStoreId.StarterPack2);
        if (showMultiplicador)
        {
            _storePacksOrderChurner.Add(eStoreId.MultiplicadorCoins);
        }
        _storePacksOrderChurner.Add(eStoreId.Revives);
        _storePacksOrderChurner.Add(eStoreId.PackCoins1);
        _storePacksOrderChurner.Add(eStoreId.PackCoins2);
        _storePacksOrderChurner.Add(eStoreId.PackCoins3);
        _storePacksOrderChurner.Add(eStoreId.PackCoins4);

        // Indexes above Count are clamped to Count, which appends PackRewarded, since List.Insert
        // accepts Count itself. With the multiplier shown the churner list holds 8 packs, so the
        // default index 2 puts PackRewarded right after StarterPack2 and before
        // MultiplicadorCoins. A negative remote value is not clamped and Insert throws
        // ArgumentOutOfRangeException.
        if (indexCH > _storePacksOrderChurner.Count)
        {
            indexCH = _storePacksOrderChurner.Count;
        }
        _storePacksOrderChurner.Insert(indexCH, eStoreId.PackRewarded);

        _storePacksOrderNoSpender.Clear();
        _storePacksOrderNoSpender.Add(eStoreId.StarterPack1);
        _storePacksOrderNoSpender.Add(eStoreId.StarterPack2);
        if (showMultiplicador)
        {
            _storePacksOrderNoSpender.Add(eStoreId.MultiplicadorCoins);
        }
        _storePacksOrderNoSpender.Add(eStoreId.Revives);
        _storePacksOrderNoSpender.Add(eStoreId.PackCoins1);
        _storePacksOrderNoSpender.Add(eStoreId.PackCoins2);
        _storePacksOrderNoSpender.Add(eStoreId.PackCoins3);
        _storePacksOrderNoSpender.Add(eStoreId.PackCoins4);

        if (indexNS > _storePacksOrderNoSpender.Count)
        {
            indexNS = _storePacksOrderNoSpender.Count;
        }
        _storePacksOrderNoSpender.Insert(indexNS, eStoreId.PackRewarded);

        // Low spenders see Revives before the multiplier and PackCoins1 moved to the end; with the
        // default index 8, PackRewarded lands last whether the list has 8 packs or, without the
        // multiplier, 7 with the index clamped to 7.
        _storePacksOrderLowSpender.Clear();
        _storePacksOrderLowSpender.Add(eStoreId.StarterPack1);
        _storePacksOrderLowSpender.Add(eStoreId.StarterPack2);
        _storePacksOrderLowSpender.Add(eStoreId.Revives);
        if (showMultiplicador)
        {
            _storePacksOrderLowSpender.Add(eStoreId.MultiplicadorCoins);
        }
        _storePacksOrderLowSpender.Add(eStoreId.PackCoins2);
        _storePacksOrderLowSpender.Add(eStoreId.PackCoins3);
        _storePacksOrderLowSpender.Add(eStoreId.PackCoins4);
        _storePacksOrderLowSpender.Add(eStoreId.PackCoins1);


        if (indexLS > _storePacksOrderLowSpender.Count)
        {
            indexLS = _storePacksOrderLowSpender.Count;
        }
        _storePacksOrderLowSpender.Insert(indexLS, eStoreId.PackRewarded);

        // High spenders get StarterPack2 first and the coin packs from largest to smallest.
        _storePacksOrderHighSpender.Clear();
        _storePacksOrderHighSpender.Add(eStoreId.StarterPack2);
        _storePacksOrderHighSpender.Add(eStoreId.StarterPack1);
        _storePacksOrderHighSpender.Add(eStoreId.Revives);
        if (showMultiplicador)
        {
            _storePacksOrderHighSpender.Add(eStoreId.MultiplicadorCoins);
        }
        _storePacksOrderHighSpender.Add(eStoreId.PackCoins4);
        _storePacksOrderHighSpender.Add(eStoreId.PackCoins3);
        _storePacksOrderHighSpender.Add(eStoreId.PackCoins2);
        _storePacksOrderHighSpender.Add(eStoreId.PackCoins1);
        
        if (indexHS > _storePacksOrderHighSpender.Count)
        {
            indexHS = _storePacksOrderHighSpender.Count;
        }
        _storePacksOrderHighSpender.Insert(indexHS, eStoreId.PackRewarded);
    }

    /// <summary>
    /// For low and high spenders the result is exactly GetShowPushIap(true); other types get true
    /// if starter packs are pushed for them or GetShowPushIap(false) holds.
    /// </summary>
    public bool GetShouldPushPack()
    {
        bool pushiap_ret = false;

        // The debug flag keeps its true result only for types outside the spender branch, since
        // that branch overwrites the result.
        if (_debug)
        {
            Debug.Log("GetShouldPushPack = true");
            pushiap_ret = true;
        }

        ePlayerStatType type = GooglePlayServicesHandler.Instance.PlayerStats.GetPlayerStatType();
        if (type == ePlayerStatType.lowNPSpenders || type == ePlayerStatType.highNPSpenders)
        {
            pushiap_ret = Configuration.Instance.Pushiap.GetShowPushIap(true);
        }
        else if (Configuration.Instance.Pushiap.GetPushStarterPack((false)))
        {
            pushiap_ret = true;
        }
        else if (Configuration.Instance.Pushiap.GetShowPushIap(false))
        {
            pushiap_ret = true;
        }

        return pushiap_ret;
    }

    /// <summary>
    /// Low and high spenders cycle through StarterPack1, StarterPack2 and PackCoins1 to PackCoins4
    /// and back, one step per call. The next pack is kept in PlayerPrefs under NextPushPack, which
    /// starts at PackCoins2, and stored values outside the cycle lead to StarterPack1. Example: a
    /// stored PackCoins4 returns PackCoins4 and stores StarterPack1; the next call, with starter
    /// packs not pushed, returns PackCoins1 and stores PackCoins2.
    /// </summary>
    public eStoreId GetPackToPush()
    {
        ePlayerStatType type = GooglePlayServicesHandler.Instance.PlayerStats.GetPlayerStatType();

        eStoreId pack;

        if (type == ePlayerStatType.lowNPSpenders || type == ePlayerStatType.highNPSpenders)
        {
            pack = (eStoreId)PlayerPrefs.GetInt("NextPushPack", (int)eStoreId.PackCoins2);
            eStoreId nextPush;
            switch (pack)
            {
                case eStoreId.StarterPack1:
                    nextPush = eStoreId.StarterPack2;
                    break;
                case eStoreId.StarterPack2:
                    nextPush = eStoreId.PackCoins1;
                    break;
                case eStoreId.PackCoins1:
                    nextPush = eStoreId.PackCoins2;
                    break;
                case eStoreId.PackCoins2:
                    nextPush = eStoreId.PackCoins3;
                    break;
                case eStoreId.PackCoins3:
                    nextPush = eStoreId.PackCoins4;
                    break;
                case eStoreId.PackCoins4:
                    nextPush = eStoreId.StarterPack1;
                    break;
                default:
                    nextPush = eStoreId.StarterPack1;
                    break;
            }
            // A starter pack turn is replaced by PackCoins1 when starter packs are off for
            // spenders. When they are on, a player who has bought any IAP but not StarterPack2
            // gets StarterPack2 instead of StarterPack1, and nextPush is left as computed from the
            // stored pack.
            if (pack == eStoreId.StarterPack1 || pack == eStoreId.StarterPack2)
            {
                bool showStarterPack = Configuration.Instance.Pushiap.GetPushStarterPack(true);
                if (!showStarterPack)
                {
                    pack = eStoreId.PackCoins1;
                    nextPush = eStoreId.PackCoins2;
                }
                else
                {
                    if (MyStore.Instance.GetIapBought())
                    {
                        if (!MyStore.Instance.FindProduct(eStoreId.StarterPack2).IsBought())
                        {
                            pack = eStoreId.StarterPack2;
                        }
                    }
                }
            }
            PlayerPrefs.SetInt("NextPushPack", (int)nextPush);
        }
        else
        {
            // Other types with starter pushing on get a starter pack: after any IAP purchase,
            // StarterPack2 unless it is already bought, then StarterPack1; with no IAP purchase,
            // StarterPack2 once StarterPack1 is bought, otherwise StarterPack1.
            if (Configuration.Instance.Pushiap.GetPushStarterPack(false))
            {
                if (MyStore.Instance.GetIapBought())
                {
                    if (!MyStore.Instance.FindProduct(eStoreId.StarterPack2).IsBought())
                    {
                        pack = eStoreId.StarterPack2;
                    }
                    else
                    {
                        pack = eStoreId.StarterPack1;
                    }
                }
                else
                {
                    if (MyStore.Instance.FindProduct(eStoreId.StarterPack1).IsBought())
                    {
                        pack = eStoreId.StarterPack2;
                    }
                    else
                    {
                        pack = eStoreId.StarterPack1;
                    }
                }
            }
            else
            {
                // Both fields hold PackCoins1 and are never reassigned, so without starter pushing
                // these types are offered PackCoins1.
                switch (type)
                {
                    case ePlayerStatType.noSpender:
                        pack = _pushiapPacksNoSpender;
                        break;
                    case ePlayerStatType.churner:
                        pack = _pushiapPacksChurner;
                        break;
                    default:
                        pack = _pushiapPacksChurner;
                        break;
                }
            }
        }
        return pack;
    }

    /// <summary>
    /// Coin amounts come from remote properties falling back to Common constants; ids without a
    /// case, such as Revives or CustomPack1, give 0.
    /// </summary>
    public int GetPackCoins(eStoreId id)
    {
        int coins = 0;
        switch (id)
        {
            case eStoreId.PackRewarded:
                coins = BxWrapper.Instance.GetIntProperty("PackRewardedCoins", Common.PackRewardedCoins);
                break;
            case eStoreId.PackCoins1:
                coins = BxWrapper.Instance.GetIntProperty("PackOneCoins", Common.PackOneCoins);
                break;
            case eStoreId.PackCoins2:
                coins = BxWrapper.Instance.GetIntProperty("PackTwoCoins", Common.PackTwoCoins);
                break;
            case eStoreId.PackCoins3:
                coins = BxWrapper.Instance.GetIntProperty("PackThreeCoins", Common.PackThreeCoins);
                break;
            case eStoreId.PackCoins4:
                coins = BxWrapper.Instance.GetIntProperty("PackFourCoins", Common.PackFourCoins);
                break;
            case eStoreId.StarterPack1:
                coins = BxWrapper.Instance.GetIntProperty("StarterPack1_Coins", Common.StarterPack1_Coins);
                break;
            case eStoreId.StarterPack2:
                coins = BxWrapper.Instance.GetIntProperty("StarterPack2_Coins", Common.StarterPack2_Coins);
                break;
        }
        return coins;
    }

    /// <summary>
    /// Any pack other than StarterPack1 is treated as StarterPack2, adding two free bikes and two
    /// free drivers instead of one each, plus that pack's coins in coin1.
    /// </summary>
    public void GiveStarterPack(eStoreId pack)
    {
        if (pack == eStoreId.StarterPack1)
        {
            Configuration.Instance.Bike.SetFreeBikes(Configuration.Instance.Bike.GetFreeBikes() + 1);
            Configuration.Instance.Bike.SetFreeDrivers(Configuration.Instance.Bike.GetFreeDrivers() + 1);
            MyStore.Instance.GiveCoins(Instance.GetPackCoins(eStoreId.StarterPack1), eCurrency.coin1);
        }
        else
        {
            Configuration.Instance.Bike.SetFreeBikes(Configuration.Instance.Bike.GetFreeBikes() + 2);
            Configuration.Instance.Bike.SetFreeDrivers(Configuration.Instance.Bike.GetFreeDrivers() + 2);
            MyStore.Instance.GiveCoins(Instance.GetPackCoins(eStoreId.StarterPack2), eCurrency.coin1);
        }
    }

    /// <summary>
    /// Lives granted by the revive pack, read as a remote value with a Common default.
    /// </summary>
    public int GetRevivePackLives()
    {
        return BxWrapper.Instance.GetIntProperty("RevivesLivesPack", Common.RevivesLivesPack);
    }

    /// <summary>
    /// True only when CustomPack1 is not bought, the offer has not been pushed before, and the
    /// session count has reached the remote threshold. With the default of 5, session 5 qualifies
    /// and session 4 does not.
    /// </summary>
    public bool GetShouldPushCustomPack()
    {
        bool push = false, pushed = false, owned = false, isTime = false;

        push = false;
        pushed = Configuration.Instance.Pushiap.GetCustomPackPushed();
        owned = MyStore.Instance.FindProduct(eStoreId.CustomPack1).IsBought();

        int sessionPush = BxWrapper.Instance.GetIntProperty("custom_pack_push_session", 5);

        isTime = Configuration.Instance.GetSessionCount() >= sessionPush;

        push = !owned && !pushed && isTime;

        return push;
    }

    /// <summary>
    /// Records the push and sends the PushCustomPack analytics event before opening the decision
    /// pop-up, whose answer goes to ShowCustomPackCallback.
    /// </summary>
    public void ShowCustomPack()
    {
        Configuration.Instance.Pushiap.SetCustomPackPushed();
        FirebaseManager.Instance.Analytics.SendEvent("PushCustomPack");

        GuiManager.Instance.AddGui("UiCustomPack").GetComponent<UIGenericPopUp>().SetProperties(ePopUpType.Desition,
                LanguageSettings.GetString("txtOneTimeOffer"),
                LanguageSettings.GetString("txtOneTimeOfferDesc"),
                ShowCustomPackCallback);
    }

    private void ShowCustomPackCallback(bool p)
    {
        if (p)
        {
            // On a successful purchase the four listed bikes and three listed drivers get stock 1
            // and the store is saved before the confirmation notice; a failed purchase shows a
            // generic error.
            MyStore.Instance.BuyIAPProduct(eStoreId.CustomPack1, (bool b) =>
            {
                if (b)
                {
                    MyStore.Instance.FindCar(eBike.Confederate).stock = 1;
                    MyStore.Instance.FindCar(eBike.DucatiMini).stock = 1;
                    MyStore.Instance.FindCar(eBike.VespaTurbo).stock = 1;
                    MyStore.Instance.FindDriver(eDriver.DriverFemaleAzuka).stock = 1;
                    MyStore.Instance.FindDriver(eDriver.DriverMaleBadBunny).stock = 1;
                    MyStore.Instance.FindCar(eBike.HusqvarnaVitpilen).stock = 1;
                    MyStore.Instance.FindDriver(eDriver.DriverMaleAstronaut).stock = 1;
                    MyStore.Instance.SaveStorage();

                    GuiManager.Instance.AddGui("UiGenericPopUp").GetComponent<UIGenericPopUp>().SetProperties(ePopUpType.Notification,
                LanguageSettings.GetString("txtOneTimeOffer"),
                LanguageSettings.GetString("txtOneTimeOfferBuyConfirm"),
                null);
                }
                else
                {
                    GuiManager.Instance.AddGui("UiGenericPopUp").GetComponent<UIGenericPopUp>().SetProperties(ePopUpType.Warning,
                    LanguageSettings.GetString("txtError"),
                    LanguageSettings.GetString("txtErrorDescription"),
                    null);
                }
            });
        }
        else
        {
            // Declining opens a second decision pop-up whose answer goes to
            // ConfirmCustomPackCallback.
            GuiManager.Instance.AddGui("UiCustomPack_Confirm").GetComponent<UIGenericPopUp>().SetProperties(ePopUpType.Desition,
                LanguageSettings.GetString("txtOneTimeOffer"),
                LanguageSettings.GetString("txtOneTimeOfferNoBuyConfirm"),
                ConfirmCustomPackCallback);
        }
    }

    /// <summary>
    /// A false answer reopens the offer through ShowCustomPack, which marks it pushed and sends the
    /// analytics event again; a true answer ends the flow.
    /// </summary>
    private void ConfirmCustomPackCallback(bool p)
    { 
        if (!p)
        {
            ShowCustomPack();
        }
    }

    private static Action<bool> amh;
}
