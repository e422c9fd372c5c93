/*
 * Collects gameplay stats that arrive as GameMessenger messages and forwards them as Google Play
 * Games event increments. Start subscribes the handlers and starts a coroutine that flushes the
 * stats every five seconds, and an endIngame message forces an extra flush. OnDestroy removes the
 * same handlers. Handlers only add to counters or set flags, some only above a speed threshold.
 * ReportEvents sends whatever meets its threshold and subtracts or clears what it sent, so any
 * remainder carries into the next flush.
 */
using System.Collections;
using UnityEngine;

public class QuestManager : MonoBehaviour
{
    int _distanceMts;
    int _Overtakes;
    int _badDirectionOvertakes;
    int _highSpeedSeconds;
    int _checkpoints;
    /// <summary>
    /// Counts checkpoints toward groups of five; unlike _checkpoints, this counter keeps its
    /// remainder between flushes.
    /// </summary>
    int _checkpoints5;
    int _nightcheckpoints5;
    int _badDirectionSeconds;
    bool _winRace;
    bool _winNightRace;

    void Start()
    {
        GameMessenger.AddListener(GameMessageType.endIngame, onEndIngame);
        GameMessenger.AddListener(GameMessageType.distancemts, onDistance);
        GameMessenger.AddListener(GameMessageType.overtake, onovertake);
        GameMessenger.AddListener(GameMessageType.baddirectionovertake, onbaddirectionovertake);
        GameMessenger.AddListener(GameMessageType.checkpoint, oncheckpoint);
        GameMessenger.AddListener(GameMessageType.nightcheckpoint, onnightcheckpoint);
        GameMessenger.AddListener(GameMessageType.highspeedseconds, onhighspeedseconds);
        GameMessenger.AddListener(GameMessageType.baddirectionseconds, onbaddirectionseconds);
        GameMessenger.AddListener(GameMessageType.winrace, onwinrace);
        GameMessenger.AddListener(GameMessageType.winnightrace, onwinnightrace);

        // The coroutine's first pass flushes at once, then repeats every five seconds while the
        // component runs.
        StartCoroutine(iReportEvents());
    }
    void OnDestroy()
    {
        GameMessenger.RemoveListener(GameMessageType.endIngame, onEndIngame);
        GameMessenger.RemoveListener(GameMessageType.distancemts, onDistance);
        GameMessenger.RemoveListener(GameMessageType.overtake, onovertake);
        GameMessenger.RemoveListener(GameMessageType.baddirectionovertake, onbaddirectionovertake);
        GameMessenger.RemoveListener(GameMessageType.checkpoint, oncheckpoint);
        GameMessenger.RemoveListener(GameMessageType.nightcheckpoint, onnightcheckpoint);
        GameMessenger.RemoveListener(GameMessageType.highspeedseconds, onhighspeedseconds);
        GameMessenger.RemoveListener(GameMessageType.baddirectionseconds, onbaddirectionseconds);
        GameMessenger.RemoveListener(GameMessageType.winrace, onwinrace);
        GameMessenger.RemoveListener(GameMessageType.winnightrace, onwinnightrace);
    }
    void onEndIngame()
    {
        ReportEvents();
    }
    /// <summary>
    /// Distance in metres is summed without any speed condition and converted to whole kilometres
    /// only when reported.
    /// </summary>
    void onDistance(int i) { _distanceMts += i; }
    /// <summary>
    /// Speed is read when the message arrives, so an overtake at 150 KPH or below is dropped, not
    /// deferred.
    /// </summary>
    void onovertake(int i) { if (Game.Instance.getPlayerBikeController().Speedometer.KPH > 150) _Overtakes += i; }
    void onbaddirectionovertake(int i) { if (Game.Instance.getPlayerBikeController().Speedometer.KPH > 150) _badDirectionOvertakes += i; }
    /// <summary>
    /// One checkpoint feeds both the grouped counter and the running total reported separately.
    /// </summary>
    void oncheckpoint() { _checkpoints5++; ; _checkpoints++; }
    void onnightcheckpoint() { _nightcheckpoints5++; }
    /// <summary>
    /// Seconds count only while speed exceeds 200 KPH at the moment each message is handled.
    /// </summary>
    void onhighspeedseconds(int i) { if (Game.Instance.getPlayerBikeController().Speedometer.KPH > 200) _highSpeedSeconds += i; }
    void onbaddirectionseconds(int i) { if (Game.Instance.getPlayerBikeController().Speedometer.KPH > 200) _badDirectionSeconds += i; }
    void onwinrace() { _winRace = true; }
    void onwinnightrace() { _winNightRace = true; }
    IEnumerator iReportEvents()
    {
        while (true)
        {
            ReportEvents();
            yield return new WaitForSeconds(5);
        }
    }
    void ReportEvents()
    {
        if (_distanceMts >= 1000)
        {
            // Truncation keeps whole kilometres only; for example, 2350 m gives kms = 2, sends 2
            // and leaves 350 m for later.
            int kms = (int)(_distanceMts * 0.001f);
            GooglePlayServicesHandler.Instance.Events.IncrementEvent("EVENT_ID_100_KM", kms);
            _distanceMts -= kms * 1000;
        }
        // Only one group of five is sent per flush; for example, 12 sends 1 and leaves 7, so the
        // next flush sends another.
        if (_checkpoints5 >= 5)
        {
            GooglePlayServicesHandler.Instance.Events.IncrementEvent("EVENT_ID_5_CHECKPOINTS", 1);
            _checkpoints5 -= 5;
        }
        if (_checkpoints > 0)
        {
            GooglePlayServicesHandler.Instance.Events.IncrementEvent("EVENT_ID_PASSED_CHECKPOINTS", _checkpoints);
            _checkpoints = 0;
        }
        if (_nightcheckpoints5 >= 5)
        {
            GooglePlayServicesHandler.Instance.Events.IncrementEvent("EVENT_ID_5_NIGHTCHECKPOINTS", 1);
            _nightcheckpoints5 -= 5;
        }
        if (_Overtakes > 0)
        {
            GooglePlayServicesHandler.Instance.Events.IncrementEvent("EVENT_ID_OVERTAKES", _Overtakes);
            _Overtakes = 0;
        }
        if (_badDirectionOvertakes > 0)
        {
            GooglePlayServicesHandler.Instance.Events.IncrementEvent("EVENT_ID_OVERTAKES_BADWAYPOINTS", _badDirectionOvertakes);
            _badDirectionOvertakes = 0;
        }
        // A total of exactly one second stays unsent until more seconds accrue, because the check
        // needs more than one.
        if (_highSpeedSeconds > 1)
        {
            GooglePlayServicesHandler.Instance.Events.IncrementEvent("EVENT_ID_HIGHSPEED_SECONDS", _highSpeedSeconds);
            _highSpeedSeconds = 0;
        }
        if (_badDirectionSeconds > 1)
        {
            GooglePlayServicesHandler.Instance.Events.IncrementEvent("EVENT_ID_HIGHSPEED_BADWAY_SECONDS", _badDirectionSeconds);
            _badDirectionSeconds = 0;
        }
        // Wins are flags rather than counts, so several wins between two flushes report as a
        // single increment.
        if (_winRace)
        {
            GooglePlayServicesHandler.Instance.Events.IncrementEvent("EVENT_ID_DAY_WIN", 1);
            _winRace = false;
        }
        if (_winNightRace)
        {
            GooglePlayServicesHandler.Instance.Events.IncrementEvent("EVENT_ID_NIGHT_WIN", 1);
            _winNightRace = false;
        }
    }
}
