// Challenges through the screens and the race: the map opens UiChallenge, its rows start the races,
// the race's end talks to the server stand-in; revive and pause menus of the race.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using VELMENIX.ChallangeMatchmaking.Model;
using VELMENIX.Social.Model;
using Xunit;
using static Steps;

/// <summary>
/// xUnit creates a new instance of this class for each test, so Dispose runs after every test. Each
/// test boots its own game through Boot or Endless, drives the screens with GameHost.Send, and
/// reads results back through the web service.
/// </summary>
public class ChallengeFlowTests : IDisposable
{
    /// <summary>
    /// Runs once per test. The next test's Boot then starts from a host that has been quit, not
    /// from the previous game.
    /// </summary>
    public void Dispose() { GameHost.Quit(); }

    /// <summary>
    /// Main.Instance is read again on every access, so Web always reaches the service of the game
    /// booted at that moment.
    /// </summary>
    static ChallengesWebService Web => Main.Instance.ChallengesWebService;
    /// <summary>
    /// Rider(Me) registers the local player on the server. SignIn(Me) switches back to him after a
    /// test has acted as another rider.
    /// </summary>
    static string Me => GameHost.PlayerId;   // the Facebook id the game signs in with
    /// <summary>
    /// The language is the SystemLanguage enum's integer value written as a string. Rider passes it
    /// to UpdatePlayer, and the sent-challenge test expects the push title in Spanish because of
    /// it.
    /// </summary>
    static readonly string Spanish = ((int)SystemLanguage.Spanish).ToString();



    /// <summary>A returning player (tutorials and demo race behind him) at the menu.</summary>
    static void Boot()
    {
        // Fixes the frame time at 1/30 s. RideToFinish's 110 frames are then about 3.7 s of game
        // time.
        Host.FrameDelta = 1 / 30f;
        // Fails here if Boot reports false, before Configuration.Instance is touched.
        Assert.True(GameHost.Boot());
        // Marks the menu tutorial finished, the demo race done and the controls tutorial shown.
        // Play then leads straight to the map and races instead of the first-run screens that
        // ProgressionTests drives.
        Configuration.Instance.SetTutorialState(MenuTutorial.eTutorialState.finished);
        Configuration.Instance.GameMode.SetDemoRaceFinished();
        Configuration.Instance.SetTutorialControlsShowed();
    }

    /// <summary>Another rider of the game as his phone leaves him on the server: signed in, nickname, push token, Spanish.</summary>
    static Player Rider(string fbId)
    {
        // The rider stays signed in after Rider returns. Tests that create several riders call
        // SignIn again to choose who acts next; Challenges is sent by whoever was signed in last.
        Player p = SignIn(fbId);
        // The nickname is "Nick " plus the id and the push token is "token-" plus the id. Later
        // assertions match these exact strings, such as "Nick fb-R1" for a ghost's name and
        // "token-fb-F" for a push's recipient.
        Web.UpdatePlayer(p, "Nick " + fbId, "token-" + fbId, Spanish, "ES");
        // Polls the server's player list until the nickname shows, so the update has landed before
        // anything reads it. Asserting Until's result makes a time-out fail here.
        Assert.True(Until(() => Call<List<Player>>(cb => Web.GetPlayerList(new List<string> { p.PlayerId }, cb))[0].Nickname != null));
        return p;
    }

    /// <summary>The signed-in rider plays the challenge he received in the given time.</summary>
    static void Answers(float time, bool won)
    {
        // Single fails unless the signed-in rider has exactly one active challenge, so callers set
        // up exactly one challenge to him first.
        Challenge c = Call<List<Challenge>>(cb => Web.GetActiveChallanges(cb)).Single();
        // Only player 2's fields are overwritten. The challenger's p1 bike and time stay as they
        // are in CustomData.
        var data = new ChallengeCustomDataSerializer().Deserialize(c.CustomData);
        data.p2_bike = eBike.Vespa;
        data.p2_time = time;
        // The edited data is serialized back into the challenge before FinishChallange, so the
        // server stores the answer's bike and time. The won flag travels separately.
        c.CustomData = new ChallengeCustomDataSerializer().Serialize(data);
        Assert.True(Call<bool>(cb => Web.FinishChallange(c, won, cb)));
    }

    /// <summary>The map's multiplayer panel, challenge, play: Facebook sign-in, then UiChallenge loads its rows.</summary>
    static List<ChallengePlayerData> ChallengeScreen(out UIChallengesController screen)
    {
        // Switches straight to the map and runs two frames so the screen is built before messages
        // reach it.
        GuiManager.Instance.ChangeGui("UiMenuMap");
        Host.RunFrames(2);
        // The three messages follow a player's taps: multiplayer panel, challenge, play. The
        // challenge screen appears only after the sign-in, so the next line waits for it.
        GameHost.Send("UiMenuMap OnMultiplayerSelected");
        GameHost.Send("_Panel_Multiplayer SelectChallenge");
        GameHost.Send("UiMenuMap OnPlay");
        Assert.True(Until(() => GameObject.Find("UiChallenge") != null));
        // s copies the out parameter because C# forbids using an out parameter inside the lambdas
        // below.
        var s = screen = GameObject.Find("UiChallenge").GetComponent<UIChallengesController>();
        // Rows arrive after the screen appears, so this waits for at least one. The list is then
        // read once, in the order GetComponentsInChildren returns, which is the order rows[0] and
        // Skip(1) in the tests depend on.
        Assert.True(Until(() => s.GetComponentsInChildren<ButtonChallengeObj>().Length > 0));
        return s.GetComponentsInChildren<ButtonChallengeObj>().Select(Data).ToList();
    }

    /// <summary>
    /// Reads the row's private _friendData field by reflection. Row compares these references to
    /// find the row that belongs to a given data object.
    /// </summary>
    static ChallengePlayerData Data(ButtonChallengeObj row) =>
        (ChallengePlayerData)typeof(ButtonChallengeObj).GetField("_friendData", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(row);

    /// <summary>The screen's row for the data it loaded.</summary>
    static ButtonChallengeObj Row(ChallengePlayerData data) => UnityEngine.Object.FindObjectsOfType<ButtonChallengeObj>().Single(r => Data(r) == data);

    /// <summary>
    /// Waits for a Game with a player bike in the play state, which comes after the countdown.
    /// Tests call this before acting on the race.
    /// </summary>
    static Game RaceStarted()
    {
        Assert.True(Until(() => Game.Instance != null && Game.Instance.getPlayerBike() != null && Game.Instance.getGameState() == eGameState.play));
        return Game.Instance;
    }

    /// <summary>The player's bike moves along the road to past the race's finish (nothing drives it here).</summary>
    static void RideToFinish(Game game)
    {
        // Moves the bike in steps of 300 from z 300 to z 3300, which is 11 positions, running 10
        // frames after each so the game updates at every position.
        for (int z = 300; z <= 3300; z += 300) { game.getPlayerBike().transform.position = new Vector3(0, 0, z); Host.RunFrames(10); }
    }

    /// <summary>The map's endless mode, play: the race after the countdown.</summary>
    static Game Endless()
    {
        // The same map entry as ChallengeScreen, but choosing endless mode. OnPlay is sent with 0
        // as Send's second argument.
        GuiManager.Instance.ChangeGui("UiMenuMap");
        Host.RunFrames(2);
        GameHost.Send("UiMenuMap OnEndlessSelected");
        GameHost.Send("UiMenuMap OnPlay", 0);
        return RaceStarted();
    }


    /// <summary>
    /// Parses the i-th recorded push as JSON. Tests index it by "to", "data"/"NotificationType" and
    /// "notification"/"title".
    /// </summary>
    static VELMENIX.Util.JSONNode Push(int i) => VELMENIX.Util.JSON.Parse(GameHost.Server.Pushes[i]);

    [Fact]
    public void ChallengeScreenListsFriendsRandomPlayersStatsAndChallenges()
    {
        Boot();
        // me is kept for the final check that the screen's sign-in stored the same server id.
        Player me = Rider(Me);
        // Three riders fill three of the four random-player slots.
        foreach (var r in new[] { "fb-R1", "fb-R2", "fb-R3" }) Rider(r);
        Player friend = Rider("fb-F");
        // Back to the local player, who sends the first challenge to fb-F at 50 s.
        SignIn(Me);
        Challenges("fb-F", 50f);                                    // I challenged a friend, who rode slower ...
        SignIn("fb-F");
        // fb-F answers slower, 60 s, reporting won false. The friend row later shows win 1 and
        // loss 0, and the history offers one claim.
        Answers(60f, false);
        Challenges(Me, 70f, eBike.VespaTurbo);                      // ... and challenged me back
        // Linking fb-F through an invite is what the row's newBxFriend true reflects.
        Configuration.Instance.AddDynamicLinkId(friend.PlayerId);   // we met through his invite link

        var rows = ChallengeScreen(out var screen);
        // The friend's row comes first, before the random players.
        var f = rows[0];
        // State play and bike VespaTurbo come from fb-F's return challenge; the win and loss
        // counts come from the first challenge.
        Assert.Equal(("fb-F", false, true, eChallegeState.play, eBike.VespaTurbo, 1, 0), (f.fbid, f.isRandomPlayer, f.newBxFriend, f.state, f.bike, f.win, f.loss));
        // random players: the first half (of remote challenge_random_players_count 4) race a local ghost named after them
        Assert.Equal(new[] { ("fb-R1", eChallegeState.play), ("fb-R2", eChallegeState.play), ("fb-R3", eChallegeState.send) },
            rows.Skip(1).Where(r => r.isRandomPlayer).Select(r => (r.fbid, r.state)).OrderBy(r => r.fbid));
        // Every row that carries a ghost shows that ghost under the row's own name.
        Assert.All(rows.Where(r => r.ghostbike != null), r => Assert.Equal(r.name, r.ghostbike.PlayerName));
        // One friend plus three random players. Only three riders exist besides them, so the
        // fourth random slot stays empty.
        Assert.Equal(4, rows.Count);
        Assert.True(Assert.Single(screen.GetFinishedChallengesUIData()).claim);
        // After the screen's sign-in, PlayerPrefs holds the same server id that Rider(Me)
        // produced.
        Assert.Equal(me.PlayerId, PlayerPrefs.GetString("local_bxplayer_id"));
    }

    [Fact]
    public void ChallengeRecordedByANewerMatchVersionIsNotOffered()
    {
        Boot();
        Rider(Me);
        Player friend = Rider("fb-F");
        Challenges(Me, 70f, versionsAhead: 1);   // sent from a game whose ghosts this one cannot replay
        Configuration.Instance.AddDynamicLinkId(friend.PlayerId);
        // fb-F still gets a row, but its state is send and no challenge is attached, as if nothing
        // had been received.
        var row = ChallengeScreen(out _).Single();
        Assert.Equal(("fb-F", eChallegeState.send, null), (row.fbid, row.state, row.challenge));
    }

    [Fact]
    public void ChallengeSentToAFriendIsTheRecordedRaceAndPushesHim()
    {
        Boot();
        Player me = Rider(Me);
        // Creates fb-F and links him as an invited friend in one step.
        Configuration.Instance.AddDynamicLinkId(Rider("fb-F").PlayerId);
        // ChallengeOnClick starts a recorded race, and that race becomes the sent challenge.
        Row(ChallengeScreen(out _).Single(r => r.fbid == "fb-F")).ChallengeOnClick();
        var game = RaceStarted();
        Assert.False(game.getOpponentBikeController().Single().gameObject.activeSelf);   // the AI rides hidden: the recording holds the player only
        RideToFinish(game);
        // Exactly one push follows the finish, addressed to fb-F.
        Assert.True(Until(() => GameHost.Server.Pushes.Count == 1));

        var push = Push(0);
        // The title is Spanish because Rider set fb-F's language to Spanish. The expected text is
        // read from the game's own language table.
        Assert.Equal(("token-fb-F", "NotificationChallenged", Language.LanguageSettings.GetStringByLanguage("txtChallengeReceivedTitle", SystemLanguage.Spanish)),
            ((string)push["to"], (string)push["data"]["NotificationType"], (string)push["notification"]["title"]));
        // Switches to the receiver to read what arrived.
        SignIn("fb-F");
        Challenge c = Call<List<Challenge>>(cb => Web.GetActiveChallanges(cb)).Single();
        var data = new ChallengeCustomDataSerializer().Deserialize(c.CustomData);
        // The challenge carries the sender's id, the bike configured on this device and the finish
        // time the game recorded.
        Assert.Equal((me.PlayerId, Configuration.Instance.Bike.GetBike(), game.getFinishRaceTime()), (c.Player1.PlayerId, data.p1_bike, data.p1_time));
        // Playing the match as the receiver returns the ghost as text, parsed here by the game's
        // own ghost parser.
        GhostBike ghost = Main.Instance.GhostBikeManager.GhostBikeParser.Deserialize(Call<string>(cb => Web.ChallangeReceiverPlayMatch(c, cb)));
        Assert.True(ghost.States.Count > 5);
        Assert.Contains(Firebase.Analytics.FirebaseAnalytics.Events, e => e.Name == "ChallengesEnviados");
    }

    [Fact]
    public void ChallengeRaceCannotBeRestartedAndALostOneIsNotSent()
    {
        Boot();
        Rider(Me);
        Configuration.Instance.AddDynamicLinkId(Rider("fb-F").PlayerId);
        Row(ChallengeScreen(out _).Single()).ChallengeOnClick();
        var game = RaceStarted();
        // Pauses the race, then tries a restart from the pause menu.
        GameHost.Send("UiHudQuest pressPause", 0.1f);
        GameHost.Send("UiGameOptions goRestart", 0.5f);   // refused: no "lose" ad, no new start
        // The game stays paused and no "OnDie" entry is added. The endless pause test shows a
        // restart adding one.
        Assert.Equal((eGameState.pause, false), (game.getGameState(), com.bridadex.IxviRo.Ads.Contains("OnDie")));
        // Returns to the race so that a crash can end it.
        GameHost.Send("UiGameOptions goBack", 0.1f);

        game.getPlayerBikeController().Collided = true;   // a crash ends the race lost
        Assert.True(Host.RunUntil(() => GameObject.Find("UiGameOver") != null));
        GameHost.Send("UiGameOver goRestart", 0.5f);      // refused there too
        // OpenScreens returns only UiGameOver: the refused restart opened nothing and the game
        // stayed ended.
        Assert.Equal((eGameState.end, "UiGameOver"), (game.getGameState(), GameHost.OpenScreens()));
        // A lost challenge race sends no push and leaves fb-F with no active challenge.
        Assert.Empty(GameHost.Server.Pushes);
        SignIn("fb-F");
        Assert.Empty(Call<List<Challenge>>(cb => Web.GetActiveChallanges(cb)));
    }

    [Fact]
    public void ReceivedChallengeIsRacedAgainstTheChallengersGhostAndTheResultReported()
    {
        Boot();
        Player me = Rider(Me), friend = Rider("fb-F");
        // Sent by fb-F, the last rider signed in, to the local player at 100 s. The returned ghost
        // is kept to compare with the race's opponent.
        GhostBike sent = Challenges(Me, 100f);
        Configuration.Instance.AddDynamicLinkId(friend.PlayerId);
        // PlayOnClick answers the received challenge, unlike ChallengeOnClick, which records a new
        // one.
        Row(ChallengeScreen(out _).Single(r => r.fbid == "fb-F")).PlayOnClick();
        var game = RaceStarted();
        GhostBike raced = game.getOpponentBikeController().Single().GetComponent<GhostBikeController>().GetGhostBike();
        // Compared field by field: same bike, time and number of recorded states.
        Assert.Equal((sent.Bike, sent.Time, sent.States.Count), (raced.Bike, raced.Time, raced.States.Count));
        // The race's traffic spawner uses the seed stored in the challenger's ghost.
        Assert.Equal(sent.TrafficSeed, UnityEngine.Object.FindObjectOfType<IACarSpawner>().TrafficSeed);
        // About 3.7 s of game time, well under the ghost's 100 s, so the local player wins.
        RideToFinish(game);
        Assert.True(game.getWinRace());
        Assert.True(Until(() => GameHost.Server.Pushes.Count == 1));

        // The push goes back to the challenger, carrying the finished-challenge type.
        Assert.Equal(("token-fb-F", "NotificationChallengeFinished"), ((string)Push(0)["to"], (string)Push(0)["data"]["NotificationType"]));
        Challenge c = Call<List<Challenge>>(cb => Web.GetFinishedChallanges(cb)).Single();
        var data = new ChallengeCustomDataSerializer().Deserialize(c.CustomData);
        // Player1 stays the challenger fb-F, and p2_time holds this race's finish time.
        Assert.Equal((4, friend.PlayerId, game.getFinishRaceTime()), (c.Status, c.Player1.PlayerId, data.p2_time));
        ChallengeStats stats = Call<List<ChallengeStats>>(cb => Web.GetChallengeStatList(cb)).Single();
        // The stats are seen from the local player as Player1: one victory, no defeat.
        Assert.Equal((me.PlayerId, 1u, 0u), (stats.Player1.PlayerId, stats.Player1VictoryCount, stats.Player1DefeatCount));
        Assert.Contains(Firebase.Analytics.FirebaseAnalytics.Events, e => e.Name == "ChallengesJugados");
    }

    [Fact]
    public void ChallengeFromARiderWhoIsNoFriendShowsHisBike()
    {
        Boot();
        Rider(Me);
        foreach (var r in new[] { "fb-R1", "fb-R2", "fb-R3", "fb-R4" }) Rider(r);   // the random list's 4, so fb-X is not among them
        Rider("fb-X");
        // Sent by fb-X, the last rider signed in, to the local player.
        Challenges(Me, 100f, eBike.VespaTurbo);
        // fb-X is no linked friend, yet gets a row because of his challenge. It is marked as a
        // random player and shows his bike.
        var row = ChallengeScreen(out _).Single(r => r.fbid == "fb-X");
        Assert.Equal((true, eChallegeState.play, eBike.VespaTurbo), (row.isRandomPlayer, row.state, row.bike));
    }

    [Fact]
    public void ReceivedChallengeWhoseDownloadTimedOutLoadsTheRaceWhenPlayedAgain()
    {
        Boot();
        Rider(Me);
        Player friend = Rider("fb-F");
        Challenges(Me, 100f);
        Configuration.Instance.AddDynamicLinkId(friend.PlayerId);
        var row = Row(ChallengeScreen(out _).Single(r => r.fbid == "fb-F"));
        // Kept so the download can be allowed again after the failure.
        string key = GameHost.Server.IccKey;
        GameHost.Server.IccKey = "another";                         // the ghost's download is refused: no answer, the time-out's popup
        row.PlayOnClick();
        // The generic pop-up appears once the download gets no answer.
        Assert.True(Until(() => GameObject.Find("UiGenericPopUp") != null));
        GameHost.Send("UiGenericPopUp OnPressOk");
        GameHost.Server.IccKey = key;                               // answered again
        // A second click on the same row starts the race, so the failed download left the row
        // usable.
        row.PlayOnClick();
        RaceStarted();
    }

    [Fact]
    public void SurrenderedChallengeIsReportedAsAbandonedAndLost()
    {
        Boot();
        Player me = Rider(Me), friend = Rider("fb-F");
        Challenges(Me, 100f);
        Configuration.Instance.AddDynamicLinkId(friend.PlayerId);
        Row(ChallengeScreen(out _).Single()).PlayOnClick();
        RaceStarted();
        GameHost.Send("UiHudQuest pressPause", 0.1f);
        // Surrenders from the pause menu of the answering race.
        GameHost.Send("UiGameOptions goSurrender", 0.1f);
        Assert.True(Until(() => GameHost.Server.Pushes.Count == 1));   // the challenger still hears of it

        Challenge c = Call<List<Challenge>>(cb => Web.GetFinishedChallanges(cb)).Single();
        // An abandoned answer is recorded with p2_time 0.
        Assert.Equal(0f, new ChallengeCustomDataSerializer().Deserialize(c.CustomData).p2_time);
        ChallengeStats stats = Call<List<ChallengeStats>>(cb => Web.GetChallengeStatList(cb)).Single();
        // From the local player's side: no victory, one defeat.
        Assert.Equal((me.PlayerId, 0u, 1u), (stats.Player1.PlayerId, stats.Player1VictoryCount, stats.Player1DefeatCount));
    }

    [Fact]
    public void RandomPlayersRowIsAQuickMatchAgainstOneLocalGhostUnderHisName()
    {
        Boot();
        Rider(Me);
        // With no friend linked, the screen's only row is fb-R1's random-player row.
        Rider("fb-R1");
        var data = ChallengeScreen(out _).Single();
        Row(data).PlayOnClick();
        var game = RaceStarted();
        Assert.Equal(eRaceMode.Quickmatch, game.getRaceMode());
        GhostBike ghost = game.getOpponentBikeController().Single().GetComponent<GhostBikeController>().GetGhostBike();
        // The ghost carries fb-R1's nickname and country. Its time and traffic seed match the
        // ghost the row loaded.
        Assert.Equal(("Nick fb-R1", "ES", data.ghostbike.Time, data.ghostbike.TrafficSeed), (ghost.PlayerName, ghost.Country, ghost.Time, UnityEngine.Object.FindObjectOfType<IACarSpawner>().TrafficSeed));
        RideToFinish(game);
        Assert.True(Host.RunUntil(() => GameObject.Find("UiGameOver") != null));

        // a local race: nothing goes to the server or the random player
        Assert.True(game.getWinRace());
        // The race was won, yet no push was sent and no challenge was created on the server.
        Assert.Empty(GameHost.Server.Pushes);
        Assert.Empty(Call<List<Challenge>>(cb => Web.GetActiveChallanges(cb)));
    }

    [Fact]
    public void WonChallengeIsClaimedThenSharedAsAScreenshot()
    {
        Boot();
        Rider(Me);
        Rider("fb-F");
        SignIn(Me);
        // The local player challenges fb-F at 50 s on a Vespa. fb-F then answers slower and loses.
        Challenges("fb-F", 50f, eBike.Vespa);
        SignIn("fb-F");
        Answers(60f, false);
        ChallengeScreen(out var screen);
        // Single: the lost answer is the one finished challenge in the history.
        ChallengeHistorialData won = screen.GetFinishedChallengesUIData().Single();
        var row = UnityEngine.Object.FindObjectOfType<ButtonChallengeHistorial>();   // the screen's history row
        // Coins is read before the claim so the reward can be measured as a difference.
        float before = Coins;
        row.ClaimOnClick();
        Assert.True(Until(() => Coins > before));
        // The reward equals the win reward for two initial-category bikes times the IAP coin
        // multiplier. Both bikes are Vespas in this setup.
        Assert.Equal(ScoresManager.Instance.getWinRaceReward(eBikeCategory.initial, eBikeCategory.initial) * ScoresManager.Instance.MultiplicadorCoinsIAP, Coins - before);

        row.Share();
        Assert.True(Until(() => NativeShare.Shares.Count == 1));
        // The screenshot is written to ChallengeScreen.png under persistentDataPath and shared
        // from there.
        Assert.Equal(Application.persistentDataPath + "/ChallengeScreen.png", NativeShare.Shares[0].FilePath);
        Assert.True(File.Exists(NativeShare.Shares[0].FilePath));
        // The share text fills the localized template with the two players' names from the history
        // entry.
        Assert.Equal(string.Format(Language.LanguageSettings.GetString("txtShareHasDefeated"), won.player1.Name, won.player2.Name), NativeShare.Shares[0].Body);
        // The share screen is listed first among the open screens.
        Assert.StartsWith("UiShareChallenge", GameHost.OpenScreens());
    }

    [Fact]
    public void CrashRevivesAfterBuyingLivesButNotAfterAnUnfinishedVideo()
    {
        Boot();
        var game = Endless();
        // A crash in endless mode leads to the revive offer.
        game.getPlayerBikeController().Collided = true;
        Assert.True(Host.RunUntil(() => GameObject.Find("UiRevive") != null));
        GameHost.Send("UiRevive GoReviveVideo", 0.5f);   // the video is closed before its end
        // The rewarded video was requested under the "revive" tag.
        Assert.Contains("ShowRewardedAd:revive", com.bridadex.IxviRo.Ads);
        // The race stays in showrevive. The first name OpenScreens lists is the pop-up shown for
        // the unfinished video.
        Assert.Equal((eGameState.showrevive, "UiGenericPopUp"), (game.getGameState(), GameHost.OpenScreens().Split(' ')[0]));
        GameHost.Send("UiGenericPopUp OnPressOk", 0.5f);

        // From here billing pays, so buying lives succeeds.
        UnityEngine.Purchasing.UnityPurchasing.PurchasesPay = true;
        GameHost.Send("UiRevive GoBuyReviveLives", 0.5f);
        GameHost.Send("UiGenericPopUp OnPressOk", 0.5f);
        // The purchase gives 150 lives.
        Assert.Equal(150, Configuration.Instance.Bike.GetLives());
        GameHost.Send("UiRevive GoReviveLives", 0);
        Assert.True(Host.RunUntil(() => game.getGameState() == eGameState.play));
        // Reviving spends one life, 150 to 149, and clears the crash.
        Assert.Equal(149, Configuration.Instance.Bike.GetLives());
        Assert.False(game.getPlayerBikeController().Collided);
    }

    [Fact]
    public void UnpaidLivesGiveNoReviveAndTheOfferRunsOutToTheEnd()
    {
        Boot();
        var game = Endless();
        game.getPlayerBikeController().Collided = true;
        Assert.True(Host.RunUntil(() => GameObject.Find("UiRevive") != null));
        GameHost.Send("UiRevive GoBuyReviveLives", 0.5f);   // billing answers unpaid
        Assert.StartsWith("UiGenericPopUp", GameHost.OpenScreens());
        GameHost.Send("UiGenericPopUp OnPressOk", 0.1f);
        // Unpaid billing gives no lives.
        Assert.Equal(0, Configuration.Instance.Bike.GetLives());

        Assert.True(Host.RunUntil(() => GameObject.Find("UiGameOver") != null));   // the offer's time runs out
        Assert.Equal(eGameState.end, game.getGameState());
    }

    [Fact]
    public void PauseMenuRestartsTheRaceOrGoesBackToTheMap()
    {
        Boot();
        var game = Endless();
        // Read before the restart, to check it counts one more game.
        int played = Configuration.Instance.GameMode.GetGamesPlayed();
        Host.RunSeconds(3);   // 3 of the 45 s gone
        GameHost.Send("UiHudQuest pressPause", 0);
        GameHost.Send("UiGameOptions goRestart", 0.1f);   // after the "lose" interstitial
        // A restart returns to the countdown, resets the timer to the full 45 s and counts one
        // more game played.
        Assert.Equal((eGameState.countdown, 45f, played + 1), (game.getGameState(), game.Timer, Configuration.Instance.GameMode.GetGamesPlayed()));
        // The restart reuses the same Game instance.
        Assert.Same(game, RaceStarted());

        GameHost.Send("UiHudQuest pressPause", 0);
        GameHost.Send("UiGameOptions goMenu", 0.1f);
        Assert.True(Host.RunUntil(() => GameObject.Find("UiMenuMap") != null));
        // Exactly two "OnDie" entries: one from the restart, one from leaving for the map.
        Assert.Equal(new[] { "OnDie", "OnDie" }, com.bridadex.IxviRo.Ads.Where(a => a == "OnDie"));
        // Leaving for the map loads the menu scene.
        Assert.Equal("SceneMenu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }
}
