/*
 * Destroys this game object one frame after it starts, if the weather controller reports night.
 */
using System.Collections;
using UnityEngine;

public class LightmapsNight : MonoBehaviour
{
    void Start()
    {
        StartCoroutine(iStart());
    }
    IEnumerator iStart()
    {
        yield return null;
        if (WeatherController.Instance.GetNight())
        {
            Destroy(gameObject);
        }
    }
}
