// The race scene: Game, the spawners and the messenger, joined as the host's race scene joins them.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Steps;

/// <summary>
/// Each test builds a race through Race, passing a game mode, an optional race mode and a menu
/// action that sets the configuration the race then reads. It then advances frames through Host and
/// checks state kept in the Configuration, Main and ScoresManager singletons.
/// </summary>
public class RaceTests
{


    /// <summary>What the end of the session pays: the coin total times the x2 purchase's multiplier.</summary>
    static int Paid => Mathf.FloorToInt(ScoresManager.Instance.Coins.Total * ScoresManager.Instance.MultiplicadorCoinsIAP);



    [Fact]
    public void StoryLevelWinUnlocksTheNextLevelAndPaysItsReward()
    {
        // SetLevel must come before setGameMode, because the argument-less GetStoryLevel reads the
        // level just chosen and the race takes its game mode from it.
        var game = Race(eGameMode.OneWay, menu: () =>
        {
            Configuration.Instance.GameMode.SetStoryMode(true);
            Main.Instance.StoryMode.SetLevel(1);
            Configuration.Instance.GameMode.setGameMode(Main.Instance.StoryMode.GetStoryLevel().GameMode);
        });
        // Coins is read here so that the difference after the race holds only this session's
        // payout.
        float before = Coins;
        // The reward is read before the run because a win lowers the level's Reward. With a reward
        // of 250, a replay pays FloorToInt(25.0) = 25.
        int reward = Main.Instance.StoryMode.GetStoryLevel(1).Reward;
        Throttle();   // ridden to the level's finish line
        RunToGameOver();

        Assert.Equal(reward, ScoresManager.Instance.Coins.StoryLevelReward);
        Assert.Equal(Paid, Coins - before);
        Assert.Equal(eStoryLevelState.finished, Main.Instance.StoryMode.GetStoryLevel(1).State);
        // This is the state kept in Configuration for index 1, which is separate from the finished
        // state on the level object itself.
        Assert.Equal(eStoryLevelState.available, Configuration.Instance.GameMode.GetStoryModeLevelState(1));
        Assert.Equal(Mathf.FloorToInt(reward * 0.1f), Main.Instance.StoryMode.GetStoryLevel(1).Reward);   // replays pay 10%
    }

    [Fact]
    public void EndlessRunEndsOnTimeOutAndPaysCoinsByTheScoreRules()
    {
        // The weather and night choices are made in the menu step because the endless bonus reads
        // them there, not during the race.
        var game = Race(eGameMode.OneWay, menu: () =>
        {
            // the endless bonus reads the player's weather and night choice on the map: night +20 %, storm +30 %
            Configuration.Instance.Weather.setWeather(eWeather.storm);
            Configuration.Instance.Weather.setNightMode(true);
        });
        float before = Coins;
        // Speed is set before the messages are broadcast, so anything the score derives from speed
        // sees 150 KPH.
        game.getPlayerBikeController().Speedometer.KPH = 150;
        // The two overtake messages below, each sent with value 1, are later asserted to total 200
        // overtake points, which is 100 apiece as long as nothing else overtakes.
        GameMessenger.Broadcast(GameMessageType.overtake, 1);
        GameMessenger.Broadcast(GameMessageType.overtake, 1);
        GameMessenger.Broadcast(GameMessageType.distancemts, 500);
        // The timer is kept so that the checkpoint bonus can be measured against it.
        float timer = game.Timer;
        // The target is 556, one past the sum given.
        Drive(game, 55 + 500 + 1);   // first checkpoint: +45 s (ridden there, traffic's overtakes would count too)
        Host.RunFrames(2);
        // The check is 40 rather than the full 45 because the timer keeps counting down while
        // driving and over the two frames.
        Assert.True(game.Timer > timer + 40);

        // A larger frame step lets the race timer and then the revive timer reach zero in fewer
        // frames.
        Host.FrameDelta = 0.25f;
        RunToGameOver();   // time-out -> revive offer -> its timer runs out -> end
        // A single tuple checks both that the race ended and that the timer stopped at exactly
        // zero.
        Assert.Equal((eGameState.end, 0f), (game.getGameState(), game.Timer));

        var s = ScoresManager.Instance.Score;
        Assert.Equal(200, s.Overtakes);
        // Storm plus night gives 50% of these parts. With parts of 1000, Weather is 500 and
        // Checkpoints is FloorToInt(1500 * 0.1) = 150, because the checkpoint bonus counts the
        // weather points too.
        int parts = s.Distance + s.Overtakes + s.HighSpeedSeconds + s.BadDirectionSeconds;
        Assert.Equal(Mathf.FloorToInt(parts * 0.5f), s.Weather);
        Assert.Equal(Mathf.FloorToInt((parts + s.Weather) * 0.1f), s.Checkpoints);
        var c = ScoresManager.Instance.Coins;
        // Each overtake point pays 2%, so 200 points give FloorToInt(4.0) = 4 coins.
        Assert.Equal(Mathf.FloorToInt(s.Overtakes * 0.02f), c.Overtakes);
        // Unlike the score, the coin weather bonus includes the checkpoint coins among its parts.
        Assert.Equal(Mathf.FloorToInt((c.Distance + c.Overtakes + c.HighSpeedSeconds + c.BadDirectionSeconds + c.Checkpoints) * 0.5f), c.Weather);
        Assert.Equal(Paid, Coins - before);
    }

    [Fact]
    public void TrainingRaceAgainstTheAIAtALevel()
    {
        // The AI level is chosen in the menu step, and the opponent's bike is picked from it.
        var game = Race(eGameMode.Race, eRaceMode.RaceIA, () => Configuration.Instance.GameMode.setIALevel(eIALevel.Hard));
        var ai = game.getOpponentBikeController().Single();
        Assert.Equal(eBike.HondaVt750, ai.BikeType);   // BikeSpawner's Hard bike
        Assert.NotNull(ai.GetComponent<CarRaceIA>());
        // Assert.Single passes only if exactly one "changecamera" listener belongs to a
        // BikeDashboard. A second one would mean the AI's dashboard still listens.
        Assert.Single(MessengerInternal.GetInvocationList<Action<int>>("changecamera"), d => d.Target is BikeDashboard);   // the AI's dashboard removed itself with its listener
        float before = Coins;
        // Thirty frames are run so the race gets going before the player is moved.
        Host.RunFrames(30);
        // The target is 3056, one past the sum given.
        Drive(game, 55 + 3000 + 1);   // ahead of the Hard AI's faster bike at once
        RunToGameOver();

        Assert.True(game.getWinRace());
        // A Hard win is scored with the Hard base constant, not with the constant of another
        // level.
        Assert.Equal(ScoresManager.Instance.BaseScoreWinRaceHard, ScoresManager.Instance.Score.WinRace);
        Assert.Equal(Paid, Coins - before);
    }

    [Fact]
    public void QuickMatchLoadsGhostsOfThePlayersCategoryInTheWindowOfHisRecentTimes()
    {
        // These locals are written inside the menu action, so the asserts can use values that
        // exist only once the bike is chosen.
        eBikeCategory cat = eBikeCategory.initial;
        float best = 0, avg = 0;
        var game = Race(eGameMode.Race, eRaceMode.Quickmatch, () =>
        {
            var ghosts = Main.Instance.GhostBikeManager;
            cat = PrefabsList.Instance.getBike(Configuration.Instance.Bike.GetBike()).GetComponent<CarController>().BikeCategory;
            // The offset is indexed by (int)cat, so the category must fall between 0 and 3. Index
            // 0 gives 103.5, 104.5, 105.5 and 106.5, so best is 103.5 and avg is 105.
            float[] times = new[] { 3.5f, 4.5f, 5.5f, 6.5f }.Select(t => t + new[] { 100, 80, 66, 55 }[(int)cat]).ToArray();   // about the shipped ghosts' times
            foreach (float t in times) ghosts.TestUpdateTimes(t, cat);   // the player's last races
            best = times.Min(); avg = times.Average();
            ghosts.SetNoChallenge();   // as the map's quick match does
            Configuration.Instance.GameMode.SetQuickmatchLevel(cat);
            // Ghosts are requested only after the recent times and the quick-match level are set,
            // because the window for the times is taken from them.
            ghosts.GetGhostBikes(Configuration.Instance.GameMode.GetQuickmatchOpponentNumber(), cat);
        });
        // Gold allows 4 seconds, silver 7 and any other category 10. For index 0 with 10 seconds,
        // the window runs from 93.5 to 115.
        float threshold = cat == eBikeCategory.gold ? 4 : cat == eBikeCategory.silver ? 7 : 10;

        var opponents = game.getOpponentBikeController().Select(b => b.GetComponent<GhostBikeController>().GetGhostBike()).ToList();
        Assert.Equal(Configuration.Instance.GameMode.GetQuickmatchOpponentNumber(), opponents.Count);
        Assert.All(opponents, g => Assert.Equal(cat, g.Category));
        Assert.All(opponents, g => Assert.InRange(g.Time, best - threshold, avg + threshold));
        // The traffic spawner takes its seed from the first ghost, so traffic repeats the run that
        // ghost recorded.
        Assert.Equal(opponents[0].TrafficSeed, UnityEngine.Object.FindObjectOfType<IACarSpawner>().TrafficSeed);
        // RunUntil returns false if no traffic car becomes active within its limit.
        Assert.True(Host.RunUntil(() => UnityEngine.Object.FindObjectsOfType<IACarController>().Any(c => c.getIsActive())));   // traffic from the ghost's seed
    }

    [Fact]
    public void QuickMatchWithMoreOpponentsThanGhostFilesOfASeedGetsThemAll()
    {
        eBikeCategory cat = eBikeCategory.initial;
        var game = Race(eGameMode.Race, eRaceMode.Quickmatch, () =>
        {
            com.bridadex.IxviRo.Properties["quickmatch_opponents"] = "4";   // remote config; 3 files a category and seed are shipped
            var ghosts = Main.Instance.GhostBikeManager;
            cat = PrefabsList.Instance.getBike(Configuration.Instance.Bike.GetBike()).GetComponent<CarController>().BikeCategory;
            // Four equal times of 60 make best and average both 60, so the window is centred on
            // 60.
            for (int i = 0; i < 4; i++) ghosts.TestUpdateTimes(60f, cat);   // the player's last races
            ghosts.SetNoChallenge();
            Configuration.Instance.GameMode.SetQuickmatchLevel(cat);
            ghosts.GetGhostBikes(Configuration.Instance.GameMode.GetQuickmatchOpponentNumber(), cat);
        });

        var opponents = game.getOpponentBikeController().Select(b => b.GetComponent<GhostBikeController>().GetGhostBike()).ToList();
        Assert.Equal(4, opponents.Count);
        Assert.All(opponents, g => Assert.Equal(cat, g.Category));
    }

    [Fact]
    public void RaceTrafficRepeatsWithTheTrafficSeed()
    {
        // A fresh race is built for each seed and run for 90 frames. The active traffic is then
        // reduced to its type and its x and z positions at two decimals. The entries are sorted so
        // that the order FindObjectsOfType returns does not matter.
        string Traffic(int seed)
        {
            // a recording race takes its seed from "_trafficSeed" (UiTest's seed buttons)
            Race(eGameMode.Race, eRaceMode.RaceIA, () => { PlayerPrefs.SetInt("_trafficSeed", seed); Main.Instance.GhostBikeManager.SaveGhostFile = true; });
            Host.RunFrames(90);
            return string.Join(";", UnityEngine.Object.FindObjectsOfType<IACarController>().Where(c => c.getIsActive())
                .Select(c => $"{c.Type} {c.transform.position.x:0.00} {c.transform.position.z:0.00}").OrderBy(t => t));
        }
        string first = Traffic(7);
        Assert.NotEmpty(first);
        // The same seed must give identical traffic, and a different seed must give different
        // traffic.
        Assert.Equal(first, Traffic(7));
        Assert.NotEqual(first, Traffic(8));
    }

    [Fact]
    public void PauseFreezesTheRaceAndResumeCountsDownAgain()
    {
        var game = Race(eGameMode.OneWay);
        UnityEngine.Object.FindObjectOfType<UiHudQuest>().pressPause();
        Assert.Equal(eGameState.pause, game.getGameState());
        float timer = game.Timer;
        Host.RunFrames(30);
        // An unchanged timer after 30 frames shows that the pause stops the countdown of the race
        // time.
        Assert.Equal(timer, game.Timer);
        Assert.NotNull(GameObject.Find("UiGameOptions"));

        // goBack goes through countdown rather than straight to play, so the test waits for play
        // before checking the timer.
        UnityEngine.Object.FindObjectOfType<UnityEngine.UI.Extensions.UiGameOptions>().goBack();
        Assert.Equal(eGameState.countdown, game.getGameState());
        Assert.True(Host.RunUntil(() => game.getGameState() == eGameState.play));
        Host.RunFrames(10);
        Assert.True(game.Timer < timer);
    }

    [Fact]
    public void ReviveWithALifeRespawnsTheBikeWhereItCrashed()
    {
        // One life is set, so the revive can be paid with a life and leave zero.
        var game = Race(eGameMode.TwoWay, menu: () => Configuration.Instance.Bike.SetLives(1));
        // The crashed bike is kept so the test can show that the revive spawns a new object.
        var crashed = game.getPlayerBike();
        Drive(game, 300);
        // Setting Collided directly causes the crash without needing traffic.
        game.getPlayerBikeController().Collided = true;
        Assert.True(Host.RunUntil(() => UnityEngine.Object.FindObjectOfType<UiRevive>() != null));
        // The revive state is checked two frames after UiRevive appears.
        Host.RunFrames(2);
        Assert.Equal(eGameState.showrevive, game.getGameState());

        UnityEngine.Object.FindObjectOfType<UiRevive>().GoReviveLives();
        Assert.True(Host.RunUntil(() => game.getGameState() == eGameState.play));
        Assert.Equal(0, Configuration.Instance.Bike.GetLives());
        Assert.NotSame(crashed, game.getPlayerBike());
        // The new bike is placed at the crash point, which is 300, where Drive left it.
        Assert.Equal(300f, game.getPlayerBike().transform.position.z);
        Assert.False(game.getPlayerBikeController().Collided);
    }

    [Fact]
    public void RecordedGhostIsSavedAndReadBackByEachSerializer()
    {
        int seed = 0;
        var game = Race(eGameMode.Race, eRaceMode.RaceIA, () =>
        {
            Main.Instance.GhostBikeManager.RecordGhostBike = true;   // as UiTest.SetRecordGhostBike
            Main.Instance.GhostBikeManager.SaveGhostFile = true;
            seed = Main.Instance.GhostBikeManager.GetRecordTrafficSeed();
        });
        Ride();
        // The recorded ghost is written to persistentDataPath, and RunUntil waits for the file to
        // appear.
        string file = Path.Combine(Application.persistentDataPath, "ghostData0.txt");
        Assert.True(Host.RunUntil(() => File.Exists(file)));

        var saved = Main.Instance.GhostBikeManager.GhostBikeParser.Deserialize(File.ReadAllText(file));
        Assert.Equal(seed, saved.TrafficSeed);
        Assert.True(saved.States.Count > 5);
        // The saved time may differ from the finish time by at most 0.006.
        Assert.InRange(saved.Time - game.getFinishRaceTime(), -0.006f, 0.006f);

        var holder = new GameObject("serializers");
        // All three serializers share one GameObject and must each round-trip the same saved
        // ghost.
        foreach (GhostBikeSerializerAbstract s in new GhostBikeSerializerAbstract[] {
            holder.AddComponent<GhostBikeSerializer_JSon>(), holder.AddComponent<GhostBikeSerializer_LSon>(), holder.AddComponent<GhostBikeSerializer_SimpleFormat>() })
        {
            var back = s.Deserialize(s.Serialize(saved));
            Assert.Equal((saved.Bike, saved.Category, saved.Driver, saved.TrafficSeed, saved.Weather, saved.Night, saved.PlayerName), (back.Bike, back.Category, back.Driver, back.TrafficSeed, back.Weather, back.Night, back.PlayerName));
            // Time and the last state's z and time are allowed up to 0.011 of rounding.
            Assert.InRange(back.Time - saved.Time, -0.011f, 0.011f);
            Assert.Equal(saved.States.Count, back.States.Count);
            var (a, b) = (saved.States.Last(), back.States.Last());
            // The serializer's type name is the failure message, so a failure shows which format
            // lost precision.
            Assert.True(Mathf.Abs(a.position.z - b.position.z) < 0.011f && Mathf.Abs(a.time - b.time) < 0.011f, s.GetType().Name);
        }
    }

    [Fact]
    public void MessengerDeliversToListenersAndRefusesAMismatchedSignature()
    {
        string evt = "race-test-event";
        var got = new System.Collections.Generic.List<int>();
        Action<int> first = i => got.Add(i), second = i => got.Add(i * 10);
        Messenger<int>.AddListener(evt, first);
        Messenger<int>.AddListener(evt, second);
        Messenger<int>.Broadcast(evt, 2);
        Assert.Equal(new[] { 2, 20 }, got);

        // The event is already registered with an int signature. A parameterless listener is
        // refused, and so is a broadcast with no argument or with a string argument.
        Assert.Throws<MessengerInternal.ListenerException>(() => Messenger.AddListener(evt, () => { }));
        Assert.Throws<MessengerInternal.BroadcastException>(() => Messenger.Broadcast(evt));
        Assert.Throws<MessengerInternal.BroadcastException>(() => Messenger<string>.Broadcast(evt, "x"));

        Messenger<int>.RemoveListener(evt, first);
        Messenger<int>.RemoveListener(evt, second);
        // After both listeners are removed, a default-mode broadcast is silently dropped, so got
        // still holds only 2 and 20.
        Messenger<int>.Broadcast(evt, 3);   // the default mode needs no listener
        Assert.Equal(2, got.Count);
        // REQUIRE_LISTENER turns the same empty broadcast into a BroadcastException.
        Assert.Throws<MessengerInternal.BroadcastException>(() => Messenger<int>.Broadcast(evt, 3, MessengerMode.REQUIRE_LISTENER));
    }
}
