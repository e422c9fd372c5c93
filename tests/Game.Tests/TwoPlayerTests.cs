// Two players' phones on one server stand-in folder: starts one after another meet on the server, a challenge
// and its result travel by push, and what the server keeps outlives its restart.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using VELMENIX.Social.Model;
using Xunit;
using static Steps;

public class TwoPlayerTests : IDisposable
{
    readonly string _dir = Path.Combine(Path.GetTempPath(), "two-players-" + Guid.NewGuid().ToString("N"));
    readonly (string, string) _settings = (GameHost.PlayerId, GameHost.PlayerName);

    public void Dispose()
    {
        GameHost.Quit();
        (GameHost.PlayerId, GameHost.PlayerName) = _settings;
        GameHost.OpenedFrom = GameHost.ServerDir = null;
    }

    /// <summary>A start of the player's phone (his own save folder, Facebook id fb-name) on the shared server folder.</summary>
    void Start(string name, string openedFrom = null)
    {
        GameHost.Quit();
        (GameHost.PlayerId, GameHost.PlayerName, GameHost.OpenedFrom, GameHost.ServerDir) = ("fb-" + name, name, openedFrom, Path.Combine(_dir, "server"));
        Assert.True(GameHost.Boot(Path.Combine(_dir, name)));
        Configuration.Instance.SetTutorialState(MenuTutorial.eTutorialState.finished);
        Configuration.Instance.GameMode.SetDemoRaceFinished();
        Configuration.Instance.SetTutorialControlsShowed();
    }

    /// <summary>The map's multiplayer panel, challenge, play: UiChallenge with its rows loaded (without rows: until the
    /// player's phone has left its nickname and push token with his player on the server).</summary>
    static UIChallengesController ChallengeScreen(bool rows = true)
    {
        GuiManager.Instance.ChangeGui("UiMenuMap");
        Host.RunFrames(2);
        GameHost.Send("UiMenuMap OnMultiplayerSelected");
        GameHost.Send("_Panel_Multiplayer SelectChallenge");
        GameHost.Send("UiMenuMap OnPlay");
        Assert.True(rows ? Until(() => GameObject.Find("_challengeItem(Clone)") != null) : Until(() => Configuration.Instance.GetLocalBxPlayerId() != "" && Call<List<Player>>(cb =>
            Main.Instance.ChallengesWebService.GetPlayerList(new List<string> { Configuration.Instance.GetLocalBxPlayerId() }, cb))?.Any(p => p.Nickname != null) == true));
        return UnityEngine.Object.FindObjectOfType<UIChallengesController>();
    }

    /// <summary>The player's invite from UiChallenge: the short link shared.</summary>
    static string Invite()
    {
        GameHost.Send("UiChallenge Invite");
        Assert.True(Until(() => com.bridadex.BxShare.Shares.Count > 0));
        return com.bridadex.BxShare.Shares.Last()[1].Split(' ').Last();
    }

    /// <summary>Taps the first row's button (shown: Challenge for ChallengeOnClick, Play for PlayOnClick) and rides the
    /// race that follows past its finish.</summary>
    static void Race(string tap)
    {
        var row = GameObject.Find("_challengeItem(Clone)");
        Assert.True(row.transform.Find("_button" + tap.Replace("OnClick", "")).gameObject.activeSelf);
        GameHost.Send("_challengeItem(Clone) " + tap);
        Assert.True(Until(() => Game.Instance != null && Game.Instance.getGameState() == eGameState.play));
        Ride();
        RunToGameOver();
    }

    static string Received => FirebaseManager.Instance.Messaging.dataReceived.Values.Single();

    [Fact]
    public void ChallengeSentByOnePlayerIsPushedToTheOtherWhoPlaysItAndTheResultReachesTheFirst()
    {
        Start("bob");
        ChallengeScreen(false);
        string link = Invite();
        Start("alice");
        Firebase.DynamicLinks.DynamicLinks.Open(new Uri(link));   // she opens his invite: her one row is her friend Bob's
        ChallengeScreen();
        Race("ChallengeOnClick");

        Start("bob", openedFrom: "NotificationChallenged");   // he taps the push
        Assert.StartsWith("alice ", Received);
        Assert.StartsWith("UiChallenge", GameHost.OpenScreens());
        Assert.True(Until(() => GameObject.Find("_challengeItem(Clone)") != null));
        Race("PlayOnClick");

        Start("alice");
        Assert.StartsWith("bob ", Received);
        Assert.Equal("bob", ChallengeScreen().GetFinishedChallengesUIData().Single().oponentName);
    }

    [Fact]
    public void PlayersAndFriendsOutliveTheServersRestart()
    {
        Start("bob");
        ChallengeScreen(false);
        string link = Invite();   // his invite: a short link shared
        Start("alice");
        Assert.True(ChallengeScreen().GetChallengePlayerData("fb-bob").isRandomPlayer);
        Firebase.DynamicLinks.DynamicLinks.Open(new Uri(link));   // she opens it on her phone: friends on the server
        ChallengeScreen();

        Start("bob");
        Assert.False(ChallengeScreen().GetChallengePlayerData("fb-alice").isRandomPlayer);
    }
}
