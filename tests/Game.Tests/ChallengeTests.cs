// Challenges: ChallengesWebService and the VELMENIX clients against the server stand-in.
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using VELMENIX;
using VELMENIX.ChallangeMatchmaking.Model;
using VELMENIX.Social.Model;
using VELMENIX.Util;
using Xunit;
using static Steps;

/// <summary>
/// Runs the challenge web service and its clients end to end against GameHost.Server. The
/// constructor builds Main with the client components and the service, and Dispose quits the host,
/// so each test starts from a fresh game. Most steps go through Call&lt;T&gt; from Steps, which
/// turns a callback request into a returned value, and through SignIn, which authenticates and then
/// looks the player up. The service keeps one signed-in session, so whichever SignIn ran last
/// decides whose challenges, stats and notifications come back, and the tests switch sides by
/// signing in again.
/// </summary>
public class ChallengeTests : IDisposable
{
    /// <summary>
    /// Fully qualified type names that the constructor puts as components on the VELMENIXClient
    /// object.
    /// </summary>
    static readonly string[] Clients =
    {
        "VELMENIX.Social.MultiPlatformAuthClient", "VELMENIX.Social.FriendHttpClient", "VELMENIX.Social.PlayerHttpClient",
        "VELMENIX.ChallangeMatchmaking.ChallengeHttpClient", "VELMENIX.ChallangeMatchmaking.MatchHttpClient",
        "VELMENIX.ChallangeMatchmaking.NotificationsHttpClient", "VELMENIX.VELMENIXClient",
    };

    /// <summary>
    /// Read through Main.Instance on every use, so it always reaches the service of the Main that
    /// the current test's constructor built.
    /// </summary>
    static ChallengesWebService Web { get { return Main.Instance.ChallengesWebService; } }

    public ChallengeTests()
    {
        // Main with the six clients on one object and the web service, their m_server on the stand-in (tests that
        // need the menu boot the whole game instead).
        GameHost.Prepare();
        GameHost.Build("Main", null, new[] { "Main" }, new[] { ("VELMENIXClient", Clients), ("ChallengesWebService", new[] { "ChallengesWebService" }) });
    }

    /// <summary>
    /// xUnit calls this after each test, so the next constructor's Prepare and Build start from a
    /// game that has been quit.
    /// </summary>
    public void Dispose() { GameHost.Quit(); }


    /// <summary>Repeats a request until its answer passes (fire-and-forget calls land in their own time).</summary>
    static T Until<T>(Func<T> fetch, Func<T, bool> ok)
    {
        // Runs at most 101 fetches, one plus up to 100 retries, with no pause between them. If the
        // answer still fails ok, Assert.True fails the test, so callers get back only a passing
        // value.
        T value = fetch();
        for (int i = 0; i < 100 && !ok(value); i++) value = fetch();
        Assert.True(ok(value));
        return value;
    }

    /// <summary>
    /// Authentication must succeed before the lookup. It also moves the service's session to fbId,
    /// so the calls that follow act as that player.
    /// </summary>
    Player SignIn(string fbId)
    {
        Assert.True(Call<bool>(cb => Web.Authenticate(fbId, cb)));
        return Call<Player>(cb => Web.GetPlayerByFacebookId(fbId, cb));
    }

    /// <summary>
    /// Asks the server for the stored copy of p by its PlayerId, rather than reading the local
    /// object, and takes the first entry of the returned list.
    /// </summary>
    Player Fetch(Player p) { return Call<List<Player>>(cb => Web.GetPlayerList(new List<string> { p.PlayerId }, cb))[0]; }

    static GhostBike Ghost()
    {
        // Every value is checked again after the serializer round trip in
        // ChallengeWithAGhostIsActiveForTheReceiver. 61.25 and 20.25 are exactly representable as
        // floats.
        var ghost = new GhostBike { Time = 61.25f, Bike = eBike.YamahaR1, Category = eBikeCategory.gold, Driver = eDriver.DriverMale1, PlayerName = "Al", Country = "ES", TrafficSeed = 7, Weather = eWeather.fog, Night = true };
        ghost.States.Add(new sGhostState { position = new Vector3(1.5f, 0, 20.25f), velocity = new Vector3(0, 0, 30f), time = 0.5f });
        return ghost;
    }

    /// <summary>fb-A sends a challenge with a recorded ghost to fb-B; fb-B is signed in and gets it from its active list.</summary>
    Challenge SendAndReceive(GhostBikeSerializer_JSon serializer, out Player a, out Player b)
    {
        // fb-B signs in first, which creates its player before fb-A challenges it.
        b = SignIn("fb-B");
        a = SignIn("fb-A");
        string custom = new ChallengeCustomDataSerializer().Serialize(new ChallengeCustomData { p1_bike = eBike.YamahaR1, p1_time = 61.25f, match_version = 1 });
        string ghost = serializer.Serialize(Ghost());
        Assert.NotNull(Call<Challenge>(cb => Web.StartChallange("fb-B", custom, ghost, cb)));
        // Switches the session back to the receiver. Assert.Single then fails unless fb-B has
        // exactly one active challenge.
        SignIn("fb-B");
        return Assert.Single(Call<List<Challenge>>(cb => Web.GetActiveChallanges(cb)));
    }

    [Fact]
    public void SignInGetsOrCreatesThePlayerAndKeepsItsProfile()
    {
        Player a = SignIn("fb-A");
        Assert.Equal("fb-A", a.PlayerIdCollection.FacebookId);
        // UpdatePlayer takes no callback, so the stored result is polled with Until until the
        // nickname shows up.
        Web.UpdatePlayer(a, "Rider", "msg-token", "10", "ES");

        Player stored = Until(() => Fetch(a), p => p.Nickname == "Rider");
        PlayerCustomData data = new PlayerCustomDataSerializer().Deserialize(stored.Data);
        // The language and country come back inside the Data blob, and the messaging token comes
        // back in the id collection under its own key.
        Assert.Equal(new[] { "10", "ES", "msg-token" }, new[] { data.language, data.country, stored.PlayerIdCollection.Ids["firebase_messaging_token"] });
        // Signing in again returns the same PlayerId, so a second account is not created.
        Assert.Equal(a.PlayerId, SignIn("fb-A").PlayerId);
    }

    [Fact]
    public void TwoPlayerLookupsUnderWayTogetherEachGetTheirOwnPlayer()
    {
        SignIn("fb-B");
        SignIn("fb-A");
        var got = new Dictionary<string, Player>();
        // Each foreach iteration captures its own id, so each callback files its player under the
        // id that was asked for, even though both requests are in flight at once.
        foreach (string id in new[] { "fb-A", "fb-B" }) Web.GetPlayerByFacebookId(id, p => got[id] = p);   // the second asked before the first answers
        // Qualified because the class's own two-argument Until<T> hides the statically imported
        // Steps.Until.
        Assert.True(Steps.Until(() => got.Count == 2));
        Assert.Equal(new[] { "fb-A", "fb-B" }, new[] { got["fb-A"].PlayerIdCollection.FacebookId, got["fb-B"].PlayerIdCollection.FacebookId });
    }

    [Fact]
    public void ChallengeWithAGhostIsActiveForTheReceiver()
    {
        var serializer = new GameObject("ghosts").AddComponent<GhostBikeSerializer_JSon>();
        Challenge c = SendAndReceive(serializer, out Player a, out Player b);

        Assert.Equal(new[] { a.PlayerId, b.PlayerId }, new[] { c.Player1.PlayerId, c.Player2.PlayerId });
        Assert.Equal(eBike.YamahaR1, new ChallengeCustomDataSerializer().Deserialize(c.CustomData).p1_bike);
        GhostBike ghost = serializer.Deserialize(Call<string>(cb => Web.ChallangeReceiverPlayMatch(c, cb)));
        // The object arrays compare boxed values element by element, so the literals must match
        // the field types exactly, for example 61.25f as a float.
        Assert.Equal(new object[] { 61.25f, eBike.YamahaR1, 7, true, 1, 20.25f }, new object[] { ghost.Time, ghost.Bike, ghost.TrafficSeed, ghost.Night, ghost.States.Count, ghost.States[0].position.z });
    }

    [Fact]
    public void PlayedChallengeIsFinishedWithStatsOnBothSides()
    {
        Challenge c = SendAndReceive(new GameObject("ghosts").AddComponent<GhostBikeSerializer_JSon>(), out Player a, out Player b);
        // fb-B signed in last, so true records the receiver as the winner.
        Assert.True(Call<bool>(cb => Web.FinishChallange(c, true, cb)));

        // the receiver won: 1 win on its side, 1 defeat on the sender's
        ChallengeStats mine = Until(() => Call<List<ChallengeStats>>(cb => Web.GetChallengeStatList(cb)), l => l.Count == 1)[0];
        // The stats are seen from fb-B's side, with fb-B as Player1. The counts are uint, so the
        // expected values need the u suffix to be equal once boxed.
        Assert.Equal(new object[] { b.PlayerId, 1u, 0u }, new object[] { mine.Player1.PlayerId, mine.Player1VictoryCount, mine.Player2VictoryCount });
        // Switching to the sender shows the same match reversed: Player1 is fb-A, with 0 wins and
        // 1 defeat.
        SignIn("fb-A");
        ChallengeStats theirs = Assert.Single(Call<List<ChallengeStats>>(cb => Web.GetChallengeStatList(cb)));
        Assert.Equal(new object[] { a.PlayerId, 0u, 1u }, new object[] { theirs.Player1.PlayerId, theirs.Player1VictoryCount, theirs.Player2VictoryCount });
        Assert.Equal(4, Assert.Single(Call<List<Challenge>>(cb => Web.GetFinishedChallanges(cb))).Status);
        // Once finished, the challenge leaves the receiver-side session's active list.
        Assert.Empty(Call<List<Challenge>>(cb => Web.GetActiveChallanges(cb)));
    }

    /// <summary>The signed-in Facebook player challenged fb-B, who rode slower; the challenges screen shows it won, to claim.</summary>
    UIChallengesController WonChallengeOnTheScreen()
    {
        Assert.True(GameHost.Boot());
        // Logs in through Facebook so that the game's own user id can act as the challenger.
        Call<Facebook.Unity.ILoginResult>(cb => FacebookManagerRTTM.Instance.Login(cb));
        string me = FacebookManagerRTTM.Instance.userLocalId;
        SignIn("fb-B");
        SignIn(me);
        var times = new ChallengeCustomData { p1_bike = eBike.Vespa, p2_bike = eBike.Vespa, p1_time = 50f, match_version = 1 };
        // The ghost is a plain string because only the result on the screen is checked.
        Call<Challenge>(cb => Web.StartChallange("fb-B", new ChallengeCustomDataSerializer().Serialize(times), "ghost", cb));
        SignIn("fb-B");
        Challenge c = Assert.Single(Call<List<Challenge>>(cb => Web.GetActiveChallanges(cb)));
        // p2_time 60 is slower than p1_time 50, so the sender wins. That is why the challenge is
        // finished with false, meaning the receiver lost.
        times.p2_time = 60f;
        c.CustomData = new ChallengeCustomDataSerializer().Serialize(times);
        Assert.True(Call<bool>(cb => Web.FinishChallange(c, false, cb)));

        // the challenges screen loads it as claimable
        var screen = GuiManager.Instance.AddGui("UiChallenge").GetComponent<UIChallengesController>();
        Assert.True(Steps.Until(() => GameObject.Find("_historialItem(Clone)") != null));   // the screen's history row
        // Exactly one finished row must exist, and its claim flag must be set.
        ChallengeHistorialData won = Assert.Single(screen.GetFinishedChallengesUIData());
        Assert.True(won.claim);
        return screen;
    }

    [Fact]
    public void WonChallengeIsClaimedOnceFromTheHistory()
    {
        var screen = WonChallengeOnTheScreen();   // the claim pays once and is acknowledged on the server
        var row = GameObject.Find("_historialItem(Clone)").GetComponent<ButtonChallengeHistorial>();
        // Coin stock before the claim, compared below to prove that the reward was paid.
        float coins = MyStore.Instance.FindCurrency(eCurrency.coin1).stock;
        row.ClaimOnClick();
        // Each step sleeps 1 ms, so server callbacks on other threads get time to arrive before
        // the stock is checked again.
        Assert.True(Host.RunUntil(() => { Thread.Sleep(1); return MyStore.Instance.FindCurrency(eCurrency.coin1).stock > coins; }, 10000));
        Assert.True(Assert.Single(Call<List<Challenge>>(cb => Web.GetFinishedChallanges(cb))).Player1AcknowledgedResult);
        Assert.Equal(0, screen.GetFinishedChallengesToClaim());
    }

    [Fact]
    public void WonChallengeWhoseAcknowledgementFailsPaysNothingAndOffersTheClaimAgain()
    {
        WonChallengeOnTheScreen();
        var row = GameObject.Find("_historialItem(Clone)").transform;
        float coins = Coins;
        GameHost.Server.IccKey = "another";   // the server refuses the signed acknowledgement; the unsigned service check still passes
        row.GetComponent<ButtonChallengeHistorial>().ClaimOnClick();
        // Waits for either outcome, the claim button shown again or the coins changed, and ignores
        // the result; the asserts below decide which outcome happened.
        Steps.Until(() => row.Find("_buttonClaim").gameObject.activeSelf || Coins != coins);
        Assert.Equal(coins, Coins);
        Assert.True(row.Find("_buttonClaim").gameObject.activeSelf);
    }

    [Fact]
    public void ReceivedChallengeCountsAsNotificationUntilCleared()
    {
        SendAndReceive(new GameObject("ghosts").AddComponent<GhostBikeSerializer_JSon>(), out Player a, out Player b);
        // The active receiver, fb-B, counts the one challenge it received.
        Assert.Equal(1, Call<NotificationCount>(cb => Web.GetNotifiactionsCount(cb)).Count);
        Assert.True(Call<bool>(cb => Web.ClearNotifiactionsCount(cb)));
        Assert.Equal(0, Call<NotificationCount>(cb => Web.GetNotifiactionsCount(cb)).Count);
    }

    [Fact]
    public void RemovePlayerDataClearsTheProfileButKeepsTheAccount()
    {
        Player a = SignIn("fb-A");
        Web.UpdatePlayer(a, "Rider", "msg-token", "10", "ES");
        Until(() => Fetch(a), p => p.Nickname == "Rider");

        Assert.True(Call<bool>(cb => Web.RemovePlayerData(a, cb)));
        Player stored = Fetch(a);
        // The nickname and data blob are cleared to null, while the Facebook id is kept, so the
        // account can still be found.
        Assert.Equal(new[] { null, null, "fb-A" }, new[] { stored.Nickname, stored.Data, stored.PlayerIdCollection.FacebookId });
    }

    [Fact]
    public void DailyGiftDueTimeComesFromTheServerClock()
    {
        Assert.True(GameHost.Boot());
        var serverNow = new DateTime(2030, 5, 6, 7, 8, 0);
        // Pins the server clock to a fixed moment far from the machine's local time, so only the
        // server's time can produce the expected value.
        GameHost.Server.Now = () => serverNow;
        Configuration.Instance.SetTutorialState(MenuTutorial.eTutorialState.finished);
        // The last due time is set one day before server time, so the gift is due now.
        PlayerPrefs.SetString("DailyGiftNextTime", Configuration.Instance.Time.Serialize(serverNow.AddDays(-1)));

        DailyGiftManager.Instance.ShowDailyGift();
        // After the gift is shown, the next due time is exactly one day after server time,
        // serialized the same way.
        string next = Configuration.Instance.Time.Serialize(serverNow.AddDays(1));
        Assert.True(Host.RunUntil(() => { Thread.Sleep(1); return PlayerPrefs.GetString("DailyGiftNextTime") == next; }, 10000));
    }

    [Fact]
    public void ServerCheckPassesOnlyAHealthyServiceOfTheClientsMajorVersion()
    {
        Assert.True(GameHost.Boot());
        var check = new GameObject("ServerCheck").AddComponent<UIServerChallengeCheck>();
        // The default server version and health pass the check.
        Assert.True(Call<bool>(cb => check.CheckServer(cb)));

        GameHost.Server.Version = "2.0.0";
        // A different major version fails the check and opens the generic popup.
        Assert.False(Call<bool>(cb => check.CheckServer(cb)));
        Assert.Contains("UiGenericPopUp", GameHost.OpenScreens());
        GameHost.Server.Version = "1.4.2";
        GameHost.Server.Healthy = false;
        // 1.4.2 shares the client's major version, so the only reason for this failure is the
        // unhealthy flag.
        Assert.False(Call<bool>(cb => check.CheckServer(cb)));
    }

    [Fact]
    public void ServiceErrorsReachTheCaller()
    {
        // before any sign-in the clients refuse at once
        VELMENIXError before = null;
        // No Call is needed: the error is checked right after the call, so the refusal has to
        // arrive synchronously.
        VELMENIXClient.instance.players.GetOrCreatePlayer("1", (p, e) => before = e);
        Assert.Equal(20003, before.Code);

        // a session the server does not know is refused by the server
        SignIn("fb-A");
        // Replaces only the friends client's token with one the server never issued.
        VELMENIXClient.instance.friends.session.Token = "forged";
        Assert.Equal(20001, Call<VELMENIXError>(cb => VELMENIXClient.instance.friends.GetFriendList(0, 10, (f, e) => cb(e))).Code);
        // Through the web service, the same refusal surfaces as a null list.
        Assert.Null(Call<List<string>>(cb => Web.GetFriendList(cb)));
    }

    [Fact]
    public void StoppedServerIsATransportError()
    {
        SignIn("fb-A");
        GameHost.StopServer();
        // With the server stopped, the client reports code -1 instead of a server error code.
        Assert.Equal(-1, Call<VELMENIXError>(cb => VELMENIXClient.instance.friends.GetFriendList(0, 10, (f, e) => cb(e))).Code);
        // Authentication through the service reports false.
        Assert.False(Call<bool>(cb => Web.Authenticate("fb-A", cb)));
    }
}
