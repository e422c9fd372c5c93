/*
 * Persists, as 1 or 0 in PlayerPrefs, whether the player cancelled the GPS login.
 */
using UnityEngine;

public class GPSConfiguration
{

    private bool debug;

    public GPSConfiguration() { }

    public bool getGPSLoginCanceled() {
        return PlayerPrefs.GetInt("GPSLoginCanceled", 0) == 1;
    }
    public void setGPSLoginCanceled(bool pValue) {
        PlayerPrefs.SetInt("GPSLoginCanceled", pValue ? 1 : 0);
    }
}
