// The menu's cross-promotion bubble: the ad plugin's list, the ads' images read from file://, a click opens the store page
// and pings the server.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Boots the game with a two-ad cross-promotion list whose images are local temporary files, and
/// checks that the bubble shows the first ad. A click then opens that ad's store link and sends one
/// ping to the server.
/// </summary>
public class CrossPromotionTests : IDisposable
{
    /// <summary>
    /// Package names are appended to this prefix to form each ad's store link.
    /// </summary>
    const string Store = "https://play.google.com/store/apps/details?id=";

    public void Dispose() { GameHost.Quit(); }

    [Fact]
    public void BubbleShowsTheFirstAdAndAClickOpensItsStorePageAndPingsTheServer()
    {
        // A random temporary folder holds the ad images.
        var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        var png = new byte[] { 0x89, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 0, 64, 0, 0, 0, 64 };   // a PNG header, 64x64
        foreach (var f in new[] { "a.png", "b.png" }) File.WriteAllBytes(Path.Combine(dir, f), png);
        Assert.True(GameHost.Boot(null, () =>
        {
            // The list gives a count of two, followed by a link and image path for each ad, all
            // separated by '#'.
            com.bridadex.IxviRo.CrossPromotionAds = $"2#{Store}com.example.a#file://{dir}/a.png#{Store}com.example.b#file://{dir}/b.png#";
            // This value comes back as the last field of the click ping.
            com.bridadex.IxviRo.Properties["cross_promo_exp"] = "7";
        }));
        Assert.True(Steps.Until(() => GameObject.Find("Bubble(Clone)") != null));
        var bubble = GameObject.Find("Bubble(Clone)").GetComponent<BubbleController>();
        Assert.Equal(Store + "com.example.a", bubble.url);
        Assert.Same(bubble.ad.sprite, bubble.GetComponentInChildren<UnityEngine.UI.Image>().sprite);

        // A pointer-down comes before the click, as a real tap would send it.
        GameHost.Send("Bubble(Clone) OnPointerDown", 1f);
        GameHost.Send("Bubble(Clone) OnClick", 2f);
        Assert.Equal(Store + "com.example.a", Assert.Single(Host.OpenedUrls));
        Assert.True(Steps.Until(() => GameHost.Server.CrossPromoClicks.Count > 0));
        // The ping carries the app's bundle id, the clicked package, the image file name, a field
        // reported as "0", the language and the configured value.
        Assert.Equal(new[] { Application.bundleIdentifier, "com.example.a", "a.png", "0", "English", "7" }, GameHost.Server.CrossPromoClicks.Single());
    }
}
