using UnityEngine;

/// <summary>
/// The best score and the score of the last finished race, kept in PlayerPrefs under the keys the
/// cloud save copies ("HighScore", "Score").
/// </summary>
public class ScoresConfiguration {

    public ScoresConfiguration() { }

    public int getHighScore() {
        return PlayerPrefs.GetInt(Common.keyHighScore, 0);
    }

    public void setHighScore(int pScore) {
        PlayerPrefs.SetInt(Common.keyHighScore, pScore);
    }

    /// <summary>
    /// The last reported score; 0 until a race has been reported.
    /// </summary>
    public int getScore() {
        return PlayerPrefs.GetInt(Common.keyScore, 0);
    }

    public void reportScore(int pScore) {
        PlayerPrefs.SetInt(Common.keyScore, pScore);
    }
}
