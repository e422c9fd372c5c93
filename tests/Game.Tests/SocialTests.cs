// The menu's shell and social features: UiPlay's buttons, the privacy page,
// rating and sharing, Play Games sign-in, achievements and the leaderboard, Facebook's login reward, invites, the challenges
// badge and a start from a notification.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using com.unity3d.player;
using Firebase.Analytics;
using Firebase.DynamicLinks;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using VELMENIX.Social.Model;
using Xunit;
using static Steps;

/// <summary>
/// IDisposable because xUnit makes a new instance per test and disposes it afterwards, so Dispose
/// quits the host even when an assertion throws mid-test; the tests themselves never call
/// GameHost.Quit.
/// </summary>
public class SocialTests : IDisposable
{
    /// <summary>
    /// One market address is fed in through remote properties and then expected verbatim in opened
    /// URLs and shares, so a match shows the value came from remote config.
    /// </summary>
    const string Market = "https://play.google.com/store/apps/details?id=moto.published";

    public void Dispose() { GameHost.Quit(); }

    /// <summary>A returning player at the menu (UiPlay has run its Start).</summary>
    static void Menu(Action settings = null)
    {
        Assert.True(GameHost.Boot(null, settings));
        // The tutorial finished and the demo race done make the menu open as for a returning
        // player; the extra Step lets UiPlay's Start run with that state.
        Configuration.Instance.SetTutorialState(MenuTutorial.eTutorialState.finished);
        Configuration.Instance.GameMode.SetDemoRaceFinished();
        Host.Step();
    }

    /// <summary>
    /// Sends the handler line, then runs one second of frames (the second argument), so a screen
    /// transition has finished before the next assertion reads the open screens.
    /// </summary>
    static void Tap(string line) => GameHost.Send(line, 1f);
    static bool Active(Component c, string field) => Part(c, field).activeSelf;
    static GameObject Part(Component c, string field)
    {
        // Reads a private field by reflection; a misspelled name makes GetField return null and
        // the test fails with a null reference. The field may hold a GameObject or a Component,
        // and both reduce to the GameObject whose activeSelf Active checks.
        var v = c.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(c);
        return v as GameObject ?? ((Component)v).gameObject;
    }
    /// <summary>
    /// The challenges web service belongs to the Main singleton, so it exists only after a boot.
    /// </summary>
    static ChallengesWebService Web => Main.Instance.ChallengesWebService;


    static Player SignIn(string fbId)
    {
        // Authenticates the Facebook id first, because the player lookup that follows expects a
        // signed-in session; Call runs frames until each callback has answered.
        Assert.True(Call<bool>(cb => Web.Authenticate(fbId, cb)));
        return Call<Player>(cb => Web.GetPlayerByFacebookId(fbId, cb));
    }

    /// <summary>
    /// Waits for the login callback and drops its result; tests check FacebookManagerRTTM's state
    /// instead.
    /// </summary>
    static void FacebookLogin() => Call<Facebook.Unity.ILoginResult>(cb => FacebookManagerRTTM.Instance.Login(cb));

    // ---- the main menu ----
    [Fact]
    public void MenuButtonsOpenTheirScreensAndTheScreensLeadBack()
    {
        Menu();
        // Each tuple holds a menu button, the screen it should open on its own, and that screen's
        // close handler; after closing, UiPlay must again be the only open screen.
        foreach (var (button, screen, back) in new[] { ("goConfiguration", "UiGameOptions", "goBack"), ("goLeaderboard", "UiLeaderboards", "goClose"), ("goQuests", "UiQuest", "goBack") })
        {
            Tap("UiPlay " + button);
            Assert.Equal(screen, GameHost.OpenScreens());
            Tap(screen + " " + back);
            Assert.Equal("UiPlay", GameHost.OpenScreens());
        }
        Tap("UiPlay goTutorial");                                          // over the menu
        Assert.Contains("UiTutorialControls", GameHost.OpenScreens());
        // OpenScreens lists the newest screen first, so UiPlay at the end shows the tutorial was
        // stacked over the menu rather than replacing it.
        Assert.EndsWith("UiPlay", GameHost.OpenScreens());
        Tap("UiPlay goAchievements");
        Assert.Equal("UiAchievements", GameHost.OpenScreens());
    }

    [Fact]
    public void ASecondMenuTapDuringTheFirstTransitionIsIgnored()
    {
        Menu();
        var menu = GameObject.Find("UiPlay");
        // SendMessage calls both handlers directly with no frames between them, so the second tap
        // lands while the first transition is still running.
        menu.SendMessage("goConfiguration");
        menu.SendMessage("goLeaderboard");
        Host.RunSeconds(1);
        // After a second only the options screen is open, which shows the leaderboard tap was
        // dropped rather than queued.
        Assert.Equal("UiGameOptions", GameHost.OpenScreens());
    }

    // ---- privacy policy ----
    [Fact]
    public void PrivacyButtonOpensThePolicyPage()
    {
        Menu();
        Tap("UiPlay goConfiguration");
        Tap("UiGameOptions goPrivacy");
        // Assert.Single also fails if the tap opened more than one URL.
        Assert.Equal("https://privacy.example/privacy-policy/", Assert.Single(Host.OpenedUrls));   // remote url_privacy_policy unset: the default
    }

    // ---- rate ----
    [Fact]
    public void RateButtonOpensTheStorePageRemoteConfigNames()
    {
        // The remote property is set during boot, so the rate button reads it when pressed.
        Menu(() => com.bridadex.IxviRo.Properties["market_url"] = Market);
        Tap("UiPlay goRate");
        Assert.Equal(Market, Assert.Single(Host.OpenedUrls));
    }

    [Theory]
    [InlineData("0", 0, false)]   // default: the store link only
    [InlineData("1", 3, false)]   // stars: below 4 ends at the thank-you panel
    [InlineData("1", 5, true)]    // stars: 4 or 5 lead on to the store link
    public void RatePopupLeadsToTheStoreOnlyFromTheLinkOrAGoodRating(string enableRate, int stars, bool storeAfterStars)
    {
        // enable_rate "1" shows the star picker; any other value, here "0", leaves only the store
        // link. The market address is set in both cases.
        Menu(() => { com.bridadex.IxviRo.Properties["enable_rate"] = enableRate; com.bridadex.IxviRo.Properties["market_url"] = Market; });
        // Added directly rather than through a menu tap; one Step runs its Start, which decides
        // which containers start visible.
        var rate = GuiManager.Instance.AddGui("UiRate").GetComponent<UiRate>();
        Host.Step();
        Assert.Equal(enableRate == "1", Active(rate, "_starsRateContainer"));
        if (stars > 0)
        {
            rate.pressStar(stars);
            rate.pressStarsRate();
            // Counts the gold stars lit: pressing star n lights exactly n, so a rating of 3 lights
            // three.
            Assert.Equal(stars, ((List<GameObject>)rate.GetType().GetField("_goldStars", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(rate)).Count(s => s.activeSelf));
            Assert.Equal(!storeAfterStars, Active(rate, "_thankYouContainer"));
            Assert.Equal(storeAfterStars ? 0 : 1, PlayerPrefs.GetInt(Common.keyRated, 0));   // a poor rating is not asked again
        }
        // The store link shows in plain mode (stars 0) or after a rating of 4 or 5. After 3 stars
        // it stays hidden and the test stops at the next line.
        Assert.Equal(stars == 0 || storeAfterStars, Active(rate, "_goPlayStoreContainer"));
        if (!Active(rate, "_goPlayStoreContainer")) return;
        // Pressing rate opens the market once, stores keyRated as 1 so the pop-up is not offered
        // again, and removes UiRate.
        rate.pressRate();
        Host.Step();
        Assert.Equal(Market, Assert.Single(Host.OpenedUrls));
        Assert.Equal(1, PlayerPrefs.GetInt(Common.keyRated, 0));
        Assert.Null(GameObject.Find("UiRate"));
    }

    // ---- share ----
    [Fact]
    public void ShareButtonSharesTheMarketAddressNatively()
    {
        Menu(() => com.bridadex.IxviRo.Properties["market_url"] = Market);
        Tap("UiPlay goShare");
        // The native share receives three strings: an empty first entry, a message naming the
        // game, and the remote market address last.
        var share = Assert.Single(com.bridadex.IxviRo.Shares);
        Assert.Equal(string.Empty, share[0]);
        Assert.Contains("Moto Traffic Race", share[1]);
        Assert.Equal(Market, share[2]);
    }

    // ---- Play Games sign-in button ----
    [Fact]
    public void PlayGamesButtonSignsOutAndInAgainAndItsLightFollows()
    {
        Menu();                                                           // signed in at boot
        // The connection light is UiPlay's private Image; it is green because boot already signed
        // in.
        var light = (Image)typeof(UiPlay).GetField("_gpgConected", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(GameObject.Find("UiPlay").GetComponent<UiPlay>());
        Assert.Equal(Color.green, light.color);

        // Tapping while signed in signs out and stores the cancel flag, and the light turns red at
        // once.
        Tap("UiPlay goConectGPS");
        Assert.False(GooglePlayServicesHandler.Instance.Logued);
        Assert.True(Configuration.Instance.Gps.getGPSLoginCanceled());   // not signed in again at the next start
        Assert.Equal(Color.red, light.color);

        // Sent with no frames run afterwards, so the light is read before UiPlay's next poll can
        // change it.
        GameHost.Send("UiPlay goConectGPS", 0);
        Assert.Equal(Color.red, light.color);                           // the sign-in answers later ...
        // 1.1 seconds covers the one-second poll plus a margin, after which the sign-in result,
        // the cleared cancel flag and the light all agree.
        Host.RunSeconds(1.1f);
        Assert.True(GooglePlayServicesHandler.Instance.Logued);
        Assert.False(Configuration.Instance.Gps.getGPSLoginCanceled());
        Assert.Equal(Color.green, light.color);                         // ... and the one-second poll shows it
    }

    // ---- achievements and leaderboard ----
    [Fact]
    public void RaceEndReportsAchievementsAndWholeKilometresToTheLeaderboard()
    {
        Menu();
        Configuration.Instance.SetTutorialControlsShowed();
        Configuration.Instance.GameMode.setGameMode(eGameMode.OneWay);
        GuiManager.Instance.LoadScene(eScenes.SceneInGame);
        // Waits for the scene to load, the player's bike to spawn and the countdown to end.
        Assert.True(Host.RunUntil(() => Game.Instance != null && Game.Instance.getPlayerBike() != null && Game.Instance.getGameState() == eGameState.play));
        // The speed is set before the events, so the end-of-race report sees it.
        Game.Instance.getPlayerBikeController().Speedometer.KPH = 160;
        GameMessenger.Broadcast(GameMessageType.overtake, 1);
        GameMessenger.Broadcast(GameMessageType.distancemts, 1200);   // and some 1000 m ridden at the 20 km/h floor until the time-out,
        GameMessenger.Broadcast(GameMessageType.checkpoint);          // past the first checkpoint too: three
        GameMessenger.Broadcast(GameMessageType.checkpoint);
        // Quarter-second frames make the time-out arrive in fewer frames, and 6000 bounds the
        // wait.
        Host.FrameDelta = 0.25f;
        Assert.True(Host.RunUntil(() => GameObject.Find("UiGameOver") != null, 6000));   // time-out, revive offer, end

        var a = PlayGamesPlatform.Achievements;
        // Worked: 1200 m broadcast plus about 1000 m ridden gives roughly 2200 m, which is 2 whole
        // km. Each of the first five stepped achievements therefore holds 2 steps, and the board
        // gets 2, not metres.
        Assert.All(new[] { "01", "02", "03", "04", "05" }, n => Assert.Equal(2, a["<achievement-id-" + n + ">"].CurrentSteps));
        // Exactly four achievements are unlocked, compared in sorted id order so report order
        // doesn't matter.
        Assert.Equal(new[] { "<achievement-id-06>", "<achievement-id-07>", "<achievement-id-08>", "<achievement-id-11>" }, a.Values.Where(x => x.IsUnlocked).Select(x => x.Id).OrderBy(x => x));
        Assert.Equal(2L, PlayGamesPlatform.Scores["<leaderboard-id>"]);
    }

    [Fact]
    public void DistanceUpToAKilometreWaitsForTheNextSession()
    {
        Menu();
        // Builds only the reporter object, with no race, so distance events reach it directly.
        var reporter = GameHost.Build("AchievementsManager", null, new[] { "AchievementsManager" });   // a race scene's reporter
        Host.Step();
        GameMessenger.Broadcast(GameMessageType.distancemts, 1000);     // exactly 1 km is not yet past it
        Host.RunSeconds(5.5f);                                            // the periodic report
        // Nothing is reported, because the reporter sends only distance that is past a whole
        // kilometre.
        Assert.Empty(PlayGamesPlatform.Achievements);
        UnityEngine.Object.Destroy(reporter);
        Host.Step();
        // Destroying the reporter saves the unreported 1000 m in PlayerPrefs for the next session.
        Assert.Equal(1000, PlayerPrefs.GetInt("distancemts"));

        GameHost.Build("AchievementsManager", null, new[] { "AchievementsManager" });
        Host.Step();
        GameMessenger.Broadcast(GameMessageType.distancemts, 500);
        Host.RunSeconds(5.5f);
        // The new reporter loads the saved 1000 m, and 500 more makes 1500 m, which is past 1 km,
        // so one step is reported.
        Assert.Equal(1, PlayGamesPlatform.Achievements["<achievement-id-01>"].CurrentSteps);
    }

    [Fact]
    public void DistanceReportedInTwoPartsCountsItsWholeKilometresOnceOnTheLeaderboard()
    {
        var game = Race(eGameMode.Race);
        GameMessenger.Broadcast(GameMessageType.distancemts, 1900);
        Host.RunSeconds(5.5f);                                            // the periodic report: 1 km, 900 m wait
        GameMessenger.Broadcast(GameMessageType.distancemts, 200);
        Host.RunSeconds(5.5f);                                            // 1100 m and the few ridden: 1 km more
        Drive(game, 55 + 3000 + 1);                                       // past the finish line: the race's end reports the board
        RunToGameOver();
        // Worked: 1900 m sends 1 km and holds 900 m; 900 + 200 plus the few ridden passes 1000, so
        // 1 km more. That totals 2 steps, and the end report puts 2 on the board.
        Assert.Equal(2, PlayGamesPlatform.Achievements["<achievement-id-01>"].CurrentSteps);
        Assert.Equal(2L, PlayGamesPlatform.Scores[AchievementsManager.LeaderboardId]);
    }

    [Fact]
    public void LeaderboardScreenListsTheBoardAndAFailedSignInLeadsBackToTheMenu()
    {
        Menu();
        PlayGamesPlatform.Scores[AchievementsManager.LeaderboardId] = 42;           // the board the screen reads, as Play Games holds it
        Tap("UiPlay goLeaderboard");
        // Waits for an active row container, which shows the board has loaded into the screen.
        Assert.True(Until(() => UnityEngine.Object.FindObjectsOfType<LeaderboardContainer>().Any(r => r.gameObject.activeSelf)));
        // Some row must show the player's name, the score followed by " km", and rank 1.
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<LeaderboardContainer>().Select(r => r.GetComponentsInChildren<Text>().Select(t => t.text).ToArray()),
            row => row.Contains(GameHost.PlayerName) && row.Contains("42 km") && row.Contains("1"));

        Tap("UiLeaderboards goClose");
        Tap("UiPlay goConectGPS");                                     // signed out; the screen signs in first, and that fails
        // Set after signing out, so the sign-in that the leaderboard screen makes first fails.
        PlayGamesPlatform.SignInSucceeds = false;
        Tap("UiPlay goLeaderboard");
        // The error pop-up sits over the leaderboard, and its OK closes both, leaving the menu
        // alone.
        Assert.Equal("UiGenericPopUp UiLeaderboards", GameHost.OpenScreens());
        Tap("UiGenericPopUp OnPressOk");
        Assert.Equal("UiPlay", GameHost.OpenScreens());
    }

    // ---- Facebook login reward ----
    [Fact]
    public void FacebookLoginOnTheMapPaysTheLoginReward()
    {
        Menu();
        float before = Coins;
        // Read before login so the expected amount is taken from the state before any payment.
        int reward = ScoresManager.Instance.GetFacebookLoginReward();
        GuiManager.Instance.ChangeGui("UiMenuMap");
        Tap("UiMenuMap OnMultiplayerSelected");
        Tap("_Panel_Multiplayer OnPressLoginFB");
        // Login and payment answer over the web service, so the test waits until coins rise.
        Assert.True(Until(() => Coins > before));
        // A zero reward would let the equality below pass without any payment.
        Assert.True(reward > 0);
        Assert.Equal(before + reward, Coins);
        Assert.True(FacebookManagerRTTM.Instance.isPlayerLogged);
        Assert.True(Configuration.Instance.getFacebookLoginRewardShowed());
        // A map login also switches the race mode to Facebook challenges.
        Assert.Equal(eRaceMode.RaceFBChallenge, Configuration.Instance.GameMode.getRaceMode());
    }

    [Fact]
    public void OnlyTheFirstFacebookLoginPaysWhicheverScreenItComesFrom()
    {
        Menu();
        float before = Coins;
        int reward = ScoresManager.Instance.GetFacebookLoginReward();
        GuiManager.Instance.AddGui("UiUserProfile");
        // The reward flag set by this first login is what stops later logins from paying.
        Tap("UiUserProfile LoginFacebook");                            // the profile screen's login: the first one pays
        // The profile screen closes itself after a successful login.
        Assert.True(Until(() => GameObject.Find("UiUserProfile") == null));
        Assert.Equal(before + reward, Coins);

        FacebookManagerRTTM.Instance.LogOut();
        GuiManager.Instance.ChangeGui("UiMenuMap");
        Tap("UiMenuMap OnMultiplayerSelected");
        Tap("_Panel_Multiplayer OnPressLoginFB");
        // Waits for the login only, since no payment is expected to arrive.
        Assert.True(Until(() => FacebookManagerRTTM.Instance.isPlayerLogged));
        FacebookManagerRTTM.Instance.LogOut();
        GuiManager.Instance.AddGui("UiUserProfile");
        Tap("UiUserProfile LoginFacebook");
        Assert.True(Until(() => GameObject.Find("UiUserProfile") == null));
        // Both later logins, from the map and from the profile again, leave coins at before +
        // reward.
        Assert.Equal(before + reward, Coins);
    }

    // ---- invites ----
    [Fact]
    public void InviteSharesAShortLinkLeadingToThePlayer()
    {
        Menu();
        FacebookLogin();
        // Adding the challenge screen starts its load, which signs into the server and stores the
        // local player id.
        var screen = GuiManager.Instance.AddGui("UiChallenge").GetComponent<UIChallengesController>();
        Assert.True(Until(() => Configuration.Instance.GetLocalBxPlayerId() != string.Empty));   // the screen's load has signed in
        screen.Invite();
        Assert.True(Until(() => com.bridadex.BxShare.Shares.Count == 1));

        // The second entry of the shared item is the message text; it ends with the short link
        // after a space and names the player.
        string text = com.bridadex.BxShare.Shares[0][1];
        var link = DynamicLinks.ShortLinks.Keys.Single();
        Assert.EndsWith(" " + link, text);
        Assert.Contains(Configuration.Instance.GetPlayerName(), text);
        // The short link resolves to a long link whose id query is this player's server id, so
        // opening it points to this player.
        Assert.Equal("http://milarel.com/moto?id=" + Configuration.Instance.GetLocalBxPlayerId(), DynamicLinks.ShortLinks[link].Link.OriginalString);
        // Awaited separately, because the analytics event may be logged after the share.
        Assert.True(Until(() => FirebaseAnalytics.Events.Any(e => e.Name == "ChallengesInvite")));
    }

    [Fact]
    public void AnOpenedInviteMakesTheInviterAFriendOnTheServer()
    {
        Menu();
        Player inviter = SignIn("fb-inviter");
        // Opening the link delivers the inviter's id, and one Step lets the game handle it.
        DynamicLinks.Open(new Uri("http://milarel.com/moto?id=" + inviter.PlayerId));
        Host.Step();
        Assert.True(Configuration.Instance.OpenFromDynamicLink);
        Assert.Equal(1, PlayerPrefs.GetInt("challenge_mode_deeplink"));
        // The open sets the dynamic-link flag and the challenge deep-link pref to 1, and logs an
        // acceptance event.
        Assert.Contains(FirebaseAnalytics.Events, e => e.Name == "ChallengesAcceptedInvite");

        FacebookLogin();
        GuiManager.Instance.AddGui("UiChallenge");
        Assert.True(Until(() => GameObject.Find("_challengeItem(Clone)") != null));   // the screen's rows
        // The server friend list now holds the inviter, added once this player signed in through
        // the challenge screen.
        Assert.Contains(inviter.PlayerId, Call<List<string>>(cb => Web.GetFriendList(cb)));
        // After acceptance, the stored pending ids are reduced to a single empty entry.
        Assert.Equal(new[] { string.Empty }, Configuration.Instance.GetDynamicLinkIds());   // accepted once
    }

    // ---- pending challenges badge ----
    [Fact]
    public void OldModeScreenShowsPendingChallengesAndItsReminderOnlyOnce()
    {
        Menu();
        FacebookLogin();
        string me = FacebookManagerRTTM.Instance.userLocalId;
        Configuration.Instance.SetLocalBxPlayerId(SignIn(me).PlayerId);   // set by an earlier visit to the challenges
        SignIn("fb-B");
        // Authenticated last as B, the server session challenges this player, leaving one pending
        // challenge for the badge to count.
        Call<VELMENIX.ChallangeMatchmaking.Model.Challenge>(cb => Web.StartChallange(me, "{}", "ghost", cb));

        // Three visits: the first shows the count and the reminder mask, the second the count
        // only, and the third, after logout, neither.
        for (int visit = 0; visit < 3; visit++)
        {
            if (visit == 2) FacebookManagerRTTM.Instance.LogOut();       // signed out: no badge
            var badge = OldModeScreen();
            var count = (Text)badge.GetType().GetField("_challengesCount", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(badge);
            // Sleeps a millisecond per frame because the count arrives over HTTP. Visits expected
            // to show nothing wait a shorter 200 and must still not read "1".
            Assert.Equal(visit < 2, Host.RunUntil(() => { Thread.Sleep(1); return count.text == "1"; }, visit < 2 ? 10000 : 200));
            Assert.Equal(visit < 2, Active(badge, "_challengesCountContainer"));
            Assert.Equal(visit == 0, Active(badge, "_challengesMask"));
        }
    }

    /// <summary>The old mode screen, its badge and reminder hidden as the prefab holds them.</summary>
    static UiModeSelection_NotificationsCount OldModeScreen()
    {
        // ChangeGui replaces the current screen on each visit, and hiding both parts first means
        // anything visible afterwards was turned on by that visit.
        var badge = GuiManager.Instance.ChangeGui("UiModeSelectionAllModes").GetComponent<UiModeSelection_NotificationsCount>();
        Part(badge, "_challengesCountContainer").SetActive(false);
        Part(badge, "_challengesMask").SetActive(false);
        return badge;
    }

    // ---- opened from a notification ----
    [Theory]
    [InlineData("NotificationChallenged", true, "UiChallenge")]
    [InlineData("NotificationChallengeFinished", true, "UiChallenge")]
    [InlineData("NotificationInactivity", true, "UiPlay")]
    [InlineData("NotificationChallenged", false, "UiPlay")]   // Facebook login refused
    public void StartFromANotificationOpensItsScreen(string type, bool facebook, string first)
    {
        // The notification type goes in the launch intent's extras and the Facebook login outcome
        // is set at boot, so start-up code sees both.
        Assert.True(GameHost.Boot(null, () => { UnityPlayer.currentActivity.intent.Extras["NotificationType"] = type; Facebook.Unity.FB.LoginSucceeds = facebook; }));
        // The last entry in OpenScreens is the bottom screen, the one the start opened; a refused
        // Facebook login falls back to the menu.
        Assert.Equal(first, GameHost.OpenScreens().Split(' ').Last());
        var opened = FirebaseAnalytics.Events.Single(e => e.Name == "OpenFromNotification");
        // Exactly one analytics parameter is logged, and it prints as NotificationId followed by
        // the type.
        Assert.Equal("NotificationId=" + type, opened.Parameters.Single().ToString());
    }
}
