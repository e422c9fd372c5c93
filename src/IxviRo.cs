/*
 * Singleton bridge from Unity to static methods of an Android Java class, covering ads, banners,
 * rewards, notifications, daily rewards, leaderboards, achievements, remote properties, language
 * and consent. The first instance to Awake keeps the slot and creates the bridge; later copies
 * destroy their GameObject. The load, win, lose and exit ad calls are gated by a random roll
 * against the ad frequency; when the roll skips the ad, listeners get the matching closed
 * notification at once. The string-taking private methods OnPromptResult, OnGetCoinsAdClosed and
 * onAdRewardedClosedResult are never called from this class; they turn replies into stored
 * callbacks or listener events.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Xml;
using System.Security.Cryptography;

/// <summary>
/// IxviRo class declares plugin integration. The core of the IxviRo SDK for Unity.
/// </summary>
public class IxviRo : MonoBehaviour
{

    #region fields
#pragma warning disable 0414
    private string _xmlFolder = string.Empty;
#pragma warning restore 0414
    /// <summary>
    /// Initialize overwrites this with an empty string.
    /// </summary>
    private string _defaultLanguage = "es";
    private static IxviRo s_instance;
    private const string XML_RESOURCES_PATH = "/Plugins/Android/BxResources/res/";
    private const string XML_FILENAME = "string.xml";
    private XmlDocument _xmlDocument;
    private string _data = string.Empty;

    [SerializeField]
    private bool m_debug;
    /// <summary>
    /// Only one pending prompt callback and one pending get-coins callback are kept; a new request
    /// replaces the old one.
    /// </summary>
    private Action<bool> m_promptCallback;
    private Action<bool> m_getCoinsAdClosedCallback;
    /// <summary>
    /// With the default of 1, every gated ad call passes, since the roll never exceeds 1.
    /// </summary>
    private float m_adFrecuency = 1f;
    private List<IBXListener> _bxListeners;

    #endregion


    #region static methods

    /// <summary>
    /// Gets the single instance needed of IxviRo component
    /// 
    /// Use this instance in your code to call any availiable method in the SDK
    /// 
    /// There is no need to call any constructor and do not use new operator (forbidden!)
    /// 
    /// </summary>
    /// <returns>The instance of IxviRo component</returns>
    public static IxviRo GetInstance()
    {
        // Null until some instance has run Awake.
        return s_instance;
    }
    #endregion static methods

    #region public methods

    /// <summary>
    /// Gets or sets a value indicating whether or not the debug mode is enabled
    /// BE SURE debug mode is disabled before released your game to public
    /// </summary>
    /// <value><c>true</c> if debug; otherwise, <c>false</c>.</value>
    public bool Debugging
    {
        get
        {
            return m_debug;
        }

        set
        {
            m_debug = value;
        }
    }

    /// <summary>
    /// Awake method from Behaviour
    /// </summary>
    void Awake()
    {
        if (s_instance == null)
        {
            // Singleton pattern definition
            s_instance = this;
            Initialize();
        }
        else
        {
            // Destroys the whole GameObject, not just this component, so anything else on a
            // duplicate object is removed too.
            Destroy(this.gameObject);
        }
    }

    void Initialize()
    {
        _bxListeners = new List<IBXListener>();
        _defaultLanguage = string.Empty;
        _xmlFolder = string.Empty;
        _data = string.Empty;
        _xmlDocument = null;
        _crossPromotionInitialized = false;

        // Every method that uses this field relies on Awake having run Initialize on this
        // instance.
        ixviRo = new AndroidJavaClass("com.bridadex.IxviRo");
    }

    AndroidJavaObject ixviRo;

    /// <summary>
    /// A local flag only; nothing here passes it to the Java side.
    /// </summary>
    [SerializeField]
    private bool isBannerShowAvailable = true;

    /// <summary>
    /// Start method from Behaviour
    /// </summary>
    void Start()
    {
        // Tried once at startup; onAdsServerRequestCompleted retries it later.
        InitCrossPromotion();
    }

    #region functions

    public void OnLoaded()
    {

        // When the roll skips the ad, listeners are told the load ad closed, so game flow
        // continues as if it had been shown.
        if (ShouldAdBeShownByFrecuency())
        {
            ixviRo.CallStatic("OnLoaded");
        }
        else
        {
            if (Debugging)
            {
                Debug.Log("IxviRo.OnLoaded().AdSkipped");
            }
            onAdLoadClosedResult();
        }
    }
	
    public void EnterGame()
    {
        ixviRo.CallStatic("EnterInGame");
    }
    public void ExitGame()
    {
        ixviRo.CallStatic("ExitInGame");
    }

    public void ShowNativeAd()
    {
        ixviRo.CallStatic("ShowNativeAd");
    }

    public void HideNativeAd()
    {
        ixviRo.CallStatic("HideNativeAd");
    }


    public bool IsBannerShowAvailable
    {
        get
        {
            return isBannerShowAvailable;
        }
        set
        {
            isBannerShowAvailable = value;
        }
    }


    public bool IsBannerShowing()
    {
        return ixviRo.CallStatic<bool>("IsBannerShowing");
    }


    public void SetBannerPosition(int position)
    {
        ixviRo.CallStatic("SetBannerPosition", new object[] { position });
    }

    public void OnWin()
    {
        if (ShouldAdBeShownByFrecuency())
        {
            // The Java call takes two fixed integer arguments, 1 and 1.
            ixviRo.CallStatic("OnWin", new object[] { 1, 1 });
        }
        else
        {
            if (Debugging)
            {
                Debug.Log("IxviRo.OnWin().AdSkipped");
            }
            onAdWinClosedResult();
        }
    }

    public void OnLose()
    {
        if (ShouldAdBeShownByFrecuency())
        {
            Debug.Log("IxviRo.OnLose()");
            // The lose event goes to the Java method named OnDie.
            ixviRo.CallStatic("OnDie", new object[] { 1, 1 });
        }
        else
        {
            if (Debugging)
            {
                Debug.Log("IxviRo.OnLose().Skipped");
            }
            onAdLoseClosedResult();
        }
    }

    /// <summary>
    /// Unlike the parameterless overload, this skips the frequency roll and the listener notice and
    /// always calls the Java side, with a third flag.
    /// </summary>
    public void OnLose(bool onInGameExit)
    {
        Debug.Log("IxviRo.OnLose()");
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject applicationContext = currentActivity.Call<AndroidJavaObject>("getApplicationContext");
        ixviRo.CallStatic("OnDie", new object[] {1, 1, onInGameExit});
    }

    public void OnCustomEvent()
    {
        ixviRo.CallStatic("OnCustomEvent");
    }

    public void OnMoreGames()
    {
        ixviRo.CallStatic("OnMoreGames");
    }

    public void OnApplicationExit()
    {
        if (ShouldAdBeShownByFrecuency())
        {
            ixviRo.CallStatic("OnApplicationExit");
        }
        else
        {
            if (Debugging)
            {
                Debug.Log("IxviRo.OnApplicationExit().AdSkipped");
            }
            onAdExitClosedResult();
        }
    }

    public void OnPurchaseCompleted()
    {
        // Turns ads off on the Java side after a purchase; IsAdsEnabled reads the same state back.
        ixviRo.CallStatic("SetAdsEnabled", new object[] { false });
    }

    public bool IsAdsEnabled()
    {
        bool enabled = true;

        // The initial true is always overwritten by the Java result.
        enabled = ixviRo.CallStatic<bool>("IsAdsEnabled");

        return enabled;
    }

    [SerializeField]
    private bool _IsGetCoinsAvailable = true;

    public bool IsGetCoinsAvailable()
    {
        return ixviRo.CallStatic<bool>("IsGetCoinsAvailable");
    }

    public void GetCoinsPressed(Action<bool> callback)
    {
        m_getCoinsAdClosedCallback = callback;

        ixviRo.CallStatic("ShowGetCoinsAd");
    }

    void OnGetCoinsAdClosed(string param)
    {
        if (m_getCoinsAdClosedCallback != null)
        {
            // bool.Parse accepts only "true" or "false" (case-insensitive, whitespace trimmed) and
            // throws FormatException on anything else.
            m_getCoinsAdClosedCallback(bool.Parse(param));
        }
    }

    public void SetAdReward(int reward)
    {
        ixviRo.CallStatic("SetAdReward", new object[] { reward });
    }

    [SerializeField]
    private bool _isRewardAdAvailableToShow = true;

    public bool IsRewardedAdAvailableToShow()
    {
        return ixviRo.CallStatic<bool>("IsRewardedAdAvailableToShow");
    }

    public void ShowRewardedAd(string action)
    {
        ixviRo.CallStatic("ShowRewardedAd", new object[] { action });
    }

    public bool IsAdRewardAvailable()
    {
        return ixviRo.CallStatic<bool>("IsAdRewardAvailable");
    }

    public int GetAdReward()
    {
        int res = -1;

        // The -1 default is always overwritten by the Java result.
        res = ixviRo.CallStatic<int>("GetAdReward");
        return res;
    }

    public void SetAdsEnabled(bool enabled)
    {
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject applicationContext = currentActivity.Call<AndroidJavaObject>("getApplicationContext");
        ixviRo.CallStatic("SetAdsEnabled", new object[] { enabled });
    }

    public void SaveScreen(string screen)
    {
        ixviRo.CallStatic("SaveScreen", new object[] { screen });
    }

    ///TRACKING
    public void SaveEvent(string category, string action, string label, long value)
    {
        ixviRo.CallStatic("SaveEvent", new object[] { category, action, label, value });
    }

    public void SaveCustomDimension(int dimension, string dimensionvalue)
    {
        ixviRo.CallStatic("SaveCustomDimension", new object[] { dimension, dimensionvalue });
    }

    public void SaveCustomDimension(string screen, int dimension, string dimensionvalue)
    {
        ixviRo.CallStatic("SaveCustomDimension", new object[] { screen, dimension, dimensionvalue });
    }

    public void Rate(string url)
    {
        Application.OpenURL(url);
    }

    public int IsRateAvailable()
    {
        int res = 1;

        // Returns an int rather than a bool; the 1 default is always overwritten.
        res = ixviRo.CallStatic<int>("IsRateAvailable");
        return res;
    }

    public void HasRated()
    {
        ixviRo.CallStatic("HasRated");
    }

    public bool ShowRate()
    {
        // Always returns true without asking the Java side.
        return true;
    }

    public void SendFeedback()
    {
        ixviRo.CallStatic("SendFeedback");
    }

    public void Share(string subject, string message)
    {
        // The shared link comes from the remote string property market_url, with the fixed store
        // link as fallback.
        ixviRo.CallStatic("Share", new object[] { subject, message, GetInstance().GetStringProperty("market_url", "https://play.google.com/store/apps/details?id=com.example.snake3d") });
    }

    public void ShowGooglePlus()
    {
        ixviRo.CallStatic("ShowGooglePlusOne");
    }

    public void HideGooglePlus()
    {
        ixviRo.CallStatic("HideGooglePlusOne");
    }

    public void GPGLogin()
    {

    }

    public bool IsGPGAuthenticated()
    {
        // Always false; GPGLogin does nothing.
        return false;
    }


    /// <summary>
    /// Holds the raw ad line from the Java side; it stays empty until a fetch returns text.
    /// </summary>
    public string _crossPromotionString = string.Empty;
    private bool _crossPromotionInitialized = false;

    private void InitCrossPromotion()
    {
        // Retried on each call until it succeeds. Only a non-empty reply sets the flag; a null
        // reply also differs from string.Empty and counts as success.
        if (!_crossPromotionInitialized)
        {

            // Uses a fresh local bridge object rather than the field.
            AndroidJavaObject ixviRo = new AndroidJavaClass("com.bridadex.IxviRo");
            _crossPromotionString = ixviRo.CallStatic<String>("GetCrossPromotionAds");


            if (_crossPromotionString != string.Empty)
            {
                Debug.Log("IxviRo - Setting crossPromotionAds with line: " + _crossPromotionString);
                _crossPromotionInitialized = true;
            }
        }
    }



    public void SetGameNotification(string title, string description, int time, int priority, int repeats, string iconName)
    {
        ixviRo.CallStatic("AddGameNotification", new object[] { title, description, time, priority, repeats, iconName });
    }

    public void SetGameNotification(string title, string description, int time, int priority)
    {
        // Adds a notification with 0 repeats and an empty icon name.
        ixviRo.CallStatic("AddGameNotification", new object[] { title, description, time, priority, 0, string.Empty });
    }

    public void SetGameNotificationActive(bool aActive)
    {
        ixviRo.CallStatic("SetGameNotificationActive", new object[] { aActive });

    }

    public void ClearGameNotifications()
    {
        ixviRo.CallStatic("ClearGameNotifications");

    }

    public void DailyRewardInit(bool aNotificate)
    {
        ixviRo.CallStatic("DailyRewardInit", new object[] { aNotificate });
    }

    public bool IsDailyRewardAvailable()
    {
        return ixviRo.CallStatic<bool>("IsDailyRewardAvailable");
    }

    public string GetDailyRewardId()
    {
        string res = string.Empty;
        res = ixviRo.CallStatic<string>("GetDailyRewardId");
        return res;
    }

    public int GetDailyRewardValue()
    {
        int res = -1;
        res = ixviRo.CallStatic<int>("GetDailyRewardValue");
        return res;
    }

    public string GetDailyRewardTitle()
    {
        string res = string.Empty;
        res = ixviRo.CallStatic<string>("GetDailyRewardTitle");
        return res;
    }

    public string GetDailyRewardDescription()
    {
        string res = string.Empty;
        res = ixviRo.CallStatic<string>("GetDailyRewardDescription");
        return res;
    }


    [SerializeField]
    private bool _IsDailyRewardAvailable = true;

    [SerializeField]
    private string _DailyRewardId = "dia3";


    public void ShowCustomAd()
    {
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject applicationContext = currentActivity.Call<AndroidJavaObject>("getApplicationContext");
        ixviRo.CallStatic("showCustomAd", new object[] { 0 });
    }

    public bool CanShowCustomAd()
    {
        bool res = false;

        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject applicationContext = currentActivity.Call<AndroidJavaObject>("getApplicationContext");
        res = ixviRo.CallStatic<bool>("isCustomAdAvailable");
        Debug.Log("Return value on CanShowNativeAdFacebook: " + res);
        return res;

    }

    public void HideCustomAd()
    {
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject applicationContext = currentActivity.Call<AndroidJavaObject>("getApplicationContext");
        ixviRo.CallStatic("hideNativeAd");
    }

    public string GetLanguageValue(string property, string langId, string defaultValue)
    {
        // Ignores its arguments and always returns an empty string.
        return string.Empty;
    }

    public string GetLanguageValue(string property)
    {
        string res = string.Empty;

        // Always sends "-" as the second argument.
        res = ixviRo.CallStatic<string>("getBXvalues", new object[] { property, "-" });

        return res;
    }

    public string GetApplicationLanguage()
    {
        string res = string.Empty;

        res = ixviRo.CallStatic<string>("Getapplicationlanguage");

        return res;
    }

    public void SetApplicationLanguage(string aLanguage)
    {
        ixviRo.CallStatic("Setapplicationlanguage", new object[] { aLanguage });
    }

    /// <summary>
    /// Shows a lead board view component from google play games
    /// </summary>
    /// <param name="id">A valid leadBoard id from the game.</param>
    public void GPGShowLeaderboard(string id)
    {
        ixviRo.CallStatic("ShowLeaderboard", new object[] { id });
    }

    /// <summary>
    ///  Shows all the leadBoard view from google play games services 
    /// </summary>
    public void GPGShowLeaderboards()
    {
        ixviRo.CallStatic("ShowLeaderboards");
    }

    /// <summary>
    ///  Submits a value (score) to the specified leadBoard view from google play games services
    /// </summary>
    /// <param name="score">A positive number.</param>
    /// <param name="id">A valid leadBoard id from the game.</param>
    public void GPGReportScore(long score, string id)
    {
        // Java receives the id first and the score second, the reverse of this method's
        // parameters.
        ixviRo.CallStatic("SubmitScore", new object[] { id, score });
    }

    /// <summary>
    /// Shows the achievements view from google play games services
    /// </summary>
    public void GPShowAchievements()
    {
        ixviRo.CallStatic("ShowAchievements");
    }

    /// <summary>
    /// Unlocks an achievement in google play games services
    /// </summary>
    /// <param name="aAchievementId">A valid achievement id, defined in the game.</param>
    public void GPUnlockAchievement(string aAchievementId)
    {
        ixviRo.CallStatic("UnlockAchievement", new object[] { aAchievementId });
    }

    /// <summary>
    /// Unlocks an incremental achievement in google play games services
    /// </summary>
    /// <param name="aAchievementId">A valid achievement id, defined in the game.</param>
    public void GPUnlockIncrementalAchievement(string aAchievementId, int aIncrement)
    {
        ixviRo.CallStatic("UnlockIncrementalAchievement", new object[] { aAchievementId, aIncrement });
    }

    public string GetStringProperty(string property, string defaultValue)
    {
        string res = defaultValue;

        res = ixviRo.CallStatic<string>("GetStringProperty", new object[] { property, defaultValue });

        return res;
    }

    public int GetIntProperty(string property, int defaultValue)
    {
        int res = defaultValue;

        res = ixviRo.CallStatic<int>("GetIntProperty", new object[] { property, defaultValue });
        return res;
    }

    public void Prompt(string title, string msg, Action<bool> callback)
    {
        m_promptCallback = callback;
        // Passes "IxviRo" and the name of OnPromptResult below as the reply target; the callback
        // fires only if a reply reaches that method.
        ixviRo.CallStatic("ShowMsgWithCB", new object[] { title, msg, "IxviRo", "OnPromptResult" });
    }

    void OnPromptResult(string param)//param true if the player pressed "OK", false otherwise
    {
        if (m_promptCallback != null)
        {
            m_promptCallback(bool.Parse(param));
        }
    }

    #endregion

    #endregion

    #region Communication with other scripts

    public void AddListener(IBXListener aListener)
    {
        _bxListeners.Add(aListener);
    }

    public void RemoveListener(IBXListener aListener)
    {
        // Removes only the first match. The break is needed because changing the list and then
        // continuing the foreach would throw InvalidOperationException.
        foreach (IBXListener l in _bxListeners)
        {
            if (l == aListener)
            {
                _bxListeners.Remove(l);
                break;
            }
        }
    }

    public void RemoveAllListener()
    {
        _bxListeners.Clear();
    }
    void onAdLoadClosedResult()
    {
        // A listener must not add or remove listeners from inside these callbacks, because
        // changing the list during the foreach throws.
        foreach (IBXListener l in _bxListeners)
        {
            l.onAdLoadClosed();
        }
    }
    void onAdWinClosedResult()
    {
        foreach (IBXListener l in _bxListeners)
        {
            l.onAdWinClosed();
        }
    }
    void onAdLoseClosedResult()
    {
        foreach (IBXListener l in _bxListeners)
        {
            l.onAdLoseClosed();
        }
    }
    void onAdExitClosedResult()
    {
        foreach (IBXListener l in _bxListeners)
        {
            l.onAdExitClosed();
        }
    }

    #region RewardedAds

    [SerializeField]
    private bool m_rewardedCompleted;
    void onAdRewardedClosedResult(string data)
    {
        // Only the exact text "true" counts as completed; "True" yields false.
        m_rewardedCompleted = data.Equals("true");
        foreach (IBXListener l in _bxListeners)
        {
            l.onAdRewardedClosed(m_rewardedCompleted);
        }
    }

    #endregion

    void onAdsServerRequestCompleted()
    {
        // Retries cross-promotion setup, which succeeds only once the Java side returns a
        // non-empty line.
        InitCrossPromotion();
    }

    #endregion

    #region methods

    public void SetAdFrecuency(float frecuency)
    {
        if (m_debug)
        {
            Debug.Log(string.Format("IxviRo.SetAdFrecuency({0})", frecuency));
        }
        // Used as a probability: 0.3 lets about 30% of gated ad calls through, and any value of 1
        // or more lets all of them through.
        m_adFrecuency = frecuency;
    }

    /// <summary>
    /// Return true if an ad should be shown.
    /// </summary>
    /// <returns></returns>
    private bool ShouldAdBeShownByFrecuency()
    {
        float s = UnityEngine.Random.Range(0f, 1f);

        if (m_debug)
        {
            Debug.Log(string.Format("IxviRo.ShouldAdBeShownByFrecuency({0}, {1})", s, m_adFrecuency));
        }

        // A roll of 0.42 against a frequency of 0.5 shows the ad; against 0.4 it skips it.
        return (s <= m_adFrecuency);
    }

    public string GetCountry(string country)
    {
        if (m_debug)
        {
            Debug.Log("IxviRo.GetCountry()");
        }

        string res = country;//default ad campaign country
        // The argument is passed as the Java side's fallback, and the Java result is always what
        // is returned.
        res = ixviRo.CallStatic<string>("GetCountry", new object[] { country });

        return res;
    }

    public bool isConsentAccepted()
    {
        // Uses its own bridge object, so it does not depend on the field set in Initialize.
        AndroidJavaObject ixviRo = new AndroidJavaClass("com.bridadex.IxviRo");
        return ixviRo.CallStatic<bool>("isConsentAccepted");
    }

    public void saveConsentAccepted(bool valor)
    {
        AndroidJavaObject ixviRo = new AndroidJavaClass("com.bridadex.IxviRo");
        ixviRo.CallStatic("saveConsentAccepted", valor);
    }
    #endregion
}
