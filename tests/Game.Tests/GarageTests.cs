/*
 * Drives garage and store screens by sending button events through GameHost and running the host
 * for a while after each one. The checks then read the shown texts, Configuration and MyStore.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Xunit;
using static Steps;

/// <summary>The garage's bike list, the paint swatches and the store's Remove-ads item, tapped as a user taps them.</summary>
public class GarageTests : IDisposable
{
    public void Dispose() => GameHost.Quit();

    /// <summary>
    /// Sends a button event and then runs the host for half a second, so the screen can react
    /// before the next step.
    /// </summary>
    static void Tap(string line) => GameHost.Send(line, 0.5f);

    /// <summary>
    /// Half a second of running lets the new screen build before it is tapped.
    /// </summary>
    static void Open(string screen) { GuiManager.Instance.ChangeGui(screen); Host.RunSeconds(0.5f); }

    /// <summary>
    /// Reads the text of the object with this name. It throws if the object is missing.
    /// </summary>
    static string Shown(string text) => GameObject.Find(text).GetComponent<Text>().text;

    [Fact]
    public void BikeListSelectsTheBikeOfItsPageThroughTheTutorialCoinsAndTheDailyGift()
    {
        Assert.True(GameHost.Boot());
        Configuration.Instance.GameMode.SetDemoRaceFinished();
        Tap("UiPlay goPlay");
        Tap("UiTutorialPopUp OnPressYes");                                          // the tutorial's garage: the profile first
        GameHost.Send("UiUserProfile OnPressAccept");                               // then the coins popup
        Tap("UiGenericPopUp OnPressOk");
        // The "n0" format adds group separators, matching how the price text is shown.
        Assert.Equal(MyStore.Instance.FindCar(eBike.Vespa).Price.Quantity.ToString("n0"), Shown("_textBikeCost"));

        // Presses the Xmax page's button directly instead of swiping to it.
        UnityEngine.Object.FindObjectsOfType<ButtonMoto>().First(b => b.BikeType == eBike.YamahaXmax).pressButton();   // its page
        Host.RunSeconds(1);
        Assert.Equal(eBike.YamahaXmax, Configuration.Instance.Bike.LastViewedBike);
        Assert.Equal(MyStore.Instance.FindCar(eBike.YamahaXmax).Price.Quantity.ToString("n0"), Shown("_textBikeCost"));

        Configuration.Instance.SetTutorialState(MenuTutorial.eTutorialState.finished);
        // Sets the due time a day in the past, so showing the gift pays out now and advances the
        // index from 0 to 1.
        PlayerPrefs.SetString("DailyGiftNextTime", Configuration.Instance.Time.Serialize(DateTime.Now.AddDays(-1)));
        DailyGiftManager.Instance.ShowDailyGift();
        Assert.True(Until(() => PlayerPrefs.GetInt("DailyGiftIndex", 0) == 1));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void SwatchColourIsChosenBoughtAndApplied()
    {
        Assert.True(GameHost.Boot());
        Configuration.Instance.SetTutorialState(MenuTutorial.eTutorialState.finished);
        MyStore.Instance.GiveCar(eBike.Vespa);
        int price = MyStore.Instance.FindAccesory(eBike.Vespa, eAccesory.Paint, 0).Price.Quantity;
        // Gives exactly the paint's price, so a zero balance afterwards proves the paint was paid
        // for.
        MyStore.Instance.GiveCoins(price, eCurrency.coin1);
        Open("UiMotoSelection");
        Tap("UiMotoSelection SelectMoto Vespa");

        Tap("_uiMotoColors selectButton _buttons2");                                // the third swatch: blue
        Tap("_uiMotoColors buyPaint");
        Assert.Equal(0f, Coins);
        Color c = Configuration.Instance.Bike.GetCarColorRGB(eBike.Vespa);
        // Blue means red 0, green 0 and blue 1.
        Assert.Equal((0f, 0f, 1f), (c.r, c.g, c.b));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void RemoveAdsItemReachesTheBillingAndOnlyAPaidPurchaseDisablesTheAds()
    {
        Assert.True(GameHost.Boot());
        Configuration.Instance.SetTutorialState(MenuTutorial.eTutorialState.finished);
        Open("UiStore");
        Tap("_removeAds Buy");
        Assert.Equal(new[] { "RemoveAds" }, UnityPurchasing.Purchases);
        // The purchase request went out, but the unpaid default leaves the ads on.
        Assert.True(Configuration.Instance.GetAdsEnabled());

        // Dismisses the popup that the unpaid purchase left open.
        Tap("UiGenericPopUp OnPressOk");
        UnityPurchasing.PurchasesPay = true;
        Tap("_removeAds Buy");
        // Only after PurchasesPay is set does the same Buy tap turn the ads off.
        Assert.False(Configuration.Instance.GetAdsEnabled());
    }
}
