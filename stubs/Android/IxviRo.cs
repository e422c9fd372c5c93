// Stands in for the native Android class com.bridadex.IxviRo (ads, banner, remote config, cross-promotion, share, consent), reached through AndroidJavaClass.
using System.Collections.Generic;
using com.unity3d.player;

namespace com.bridadex
{
	public static class IxviRo
	{
		const string Listener = "IxviRo"; // the GameObject the native side answers

		// Settings: a rewarded video is not completed unless a test says so.
		public static bool RewardedCompleted, RewardedAvailable, ConsentAccepted;
		// Cross-promotion line "count#store page#image#..." (the start's MOTO_CROSS_PROMOTION): none ("0") by default.
		public static string CrossPromotionAds;
		// Kept: ads shown ("OnLoaded", "OnDie", "OnApplicationExit", "ShowRewardedAd:<action>"), shares, ads/banner state.
		public static readonly List<string> Ads = new List<string>();
		public static readonly List<string[]> Shares = new List<string[]>();
		public static bool AdsEnabled, BannerShowing, NativeAdShowing;
		public static int BannerPosition;
		// Remote config values a test publishes (none by default: every key answers the caller's default).
		public static readonly Dictionary<string, string> Properties = new Dictionary<string, string>();

		static IxviRo()
		{
			PluginHost.OnReset(() =>
			{
				RewardedCompleted = false; RewardedAvailable = true; ConsentAccepted = true; CrossPromotionAds = "0";
				Ads.Clear(); Shares.Clear(); Properties.Clear(); AdsEnabled = true; BannerShowing = NativeAdShowing = false; BannerPosition = 0;
			});
		}

		// Interstitials close at once: the close callback is sent as the ad is shown.
		// With ads disabled (Remove-ads) no interstitial shows; the close callback comes all the same. Rewarded videos always show.
		public static void OnLoaded() { Show("OnLoaded", "onAdLoadClosedResult", null, AdsEnabled); }
		public static void OnDie(int a, int b) { Show("OnDie", "onAdLoseClosedResult", null, AdsEnabled); }
		public static void OnApplicationExit() { Show("OnApplicationExit", "onAdExitClosedResult", null, AdsEnabled); }
		public static void ShowRewardedAd(string action) { Show("ShowRewardedAd:" + action, "onAdRewardedClosedResult", RewardedCompleted ? "true" : "false", true); }
		static void Show(string ad, string callback, string result, bool shown)
		{
			if (shown) { Ads.Add(ad); UnityEngine.Debug.Log("Ad shown: " + ad + (result == null ? "" : " (completed: " + result + ")")); }
			UnityPlayer.UnitySendMessage(Listener, callback, result);
		}

		public static bool IsRewardedAdAvailableToShow() { return RewardedAvailable; }
		public static bool IsAdsEnabled() { return AdsEnabled; }
		public static void SetAdsEnabled(bool enabled) { AdsEnabled = enabled; BannerShowing &= enabled; }
		public static void SetBannerPosition(int position) { BannerPosition = position; }
		public static void EnterInGame() { BannerShowing = false; }
		public static void ExitInGame() { BannerShowing = AdsEnabled; }
		public static void ShowNativeAd() { NativeAdShowing = AdsEnabled; if (AdsEnabled) UnityEngine.Debug.Log("Ad shown: native ad"); }
		public static void HideNativeAd() { NativeAdShowing = false; }

		// Remote config: the published value, else the default the caller passes.
		public static int GetIntProperty(string key, int defaultValue) { string v; return Properties.TryGetValue(key, out v) ? int.Parse(v) : defaultValue; }
		public static string GetStringProperty(string key, string defaultValue) { string v; return Properties.TryGetValue(key, out v) ? v : defaultValue; }
		public static string getBXvalues(string key, string defaultValue) { return defaultValue; }
		public static string GetCountry(string defaultCountry) { return defaultCountry; }
		public static string GetCrossPromotionAds() { return CrossPromotionAds; }

		public static void Share(string subject, string message, string url) { Shares.Add(new[] { subject, message, url }); UnityEngine.Debug.Log("Share sheet: " + subject + ": " + message + " " + url); }
		public static bool isConsentAccepted() { return ConsentAccepted; }
		public static void saveConsentAccepted(bool accepted) { ConsentAccepted = accepted; }
	}
}
