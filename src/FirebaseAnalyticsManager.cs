/*
 * Sends Firebase Analytics events behind an enable flag: Init turns collection on and lets events
 * through, and Disable turns both off. Each public overload packs its name/value pairs into a
 * Parameter array and forwards it to the private params overload. While the flag is false every
 * overload does nothing.
 */
using UnityEngine;

using Firebase.Analytics;

public class FirebaseAnalyticsManager : MonoBehaviour {

    bool _initialized;
	
	public void Init () 
    {
        _initialized = true;
        FirebaseAnalytics.SetAnalyticsCollectionEnabled(true);
    }

    public void Disable()
    {
        _initialized = false;
        FirebaseAnalytics.SetAnalyticsCollectionEnabled(false);
    }

    #region Shortcuts SendEvent

    public void SendEvent(string pEvent, string name, string value)
    {
        if (_initialized)
        {
            Parameter[] pParameters =
            {
                new Parameter(name, value)
            };

            SendEvent(pEvent, pParameters);
        }
    }

    public void SendEvent(string pEvent, string name, float value)
    {
        if (_initialized)
        {
            Parameter[] pParameters =
            {
                new Parameter(name, ((float)value))
            };

            SendEvent(pEvent, pParameters);
        }
    }


    public void SendEvent(string pEvent, string name, string value, string name2, string value2)
    {
        if (_initialized)
        {
            Parameter[] pParameters =
            {
                new Parameter(name, value),
                new Parameter(name2, value2)
            };

            SendEvent(pEvent, pParameters);
        }
    }

    /// <summary>
    /// Integer values are passed as long, the numeric type this Parameter constructor takes for
    /// whole numbers.
    /// </summary>
    public void SendEvent(string pEvent, string name, string value, string name2, string value2, string name3, int value3)
    {
        if (_initialized)
        {
            Parameter[] pParameters =
            {
                new Parameter(name, value),
                new Parameter(name2, value2),
                new Parameter(name3, (long)value3)
            };

            SendEvent(pEvent, pParameters);
        }
    }

    public void SendEvent(string pEvent, string name, string value, string name2, string value2, string name3, string value3, string name4, int value4 )
    {
        if (_initialized)
        {
            Parameter[] pParameters =
            {
                new Parameter(name, value),
                new Parameter(name2, value2),
                new Parameter(name3, value3),
                new Parameter(name4, (long)value4)
            };

            SendEvent(pEvent, pParameters);
        }
    }

    #endregion

    /// <summary>
    /// Logs the event name locally before sending, and checks the flag again so that direct calls
    /// are gated too.
    /// </summary>
    void SendEvent(string pEvent, params Parameter[] pParameters)
    {
        if (_initialized)
        {
            Debug.Log("FirebaseAnalytics: " + pEvent);

            FirebaseAnalytics.LogEvent(pEvent, pParameters);
        }
    }

    /// <summary>
    /// Logs an event with no parameters, under the same flag.
    /// </summary>
    public void SendEvent(string pEvent)
    {
        if (_initialized)
        {
            Debug.Log("FirebaseAnalytics: " + pEvent);

            FirebaseAnalytics.LogEvent(pEvent);
        }
    }
}
