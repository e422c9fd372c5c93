/*
 * Collects gameplay events from GameMessenger into counters and flags, and turns them into Play
 * Games achievement progress through GooglePlayServicesHandler every five seconds and again at
 * race end. Metres travelled build up in _distancemts, which is kept across sessions in
 * PlayerPrefs. Whole kilometres move from it into _totaldistancemts, which ReportLeaderboards
 * sends as a kilometre score at race end. The checkpoint count is reset only at race end, while
 * the one-shot flags clear themselves once they are reported. Listeners added in Start are removed
 * in OnDestroy.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AchievementsManager : MonoBehaviour
{
    // The km leaderboard: reported here at race end, read by the leaderboard screen.
    public const string LeaderboardId = "<leaderboard-id>";

    /// <summary>
    /// Metres not yet counted as whole kilometres; a remainder under 1000 is saved in OnDestroy and
    /// loaded in Start, so it carries over to the next session.
    /// </summary>
    private int _distancemts;
    /// <summary>
    /// Metres in whole kilometres that achievements have counted but the leaderboard has not
    /// received yet; it is not persisted.
    /// </summary>
    private int _totaldistancemts;
    /// <summary>
    /// Checkpoints reached in the current race; it drives the tiered unlocks and is cleared by Init
    /// at race end.
    /// </summary>
    private int _checkpoints;
    /// <summary>
    /// One-shot flags set by their event handlers and cleared by ReportAchievements after being
    /// sent.
    /// </summary>
    private bool _firstOvertake;
    private bool _extremedie;
    private bool _buybike;
    private bool _ChangePaint;
    private void Start()
    {
        _distancemts = PlayerPrefs.GetInt("distancemts",0);

        GameMessenger.AddListener(GameMessageType.endIngame, onEndIngame);
        GameMessenger.AddListener<int>(GameMessageType.distancemts, ondistance);
        GameMessenger.AddListener(GameMessageType.checkpoint, oncheckpoint);
        GameMessenger.AddListener<int>(GameMessageType.overtake, onovertake);
        GameMessenger.AddListener(GameMessageType.extremedie, onextremedie);
        GameMessenger.AddListener(GameMessageType.buybike, onbuybike);
        GameMessenger.AddListener(GameMessageType.changepaint, onchangepaint);


        // The loop never exits on its own; it ends only when Unity stops this component's
        // coroutines, for example when the object is destroyed.
        StartCoroutine(iReportEvents());

    }

    private void OnDestroy()
    {
        // Saves only the unreported remainder, because whole kilometres have already been taken
        // out by ReportAchievements.
        PlayerPrefs.SetInt("distancemts", _distancemts);

        GameMessenger.RemoveListener(GameMessageType.endIngame, onEndIngame);
        GameMessenger.RemoveListener<int>(GameMessageType.distancemts, ondistance);
        GameMessenger.RemoveListener(GameMessageType.checkpoint, oncheckpoint);
        GameMessenger.RemoveListener<int>(GameMessageType.overtake, onovertake);
        GameMessenger.RemoveListener(GameMessageType.extremedie, onextremedie);
        GameMessenger.RemoveListener(GameMessageType.buybike, onbuybike);
        GameMessenger.RemoveListener(GameMessageType.changepaint, onchangepaint);
    }

    /// <summary>
    /// Reports first and then waits, so the first report happens on the first frame of the
    /// coroutine.
    /// </summary>
    IEnumerator iReportEvents() {

        while (true) {
            ReportAchievements();

            yield return new WaitForSeconds(5);
        }
    }


    private void Init()
    {
        _checkpoints = 0;
    }

    private void Update()
    {

    }

    private void ondistance(int metros)
    {
        _distancemts += metros;
    }

    private void oncheckpoint()
    {
        _checkpoints++;
    }

    private void onovertake(int i)
    {
        // Only overtakes made above 150 KPH set the flag.
        if (Game.Instance.getPlayerBikeController().Speedometer.KPH > 150)
        {
            _firstOvertake = true;
        }
    }

    private void onextremedie()
    {
        _extremedie = true;
        Debug.Log("onextremedie");
    }

    private void onbuybike()
    {
        _buybike = true;
    }

    private void onchangepaint()
    {
        _ChangePaint = true;
    }

    /// <summary>
    /// Achievements are reported first so the race's last whole kilometres move into
    /// _totaldistancemts before the leaderboard score is taken; Init then clears the checkpoint
    /// count for the next race.
    /// </summary>
    private void onEndIngame()
    {
        ReportAchievements();

        ReportLeaderboards();

        Init();
    }

    private void ReportLeaderboards() {

        // _totaldistancemts only ever grows by multiples of 1000, so this is an exact division;
        // for example 4000 gives a score of 4, and the subtraction below brings the total back to
        // 0.
        long puntuacion_metros = (long)(_totaldistancemts * 0.001f);

        GooglePlayServicesHandler.Instance.Achievements.ReportScore(puntuacion_metros, LeaderboardId);

        _totaldistancemts -= (int)puntuacion_metros * 1000;

    }

    private void ReportAchievements()
    {
        // Strictly more than 1000 m is needed, so exactly 1000 waits for more distance. For
        // example, 2750 m gives 2 km: each of the five achievements is incremented by 2, the total
        // gains 2000, and 750 m stays pending.
        if (_distancemts > 1000)
        {
            int kilometros = (int)(_distancemts * 0.001f);
            GooglePlayServicesHandler.Instance.Achievements.IncrementAchievement("<achievement-id-01>", kilometros);
            GooglePlayServicesHandler.Instance.Achievements.IncrementAchievement("<achievement-id-02>", kilometros);
            GooglePlayServicesHandler.Instance.Achievements.IncrementAchievement("<achievement-id-03>", kilometros);
            GooglePlayServicesHandler.Instance.Achievements.IncrementAchievement("<achievement-id-04>", kilometros);
            GooglePlayServicesHandler.Instance.Achievements.IncrementAchievement("<achievement-id-05>", kilometros);

            // Only the whole kilometres go to the leaderboard total and leave the pending count.
            _totaldistancemts += kilometros * 1000;
            _distancemts -= kilometros * 1000;
        }

        // Tiers are cumulative: with 3 checkpoints, achievements 06, 07 and 08 are all reported.
        // Because the count is cleared only at race end, they are sent again on every five-second
        // tick.
        if (_checkpoints > 0)
        {
            GooglePlayServicesHandler.Instance.Achievements.UnlockingAchievement("<achievement-id-06>");
        }
        if (_checkpoints > 1)
        {
            GooglePlayServicesHandler.Instance.Achievements.UnlockingAchievement("<achievement-id-07>");
        }
        if (_checkpoints > 2)
        {
            GooglePlayServicesHandler.Instance.Achievements.UnlockingAchievement("<achievement-id-08>");
        }
        if (_checkpoints > 3)
        {
            GooglePlayServicesHandler.Instance.Achievements.UnlockingAchievement("<achievement-id-09>");
        }
        if (_checkpoints > 4)
        {
            GooglePlayServicesHandler.Instance.Achievements.UnlockingAchievement("<achievement-id-10>");
        }

        // UnlockingAchievement sends nothing when no user is signed in, yet the flag is cleared
        // here either way, so that event is not reported again.
        if (_firstOvertake)
        {
            GooglePlayServicesHandler.Instance.Achievements.UnlockingAchievement("<achievement-id-11>");
            _firstOvertake = false;
        }
        if (_extremedie) {
            GooglePlayServicesHandler.Instance.Achievements.UnlockingAchievement("<achievement-id-12>");
            _extremedie = false;
        }
        if (_buybike) {
            GooglePlayServicesHandler.Instance.Achievements.UnlockingAchievement("<achievement-id-13>");
            _buybike = false;
        }
        if (_ChangePaint) {
            // Any number of paint changes within one five-second interval add a single step.
            GooglePlayServicesHandler.Instance.Achievements.IncrementAchievement("<achievement-id-14>", 1);
            _ChangePaint = false;
        }



    }



}
