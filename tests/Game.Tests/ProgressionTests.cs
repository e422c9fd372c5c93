// Progression and the garage: the first-run demo race and menu tutorial, the first
// play mode, the garage turntable, an IAP bike, the custom pack, the map's options and the cloud save.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using Xunit;
using static Steps;

/// <summary>
/// Unlike ChallengeFlowTests, this class has no Dispose. Tests that boot twice call GameHost.Quit
/// themselves between boots.
/// </summary>
public class ProgressionTests
{
    /// <summary>
    /// Each call gives a new path in the temp folder, named from a Guid in "N" form (32 hex digits,
    /// no dashes). A test that passes the same path to Menu twice keeps one save across restarts.
    /// </summary>
    static string NewSave() => Path.Combine(Path.GetTempPath(), "progress-" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// Names of the analytics events logged so far, in order, read fresh on every access.
    /// </summary>
    static string[] Events => FirebaseAnalytics.Events.Select(e => e.Name).ToArray();
    /// <summary>
    /// A tap is a Send with 0.5 as its second argument. Tap returns Send's result, which the tests
    /// here ignore.
    /// </summary>
    static bool Tap(string line) => GameHost.Send(line, 0.5f);

    [Fact]
    public void FirstPlayIsTheDemoRaceOnTheBmwAndItsEndOpensTheGarageWithTheProfileFirst()
    {
        // Booted with no tutorial flags set, so the first-run flow appears.
        Assert.True(GameHost.Boot());
        Tap("UiPlay goPlay");
        // The tutorial pop-up is listed before UiPlay, the screen it opened over.
        Assert.Equal("UiTutorialPopUp UiPlay", GameHost.OpenScreens());
        Tap("UiTutorialPopUp OnPressYes");
        Tap("UiControlSelection Close");                                                        // the controls tutorial comes before the first race
        Tap("UiTutorialControls Close");
        Assert.True(Host.RunUntil(() => Game.Instance != null && Game.Instance.getGameState() == eGameState.play));
        Assert.Equal(eBike.BmwR1200, Game.Instance.getPlayerBikeController().BikeType);         // whatever bike is configured
        Assert.Equal(eGameMode.OneWay, Game.Instance.GameMode);                                 // remote demo_race_mode default 3

        Tap("UiHudQuest pressPause");
        Tap("UiGameOptions goMenu");
        // Leaving the demo race opens the profile over the garage.
        Assert.True(Host.RunUntil(() => GameHost.OpenScreens() == "UiUserProfile UiMotoSelection"));
        Assert.True(Configuration.Instance.GameMode.GetDemoRaceFinished());
        // Keeps only events whose names mention Tutorial or Demo, and requires exactly these three
        // in this order.
        Assert.Equal(new[] { "StartTutorial", "StartedDemoRace", "QuitDemoRace" }, Events.Where(e => e.Contains("Tutorial") || e.Contains("Demo")));
        // The menu tutorial waits at its eMenuPlay step.
        Assert.Equal(MenuTutorial.eTutorialState.eMenuPlay, Configuration.Instance.GetTutorialState());
    }

    [Fact]
    public void MenuTutorialGrantsTheFirstBikeThenTheFirstRiderAndEndsOnTheMap()
    {
        Assert.True(GameHost.Boot());
        // With the demo race already done, Play goes straight into the menu tutorial.
        Configuration.Instance.GameMode.SetDemoRaceFinished();
        Tap("UiPlay goPlay");
        Tap("UiTutorialPopUp OnPressYes");
        Tap("UiUserProfile setUserName Rider");
        Tap("UiUserProfile OnPressAccept");
        Tap("UiMotoSelection SelectMoto Vespa");
        // The pop-up that hands out coins for the first bike.
        Assert.True(Host.RunUntil(() => GameHost.OpenScreens() == "UiGenericPopUp UiBlockButtons UiMotoSelection"));
        // The coins granted equal the Vespa's price exactly.
        Assert.Equal((float)MyStore.Instance.FindCar(eBike.Vespa).Price.Quantity, Coins);      // the first bike's price
        Tap("UiGenericPopUp OnPressOk");
        Tap("UiMotoSelection goBuyMoto");
        Tap("UiGenericPopUp OnPressYes");
        Tap("UiGenericPopUp OnPressOk");
        // Buying leaves 0 coins and one Vespa in stock.
        Assert.Equal((0f, 1f), (Coins, MyStore.Instance.FindCar(eBike.Vespa).stock));

        Tap("UiMotoSelection goNext");
        // The rider step opens with its own coins pop-up.
        Assert.True(Host.RunUntil(() => GameHost.OpenScreens() == "UiGenericPopUp UiBlockButtons UiCharacterSelection"));
        Tap("UiGenericPopUp OnPressOk");
        int riderPrice = MyStore.Instance.FindDriver(eDriver.DriverMale1).Price.Quantity;
        // The coins granted now equal DriverMale1's price exactly.
        Assert.Equal((float)riderPrice, Coins);                                                 // the first rider's price
        Tap("UiCharacterSelection instantiateCharacter DriverMale1");
        Tap("UiCharacterSelection goBuyDriver");
        Tap("UiGenericPopUp OnPressYes");
        Tap("UiCharacterSelection goNext");
        Assert.Equal("UiMenuMap", GameHost.OpenScreens());
        // Ends on the map with the bought rider and bike selected and every coin spent.
        Assert.Equal((eDriver.DriverMale1, eBike.Vespa, 0f), (Configuration.Instance.getDriverType(), Configuration.Instance.Bike.GetBike(), Coins));
        Assert.Equal(MenuTutorial.eTutorialState.finished, Configuration.Instance.GetTutorialState());
        Assert.Contains("EndTutorial", Events);
    }

    [Fact]
    public void DecliningTheDemoRaceSkipsTheTutorialWithAVespaAndARiderButNoCoinsAndTheGarageThenPaysTheDailyGiftOnce()
    {
        Assert.True(GameHost.Boot());
        Tap("UiPlay goPlay");
        // Declines the demo race, and with it the tutorial.
        Tap("UiTutorialPopUp OnPressNo");
        Assert.Equal("UiMotoSelection", GameHost.OpenScreens());                                // no profile, no coins pop-up
        Assert.Equal(MenuTutorial.eTutorialState.finished, Configuration.Instance.GetTutorialState());
        Assert.True(Configuration.Instance.GameMode.GetDemoRaceFinished());
        // The Vespa is given and selected even though the tutorial was skipped.
        Assert.Equal((1f, eBike.Vespa), (MyStore.Instance.FindCar(eBike.Vespa).stock, Configuration.Instance.Bike.GetBike()));
        // Whichever rider is configured is in stock.
        Assert.Equal(1f, MyStore.Instance.FindDriver(Configuration.Instance.getDriverType()).stock);
        Assert.Equal(0f, Coins);
        // Excludes StartTutorial and requires SkipTutorial, then EndTutorial.
        Assert.Equal(new[] { "SkipTutorial", "EndTutorial" }, Events.Where(e => e.EndsWith("Tutorial") && e != "StartTutorial"));

        // Moves the next gift time one day back, so the gift is due.
        PlayerPrefs.SetString("DailyGiftNextTime", Configuration.Instance.Time.Serialize(DateTime.Now.AddDays(-1)));   // a new day
        Tap("UiMotoSelection goNext");
        Tap("UiMenuMap OnBack");                                                                // the garage pays the daily gift ...
        // The gift index advances from 0 to 1 once the gift is paid.
        Assert.True(Until(() => PlayerPrefs.GetInt("DailyGiftIndex", 0) == 1));
        Tap("UiMotoSelection goBack");                                                          // ... and the menu does not pay it again
        // Coins equal the day-1 gift exactly, so the gift was paid only once.
        Assert.Equal((float)DailyGiftManager.Instance.GetGiftCoins(eDailyGift.day1), Coins);
        // No exception was raised during the garage and menu transitions.
        Assert.Empty(Host.Exceptions);
        Tap("UiPlay goPlay");                                                                   // the demo is not offered again
        Assert.Equal("UiMotoSelection", GameHost.OpenScreens());
    }

    /// <summary>Boots to the menu as a player past the tutorial (a test's own remote values and save first).</summary>
    static void Menu(string save = null, Action settings = null)
    {
        // A new temp save is used unless a path is given. settings goes to Boot; tests use it to
        // set remote properties or PlayerPrefs. The tutorial flags then match
        // ChallengeFlowTests.Boot.
        Assert.True(GameHost.Boot(save ?? NewSave(), settings));
        Configuration.Instance.SetTutorialState(MenuTutorial.eTutorialState.finished);
        Configuration.Instance.GameMode.SetDemoRaceFinished();
        Configuration.Instance.SetTutorialControlsShowed();
    }

    /// <summary>
    /// Runs three frames so the map is built before taps reach it.
    /// </summary>
    static void Map() { GuiManager.Instance.ChangeGui("UiMenuMap"); Host.RunFrames(3); }

    [Fact]
    public void MapOptionsAreStoredAndTheRaceRunsWithThemAndEndlessKeepsItsDirectionAcrossModes()
    {
        Menu();
        Map();
        Tap("UiMenuMap OnEndlessSelected");
        Tap("_Panel_Configurations OnEndlesstNext");                                            // one way -> two way
        Tap("_Panel_Configurations OnDayNightNext");
        Tap("_Panel_Configurations OnWeatherNext");                                             // cleared -> fog -> storm
        Tap("_Panel_Configurations OnWeatherNext");
        Tap("UiMenuMap OnRaceIASelected");
        // Going back from easy wraps around to extreme.
        Tap("_Panel_Configurations OnIALevelPrev");                                             // easy -> extreme
        Assert.Equal((eGameMode.Race, eRaceMode.RaceIA, eIALevel.Extreme), (Configuration.Instance.GameMode.getGameMode(),
            Configuration.Instance.GameMode.getRaceMode(), Configuration.Instance.GameMode.getIALevel()));

        Tap("UiMenuMap OnEndlessSelected");                                                     // back to endless: still two way
        Assert.Equal(eGameMode.TwoWay, Configuration.Instance.GameMode.getGameMode());
        // Night mode and storm weather are kept after switching modes.
        Assert.Equal((true, eWeather.storm), (Configuration.Instance.Weather.getNightMode(), Configuration.Instance.Weather.getWeather()));
        Tap("UiMenuMap OnPlay");
        Assert.True(Host.RunUntil(() => Game.Instance != null && Game.Instance.getGameState() == eGameState.play));
        // The race runs two-way at night, and story mode is not on.
        Assert.Equal((eGameMode.TwoWay, true, false), (Game.Instance.GameMode, Game.Instance.NightMode, Configuration.Instance.GameMode.GetStoryMode()));
    }

    [Fact]
    public void RemoteFirstPlayModeLocksTheOtherModesUntilItHasBeenPlayed()
    {
        string save = NewSave();
        // Remote value 3 sets the first play mode, as the comment says. The same action is passed
        // to both boots.
        Action remote = () => com.bridadex.IxviRo.Properties["first_play_mode"] = "3";           // endless one way first
        Menu(save, remote);
        Map();
        Assert.Equal((eGameMode.OneWay, false), (Configuration.Instance.GameMode.getGameMode(), Configuration.Instance.GameMode.GetStoryMode()));
        // Each of the four other entries shows the lock pop-up and leaves the mode at one-way.
        foreach (var mode in new[] { "OnRaceIASelected", "OnMultiplayerSelected", "OnStoryModeSelected", "SelectStoryLevel 1" })
        {
            Tap("UiMenuMap " + mode);
            Assert.Equal("UiGenericPopUp UiMenuMap", GameHost.OpenScreens());                  // "to unlock, play ..."
            Tap("UiGenericPopUp OnPressOk");
            Assert.Equal(eGameMode.OneWay, Configuration.Instance.GameMode.getGameMode());
        }
        // Playing the first mode once is what unlocks the others.
        Tap("UiMenuMap OnPlay");
        Assert.True(Host.RunUntil(() => Game.Instance != null && Game.Instance.getGameState() == eGameState.play));
        Assert.Equal(eGameMode.OneWay, Game.Instance.GameMode);

        // Restarts on the same save.
        GameHost.Quit();
        Menu(save, remote);
        Map();
        Tap("UiMenuMap OnRaceIASelected");
        // No pop-up this time: the race mode is now open.
        Assert.Equal("UiMenuMap", GameHost.OpenScreens());
        Assert.Equal((eGameMode.Race, eRaceMode.RaceIA), (Configuration.Instance.GameMode.getGameMode(), Configuration.Instance.GameMode.getRaceMode()));
    }

    static UiMotoSelection Garage()
    {
        GuiManager.Instance.ChangeGui("UiMotoSelection");
        Host.RunSeconds(0.5f);   // the bike list settles on its first page (the page selects its bike)
        return UnityEngine.Object.FindObjectOfType<UiMotoSelection>();
    }

    /// <summary>
    /// Signed shortest turn from one angle to another, in [-180, 180). Example: from 350 to 10, d
    /// is -340, -340 % 360 is -340, plus 540 is 200, 200 % 360 is 200, minus 180 gives 20.
    /// </summary>
    static float Turn(float from, float to) => ((to - from) % 360 + 540) % 360 - 180;
    /// <summary>
    /// The shown bike is the single active bike with x above -3. Single fails if none or more than
    /// one qualifies.
    /// </summary>
    static GameObject ShownBike => UnityEngine.Object.FindObjectsOfType<CarController>().Single(b => b.gameObject.activeSelf && b.transform.position.x > -3f).gameObject;
    /// <summary>
    /// The width of one bar part under a stat in the garage screen.
    /// </summary>
    static float Bar(string stat, string part) => GameObject.Find("UiMotoSelection").transform.Find(stat).Find(part).GetComponent<RectTransform>().sizeDelta.x;

    [Fact]
    public void SelectedBikeComesOnTheTurntableWithItsStatBarsAndTurnsWithADrag()
    {
        Menu();
        var ui = Garage();
        Tap("UiMotoSelection SelectMoto Vespa");
        Assert.Equal(eBike.Vespa, ShownBike.GetComponent<CarController>().BikeType);
        // The Vespa's bar widths, kept to compare with the next bike.
        float vespaBrake = Bar("_levelBrake", "_imgLevel"), vespaNitro = Bar("_levelNitro", "_imgLevel");
        // One second lets the turntable swap bikes.
        GameHost.Send("UiMotoSelection SelectMoto YamahaR1", 1f);
        Assert.Equal(eBike.YamahaR1, ShownBike.GetComponent<CarController>().BikeType);        // the Vespa has left the turntable
        // Checked to three decimal places.
        Assert.Equal(100f, Bar("_levelBrake", "_imgMaxLevel"), 3);                              // a gold bike tops the brake and nitro scales
        Assert.True(Bar("_levelBrake", "_imgLevel") > vespaBrake && Bar("_levelNitro", "_imgLevel") > vespaNitro);
        Assert.Equal(eBike.YamahaR1, Configuration.Instance.Bike.LastViewedBike);

        var bike = ShownBike.transform;
        // A local function, so each call reads the current yaw.
        float Yaw() => bike.eulerAngles.y;
        float y0 = Yaw();
        Host.RunFrames(10);
        Assert.NotEqual(y0, Yaw());                                                             // turns by itself
        // A press at x 100 starts the drag.
        ui.dragMoto(new PointerEventData { pressPosition = new Vector2(100, 0), position = new Vector2(100, 0) });
        float y1 = Yaw();
        ui.dragMoto(new PointerEventData { position = new Vector2(60, 0) });                    // 40 px left: +20 degrees
        Host.RunFrames(10);
        // Exactly +20 after ten more frames, so the turntable stopped turning by itself once
        // dragged. 40 px is 20 degrees, 0.5 per pixel.
        Assert.Equal(20f, Turn(y1, Yaw()), 3);                                      // and no longer by itself
        ui.resetRotation();
        ui.dragMoto(new PointerEventData { pressPosition = new Vector2(300, 0), position = new Vector2(300, 0) });
        // The drag turns from the current yaw, y1+20. 20 px right is -10 degrees at 0.5 per pixel,
        // leaving y1+10, which is 10 short of y1+20.
        ui.dragMoto(new PointerEventData { position = new Vector2(320, 0) });                   // a new drag starts at its own press point
        Assert.Equal(10f, Turn(Yaw(), y1 + 20f), 3);
        // Auto rotation is switched back on and turns the bike again.
        ui.enableAutoRot(true);
        float y2 = Yaw();
        Host.RunFrames(10);
        Assert.NotEqual(y2, Yaw());
    }

    [Fact]
    public void IapBikeRefusedByBillingStaysLockedAndIsGivenWhenPaid()
    {
        Menu();
        Garage();
        Tap("UiMotoSelection SelectMoto LotusC01");
        // Billing does not pay yet. The purchase of product IapMoto1 is attempted once.
        Tap("UiMotoSelection goBuyMotoCash");
        Assert.Equal(new[] { "IapMoto1" }, UnityPurchasing.Purchases);
        Assert.Equal("UiGenericPopUp UiMotoSelection", GameHost.OpenScreens());                // the error pop-up
        // Refused: not in stock and not selected.
        Assert.Equal(0f, MyStore.Instance.FindCar(eBike.LotusC01).stock);
        Assert.NotEqual(eBike.LotusC01, Configuration.Instance.Bike.GetBike());
        Tap("UiGenericPopUp OnPressOk");

        // From here billing pays.
        UnityPurchasing.PurchasesPay = true;
        Tap("UiMotoSelection goBuyMotoCash");
        Assert.Equal(new[] { "IapMoto1" }, UnityPurchasing.Paid);
        // Paying gives the bike and its first paint accessory.
        Assert.Equal((1f, 1f), (MyStore.Instance.FindCar(eBike.LotusC01).stock, MyStore.Instance.FindAccesory(eBike.LotusC01, eAccesory.Paint, 0).stock));
        Assert.Equal(eBike.LotusC01, Configuration.Instance.Bike.GetBike());
        // An IAP bike costs no coins.
        Assert.Equal(0f, Coins);
    }

    [Fact]
    public void IapBikeIsNotSoldWithoutAConnection()
    {
        Menu();
        Garage();
        Tap("UiMotoSelection SelectMoto YamahaYZR");
        GameHost.StopServer();                                                                  // the connection check has nowhere to go
        UnityPurchasing.PurchasesPay = true;
        Tap("UiMotoSelection goBuyMotoCash");
        // No purchase is attempted at all.
        Assert.Empty(UnityPurchasing.Purchases);
        Assert.Equal("UiGenericPopUp UiMotoSelection", GameHost.OpenScreens());
        Assert.Equal(0f, MyStore.Instance.FindCar(eBike.YamahaYZR).stock);
    }

    /// <summary>
    /// Four bike and rider pairs. Two bikes share the astronaut rider.
    /// </summary>
    static readonly (eBike bike, eDriver rider)[] PackItems = { (eBike.Confederate, eDriver.DriverFemaleAzuka), (eBike.DucatiMini, eDriver.DriverMaleBadBunny),
        (eBike.VespaTurbo, eDriver.DriverMaleAstronaut), (eBike.HusqvarnaVitpilen, eDriver.DriverMaleAstronaut) };
    /// <summary>
    /// For example, Session(5) stores 4.
    /// </summary>
    static Action Session(int n) => () => PlayerPrefs.SetInt("session_count", n - 1);         // this start is the n-th

    [Fact]
    public void CustomPackIsOfferedAtTheFifthSessionAndGivesItsBikesAndRidersWhenPaid()
    {
        Menu(settings: Session(5));
        // The pack offer opens over UiPlay at the fifth session.
        Assert.Equal("UiCustomPack UiPlay", GameHost.OpenScreens());
        Assert.Contains("PushCustomPack", Events);
        UnityPurchasing.PurchasesPay = true;
        Tap("UiCustomPack OnPressYes");
        Assert.Equal(new[] { "CustomPack1" }, UnityPurchasing.Paid);
        Assert.All(PackItems, i => Assert.Equal((1f, 1f), (MyStore.Instance.FindCar(i.bike).stock, MyStore.Instance.FindDriver(i.rider).stock)));
        // A pop-up follows the payment.
        Assert.Equal("UiGenericPopUp UiPlay", GameHost.OpenScreens());
    }

    [Fact]
    public void CustomPackIsOfferedOnceAndNotBeforeItsSessionAndARefusedPaymentGivesNothing()
    {
        string save = NewSave();
        // The fourth start shows no offer.
        Menu(save, Session(4));
        Assert.Equal("UiPlay", GameHost.OpenScreens());
        GameHost.Quit();

        Menu(save);                                                                             // the 5th start
        Tap("UiCustomPack OnPressNo");
        Tap("UiCustomPack_Confirm OnPressNo");                                                  // "are you sure?" no: offered again
        Assert.Equal("UiCustomPack UiPlay", GameHost.OpenScreens());
        // Two offers so far, each logged as PushCustomPack.
        Assert.Equal(2, Events.Count(e => e == "PushCustomPack"));
        Tap("UiCustomPack OnPressYes");                                                         // billing refuses
        // Attempted but not paid: the product appears in Purchases only.
        Assert.Equal(new[] { "CustomPack1" }, UnityPurchasing.Purchases);
        Assert.Equal("UiGenericPopUp UiPlay", GameHost.OpenScreens());
        // Neither bikes nor riders are given.
        Assert.All(PackItems, i => Assert.Equal((0f, 0f), (MyStore.Instance.FindCar(i.bike).stock, MyStore.Instance.FindDriver(i.rider).stock)));
        GameHost.Quit();

        // The sixth start: no offer. The event list holds none from the earlier boot.
        Menu(save);
        Assert.Equal("UiPlay", GameHost.OpenScreens());
        Assert.DoesNotContain("PushCustomPack", Events);
    }

    /// <summary>
    /// The cloud save file for the signed-in player under persistentDataPath.
    /// </summary>
    static string CloudFile => Path.Combine(Application.persistentDataPath, "PlayGamesSavedGames", GameHost.PlayerId, "FilenameSaved.sav");

    [Fact]
    public void CloudSaveKeepsTheProgressLoadBringsItBackAndDeleteRemovesIt()
    {
        Menu();
        // Progress to be saved: 7000 coins, a KTMDakar and 2 free bikes.
        MyStore.Instance.GiveCoins(7000, eCurrency.coin1);
        MyStore.Instance.GiveCar(eBike.KTMDakar);
        Configuration.Instance.Bike.SetFreeBikes(2);
        Tap("UiPlay goConfiguration");
        Tap("UiGameOptions SaveGame");
        Tap("UiGenericPopUp OnPressYes");
        Assert.Equal("UiGenericPopUp UiGameOptions", GameHost.OpenScreens());                  // "saved"
        // Saving writes the file.
        Assert.True(File.Exists(CloudFile));
        // Saving records a time within the last minute.
        Assert.True(Configuration.Instance.Time.getGPSLastSaveTime() > DateTime.Now.AddMinutes(-1));
        Tap("UiGenericPopUp OnPressOk");

        // Changes coins, bikes and free bikes after the save, so the load must undo them.
        MyStore.Instance.GiveCoins(-5000, eCurrency.coin1);
        MyStore.Instance.GiveCar(eBike.YamahaR1);
        Configuration.Instance.Bike.SetFreeBikes(0);
        Configuration.Instance.setControls(eControls.Buttons);                                  // a local setting the cloud does not override
        Tap("UiGameOptions OpenSavedGame");
        Tap("UiGenericPopUp OnPressYes");
        Assert.Equal("UiGenericPopUp UiGameOptions", GameHost.OpenScreens());                  // "loaded"
        // Coins back at 7000, the KTMDakar kept, the later YamahaR1 gone.
        Assert.Equal((7000f, 1f, 0f), (Coins, MyStore.Instance.FindCar(eBike.KTMDakar).stock, MyStore.Instance.FindCar(eBike.YamahaR1).stock));
        // Free bikes are restored to 2, while the controls stay Buttons.
        Assert.Equal((2, eControls.Buttons), (Configuration.Instance.Bike.GetFreeBikes(), Configuration.Instance.getControls()));
        Tap("UiGenericPopUp OnPressOk");

        Main.Instance.SavedGames.DeleteSavedGames();                                           // UiTest's button
        Host.RunFrames(3);
        // Deleting removes the file.
        Assert.False(File.Exists(CloudFile));
        // Owned again, to show that a failed load changes nothing.
        MyStore.Instance.GiveCar(eBike.YamahaR1);
        Tap("UiGameOptions OpenSavedGame");
        Tap("UiGenericPopUp OnPressYes");
        Assert.Equal("UiGenericPopUp UiGameOptions", GameHost.OpenScreens());                  // the error pop-up; nothing restored
        // Still owned after the failed load.
        Assert.Equal(1f, MyStore.Instance.FindCar(eBike.YamahaR1).stock);
    }

    [Fact]
    public void CloudSaveOfALaterVersionLoadsTheItemsThisOneKnowsAndKeepsThemLocally()
    {
        string save = NewSave();
        Menu(save);
        MyStore.Instance.GiveCoins(7000, eCurrency.coin1);
        MyStore.Instance.GiveCar(eBike.KTMDakar);
        MyStore.Instance.GetComponent<AlbeTix.Store.StoreInventorySerializer>().SetProduct("M999", new Dictionary<string, string> { { "Stock", "1" } });   // a bike of a later version
        Tap("UiPlay goConfiguration");
        Tap("UiGameOptions SaveGame");
        Tap("UiGenericPopUp OnPressYes");
        Tap("UiGenericPopUp OnPressOk");

        MyStore.Instance.GiveCoins(-5000, eCurrency.coin1);
        MyStore.Instance.GiveCar(eBike.YamahaR1);
        Tap("UiGameOptions OpenSavedGame");
        Tap("UiGenericPopUp OnPressYes");
        // The known items load as saved, alongside the unknown M999 product.
        Assert.Equal((7000f, 1f, 0f), (Coins, MyStore.Instance.FindCar(eBike.KTMDakar).stock, MyStore.Instance.FindCar(eBike.YamahaR1).stock));
        GameHost.Quit();
        Menu(save);                                                                             // the local save holds the import
        // After a restart on the same save, the loaded values are still there.
        Assert.Equal((7000f, 1f, 0f), (Coins, MyStore.Instance.FindCar(eBike.KTMDakar).stock, MyStore.Instance.FindCar(eBike.YamahaR1).stock));
    }

    [Fact]
    public void CloudSaveLoadKeepsThisDevicesControlSelection()
    {
        Menu();
        PlayerPrefs.SetInt("controlsSelectionShowed", 0);   // saved before the control selection was shown
        Tap("UiPlay goConfiguration");
        Tap("UiGameOptions SaveGame");
        Tap("UiGenericPopUp OnPressYes");
        Tap("UiGenericPopUp OnPressOk");

        // Set after the save, which held it as not shown.
        Configuration.Instance.SetControlSelectionShowed();
        Tap("UiGameOptions OpenSavedGame");
        Tap("UiGenericPopUp OnPressYes");
        // Loading the older save kept this device's value.
        Assert.True(Configuration.Instance.GetControlSelectionShowed());
    }

    [Fact]
    public void CloudSaveAsksForTheSignInAndSavesNothingWhenItFails()
    {
        // Sign-in fails for this boot.
        Menu(settings: () => GooglePlayGames.PlayGamesPlatform.SignInSucceeds = false);
        Tap("UiPlay goConfiguration");
        Tap("UiGameOptions SaveGame");
        Assert.True(Host.RunUntil(() => GameHost.OpenScreens() == "UiGenericPopUp UiGameOptions"));   // "not signed in"
        // No cloud file was written.
        Assert.False(File.Exists(CloudFile));
        // No save time was recorded: it stays DateTime.MinValue.
        Assert.Equal(DateTime.MinValue, Configuration.Instance.Time.getGPSLastSaveTime());
    }
}
