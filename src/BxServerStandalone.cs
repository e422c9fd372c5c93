/*
 * Fetches remote configuration over HTTP on a background thread while a coroutine polls each frame
 * for the thread to finish. The coroutine then parses the '#'-separated reply on the main thread
 * and stores the values in PlayerPrefs. The getters read only from PlayerPrefs, so they return the
 * last values saved, or the caller's default. A failed or empty reply writes nothing and leaves
 * earlier values in place. A static flag skips a new fetch while one is running.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Net;
using System.Threading;
using System;

using System.Linq;

/// <summary>
/// BxServers business logic for remote configuration of the app
/// </summary>
public class BxServerStandalone : MonoBehaviour
{

    /// <summary>
    /// Serialized, so a value set in the inspector replaces this default.
    /// </summary>
    [SerializeField]
    private string _url = "http://203.0.113.10/web_services/RequestInfo.aspx?package=com.example.mototrafficrace2";

    private static bool m_isFetching;

    private static bool m_requestFinished;

    /// <summary>
    /// Keys combine the property kind and name, e.g. "rmcfg_setprop_lives".
    /// </summary>
    private static string playerPrefFormat = "rmcfg_{0}_{1}";
    private static string intProp = "setprop";
    private static string stringProp = "setstringprop";
    private static string shouldConsentKey = "should_consent_gdpr";

    static IEnumerator HttpWebRequestRoutine(string url)
    {
        if (m_isFetching == false)
        {
            string response = string.Empty;
            m_isFetching = true;
            // The lambda writes the captured response; the coroutine reads it only after the
            // thread ends, so parsing and PlayerPrefs access stay on the main thread.
            Thread t = new Thread(() =>
            {
                HttpWebRequest(url, out response);
            });

            t.Start();

            while (t.IsAlive)
            {
                yield return null;
            }

            ParseHTTPResult(response);
        }
    }

    static void HttpWebRequest(string url, out string response)
    {
        HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
        // The timeout is 45000 ms; any exception, a timeout included, leaves an empty response.
        request.Timeout = 45000;
        try
        {
            HttpWebResponse myResp = (HttpWebResponse)request.GetResponse();
            Stream s = myResp.GetResponseStream();
            StreamReader reader = new StreamReader(s, Encoding.UTF8);
            response = reader.ReadToEnd();
        }
        catch (Exception)
        {
            response = string.Empty;
        }

        // Cleared on the worker thread once the request ends, which lets a later Initialize fetch
        // again.
        m_isFetching = false;
    }

    private static void ParseHTTPResult(string result)
    {
        // For "setprop#lives#3#setstringprop#title#Hi#should_consent_gdpr#1", this stores
        // rmcfg_setprop_lives=3, rmcfg_setstringprop_title=Hi and ShouldConsentGDPR=1;
        // unrecognised tokens are skipped one at a time.
        var data = result.Split('#');

        var proprieties = new string[] { stringProp, intProp };

        for (int i = 0; i < data.Length; i++)
        {
            if (data[i] == shouldConsentKey)
            {
                // A consent key with no value after it ends parsing.
                if (i + 1 >= data.Length)
                    break;
                i++;	// advance to value
                PlayerPrefs.SetString("ShouldConsentGDPR", data[i]);
                continue;
            }
            // if we don't find a prop that should be cached right
            // go to next iteration
            if (!proprieties.Contains(data[i]))
                continue;

            // A kind token without both a key and a value after it ends parsing.
            if (i + 2 >= data.Length)
                break;

            var t = data[i];
            i++;	// advance to key
            var key = data[i];
            i++;	// advance to value

            var value = data[i];

            PlayerPrefs.SetString(string.Format(playerPrefFormat, t, key), value);
        }
        m_requestFinished = true;
    }

    public void Initialize()
    {
        Debug.Log("BxServerStandalone.Initialize()");
        StartCoroutine(BxServerStandalone.HttpWebRequestRoutine(_url));
    }

    public int GetIntProperty(string key, int defaultValue)
    {
        int value;
        // The default is passed as text, so a missing key parses back to it; a stored value that
        // is not an integer also falls back to the default.
        var cachedValue = PlayerPrefs.GetString(string.Format(playerPrefFormat, intProp, key), defaultValue.ToString());

        if (!int.TryParse(cachedValue, out value))
            value = defaultValue;

        return value;
    }

    public string GetStringProperty(string key, string defaultValue)
    {
        return PlayerPrefs.GetString(string.Format(playerPrefFormat, stringProp, key), defaultValue);
    }
}
