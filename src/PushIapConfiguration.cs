using UnityEngine;
using System;

/// <summary>
/// When store offers are pushed to the player, kept in PlayerPrefs. Times are stored in the
/// TimeConfiguration form (yyyyMMddHHmm); an unset time reads as DateTime.MinValue, so it is due.
/// </summary>
public class PushIapConfiguration {

    public PushIapConfiguration() { }

    /// <summary>
    /// Starts the starter-pack offer window on the first launch only: the packs stay in the store
    /// for StarterPackDurationHours from then. Later launches keep the stored time.
    /// </summary>
    public void InitStarterPacks() {
        if (PlayerPrefs.GetString("StoreStarterPackLimitTime", string.Empty) == string.Empty) {
            SetTime("StoreStarterPackLimitTime", DateTime.Now.AddHours(Common.StarterPackDurationHours));
        }
    }

    public DateTime GetStoreStarterPackLimitTime() {
        return GetTime("StoreStarterPackLimitTime");
    }

    /// <summary>
    /// A starter pack may be pushed once its wait is over and while one of the two is unbought.
    /// Non-spenders are pushed only after a game in this session.
    /// </summary>
    public bool GetPushStarterPack(bool pSpender) {
        bool bothBought = MyStore.Instance.FindProduct(eStoreId.StarterPack1).IsBought() && MyStore.Instance.FindProduct(eStoreId.StarterPack2).IsBought();
        return !bothBought && DateTime.Now >= GetTime("NextStarterPackTime") && GamePlayedOrSpender(pSpender);
    }

    /// <summary>
    /// A 24 hour offer window, then a 48 hour wait before the next starter-pack push.
    /// </summary>
    public void SetStarterPackPushed() {
        PlayerPrefs.SetInt("StarterPushedTimes", PlayerPrefs.GetInt("StarterPushedTimes", 0) + 1);
        SetTime("NextStarterPackTime", DateTime.Now.AddHours(Common.StarterPackDurationHours + Common.StarterPackNextPushHours));
    }

    public bool GetShowPushIap(bool pSpender) {
        return DateTime.Now >= GetTime("NextPushIapTime") && GamePlayedOrSpender(pSpender);
    }

    public void SetPushIapShowed() {
        SetTime("NextPushIapTime", DateTime.Now.AddHours(Common.PushIapNextHours));
    }

    /// <summary>
    /// A purchase puts the next pushed offer off as a shown one does.
    /// </summary>
    public void SetIapBought() {
        SetPushIapShowed();
    }

    /// <summary>
    /// The coin multiplier is offered until it is owned.
    /// </summary>
    public bool GetShowMultiplicadorCoins() {
        return !MyStore.Instance.FindProduct(eStoreId.MultiplicadorCoins).IsBought();
    }

    public bool GetCustomPackPushed() {
        return PlayerPrefs.GetInt("custom_pack_pushed", 0) == 1;
    }

    public void SetCustomPackPushed() {
        PlayerPrefs.SetInt("custom_pack_pushed", 1);
    }

    /// <summary>
    /// Times the revive screen offered the lives pack for sale.
    /// </summary>
    public int RevivesPushedTimes {
        get {
            return PlayerPrefs.GetInt("RevivesPushedTimes", 0);
        }
        set {
            PlayerPrefs.SetInt("RevivesPushedTimes", value);
        }
    }

    /// <summary>
    /// Counted at each race start and cleared when a rewarded revive is offered, so the video
    /// revive comes back after ReviveShowRewardedPlayedTimes races.
    /// </summary>
    public void AddReviveRewardedPlayedTimes() {
        PlayerPrefs.SetInt("ReviveRewardedPlayedTimes", PlayerPrefs.GetInt("ReviveRewardedPlayedTimes", 0) + 1);
    }

    public void ResetReviveRewardedPlayedTimes() {
        PlayerPrefs.SetInt("ReviveRewardedPlayedTimes", 0);
    }

    public bool GetShowRewardedRevives() {
        return PlayerPrefs.GetInt("ReviveRewardedPlayedTimes", 0) >= Common.ReviveShowRewardedPlayedTimes;
    }

    private bool GamePlayedOrSpender(bool pSpender) {
        return pSpender || Configuration.Instance.GameMode.GamesPlayedInSession > 0;
    }

    private DateTime GetTime(string key) {
        return Configuration.Instance.Time.Parse(PlayerPrefs.GetString(key, string.Empty));
    }

    private void SetTime(string key, DateTime date) {
        PlayerPrefs.SetString(key, Configuration.Instance.Time.Serialize(date));
    }
}
