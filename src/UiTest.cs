/*
 * Debug panel whose buttons each fire one isolated action against the game's singletons. Those
 * actions cover Google Play stats and achievements, game messages, store coins, local
 * notifications, Facebook login and sharing, the GDPR flag, Crashlytics, ghost bike recording and
 * traffic seeds. Most handlers call straight through, but a few come in pairs: a setter stores
 * text from an input field (_questEvent, _questEventScore, _userRequestId) that a later button
 * reads. Results of asynchronous calls are appended to _textDebug. Start shows the saved traffic
 * seed and turns ghost recording off, and SetRecordGhostBike turns it back on before loading the
 * race scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.IO;
using Facebook.Unity;
using Firebase.DynamicLinks;
using Fabric.Crashlytics;

public class UiTest : UnityEngine.MonoBehaviour
{
    [SerializeField]
    private GameObject _LOG;
    
    [SerializeField]
    private UnityEngine.UI.Text _textDebug;

    [SerializeField]
    private UnityEngine.UI.Text _textPlayerName;

    [SerializeField]
    private UnityEngine.UI.Text _textPlayerCountry;

    [SerializeField]
    private UnityEngine.UI.Text _textFlagTest;

    [SerializeField]
    private UnityEngine.UI.Image _imageFlag;

    private const int HOUR = 3600000;

    private string _questEvent;

    private int _questEventScore;

    private string _userRequestId;

    [SerializeField]
    private Image _userPicture;

    protected void Start()
    {
        // Reads the seed stored under _trafficSeed, or 0 if none has been saved, only to display
        // it.
        ShowTrafficSeed(PlayerPrefs.GetInt("_trafficSeed", 0));
        // Ghost recording and saving stay off while this panel is in use, unless
        // SetRecordGhostBike turns them back on.
        Main.Instance.GhostBikeManager.RecordGhostBike = false;
        Main.Instance.GhostBikeManager.SaveGhostFile = false;
    }

    public void testChangePlayerStat()
    {
        GooglePlayServicesHandler.Instance.PlayerStats.GetPlayerStatType(changePlayerStatCallback);
    }

    /// <summary>
    /// Advances the stored stat one step through a fixed cycle: uncategorized goes to noSpender,
    /// then lowNPSpenders, highNPSpenders and churner, and churner wraps back to noSpender. For
    /// example, a player reported as lowNPSpenders is set to highNPSpenders. Any other value sets
    /// nothing and leaves log empty, so only a blank line is appended.
    /// </summary>
    private void changePlayerStatCallback(ePlayerStatType pValue)
    {
        string log = string.Empty;
        switch (pValue)
        {
            case ePlayerStatType.uncategorized:
                GooglePlayServicesHandler.Instance.PlayerStats.SetPlayerStatType(ePlayerStatType.noSpender);
                log = "ePlayerStatType.noSpender";
                break;
            case ePlayerStatType.noSpender:
                GooglePlayServicesHandler.Instance.PlayerStats.SetPlayerStatType(ePlayerStatType.lowNPSpenders);
                log = "ePlayerStatType.lowNPSpenders";
                break;
            case ePlayerStatType.lowNPSpenders:
                GooglePlayServicesHandler.Instance.PlayerStats.SetPlayerStatType(ePlayerStatType.highNPSpenders);
                log = "ePlayerStatType.highNPSpenders";
                break;
            case ePlayerStatType.highNPSpenders:
                GooglePlayServicesHandler.Instance.PlayerStats.SetPlayerStatType(ePlayerStatType.churner);
                log = "ePlayerStatType.churner";
                break;
            case ePlayerStatType.churner:
                GooglePlayServicesHandler.Instance.PlayerStats.SetPlayerStatType(ePlayerStatType.noSpender);
                log = "ePlayerStatType.noSpender";
                break;
        }
        UnityEngine.Debug.Log(log);
        _textDebug.text += ("\n " + log);
    }
    
    public void testQuestsGoogle()
    {
    }

    public void testAchievementsGoogle()
    {
        GooglePlayServicesHandler.Instance.Achievements.ShowAchievements();
    }

    public void testgLeaderboardGoogle()
    {
        GooglePlayServicesHandler.Instance.Achievements.ShowLeaderboard();
    }
    
    public void test5km()
    {
        // Broadcasts 5000 as the distancemts payload so distance listeners react without any
        // driving.
        GameMessenger.Broadcast(GameMessageType.distancemts, 5000);
    }

    public void testCheckpoint()
    {
        // Both the day and night checkpoint messages are sent, so listeners of either one react.
        GameMessenger.Broadcast(GameMessageType.checkpoint);
        GameMessenger.Broadcast(GameMessageType.nightcheckpoint);
    }

    public void testCoins()
    {
        MyStore.Instance.GiveCoins(1000000, eCurrency.coin1);
    }
    
    public void testPush()
    {
        // Prepares what the push IAP popup reads: the next push time is set to now, the starter
        // pack time to ten days ahead, and one more game is counted in this session. UiPushIap is
        // then opened directly with PackRewarded.
        PlayerPrefs.SetString("NextPushIapTime", Configuration.Instance.Time.Serialize(DateTime.Now));
        PlayerPrefs.SetString("NextStarterPackTime", Configuration.Instance.Time.Serialize(DateTime.Now.AddDays(10)));
        Configuration.Instance.GameMode.GamesPlayedInSession ++;
        GuiManager.Instance.AddGui("UiPushIap").GetComponent<UiPushIap>().SetPack(eStoreId.PackRewarded, null, true);
    }

    public void setStarsRate(bool pValue)
    {
        if (pValue)
        {
            PlayerPrefs.SetInt("RateConEstrellas", 1);
        }
        else
        {
            PlayerPrefs.SetInt("RateConEstrellas", 0);
        }
        UnityEngine.Debug.Log("Rate con estrellas: " + pValue);
    }
    
    public void Close()
    {
        Destroy(this.gameObject);
    }

    public void AddNotInactivity()
    {
        // The delay 48 * 60 * 60 * 1000 is 172,800,000 ms, which is 48 hours. The notification is
        // keyed by NotificationInactivity, the same key DelNotInactivity uses to remove it.
        NotificationsAdapter.GetInstance().updateNotification("NotificationInactivity", Language.LanguageSettings.GetString("notificationTitleInactivity"), Language.LanguageSettings.GetString("notificationMessageInactivity"), string.Empty, false, 48 * 60 * 60 * 1000, 2, 0, 0, "ico_inactivity_notification", string.Empty, null, 11184810);
    }

    public void DelNotInactivity()
    {
        NotificationsAdapter.GetInstance().removeNotification("NotificationInactivity");
    }

    public void AddNotStarterPack()
    {
        // Uses the same key pattern as the inactivity notification. The value 24 is formatted into
        // the localized message, and the delay is 24 hours in milliseconds (86,400,000). The fifth
        // argument is true here but false for inactivity.
        NotificationsAdapter.GetInstance().updateNotification("NotificationStarterPack", Language.LanguageSettings.GetString("notificationTitleStarterPack"), string.Format(Language.LanguageSettings.GetString("notificationMessageStarterPack"), 24), string.Empty, true, 24 * 60 * 60 * 1000, 2, 0, 0, "ico_inactivity_notification", string.Empty, null, 11184810);
    }

    public void DelNotStarterPack()
    {
        NotificationsAdapter.GetInstance().removeNotification("NotificationStarterPack");
    }

    public void ShowDailyGift()
    {
        DailyGiftManager.Instance.ShowUIAndGiveGift();
    }

    public void ShowLog()
    {
        _LOG.SetActive(!_LOG.activeSelf);
    }

    public void setQuestEventString(string pValue)
    {
        _questEvent = pValue;
    }

    public void setQuestScoreValue(string pValue)
    {
        // int.Parse throws on empty or non-numeric text, so the input field must hold a whole
        // number before this is called.
        _questEventScore = int.Parse(pValue);
    }
    
    public void IncrementEventQuest()
    {
        // Uses whatever the two setters last stored; before they run, the event name is null and
        // the score is 0.
        BxQuestManager.Instance.IncrementEvent(_questEvent, _questEventScore);
    }
    
    public void FBLogin()
    {
        // After login, the returned user id is logged and then used to fetch the name, which
        // arrives in a second, nested callback.
        FacebookManagerRTTM.Instance.Login(delegate(ILoginResult result)
        {
            _textDebug.text += "\nFacebook Login UserId: " + result.AccessToken.UserId;

            // Get name
            FacebookManagerRTTM.Instance.GetUserName(result.AccessToken.UserId, delegate(string name)
                {
                    _textDebug.text += "\nName: " + name;
                }
            );
        });
    }
    
    public void FBLogout()
    {
        FacebookManagerRTTM.Instance.LogOut();
    }

    public void FBGetFriends()
    {
        FacebookManagerRTTM.Instance.GetUserFriendsData(delegate(IList<RTTMUserData> result)
            {
                // Adds one debug line per friend id; an empty list adds nothing.
                foreach (RTTMUserData rTTMUserData in result)
                {
                    _textDebug.text += "\n Amigo: " + rTTMUserData.userId;
                }
            }
        );
    }

    public void setPlayerRequestId(string pValue)
    {
        _userRequestId = pValue;
    }
    
    public void FacebookInvite()
    {
        // Sends to the id stored by setPlayerRequestId; the result callback is empty, so nothing
        // is shown.
        FacebookManagerRTTM.Instance.SendRequest(_userRequestId, "mensaje de test", delegate(IGraphResult result)
        {
        });
    }

    public void FacebookGetRequests()
    {
        FacebookManagerRTTM.Instance.GetFriendsRequests();
    }

    public void FacebookShare()
    {
        _textDebug.text += "\nShareando....";

        FacebookManagerRTTM.Instance.Share("RTTM2", "Juga este juego de motos", delegate(IShareResult result)
        {
            _textDebug.text += "\nShared! " + result.PostId;
        });
    }
    
    public void FacebookSendRequest()
    {
        FacebookManagerRTTM.Instance.SendRequest();
    }

    public void SetPlayerCountry()
    {
        PlayerPrefs.SetString("testCountryCode", _textPlayerCountry.text);
    }

    public void SetTestFlag()
    {
        // The flag is looked up from _textFlagTest, while the saved test country comes from
        // _textPlayerCountry, so the two can differ.
        Sprite _spriteFlag = PrefabsList.Instance.GetCountryFlag(_textFlagTest.text);
        _imageFlag.sprite = _spriteFlag;
        PlayerPrefs.SetString("testCountryCode", _textPlayerCountry.text);
    }

    public void GoChallenge()
    {
        GuiManager.Instance.ChangeGui("UiChallenge");
    }

    public void goDynamicLink()
    {
        Debug.Log(Language.LanguageSettings.GetStringByLanguage("txtLoginToGetReward", SystemLanguage.Spanish));
    }

    public void getUserPicture()
    {
        // The picture stays hidden until the callback arrives, then is shown with the received
        // texture assigned to its default material.
        _userPicture.gameObject.SetActive(false);
        FacebookManagerRTTM.Instance.GetUserPicture(_userRequestId, delegate(Texture2D result)
          {
            Debug.Log("GetUserPicture: " + _userRequestId);
            _userPicture.gameObject.SetActive(true);
            _userPicture.defaultMaterial.mainTexture = result;
          }
        );
    }

    public void DeleteSavedGames()
    {
        Main.Instance.SavedGames.DeleteSavedGames();
    }

    public void ShouldConsent()
    {
        // Flips the debug consent flag and shows the new value; GameObject.Find only locates an
        // active object named TextConsent.
        Main.Instance.DebugGDPR_isConsentAccepted = !Main.Instance.DebugGDPR_isConsentAccepted;
		GameObject.Find("TextConsent").GetComponent<Text>().text = "GDPRConsentAccepted " + (Main.Instance.DebugGDPR_isConsentAccepted);
    }

    public void ResetPlayerData()
    {
        // Clears every PlayerPrefs key, including the traffic seed and test country, then quits;
        // Application.Quit has no effect in the editor.
        PlayerPrefs.DeleteAll();
        Application.Quit();
    }

    public void SetCrashlyticsCrash()
    {
        Debug.Log("SetCrashlyticsCrash");
        Crashlytics.Crash();
    }

    public void SetCrashlyticsThrowNonFatal()
    {
        Debug.Log("SetCrashlyticsThrowNonFatal");
        Crashlytics.ThrowNonFatal();
    }

    public void setDailyGiftNextDate()
    {
    }

    public void SetRecordGhostBike()
    {
        // Turns ghost recording and saving on, forces a non-story RaceIA race and loads the
        // in-game scene, so the next race is recorded.
        Main.Instance.GhostBikeManager.RecordGhostBike = true;
        Main.Instance.GhostBikeManager.SaveGhostFile = true;
        Configuration.Instance.GameMode.SetStoryMode(false);
        Configuration.Instance.GameMode.setGameMode(eGameMode.Race);
        Configuration.Instance.GameMode.setRaceMode(eRaceMode.RaceIA);
        GuiManager.Instance.LoadScene(eScenes.SceneInGame);
    }
    
    public void SetTrafficSeedP()
    {
        // SetNextTrafficsSeed is called with true here and with false in SetTrafficSeedN; the seed
        // it returns is displayed.
        ShowTrafficSeed(Configuration.Instance.GameMode.SetNextTrafficsSeed(true));
    }
    
    public void SetTrafficSeedN()
    {
        ShowTrafficSeed(Configuration.Instance.GameMode.SetNextTrafficsSeed(false));
    }
    
    private void ShowTrafficSeed(int seed)
    {
        // Writes into the object named TextIDGhostFile, which must exist and be active in the
        // scene.
        GameObject.Find("TextIDGhostFile").GetComponent<Text>().text = "SEED " + seed;
    }
    
    private void SaveFile(string name, string data)
    {
        // Create the file.
        string path = Application.dataPath + "/SavedGames/GhostFiles/";
        // The GhostFiles directory under Application.dataPath must already exist, because neither
        // File.Create nor File.WriteAllText creates folders. An existing file with the same name
        // is replaced.
        FileStream fs = File.Create(path + name);
        fs.Close();
    
        // Update file
        File.WriteAllText(path + name, data);
    }
}
