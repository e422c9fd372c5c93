/*
 * Drives the game's services from a booted host and checks what each visibly changes. It covers
 * Play Games sign-in state kept in Configuration across boots, rewarded video and billing adding
 * coins only on success, and the notification schedule with a service that runs only while paused.
 * Each test boots with optional settings, then acts through spawned prefab components or host
 * frames. It asserts on recorded calls, coins and PlayerPrefs, then quits so the next test boots
 * afresh.
 */
using System;
using System.IO;
using System.Linq;
using com.bridadex.notifications;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using static Steps;

// The services as the game drives them: Play Games login, rewarded video, billing, local notifications.
public class ServicesTests
{
	/// <summary>
	/// Fails the test at once if GameHost.Boot reports false. The settings action goes to the boot,
	/// so switches it sets, such as the sign-in outcome, are in place for the game's start-up.
	/// </summary>
	static void Boot(string save = null, Action settings = null) => Assert.True(GameHost.Boot(save, settings));


	static T Spawn<T>() where T : Component
	{
		// Instantiates the finished prefab named after T, so T must match a prefab name; the extra
		// Step runs one frame so the component's Start has run before the caller uses it.
		var go = UnityEngine.Object.Instantiate(GameHost.Finish(GameHost.Prefab(typeof(T).Name, typeof(T).Name)));
		Host.Step();
		return go.GetComponent<T>();
	}

	// A store entry as UiStore makes it (its prefab holds one icon per product and an Image behind the quantity).
	static ButtonStoreObj StoreButton(eStoreId item)
	{
		var button = Spawn<ButtonStoreObj>();
		// Sized to the full eStoreId count so createButton can index an icon by any product's
		// value.
		GameHost.Set(button, "_iconList", new Sprite[Enum.GetValues(typeof(eStoreId)).Length]);
		GameHost.Set(button, "_quantityContainer", new GameObject("quantity", typeof(Image)));
		button.createButton(item.ToString(), item, null, 0);
		return button;
	}

	[Fact]
	public void PlayGamesLoginAtBootStoresItsResult()
	{
		Boot(settings: () => PlayGamesPlatform.PlayerName = "Ana");
		Assert.False(Configuration.Instance.Gps.getGPSLoginCanceled());
		Assert.True(GooglePlayServicesHandler.Instance.Logued);
		Assert.Equal("Ana", GooglePlayServicesHandler.Instance.getUserName());
		GameHost.Quit();
	}

	[Fact]
	public void AFailedPlayGamesLoginIsStoredAndNotRetriedAtTheNextBoot()
	{
		// A fresh folder per run keeps the stored cancel flag from leaking in from another test,
		// while both boots below share it.
		string save = Path.Combine(Path.GetTempPath(), "services-gps-" + Guid.NewGuid().ToString("N"));
		Boot(save, () => PlayGamesPlatform.SignInSucceeds = false);
		Assert.True(Configuration.Instance.Gps.getGPSLoginCanceled());
		GameHost.Quit();

		// The second boot sets no failing switch, so only the cancel flag stored by the first boot
		// can keep sign-in from running; Logued stays false.
		Boot(save);
		Assert.False(GooglePlayServicesHandler.Instance.Logued);
		GameHost.Quit();
	}

	[Theory]
	[InlineData(false, 0)]
	[InlineData(true, 200)]
	public void ARewardedVideoGivesCoinsOnlyWhenCompleted(bool completed, int coins)
	{
		Boot();
		com.bridadex.IxviRo.RewardedCompleted = completed;
		float before = Coins;
		var button = Spawn<ButtonReward>();

		button.WatchVideo();
		// A few frames let the ad's completion callback and the result pop-up run before the
		// checks.
		Host.RunFrames(3);

		Assert.Contains("ShowRewardedAd:ShowRewardedAd", com.bridadex.IxviRo.Ads);
		// Worked: an ad closed early adds 0 coins, a completed one adds 200, and the pop-up opens
		// in both cases.
		Assert.Equal(before + coins, Coins);
		Assert.Contains("UiGenericPopUp", GameHost.OpenScreens());
		GameHost.Quit();
	}

	// Billing answers unpaid; only a test's own call makes it pay.
	[Theory]
	[InlineData(false, 0)]
	[InlineData(true, 15000)]
	public void AStorePurchaseGivesThePackOnlyWhenPaid(bool pays, int coins)
	{
		Boot();
		UnityPurchasing.PurchasesPay = pays;
		float before = Coins;
		var button = StoreButton(eStoreId.PackCoins1);

		button.Buy();
		Host.RunFrames(3);

		Assert.Equal(new[] { "PackCoins1" }, UnityPurchasing.Purchases);
		Assert.Equal(before + coins, Coins);
		// HasBought becomes 1 only on a paid purchase, while the request itself is recorded either
		// way.
		Assert.Equal(pays ? 1 : 0, PlayerPrefs.GetInt("HasBought", 0));
		GameHost.Quit();
	}

	[Fact]
	public void BootSchedulesTheInactivityNotificationAndTheServiceRunsOnlyWhilePaused()
	{
		Boot();
		var n = NotificationsServiceWrapper.Scheduled.Single(s => s.NameId == "NotificationInactivity");
		// Three days in milliseconds: 3 × 24 × 3600 × 1000 = 259,200,000, scheduled as a non-exact
		// time.
		Assert.Equal(3L * 24 * 3600 * 1000, n.TimeToShow);
		Assert.False(n.ExactTime);

		// The notification service is active only between a pause and the following resume.
		Host.Pause(true);
		Assert.True(NotificationsServiceWrapper.Active);
		Host.Pause(false);
		Assert.False(NotificationsServiceWrapper.Active);
		GameHost.Quit();
	}
}
