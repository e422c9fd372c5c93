/*
 * Exercises the garage, the store, the daily gift and the cloud-save blob against a booted game,
 * giving each test its own temp save folder. Screens are driven by sending handler names with half
 * a second of frames, or MyStore, PushiapManager and DailyGiftManager are called directly. Results
 * are read back from coin and item stock, Configuration and PlayerPrefs. Restart tests quit and
 * boot again on the same folder to prove outcomes were saved. Billing and rewarded video start out
 * not paying until a test flips its switch.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using static Steps;

/// <summary>The garage, the store, the daily gift and the cloud-save blob, through MyStore (with its
/// StoragePlayerPrefs child, as example/GameHost builds it) and Configuration.</summary>
public class StoreTests
{
    /// <summary>
    /// A unique folder per call, so two boots share saved data only when a test passes the same
    /// path.
    /// </summary>
    static string NewSave() => Path.Combine(Path.GetTempPath(), "store-" + Guid.NewGuid().ToString("N"));

    /// <summary>Boots to the menu as a player past the tutorial.</summary>
    static MyStore Menu(string save = null)
    {
        // With no path given, the boot still gets a fresh folder rather than sharing one.
        Assert.True(GameHost.Boot(save ?? NewSave()));
        Configuration.Instance.SetTutorialState(MenuTutorial.eTutorialState.finished);
        Host.Step();
        return MyStore.Instance;
    }

    static T Screen<T>(string name) where T : Component
    {
        GuiManager.Instance.ChangeGui(name);
        Host.RunSeconds(0.5f);   // its list settles on the first page (the page selects its item)
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    /// <summary>
    /// Half a second of frames after each tap lets a pop-up open or a purchase settle before the
    /// next step.
    /// </summary>
    static void Tap(string line) => GameHost.Send(line, 0.5f);

    [Fact]
    public void BikeIsBoughtWithEnoughCoinsNotWithoutAndBothOutcomesSurviveARestart()
    {
        string save = NewSave();
        var store = Menu(save);
        // Price + 500 makes the purchase leave exactly 500 coins, which is too few for the second
        // bike tried below.
        store.GiveCoins(store.FindCar(eBike.YamahaXmax).Price.Quantity + 500, eCurrency.coin1);
        Screen<UiMotoSelection>("UiMotoSelection");
        Tap("UiMotoSelection SelectMoto YamahaXmax");
        Tap("UiMotoSelection goBuyMoto");
        Tap("UiGenericPopUp OnPressYes");
        Assert.Equal(500f, Coins);
        Assert.Equal(1f, store.FindCar(eBike.YamahaXmax).stock);
        Assert.Equal(1f, store.FindAccesory(eBike.YamahaXmax, eAccesory.Paint, 0).stock);   // its first paint comes free
        Assert.Equal(eBike.YamahaXmax, Configuration.Instance.Bike.GetBike());

        Tap("UiMotoSelection SelectMoto DucatiMini");
        Tap("UiMotoSelection goBuyMoto");                                                       // 500 coins: the not-enough pop-up
        Tap("UiGenericPopUp OnPressNo");
        Assert.Equal(500f, Coins);
        Assert.Equal(0f, store.FindCar(eBike.DucatiMini).stock);
        Assert.Equal(eBike.YamahaXmax, Configuration.Instance.Bike.GetBike());

        GameHost.Quit();
        store = Menu(save);                                                                     // PlayerPrefs reloaded from the same folder
        Assert.Equal(500f, Coins);
        Assert.Equal(1f, store.FindCar(eBike.YamahaXmax).stock);
        Assert.Equal(0f, store.FindCar(eBike.DucatiMini).stock);
        Assert.Equal(eBike.YamahaXmax, Configuration.Instance.Bike.GetBike());
    }

    [Fact]
    public void CoinTransactionRefusesTooFewCoinsAndASecondCopyOfAnOwnedBike()
    {
        var store = Menu();
        int price = store.FindCar(eBike.HondaVt750).Price.Quantity;
        bool? result = null;
        store.GiveCoins(price - 1, eCurrency.coin1);
        // The result is read right after the call, so the callback runs before BuyCar returns; a
        // null result would fail Assert.False.
        store.BuyCar(eBike.HondaVt750, price, eCurrency.coin1, (t, ok) => result = ok);
        Assert.False(result);
        // Worked: with price − 1 coins the purchase fails and neither coins nor stock move.
        Assert.Equal(price - 1f, Coins);
        Assert.Equal(0f, store.FindCar(eBike.HondaVt750).stock);

        store.GiveCar(eBike.HondaVt750);
        store.GiveCoins(1, eCurrency.coin1);
        // Topped up to exactly the price, the purchase still fails, because a second copy of an
        // owned bike is refused.
        store.BuyCar(eBike.HondaVt750, price, eCurrency.coin1, (t, ok) => result = ok);
        Assert.False(result);
        Assert.Equal((float)price, Coins);
        Assert.Equal(1f, store.FindCar(eBike.HondaVt750).stock);
    }

    [Fact]
    public void UpgradeAndPaintAreBoughtForAnOwnedBikeAndAnUpgradeWithoutCoinsIsRefused()
    {
        var store = Menu();
        store.GiveCar(eBike.Vespa);
        var speed1 = store.FindAccesory(eBike.Vespa, eAccesory.Speed, 1);
        var paint = store.FindAccesory(eBike.Vespa, eAccesory.Paint, 0);
        // Coins for exactly one speed level plus the paint, so each step shows in what is left:
        // the paint price after speed 1, then zero after the paint.
        store.GiveCoins(speed1.Price.Quantity + paint.Price.Quantity, eCurrency.coin1);
        var ui = Screen<UiMotoSelection>("UiMotoSelection");
        Tap("UiMotoSelection SelectMoto Vespa");

        Tap("UiMotoSelection goBuyUpgradeSpeed");
        Assert.Equal(1, Configuration.Instance.Bike.GetAccesory(eBike.Vespa, eAccesory.Speed));
        Assert.Equal(1f, speed1.stock);
        Assert.Equal((float)paint.Price.Quantity, Coins);

        // Called directly because the paint buttons take a Color argument; a few frames let it
        // complete.
        ui.goBuyPaintButtons(Color.red);
        Host.RunFrames(3);
        Assert.Equal(0f, Coins);
        Assert.Equal(1f, paint.stock);
        Color c = Configuration.Instance.Bike.GetCarColorRGB(eBike.Vespa);
        // Compared as an r, g, b tuple, so alpha plays no part.
        Assert.Equal((1f, 0f, 0f), (c.r, c.g, c.b));

        Tap("UiMotoSelection goBuyUpgradeSpeed");                                               // no coins left for level 2
        Assert.Equal(1, Configuration.Instance.Bike.GetAccesory(eBike.Vespa, eAccesory.Speed));
        Assert.Equal(0f, store.FindAccesory(eBike.Vespa, eAccesory.Speed, 2).stock);
        Assert.Contains("UiGenericPopUp", GameHost.OpenScreens());
    }

    [Fact]
    public void RiderIsBoughtAndRidesAndAnOwnedRiderIsNotSoldAgain()
    {
        var store = Menu();
        int price = store.FindDriver(eDriver.DriverMale2).Price.Quantity;
        store.GiveCoins(price, eCurrency.coin1);
        Screen<UiCharacterSelection>("UiCharacterSelection");
        Tap("UiCharacterSelection instantiateCharacter DriverMale2");
        Tap("UiCharacterSelection goBuyDriver");
        Tap("UiGenericPopUp OnPressYes");
        Assert.Equal(0f, Coins);
        Assert.Equal(1f, store.FindDriver(eDriver.DriverMale2).stock);
        Assert.Equal(eDriver.DriverMale2, Configuration.Instance.getDriverType());

        store.GiveCoins(price, eCurrency.coin1);
        Tap("UiCharacterSelection goBuyDriver");
        // Pressing buy on an owned rider opens no pop-up and takes no coins.
        Assert.DoesNotContain("UiGenericPopUp", GameHost.OpenScreens());
        Assert.Equal((float)price, Coins);
        Assert.Equal(1f, store.FindDriver(eDriver.DriverMale2).stock);
    }

    [Fact]
    public void DailyGiftWhileAnUnownedRiderIsShownLeavesHimForSale()
    {
        Menu();
        var screen = Screen<UiCharacterSelection>("UiCharacterSelection").transform;
        Tap("UiCharacterSelection instantiateCharacter DriverMale2");
        // A next-gift time of a day ago makes the gift due now.
        PlayerPrefs.SetString("DailyGiftNextTime", Configuration.Instance.Time.Serialize(DateTime.Now.AddDays(-1)));
        DailyGiftManager.Instance.ShowDailyGift();
        // DailyGiftIndex reaching 1 marks the first gift as given.
        Assert.True(Until(() => PlayerPrefs.GetInt("DailyGiftIndex", 0) == 1));
        // After the gift the screen shows buy, with play and bike hidden, so the unowned rider is
        // still for sale.
        Assert.Equal((false, false, true), (screen.Find("_btnPlay").gameObject.activeSelf, screen.Find("_btnMoto").gameObject.activeSelf, screen.Find("_btnBuy").gameObject.activeSelf));
    }

    [Fact]
    public void FreeBikeTokenUnlocksTheBikeWithoutCoins()
    {
        var store = Menu();
        // One free-bike token; claiming spends it down to 0 and costs no coins.
        Configuration.Instance.Bike.SetFreeBikes(1);
        Screen<UiMotoSelection>("UiMotoSelection");
        Tap("UiMotoSelection SelectMoto BmwR1200");
        Tap("UiMotoSelection goGetFreeBike");
        Tap("UiGenericPopUp OnPressYes");
        Assert.Equal(1f, store.FindCar(eBike.BmwR1200).stock);
        Assert.Equal(0, Configuration.Instance.Bike.GetFreeBikes());
        Assert.Equal(0f, Coins);
    }

    [Fact]
    public void CoinPackRefusedByBillingGivesNothingAndPaysOnlyWhenPaid()
    {
        var store = Menu();
        Screen<UiStore>("UiStore");
        // The store builds its buttons over frames, so the test waits for the coin pack button.
        Assert.True(Host.RunUntil(() => UnityEngine.Object.FindObjectsOfType<ButtonStoreObj>().Any(b => b.ItemType == eStoreId.PackCoins1)));
        var pack = UnityEngine.Object.FindObjectsOfType<ButtonStoreObj>().First(b => b.ItemType == eStoreId.PackCoins1);

        pack.Buy();
        Host.RunFrames(5);
        Assert.Contains("PackCoins1", UnityPurchasing.Purchases);
        // Unpaid, the purchase is recorded as requested but nothing is paid: no coins, no product
        // stock, and HasBought stays 0.
        Assert.Empty(UnityPurchasing.Paid);
        Assert.Equal(0f, Coins);
        Assert.Equal(0f, store.FindProduct(eStoreId.PackCoins1).stock);
        Assert.Equal(0, PlayerPrefs.GetInt("HasBought", 0));

        UnityPurchasing.PurchasesPay = true;
        pack.Buy();
        Host.RunFrames(5);
        // Once paying, coins equal the pack amount that PushiapManager reports.
        Assert.Equal((float)PushiapManager.Instance.GetPackCoins(eStoreId.PackCoins1), Coins);
        Assert.Equal(1, PlayerPrefs.GetInt("HasBought", 0));
    }

    [Fact]
    public void StoreVideoPaysItsCoinsOnlyWhenWatchedToTheEnd()
    {
        Menu();
        Screen<UiStore>("UiStore");
        ButtonStoreObj Video() => UnityEngine.Object.FindObjectsOfType<ButtonStoreObj>().FirstOrDefault(b => b.ItemType == eStoreId.PackRewarded);
        Assert.True(Host.RunUntil(() => Video() != null));

        Video().WatchVideo();                                                                   // closed early
        Host.RunFrames(5);
        Assert.Equal(0f, Coins);
        Tap("UiGenericPopUp OnPressOk");                                                        // the store unlocks and is rebuilt

        com.bridadex.IxviRo.RewardedCompleted = true;
        Video().WatchVideo();
        Host.RunFrames(5);
        Assert.Equal((float)PushiapManager.Instance.GetPackCoins(eStoreId.PackRewarded), Coins);
    }

    [Fact]
    public void StarterPacksAreOfferedForADayFromTheFirstStartAndNotAfter()
    {
        string save = NewSave();
        // Captured before boot, so the check allows for boot time: the limit must lie between
        // start + 24 h − 1 min and now + 24 h.
        DateTime start = DateTime.Now;
        Menu(save);
        DateTime limit = Configuration.Instance.Pushiap.GetStoreStarterPackLimitTime();
        Assert.InRange(limit, start.AddHours(24).AddMinutes(-1), DateTime.Now.AddHours(24));
        Screen<UiStore>("UiStore");
        Assert.True(Host.RunUntil(() => UnityEngine.Object.FindObjectsOfType<ButtonStoreObj>().Any(b => b.ItemType == eStoreId.StarterPack1)));
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<ButtonStoreObj>(), b => b.ItemType == eStoreId.StarterPack2);

        // the first start was a day and a minute ago: a later start keeps that limit, and the store drops the packs
        PlayerPrefs.SetString("StoreStarterPackLimitTime", Configuration.Instance.Time.Serialize(DateTime.Now.AddMinutes(-1)));
        GameHost.Quit();
        Menu(save);
        // The stored past limit survives the reboot instead of being reset to a new day.
        Assert.True(Configuration.Instance.Pushiap.GetStoreStarterPackLimitTime() < DateTime.Now);
        Screen<UiStore>("UiStore");
        // Waiting for a coin pack shows the list has been built before the absence of starter
        // packs is asserted.
        Assert.True(Host.RunUntil(() => UnityEngine.Object.FindObjectsOfType<ButtonStoreObj>().Any(b => b.ItemType == eStoreId.PackCoins1)));
        Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<ButtonStoreObj>(), b => b.ItemType == eStoreId.StarterPack1 || b.ItemType == eStoreId.StarterPack2);
    }

    [Fact]
    public void PushedOfferWaitsForAGameThenAStarterPackThenACoinPackThenRests()
    {
        Menu();
        var push = PushiapManager.Instance;
        Assert.False(push.GetShouldPushPack());                                                  // a non-spender who has not played yet
        // One game played in the session is what makes a push due.
        Configuration.Instance.GameMode.GamesPlayedInSession = 1;
        Assert.True(push.GetShouldPushPack());
        Assert.Equal(eStoreId.StarterPack1, push.GetPackToPush());

        // Showing the push screen with a pack records it, which changes what the next query
        // returns.
        GuiManager.Instance.AddGui("UiPushIap").GetComponent<UiPushIap>().SetPack(eStoreId.StarterPack1, null);
        Assert.True(push.GetShouldPushPack());                                                   // starter packs rest; a coin pack is due
        eStoreId pack = push.GetPackToPush();
        Assert.NotEqual(eStoreId.StarterPack1, pack);
        Assert.NotEqual(eStoreId.StarterPack2, pack);

        GuiManager.Instance.AddGui("UiPushIap").GetComponent<UiPushIap>().SetPack(pack, null);
        // With a starter pack and a coin pack both shown, no further push is due.
        Assert.False(push.GetShouldPushPack());
    }

    [Fact]
    public void DailyGiftComesADayApartByServerTimeAndDayFiveGivesABikeThenARider()
    {
        var store = Menu();
        var serverNow = new DateTime(2026, 3, 5, 9, 7, 0);
        // Server time is pinned, so the next-gift time can be compared exactly: it must be one day
        // later.
        GameHost.Server.Now = () => serverNow;
        try
        {
            Configuration.Instance.GameMode.GamesPlayedInSession = 1;                          // the first gift waits for a game
            DailyGiftManager.Instance.ShowDailyGift();
            Assert.True(Host.RunUntil(() => PlayerPrefs.GetInt("DailyGiftIndex", 0) == 1));
            // Day 1 gives 1500 coins.
            Assert.Equal(1500f, Coins);
            Assert.Contains("UiDailyGift", GameHost.OpenScreens());
            Assert.Equal(serverNow.AddDays(1), Configuration.Instance.Time.Parse(PlayerPrefs.GetString("DailyGiftNextTime", "")));

            DailyGiftManager.Instance.ShowDailyGift();                                         // not due before the next time
            Host.RunSeconds(1f);
            Assert.Equal(1, PlayerPrefs.GetInt("DailyGiftIndex", 0));
            Assert.Equal(1500f, Coins);

            // Gives the next gift without checking the due time, stepping through days 2 to 5.
            for (int day = 2; day <= 5; day++) DailyGiftManager.Instance.ShowUIAndGiveGift();
            // Worked: 1500 + 3000 + 6000 + 10000 = 20500 coins over days 1 to 4, and day 5 gives a
            // bike.
            Assert.Equal(1500f + 3000 + 6000 + 10000, Coins);                                  // day 5: the bike instead of 60000 coins
            Assert.Equal(1f, store.FindCar(eBike.HondaXR650L).stock);                          // cheapest coin bike from 13000
            // The index is back at 0, so the cycle restarts after day 5.
            Assert.Equal(0, PlayerPrefs.GetInt("DailyGiftIndex", -1));

            for (int day = 1; day <= 5; day++) DailyGiftManager.Instance.ShowUIAndGiveGift();
            // A second cycle adds another 20500, making 41000; its day 5 gives a rider while the
            // next bike stays unowned.
            Assert.Equal(2 * 20500f, Coins);
            Assert.Equal(1f, store.FindDriver(eDriver.DriverMale1).stock);                     // next day 5: the cheapest coin rider
            Assert.Equal(0f, store.FindCar(eBike.VespaTurbo).stock);
        }
        finally { GameHost.Quit(); }
    }

    [Fact]
    public void CloudSaveBlobRestoresTheStoreAndZeroesWhatItDoesNotHold()
    {
        string save = NewSave();
        var store = Menu(save);
        store.GiveCoins(7000, eCurrency.coin1);
        store.GiveCar(eBike.KTMDakar);
        store.GiveDriver(eDriver.DriverFemale1);
        // The blob is taken after 7000 coins, one bike and one rider.
        byte[] blob = store.getByteSave();

        store.GiveCar(eBike.YamahaR1);
        store.GiveCoins(-2000, eCurrency.coin1);
        // Restoring sets coins back to 7000 and zeroes the bike given after the blob, since the
        // blob does not hold it.
        store.setByte(blob);
        Assert.Equal(7000f, Coins);
        Assert.Equal(1f, store.FindCar(eBike.KTMDakar).stock);
        Assert.Equal(1f, store.FindDriver(eDriver.DriverFemale1).stock);
        Assert.Equal(0f, store.FindCar(eBike.YamahaR1).stock);

        GameHost.Quit();
        // After a reboot on the same folder, the restored state is the one loaded.
        store = Menu(save);
        Assert.Equal(7000f, Coins);
        Assert.Equal(1f, store.FindCar(eBike.KTMDakar).stock);
        Assert.Equal(0f, store.FindCar(eBike.YamahaR1).stock);
    }
}
