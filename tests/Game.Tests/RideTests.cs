// Riding: the engine stand-in moves the bike the game's own code drives, answers its casts and sends its triggers.
using UnityEngine;
using Xunit;
using static Steps;

public class RideTests
{
    [Fact]
    public void EndlessRunCrashesIntoTheTrafficOfTheLaneItRidesIn()
    {
        var game = Race(eGameMode.OneWay);
        Throttle(true);
        GameHost.Send("UiJoystick pressRight true");   // held 2 s: from the line between the lanes into the outer lane
        GameHost.Send("UiJoystick pressRight false");
        Assert.True(Host.RunUntil(() => game.getPlayerBikeController().Collided, 3000));
        Assert.True(Host.RunUntil(() => Object.FindObjectOfType<UiRevive>() != null));
    }

    [Fact]
    public void PauseThenRestartAsALowSpenderShowsThePushedPack()
    {
        Race(eGameMode.OneWay, menu: () => GooglePlayServicesHandler.Instance.PlayerStats.SetPlayerStatType(ePlayerStatType.lowNPSpenders));
        Host.RunSeconds(10);   // the clock past 8 s, where a float lost the pause's tiny steps
        GameHost.Send("UiHudQuest pressPause");
        GameHost.Send("UiGameOptions goRestart");
        Assert.Equal("UiPushIap UiGameOptions", GameHost.OpenScreens());
    }
}
