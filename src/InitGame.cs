/*
 * Runs the boot sequence of the first scene. Start keeps the screen awake, records the session
 * start time and registers LoadGame with BxWrapper's OnLoaded, and LoadGame then starts the
 * iLoadGame coroutine. That coroutine initializes the managers in a fixed order and blocks until
 * Firebase reports ready. It then handles remote segment tracking and launches from notifications.
 * Finally it chains Google Play login, a player stats request and the asynchronous menu scene load
 * through callbacks. Each step relies on the ones before it, so new initialization belongs at the
 * point where its dependencies are already set up.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class InitGame : MonoBehaviour
{
    bool _wait = false;
    AsyncOperation _loadSceneOperation;

    void Start()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        // Restores normal speed; without this, any time scale other than 1 set earlier would carry
        // over.
        Time.timeScale = 1;

        // The played time kept with a cloud save is measured from here.
        Configuration.Instance.Time.InitGameTime = System.DateTime.Now;


        BxWrapper.Instance.Init();
        BxWrapper.Instance.OnLoaded(LoadGame);
    }

    void LoadGame()
    {
        StartCoroutine(iLoadGame());
    }

    IEnumerator iLoadGame()
    {
        //wait first frame
        yield return null;

        Configuration.Instance.AddSession();

        AlbeTix.IxviRo.CrossPromotion.CrossPromotionManager.GetInstance().SetAds(BxWrapper.Instance.GetCrossPromotionString());

        

        // LoadAssets creates the persistent music source and then runs this callback at once, so
        // SoundManager is initialized in this same frame.
        PrefabsList.Instance.LoadAssets(delegate ()
        {
            SoundManager.Instance.Init();
        });

        JPAnalyticsController.Instance.Init();
        
        GooglePlayServicesHandler.Instance.Init();
        GooglePlayServicesCloud.Instance.Init();
        FacebookManagerRTTM.Instance.Init();

        // The flag is cleared only by Firebase's ready callback, and the loop polls it once per
        // frame. CheckSegmentID and CheckNotification below both use FirebaseManager, so they must
        // come after this wait.
        _wait = true;
        FirebaseManager.Instance.Init(()=> { _wait = false; });
        while (_wait == true) yield return null;

        CheckSegmentID();

        CheckNotification();

        NotificationSchedduler.Instance.Init();

        Configuration.Instance.Pushiap.InitStarterPacks();


        // GetGamesPlayed() > 1 means two or more games, so from then on every launch marks the
        // first play mode as played.
        if (Configuration.Instance.GameMode.GetGamesPlayed() > 1) {
            Configuration.Instance.GameMode.SetFirstPlayModePlayed();
        }

        GuiManager.Instance.SetSelections();

        // The boot continues only through callbacks: the menu load starts once login and the stats
        // request have both reported back. Neither the login result nor the stats value is used.
        LoginGPS(delegate (bool success) {
            Debug.Log("LoginGPS finished");
            GetPlayerStatType(delegate() {
                StartCoroutine(iLoadMainMenu());
            });
        });
    }

    void CheckNotification()
    {
        string notificationType = FirebaseManager.Instance.Messaging.GetOpenedFromNotification("NotificationType");

        // Both null and empty count as a launch without a notification.
        if (notificationType != null && notificationType != string.Empty)
        {
            FirebaseManager.Instance.Analytics.SendEvent("OpenFromNotification", "NotificationId", notificationType);

            if (FacebookManagerRTTM.Instance.isPlayerLogged == true)
            {
                SetFirstGui(notificationType);
            }
            else
            {
                // When not logged in, the Facebook login runs first, and the first GUI is set only
                // if that login succeeds.
                FacebookManagerRTTM.Instance.Login(callback =>
                {
                    if (FacebookManagerRTTM.Instance.isPlayerLogged == true)
                    {
                        SetFirstGui(notificationType);
                    }
                });
            }
        }
    }

    public void LoginGPS(GooglePlayServicesHandler.LoginDelegate callback)
    {
        if (!Configuration.Instance.Gps.getGPSLoginCanceled())
        {
            GooglePlayServicesHandler.Instance.Login(callback);
        }
        else
        {
            // A previously cancelled login is skipped and reported as successful, so the boot
            // chain still continues.
            callback.Invoke(true);
        }
    }

    void GetPlayerStatType(System.Action callback)
    {
        GooglePlayServicesHandler.Instance.PlayerStats.GetPlayerStatType(p =>
        {
            callback.Invoke();
        });
    }

    IEnumerator iLoadMainMenu()
    {
        string scene = eScenes.SceneMenu.ToString();

        Debug.Log("iLoadMainMenu");
        _loadSceneOperation = SceneManager.LoadSceneAsync(scene);
        // While activation is disabled, Unity holds progress at 0.9. The loop therefore ends when
        // loading is done but the scene has not yet switched.
        _loadSceneOperation.allowSceneActivation = false;

        while (_loadSceneOperation.progress < 0.9f)
        {
            yield return null;
        }

        //wait one frame before activating the loaded scene
        yield return null;

        _loadSceneOperation.allowSceneActivation = true;

        // Called in the same frame that activation is allowed, before the menu scene has taken
        // over.
        Configuration.Instance.InitAdsEnabled();
    }

    void SetFirstGui(string notificationType)
    {
        // Only these two types redirect the first screen; any other type leaves FirstGui
        // unchanged.
        if (notificationType == "NotificationChallenged" ||
                    notificationType == "NotificationChallengeFinished")
        {
            GuiManager.Instance.FirstGui = "UiChallenge";
        }
    }

    public void CheckSegmentID()
    {
        string segmentID = BxWrapper.Instance.GetStringProperty("experiment_id", "default");

        string lastSegmentID = UnityEngine.PlayerPrefs.GetString("last_experiment_id", "not_set");

        // Runs only when the remote experiment id differs from the stored one. For example, on a
        // fresh install with remote id "B", "B" is compared with "not_set". If the tutorial is
        // still at eMenuPlay and no bike is bought, the test stays active, "SegmentId_B" is sent
        // and "B" is stored.
        if(segmentID != lastSegmentID)
        {
            bool alreadyChecked = UnityEngine.PlayerPrefs.GetInt("segment_id_checked", 0) == 1;

            bool hasCompleteIntroOrBoughtABike = Configuration.Instance.GetTutorialState() != MenuTutorial.eTutorialState.eMenuPlay || MyStore.Instance.GetAnyBikeBought();

            bool ab_test_active = PlayerPrefs.GetInt("test_ab_active",1) == 1;

            // On the very first check, a player already past the intro or owning a bike is taken
            // out of the A/B test. test_ab_active is stored as 0, and nothing here sets it back to
            // 1.
            if (alreadyChecked == false && hasCompleteIntroOrBoughtABike)
            {
                UnityEngine.PlayerPrefs.SetInt("test_ab_active", 0);
                ab_test_active = false;
            }

            UnityEngine.PlayerPrefs.SetInt("segment_id_checked", 1);

            
            if (ab_test_active == false)
            {
                segmentID = "default_old";
            }

            FirebaseManager.Instance.Analytics.SendEvent("SegmentId_" + segmentID);
            if (Main.Instance.DebugTools == true)
            {
                UnityEngine.Debug.Log("SendEvent Segment ID " + segmentID);
            }

            UnityEngine.PlayerPrefs.SetString("last_experiment_id", segmentID);
        }
    }
}
