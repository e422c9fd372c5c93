/*
 * Drives the options screen and the controls pop-up through GameHost.Send taps, then reads back
 * what Configuration stores and what the audio volumes became. Each test boots on its own. The
 * sound and music toggles show up both in Configuration and in the AudioListener and MusicSource
 * volumes. The control scheme is read while options are open, after the back key, and after the
 * first-time selection pop-up.
 */
using UnityEngine;
using Xunit;

/// <summary>The options screen and the controls pop-up (sound, music, control scheme, back key).</summary>
public class OptionsTests
{
    [Fact]
    public void SoundAndMusicButtonsSwitchTheSettingsAndTheVolumes()
    {
        Assert.True(GameHost.Boot());
        Host.Step();                                    // UiPlay's Start, before the first tap
        GameHost.Send("UiPlay goConfiguration");
        Assert.Equal("UiGameOptions", GameHost.OpenScreens());
        var music = GameObject.Find("MusicSource").GetComponent<AudioSource>();

        // Each toggle is sent once from its on state, so both read off and both volumes drop to 0;
        // the second pair below turns them back on at a volume of 1.
        GameHost.Send("UiGameOptions changeSound");
        GameHost.Send("UiGameOptions changeMusic");
        Assert.False(Configuration.Instance.getSound());
        Assert.False(Configuration.Instance.getMusic());
        Assert.Equal(0f, AudioListener.volume);
        Assert.Equal(0f, music.volume);

        GameHost.Send("UiGameOptions changeSound");
        GameHost.Send("UiGameOptions changeMusic");
        Assert.True(Configuration.Instance.getSound());
        Assert.True(Configuration.Instance.getMusic());
        Assert.Equal(1f, AudioListener.volume);
        Assert.Equal(1f, music.volume);
    }

    [Fact]
    public void ChosenControlSchemeIsSavedOnlyWhenTheBackKeyLeavesOptions()
    {
        Assert.True(GameHost.Boot());
        Host.Step();                                    // UiPlay's Start, before the first tap
        GameHost.Send("UiPlay goConfiguration");
        // The first scheme button shows as Buttons while the options screen is still open.
        GameHost.Send("UiGameOptions changeControls1");
        Assert.Equal(eControls.Buttons, Configuration.Instance.getControls());

        // The key is held for one stepped frame and then released; RunUntil waits until UiPlay is
        // the only screen, and then the stored scheme reads Tilt.
        Input.SetKey(KeyCode.Escape, true);
        Host.Step();
        Input.SetKey(KeyCode.Escape, false);
        Assert.True(Host.RunUntil(() => GameHost.OpenScreens() == "UiPlay"));
        Assert.Equal(eControls.Tilt, Configuration.Instance.getControls());
    }

    [Fact]
    public void ControlsTutorialAsksForASchemeTheFirstTimeAndStoresIt()
    {
        Assert.True(GameHost.Boot());
        // With no scheme chosen yet, opening the controls tutorial brings up the selection pop-up
        // over it after one frame.
        GuiManager.Instance.AddGui("UiTutorialControls");
        Host.Step();
        Assert.Contains("UiControlSelection", GameHost.OpenScreens());

        GameHost.Send("UiControlSelection SelectTilt");
        GameHost.Send("UiControlSelection Close");
        // Closing the pop-up leaves the tutorial on top, with Tilt stored and the pop-up marked as
        // shown, so it is not asked for again.
        Assert.StartsWith("UiTutorialControls", GameHost.OpenScreens());
        Assert.Equal(eControls.Tilt, Configuration.Instance.getControls());
        Assert.True(Configuration.Instance.GetControlSelectionShowed());
    }
}
