using UnityEngine;

/// <summary>
/// Rate prompt state: games played since install and whether the player was already sent to rate.
/// </summary>
public class PushRateConfiguration {

    public PushRateConfiguration() { }

    public void addGamePlayed() {
        PlayerPrefs.SetInt("RateGamesPlayed", PlayerPrefs.GetInt("RateGamesPlayed", 0) + 1);
    }

    public void setIsRatePushed() {
        PlayerPrefs.SetInt(Common.keyRated, 1);
    }
}
