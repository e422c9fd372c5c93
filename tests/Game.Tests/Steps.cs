// Steps the tests share: a race started as the map starts it, the player's coins, waits on the server stand-in, sign-in and challenges there.
using System;
using System.Threading;
using UnityEngine;
using VELMENIX.ChallangeMatchmaking.Model;
using VELMENIX.Social.Model;
using Xunit;

static class Steps
{
    /// <summary>Boots (save: the player's data folder), picks the mode as the map screen does, loads the race and waits
    /// for the countdown to end.</summary>
    public static Game Race(eGameMode mode, eRaceMode raceMode = eRaceMode.RaceIA, Action menu = null, string save = null)
    {
        Host.FrameDelta = 1 / 30f;
        Assert.True(GameHost.Boot(save));
        var gm = Configuration.Instance.GameMode;
        gm.SetDemoRaceFinished();
        Configuration.Instance.SetTutorialControlsShowed();
        gm.SetStoryMode(false);
        gm.setGameMode(mode);
        gm.setRaceMode(raceMode);
        menu?.Invoke();
        GuiManager.Instance.LoadScene(eScenes.SceneInGame);
        Assert.True(Host.RunUntil(() => Game.Instance != null && Game.Instance.getPlayerBike() != null && Game.Instance.getGameState() == eGameState.play));
        return Game.Instance;
    }

    public static float Coins => MyStore.Instance.FindCurrency(eCurrency.coin1).stock;

    public static void Drive(Game game, float z) => game.getPlayerBike().transform.position = new Vector3(0, 0, z);

    /// <summary>The rider holds (or lets go of) the HUD's throttle button.</summary>
    public static void Throttle(bool on = true) => GameObject.Find("UiJoystick").SendMessage("pressThrottle", on);

    /// <summary>Holds the throttle and steers from a race's start place onto the line between the traffic's middle lanes (x 0).</summary>
    public static void Ride()
    {
        Throttle();
        float x = Game.Instance.getPlayerBike().transform.position.x;
        string side = x < 0 ? "pressRight" : "pressLeft";
        GameObject.Find("UiJoystick").SendMessage(side, true);
        Host.RunSeconds(Mathf.Sqrt(Mathf.Abs(x) / (5f / 3)));   // sideways at 5/3 m/s per s, and as much again while it eases off
        GameObject.Find("UiJoystick").SendMessage(side, false);
    }

    /// <summary>Runs until the end of the session has paid its coins (UiGameOver follows the payment).</summary>
    public static void RunToGameOver() => Assert.True(Host.RunUntil(() => GameObject.Find("UiGameOver") != null, 6000));

    /// <summary>Runs frames, sleeping a little each (the server answers over HTTP), until cond holds.</summary>
    public static bool Until(Func<bool> cond) => Host.RunUntil(() => { Thread.Sleep(1); return cond(); }, 10000);

    /// <summary>Signs the rider in on the server stand-in; his server player (made on first sign-in).</summary>
    public static Player SignIn(string fbId)
    {
        Assert.True(Call<bool>(cb => Main.Instance.ChallengesWebService.Authenticate(fbId, cb)));
        return Call<Player>(cb => Main.Instance.ChallengesWebService.GetPlayerByFacebookId(fbId, cb));
    }

    /// <summary>The signed-in rider challenges fbId with a ghost run of the shipped files; returns that ghost.</summary>
    public static GhostBike Challenges(string fbId, float time, eBike bike = eBike.HondaXR650L, float versionsAhead = 0)
    {
        var ghosts = Main.Instance.GhostBikeManager;
        GhostBike ghost = ghosts.GetGhostBikes(1, eBikeCategory.initial)[0];
        var custom = new ChallengeCustomDataSerializer().Serialize(new ChallengeCustomData { p1_bike = bike, p1_time = time, match_version = ghosts.GetMatchVersion() + versionsAhead });
        Assert.NotNull(Call<Challenge>(cb => Main.Instance.ChallengesWebService.StartChallange(fbId, custom, ghosts.GhostBikeParser.Serialize(ghost), cb)));
        return ghost;
    }

    /// <summary>Runs frames until the call has answered, and gives its answer.</summary>
    public static T Call<T>(Action<Action<T>> call)
    {
        bool done = false;
        T result = default(T);
        call(r => { result = r; done = true; });
        Assert.True(Until(() => done));
        return result;
    }
}
