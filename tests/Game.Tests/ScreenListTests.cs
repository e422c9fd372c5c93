// The screens the game opens for the end of a race, the achievements and the challenges' lists.
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.UI;
using VELMENIX.ChallangeMatchmaking.Model;
using Xunit;
using static Steps;

/// <summary>
/// xUnit calls Dispose after each test, and it quits the game host between tests.
/// </summary>
public class ScreenListTests : IDisposable
{
    public void Dispose() { GameHost.Quit(); }

    /// <summary>
    /// A shortcut to the challenges web service on Main.
    /// </summary>
    static ChallengesWebService Web => Main.Instance.ChallengesWebService;

    [Fact]
    public void GameOverStartsTheRaceAgainAndLeadsBackToTheMenu()
    {
        var game = Race(eGameMode.OneWay);
        game.getPlayerBikeController().Collided = true;
        RunToGameOver();
        // goRestart reuses the same Game object, so polling the game captured earlier sees the
        // second race reach play.
        GameHost.Send("UiGameOver goRestart");
        Assert.True(Host.RunUntil(() => game.getGameState() == eGameState.play));   // the same race, from its countdown
        Assert.Null(GameObject.Find("UiGameOver"));

        game.getPlayerBikeController().Collided = true;
        RunToGameOver();
        GameHost.Send("UiGameOver goMenu");
        // The menu scene must be active with at least one screen open, not just loaded.
        Assert.True(Until(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "SceneMenu" && GameHost.OpenScreens() != ""));
    }

    [Fact]
    public void AchievementsReportedInARaceAreListedAsCards()
    {
        Race(eGameMode.OneWay);
        // A 2750 m distance and one overtake are broadcast so the achievements have progress to
        // report.
        GameMessenger.Broadcast(GameMessageType.distancemts, 2750);
        GameMessenger.Broadcast(GameMessageType.overtake, 1);
        Host.RunSeconds(5.5f);   // the periodic report
        GameHost.Send("UiHudQuest pressPause", 0.1f);
        GameHost.Send("UiGameOptions goMenu");
        Assert.True(Until(() => GameObject.Find("UiPlay") != null));

        GameHost.Send("UiPlay goAchievements");
        var cards = UnityEngine.Object.FindObjectsOfType<AchievementContainer>().Select(c => c.GetComponentsInChildren<Text>().Select(t => t.text).ToArray()).ToList();
        Assert.Equal(PlayGamesPlatform.Achievements.Count, cards.Count);
        // The unlocked achievements must match the cards that show the localized txtCompleted
        // text.
        Assert.Equal(PlayGamesPlatform.Achievements.Values.Count(a => a.IsUnlocked), cards.Count(c => c.Contains(Language.LanguageSettings.GetString("txtCompleted"))));
        GameHost.Send("UiAchievements goClose");
        Assert.Equal("UiPlay", GameHost.OpenScreens());
    }

    [Fact]
    public void ChallengeScreenListsAReceivedChallengeToPlayAndAWonOneToClaim()
    {
        Host.FrameDelta = 1 / 30f;
        Assert.True(GameHost.Boot());
        Configuration.Instance.SetTutorialState(MenuTutorial.eTutorialState.finished);
        Configuration.Instance.GameMode.SetDemoRaceFinished();
        // Signing in as fb-F and then as the host's player registers both players before the
        // challenges are created.
        SignIn("fb-F");
        SignIn(GameHost.PlayerId);
        Challenges("fb-F", 50f);                       // I challenged fb-F, who rode slower ...
        SignIn("fb-F");
        // As fb-F, exactly one active challenge is expected: the one just received.
        Challenge c = Call<List<Challenge>>(cb => Web.GetActiveChallanges(cb)).Single();
        var data = new ChallengeCustomDataSerializer().Deserialize(c.CustomData);
        // The rider's time lives in CustomData, so it is decoded, p2_time is set to 60 and it is
        // encoded again before FinishChallange.
        data.p2_time = 60f;
        c.CustomData = new ChallengeCustomDataSerializer().Serialize(data);
        Assert.True(Call<bool>(cb => Web.FinishChallange(c, false, cb)));
        Challenges(GameHost.PlayerId, 70f);            // ... and challenged me back

        GuiManager.Instance.ChangeGui("UiMenuMap");
        Host.RunFrames(2);
        GameHost.Send("UiMenuMap OnMultiplayerSelected");
        GameHost.Send("_Panel_Multiplayer SelectChallenge");
        GameHost.Send("UiMenuMap OnPlay");
        // The history list is filled after the challenge list, so the test waits for a history row
        // before reading either.
        Assert.True(Until(() => GameObject.Find("_historialItem(Clone)") != null));
        var row = GameObject.Find("_challengeItem(Clone)").transform;
        // The received challenge shows Play, while the won one in the history shows Claim and the
        // win result.
        Assert.True(row.Find("_buttonPlay").gameObject.activeSelf);
        var history = GameObject.Find("_historialItem(Clone)").transform;
        Assert.True(history.Find("_buttonClaim").gameObject.activeSelf);
        Assert.True(history.Find("_resultWin").gameObject.activeSelf);
    }
}
