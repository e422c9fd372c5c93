/*
 * Boots the game host and drives the menu screens by sending "screen method argument" commands
 * through GameHost.Send. It then reads GameHost.OpenScreens, a space-separated list of screen
 * names with a popup listed before the screen beneath it. Configuration, GDPRManager and
 * GuiManager are read or set directly around those commands to prepare the state and check what a
 * press stored.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Popups, the menu's first screen, the profile screen (through GuiManager and the host's prefabs).</summary>
public class ScreensTests
{
    [Fact]
    public void ExitPopupNoKeepsTheMenuAndYesQuitsThroughTheAdExitCallback()
    {
        Assert.True(GameHost.Boot());
        GameHost.Send("UiPlay goExit");
        Assert.Equal("UiExit UiPlay", GameHost.OpenScreens());   // ads on: the exit popup with a native ad

        Assert.True(GameHost.Send("UiExit OnPressNo"));
        Assert.Equal("UiPlay", GameHost.OpenScreens());
        Assert.False(com.bridadex.IxviRo.NativeAdShowing);

        GameHost.Send("UiPlay goExit");
        // Send reports false for the Yes press, while the ad list records OnApplicationExit and
        // the host records a quit request.
        Assert.False(GameHost.Send("UiExit OnPressYes"));
        Assert.Contains("OnApplicationExit", com.bridadex.IxviRo.Ads);
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void GdprConsentYesClearsThePlayersData()
    {
        Assert.True(GameHost.Boot());
        Configuration.Instance.SetPlayerName("Rider");
        GameHost.Send("UiPlay goConfiguration");
        GameHost.Send("UiGameOptions goReviewConsent");
        // StartsWith allows other screens listed after the consent popup.
        Assert.StartsWith("UiGDPRConcent", GameHost.OpenScreens());

        GameHost.Send("UiGDPRConcent OnPressYes");
        Assert.Equal("UiGameOptions", GameHost.OpenScreens());
        // After the Yes press the stored name reads NoName instead of "Rider".
        Assert.Equal("NoName", Configuration.Instance.GetPlayerName());
        Assert.False(GDPRManager.Instance.GetIsConsentAccepted());
    }

    [Fact]
    public void MenuOpensUiPlayFirstAndTheScreenNamedByFirstGuiAfterARace()
    {
        Assert.True(GameHost.Boot());
        Assert.Equal("UiPlay", GameHost.OpenScreens());

        GuiManager.Instance.FirstGui = "UiMenuMap";     // as UiMenuMap.OnPlay sets it before the race
        GuiManager.Instance.InGame = true;              // the race's way back: Game.goMainMenu
        GuiManager.Instance.LoadScene(eScenes.SceneMenu, null);
        // Both conditions are needed: the ingame-loaded flag cleared and some screen open.
        Assert.True(Host.RunUntil(() => !GuiManager.Instance.WaitForIngameLoaded && GameHost.OpenScreens() != ""));
        // The screen named by FirstGui is the last one in the list.
        Assert.Equal("UiMenuMap", GameHost.OpenScreens().Split(' ').Last());
    }

    [Fact]
    public void ProfileScreenListsCountriesAndStoresNameAndCountry()
    {
        Assert.True(GameHost.Boot());
        Configuration.Instance.SetTutorialState(MenuTutorial.eTutorialState.finished);   // a returning player, from UiPlayerName
        GuiManager.Instance.AddGui("UiUserProfile");
        Host.Step();
        var options = GameObject.Find("UiUserProfile").GetComponentInChildren<Dropdown>().options;
        // More than 200 country options are expected, each with an image.
        Assert.True(options.Count > 200);
        Assert.All(options, o => Assert.NotNull(o.image));
        int spain = options.FindIndex(o => o.text == "Spain");

        GameHost.Send("UiUserProfile setUserName Rider");
        // The country is sent as the dropdown index of "Spain" and stored as the code "ES".
        GameHost.Send("UiUserProfile setUserCountry " + spain);
        GameHost.Send("UiUserProfile OnPressAccept");
        Assert.Equal("UiPlay", GameHost.OpenScreens());
        Assert.Equal("Rider", Configuration.Instance.GetPlayerName());
        Assert.Equal("ES", Configuration.Instance.GetCountry());
    }
}
