// The race side: riding input, the end of a session, weather,
// ads, remote segment, analytics, adaptive ghosts, low-FPS culling and the debug panels, as the host joins them.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using AdPlugin = com.bridadex.IxviRo;
using com.bridadex.analytics;
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using static Steps;

public class RaceRulesTests : IDisposable
{
    /// <summary>
    /// Read when xUnit builds the test object, which it does for each test, so Dispose can put back
    /// whatever value that test started with.
    /// </summary>
    readonly bool _debugTools = GameHost.DebugTools;
    /// <summary>
    /// After every test: restore the debug flag, set the frame time back to 1/30 s (the culling
    /// theory changes it) and quit the game.
    /// </summary>
    public void Dispose() { GameHost.DebugTools = _debugTools; Host.FrameDelta = 1 / 30f; GameHost.Quit(); }


    /// <summary>
    /// Returns null while no object of that type exists, which the RunUntil conditions use to wait
    /// for a screen.
    /// </summary>
    static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();
    /// <summary>
    /// Text of the finish screen's _text child: the banner that is compared with language strings.
    /// </summary>
    static string Banner => Find<UiFinishGame>().transform.Find("_text").GetComponent<UnityEngine.UI.Text>().text;
    /// <summary>
    /// True when the named child itself is active, whatever its parents' state.
    /// </summary>
    static bool Active(Component c, string child) => c.transform.Find(child).gameObject.activeSelf;
    /// <summary>
    /// Events as strings, so the segment events can be picked out by their SegmentId_ prefix.
    /// </summary>
    static string[] FirebaseEvents => FirebaseAnalytics.Events.Select(e => e.ToString()).ToArray();

    // ---- 33: ride ----
    [Fact]
    public void ButtonsKeysAndNitroSetTheBikesInputAndTheCameraButtonCyclesTheViews()
    {
        // The menu callback passed to Race picks the Buttons scheme before the race starts.
        var game = Race(eGameMode.OneWay, menu: () => Configuration.Instance.setControls(eControls.Buttons));
        var joy = Find<UiJoystik>();
        var input = game.getPlayerBikeController().getInputer();
        // Throttle and right held together read as full forward and full right, with no nitro.
        joy.pressThrottle(true); joy.pressRight(true); Host.Step();
        Assert.Equal((1f, 1f, false), (input.vertical, input.horizontal, input.nitro));
        joy.pressThrottle(false); joy.pressRight(false); joy.pressBrake(true); joy.pressLeft(true); Host.Step();
        Assert.Equal((-1f, -1f), (input.vertical, input.horizontal));
        joy.pressBrake(false); joy.pressLeft(false); joy.pressNitro(true); Host.Step();
        Assert.Equal((1f, 0f, true), (input.vertical, input.horizontal, input.nitro));   // nitro also throttles
        joy.pressNitro(false);
        Input.SetAxis("Horizontal", 0.3f); Input.SetButton("Fire2", true); Host.Step();   // pad/keys: stick steers, Fire2 brakes
        // A 0.3 stick gives a full 1 steer, and Fire2 gives -1.
        Assert.Equal((-1f, 1f, false), (input.vertical, input.horizontal, input.nitro));

        // Each press moves to the next view; from the starting view, three presses give far, first
        // person, then near.
        foreach (var view in new[] { eCamara.CamaraFar, eCamara.CamaraFirstPerson, eCamara.CamaraNear })
        {
            joy.pressCamera();
            Assert.Equal(view, Configuration.Instance.getCamara());
        }
    }

    [Fact]
    public void InTiltModeTheTurnButtonsDoNotSteerAndTiltSteersOnlyPastItsDeadZone()
    {
        var game = Race(eGameMode.OneWay, menu: () => Configuration.Instance.setControls(eControls.Tilt));
        var input = game.getPlayerBikeController().getInputer();
        // The right button is held the whole time to show that it does not steer in tilt mode.
        Find<UiJoystik>().pressRight(true);
        // A tilt of 0.04 stays inside the dead zone, so steering is still 0 after five frames.
        Input.SetAcceleration(new Vector3(0.04f, 0, 0));
        Host.RunFrames(5);
        Assert.Equal(0f, input.horizontal);
        // A tilt of -0.6 is past the dead zone; after 30 frames the smoothed value lies between -1
        // and -0.5.
        Input.SetAcceleration(new Vector3(-0.6f, 0, 0));
        Host.RunFrames(30);
        Assert.InRange(input.horizontal, -1f, -0.5f);   // smoothed towards the curve's value, left
    }

    [Fact]
    public void NitroPushesWhileItsChargeLastsAndOvertakesRefillIt()
    {
        var game = Race(eGameMode.OneWay);
        var nitro = game.getPlayerBikeController().getNitro();
        float full = nitro.getMaxCarga();
        Find<UiJoystik>().pressNitro(true);
        Host.RunFrames(2);
        // While held with charge left, the push is 0.5.
        Assert.Equal(0.5f, nitro.NitroForce);
        // Holding for the full charge plus half a second empties it, so the charge drains at least
        // one unit per second of game time.
        Host.RunSeconds(full + 0.5f);
        Assert.Equal((0f, 0f), (nitro.Carga, nitro.NitroForce));   // empty: no push though still held
        // An overtake message with value 2 adds charge, and the button, still held, pushes again
        // on the next frame.
        GameMessenger.Broadcast(GameMessageType.overtake, 2);
        Assert.True(nitro.Carga > 0);
        Host.Step();
        Assert.Equal(0.5f, nitro.NitroForce);
    }

    // ---- 36: end of race ----
    [Fact]
    public void FinishedRaceShowsTheBannerThenGameOverWithItsCoinsAndScoreKept()
    {
        var game = Race(eGameMode.Race, eRaceMode.RaceIA);
        float before = Coins;
        Ride();
        // The finish screen takes frames to appear, so the test waits for it and then lets one
        // more frame fill in the banner.
        Assert.True(Host.RunUntil(() => Find<UiFinishGame>() != null));
        Host.Step();
        // Compared with the language table entry rather than a literal, so the check holds
        // whatever the current language.
        Assert.Equal(Language.LanguageSettings.GetString("txtRaceFinished"), Banner);
        RunToGameOver();

        int score = ScoresManager.Instance.Score.Total;
        Assert.True(ScoresManager.Instance.Coins.Total > 0 && score > 0);
        Assert.Equal(ScoresManager.Instance.Coins.Total, Coins - before);   // x1: no multiplier bought
        // With no higher score stored, the race score becomes both the last score and the high
        // score.
        Assert.Equal((score, score), (Configuration.Instance.Scores.getScore(), Configuration.Instance.Scores.getHighScore()));
    }

    [Fact]
    public void BoughtMultiplierDoublesTheCoinsAndALowerScoreLeavesTheHighScore()
    {
        bool bought = false;
        // In the menu, before the race: buy the coin multiplier with payments accepted, let three
        // frames pass for the purchase callback, and set the high score to int.MaxValue so the
        // race cannot beat it.
        var game = Race(eGameMode.Race, eRaceMode.RaceIA, () =>
        {
            UnityPurchasing.PurchasesPay = true;
            MyStore.Instance.BuyIAPProduct(eStoreId.MultiplicadorCoins, ok => bought = ok);
            Host.RunFrames(3);
            Configuration.Instance.Scores.setHighScore(int.MaxValue);
        });
        Assert.True(bought);
        float before = Coins;
        Ride();
        RunToGameOver();

        // The balance rises by twice the race's coin total: 150 race coins would add 300.
        Assert.Equal(2 * ScoresManager.Instance.Coins.Total, Coins - before);
        Assert.Equal(ScoresManager.Instance.Score.Total, Configuration.Instance.Scores.getScore());
        // The last score is updated even though it is below the high score, which stays at
        // int.MaxValue.
        Assert.Equal(int.MaxValue, Configuration.Instance.Scores.getHighScore());
    }

    [Fact]
    public void ACrashEndsARaceAtOnceWithTheWreckedBanner()
    {
        var game = Race(eGameMode.Race, eRaceMode.RaceIA);
        // Marking the player bike as collided ends the race without any riding.
        game.getPlayerBikeController().Collided = true;
        Assert.True(Host.RunUntil(() => Find<UiFinishGame>() != null));
        Host.Step();
        Assert.Equal(eGameState.end, game.getGameState());
        Assert.Equal(Language.LanguageSettings.GetString("lbl_wrecked"), Banner);
        RunToGameOver();
        // No revive screen is offered after this crash.
        Assert.Null(Find<UiRevive>());
    }

    // ---- 37: weather ----
    [Fact]
    public void ChosenWeatherAndNightAreAppliedInTheRace()
    {
        Race(eGameMode.OneWay, menu: () =>
        {
            Configuration.Instance.Weather.setWeather(eWeather.storm);   // the map's weather and day/night buttons
            Configuration.Instance.Weather.setNightMode(true);
        });
        var w = WeatherController.Instance;
        Assert.Equal((eWeather.storm, true), (w.GetWeather(), w.GetNight()));
        Assert.True(Game.Instance.NightMode);
        // Storm at night gives grey ambient light, the storm skybox and _Tstorm as the only active
        // effect child.
        Assert.Equal(Color.grey, RenderSettings.ambientLight);
        Assert.Equal("_TStormSkybox", RenderSettings.skybox.name);
        Assert.True(Active(w, "_Tstorm"));
        Assert.False(Active(w, "_Snow") || Active(w, "_Rain") || Active(w, "_Fog"));
    }

    [Fact]
    public void StormAndSnowStopInATunnelAndComeBackAfterIt()
    {
        Race(eGameMode.OneWay, menu: () => Configuration.Instance.Weather.setWeather(eWeather.snow));
        var w = WeatherController.Instance;
        Assert.True(Active(w, "_Snow"));
        // Entering a canyon_tunnel module turns the snow effect off, and entering a campo module
        // turns it on again.
        GameMessenger.Broadcast(GameMessageType.enteredRoadModule, (int)eRoadType.canyon_tunnel);
        Assert.False(Active(w, "_Snow"));
        GameMessenger.Broadcast(GameMessageType.enteredRoadModule, (int)eRoadType.campo);
        Assert.True(Active(w, "_Snow"));
    }

    [Fact]
    public void RandomWeatherModeDrawsTheRacesWeatherAndLeavesTheChosenSettings()
    {
        Race(eGameMode.TwoWay, menu: () =>
        {
            Configuration.Instance.Weather.setWeather(eWeather.fog);
            Configuration.Instance.Weather.setNightMode(true);
            Configuration.Instance.Weather.SetWeatherRandomMode(true);
        });
        var cfg = Configuration.Instance.Weather;
        // The three-argument getters give the drawn values that the race uses; the plain getters
        // still return the chosen fog and night.
        Assert.Equal(cfg.getWeather(false, false, true), WeatherController.Instance.GetWeather());
        Assert.Equal(cfg.getNightMode(false, false, true), Game.Instance.NightMode);
        Assert.Equal((eWeather.fog, true), (cfg.getWeather(), cfg.getNightMode()));
    }

    // ---- 52: ads ----
    [Fact]
    public void BootInterstitialBannerInMenuOnlyAndALoseInterstitialOnRestart()
    {
        // In the menu, the boot has logged one OnLoaded ad and shows the banner at the bottom.
        var game = Race(eGameMode.OneWay, menu: () =>
        {
            Assert.Equal(new[] { "OnLoaded" }, AdPlugin.Ads);
            Assert.True(AdPlugin.BannerShowing);
            Assert.Equal(BxInterface.BannerPosition.BOTTOM, AdPlugin.BannerPosition);
        });
        // The banner is hidden once the race is running.
        Assert.False(AdPlugin.BannerShowing);
        Find<UiJoystik>().pressPause();
        // Restarting from pause logs an OnDie ad after the first one, and the race goes back to
        // play.
        GameHost.Send("UiGameOptions goRestart");
        Assert.Equal(new[] { "OnLoaded", "OnDie" }, AdPlugin.Ads);
        Assert.True(Host.RunUntil(() => game.getGameState() == eGameState.play));
    }

    [Fact]
    public void RemoveAdsStopsTheBannerTheNativeAdAndTheInterstitials()
    {
        var game = Race(eGameMode.OneWay, menu: () =>
        {
            UnityPurchasing.PurchasesPay = true;
            // A paid RemoveAds purchase turns ads off in Configuration and hides the banner; three
            // frames let the purchase finish.
            MyStore.Instance.BuyIAPProduct(eStoreId.RemoveAds, null);
            Host.RunFrames(3);
            Assert.False(Configuration.Instance.GetAdsEnabled());
            Assert.False(AdPlugin.BannerShowing);
            // Exit then opens a generic pop-up with no native ad; the ad log is cleared so only
            // later requests count.
            GameHost.Send("UiPlay goExit");
            Assert.StartsWith("UiGenericPopUp", GameHost.OpenScreens());   // not UiExit with its native ad
            Assert.False(AdPlugin.NativeAdShowing);
            AdPlugin.Ads.Clear();
        });
        Find<UiJoystik>().pressPause();
        GameHost.Send("UiGameOptions goMenu");
        Assert.True(GameHost.RunToMenu());
        // Going back to the menu asks for no ad and shows no banner.
        Assert.Empty(AdPlugin.Ads);
        Assert.False(AdPlugin.BannerShowing);
    }

    // ---- 53: remote config / A/B segment ----
    [Fact]
    public void ANewPlayerJoinsTheRemoteExperimentReportedOnceUntilItChanges()
    {
        string save = Path.Combine(Path.GetTempPath(), "race-ab-" + Guid.NewGuid().ToString("N"));
        // Quits any running game, boots on the same save with the given experiment_id, and returns
        // the SegmentId_ events now in the log.
        string[] Boot(string experiment)
        {
            GameHost.Quit();
            Assert.True(GameHost.Boot(save, () => AdPlugin.Properties["experiment_id"] = experiment));
            return FirebaseEvents.Where(e => e.StartsWith("SegmentId_")).ToArray();
        }
        // A new player joins exp_b: it is reported, stored as last_experiment_id, and
        // test_ab_active is 1. The same id again reports nothing, and a new id is reported once.
        Assert.Equal(new[] { "SegmentId_exp_b" }, Boot("exp_b"));
        Assert.Equal(("exp_b", 1), (PlayerPrefs.GetString("last_experiment_id"), PlayerPrefs.GetInt("test_ab_active", 1)));
        Assert.Empty(Boot("exp_b"));
        Assert.Equal(new[] { "SegmentId_exp_c" }, Boot("exp_c"));
    }

    [Fact]
    public void APlayerWithProgressAtTheFirstCheckIsLeftOutOfTheTest()
    {
        string save = Path.Combine(Path.GetTempPath(), "race-ab-" + Guid.NewGuid().ToString("N"));
        // A finished tutorial stored before the first boot counts as progress, so the player is
        // reported as default_old and test_ab_active is set to 0.
        Assert.True(GameHost.Boot(save, () => PlayerPrefs.SetInt(Common.keyTutorialState, (int)MenuTutorial.eTutorialState.finished)));
        Assert.Contains("SegmentId_default_old", FirebaseEvents);
        Assert.Equal(0, PlayerPrefs.GetInt("test_ab_active", 1));
        GameHost.Quit();

        Assert.True(GameHost.Boot(save));   // stays out (and is reported again: the stored id is "default_old")
        Assert.Contains("SegmentId_default_old", FirebaseEvents);
    }

    // ---- 54: analytics ----
    [Fact]
    public void RaceStartAndEndAreReportedToBothAnalytics()
    {
        // The AI level is set to Hard so that the Training event's difficulty parameter can be
        // checked.
        Race(eGameMode.Race, eRaceMode.RaceIA, () => Configuration.Instance.GameMode.setIALevel(eIALevel.Hard));
        Assert.Contains("LevelStart(Race)", JPBXAnalytics.Events);
        Assert.Contains("EnterScreen(UiHudQuest)", JPBXAnalytics.Events);
        Find<UiJoystik>().pressPause();
        GameHost.Send("UiGameOptions goMenu");
        Assert.True(GameHost.RunToMenu());

        // Leaving the race for the menu logs one Training event with difficulty, bike and driver;
        // Single fails if there are none or several.
        var training = FirebaseAnalytics.Events.Single(e => e.Name == "Training");
        var p = training.Parameters.ToDictionary(x => x.Name, x => x.Value.ToString());
        Assert.Equal(("Hard", Configuration.Instance.Bike.GetBike().ToString(), Configuration.Instance.getDriverType().ToString()),
            (p["difficulty"], p["bike"], p["driver"]));
        Assert.Contains("LevelComplete(Bonus Training)", JPBXAnalytics.Events);
    }

    // ---- 56: adaptive ghosts ----
    /// <summary>Times of the shipped ghost runs of a category and traffic seed (header: time|bike|category|...|seed).</summary>
    static float[] GhostTimes(eBikeCategory cat, int seed) =>
        Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", "GhostFiles"), "*.txt")
            .Select(f => File.ReadAllText(f).Split('#')[0].Split('|'))
            .Where(h => int.Parse(h[2]) == (int)cat && int.Parse(h[6]) == seed)
            .Select(h => float.Parse(h[0], CultureInfo.InvariantCulture)).ToArray();

    /// <summary>A quick match as the map starts it; draws(n) picks n ghosts of the player's category as the map does.</summary>
    static Game QuickMatch(Action<Func<int, GhostBike[]>> draws = null) => Race(eGameMode.Race, eRaceMode.Quickmatch, () =>
    {
        // The category of the selected bike decides the quick match level and the pool that ghosts
        // are drawn from.
        var cat = PrefabsList.Instance.getBike(Configuration.Instance.Bike.GetBike()).GetComponent<CarController>().BikeCategory;
        Main.Instance.GhostBikeManager.SetNoChallenge();
        Configuration.Instance.GameMode.SetQuickmatchLevel(cat);
        // Draws made by the test come before the match's own draw of GetQuickmatchOpponentNumber
        // ghosts.
        draws?.Invoke(n => Main.Instance.GhostBikeManager.GetGhostBikes(n, cat));
        Main.Instance.GhostBikeManager.GetGhostBikes(Configuration.Instance.GameMode.GetQuickmatchOpponentNumber(), cat);
    });

    [Fact]
    public void WithoutRecentTimesTheSlowestGhostComesFirstAndTheFinishTimeIsSaved()
    {
        // Twenty single draws with no stored player times must each be one of the two slowest
        // shipped times for that ghost's own category and seed.
        var game = QuickMatch(ghosts => Assert.All(Enumerable.Range(0, 20).Select(i => ghosts(1)[0]),   // the menu's draws
            g => Assert.Contains(g.Time, GhostTimes(g.Category, g.TrafficSeed).OrderByDescending(t => t).Take(2))));
        var cat = game.getPlayerBikeController().BikeCategory;

        Ride();
        RunToGameOver();
        float time = game.getFinishRaceTime();
        Assert.True(time > 0);
        int c = (int)cat;
        // After one finished match the category holds one stored time, at index 0, and that time
        // is also its best.
        Assert.Equal((1, time, time), (PlayerPrefs.GetInt("player_times_saved_" + c), PlayerPrefs.GetFloat("player_time_" + c + "_0"), PlayerPrefs.GetFloat("player_best_time_" + c)));
    }

    [Fact]
    public void ACrashedRaceCountsAsTheSlowestGhostTimeOfTheCategory()
    {
        var game = QuickMatch();
        int c = (int)game.getPlayerBikeController().BikeCategory;
        game.getPlayerBikeController().Collided = true;
        RunToGameOver();
        // The slowest shipped time over seeds 0 to 9 in the player's category is what a crash
        // records.
        float worst = new[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 }.SelectMany(s => GhostTimes((eBikeCategory)c, s)).Max();
        Assert.Equal((1, worst), (PlayerPrefs.GetInt("player_times_saved_" + c), PlayerPrefs.GetFloat("player_time_" + c + "_0")));
    }

    // ---- 57: low-FPS culling ----
    [Theory]
    [InlineData(20, false)]
    [InlineData(60, true)]
    public void PartsMarkedForCullingAreSwitchedOffWhenTheLastSecondWasSlow(int fps, bool kept)
    {
        Race(eGameMode.OneWay, menu: () => Host.RunSeconds(1.1f));   // a second on the menu: FPS has counted it
        var roads = UnityEngine.Object.FindObjectsOfType<RoadTypeEnvironment>();   // the first modules, loaded at the full 30
        Assert.True(roads.Length > 0 && roads.All(r => r.transform.Find("Scenery").gameObject.activeSelf));
        // From here on each frame lasts 1/fps seconds; after 2.1 s the counter reports fps or fps
        // + 1.
        Host.FrameDelta = 1f / fps;
        Host.RunSeconds(2.1f);
        Assert.InRange(FPS.Instance.LastFps, fps, fps + 1);
        var part = UnityEngine.Object.Instantiate(GameHost.Finish(GameHost.Prefab("RoadDecoration", "ObjectDeactivator")));   // as a road module's part loads
        // At 20 FPS the new part is switched off; at 60 it stays active.
        Assert.Equal(kept, part.activeSelf);
    }

    // ---- 58: debug panel ----
    [Fact]
    public void DebugFlagOpensTheTestPanelWhoseCoinsButtonGivesAMillion()
    {
        // Set before Boot so the boot opens the test panel; Dispose puts the old value back.
        GameHost.DebugTools = true;
        Assert.True(GameHost.Boot());
        Host.Step();
        Assert.Contains("UiTest", GameHost.OpenScreens().Split(' '));
        float before = Coins;
        GameHost.Send("UiTest testCoins");
        // testCoins adds exactly 1000000 to the balance.
        Assert.Equal(before + 1000000, Coins);
    }

    [Fact]
    public void TrafficSeedButtonsWrapBetweenZeroAndNine()
    {
        GameHost.DebugTools = true;
        Assert.True(GameHost.Boot());
        Host.Step();
        var label = GameObject.Find("TextIDGhostFile").GetComponent<UnityEngine.UI.Text>();
        Assert.Equal("SEED 0", label.text);
        // From seed 0, SetTrafficSeedN gives 9 and SetTrafficSeedP then gives 0; both the label
        // and _trafficSeed follow.
        GameHost.Send("UiTest SetTrafficSeedN");
        Assert.Equal(("SEED 9", 9), (label.text, PlayerPrefs.GetInt("_trafficSeed")));
        GameHost.Send("UiTest SetTrafficSeedP");
        Assert.Equal(("SEED 0", 0), (label.text, PlayerPrefs.GetInt("_trafficSeed")));
    }

    // ---- 60: in-race debug overlay ----
    [Fact]
    public void InRaceDebugOverlayChangesTheWeatherAndWinsTheRace()
    {
        GameHost.DebugTools = true;
        var game = Race(eGameMode.Race, eRaceMode.RaceIA);
        var overlay = Find<UiTestIngame>();
        Assert.True(overlay.enabled);
        Assert.Equal(eWeather.cleared, WeatherController.Instance.GetWeather());
        // From cleared, one ChangeWeather press gives storm and turns its effect on.
        overlay.ChangeWeather();
        Assert.Equal(eWeather.storm, WeatherController.Instance.GetWeather());
        Assert.True(Active(WeatherController.Instance, "_Tstorm"));

        overlay.WinRace();
        // WinRace puts the player bike's z on the checkpoint position; RunUntil, with a limit of
        // 300, then waits for the race to end as a win.
        Assert.Equal(game.Checkpoint.Position, game.getPlayerBike().transform.position.z);   // on the finish line
        Assert.True(Host.RunUntil(() => game.getGameState() == eGameState.end, 300));
        Assert.True(game.getWinRace());
    }
}
