/*
 * Runs the main play menu. On Start it can reopen a debug gui, shows the active quest with the
 * least time left plus a count of active quests, starts a once-a-second poll that colours the
 * Google Play Games sign-in indicator, and then opens either a custom pack, a starter-pack offer
 * from a notification, or the daily gift. Navigation buttons clear _active and go through
 * animAndChangeGui, which plays the exit animation before changing gui; goPlay chooses between a
 * demo race, a tutorial prompt and bike or character selection. Escape opens the exit
 * confirmation, and Exit either quits or restores the menu.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GooglePlayGames.BasicApi.Quests;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace UnityEngine.UI.Extensions
{
    /// <summary>
    /// UI Play Menu Manager
    /// </summary>
    public class UiPlay : MonoBehaviour
    {
        [SerializeField]
        private GameObject _questContainer;

        [SerializeField]
        private GameObject _questCountContainer;

        [SerializeField]
        private Text _questText;

        [SerializeField]
        private Text _questCountText;

        [SerializeField]
        private Image _questIcon;

        [SerializeField]
        private Image _gpgConected;

        /// <summary>
        /// This holds the Google Play Games quest with the least time left, chosen in
        /// GetQuestCallback; its icon URL feeds DownloadImage.
        /// </summary>
        private global::GooglePlayGames.BasicApi.Quests.IQuest _lessTimeQuest;

        /// <summary>
        /// This holds the game quest with the least time left, chosen in showQuestCount;
        /// updateTimeString reads its expiration time.
        /// </summary>
        private global::Quest _lessQuestTime;

        /// <summary>
        /// This first holds the shortest remaining time found while scanning, and afterwards the
        /// live countdown written by updateTimeString.
        /// </summary>
        private TimeSpan _questTime;

        private int _questCount;

        /// <summary>
        /// This becomes true once at least one active quest is counted; it gates the quest display.
        /// </summary>
        private bool _initialized = false;

        private Animator _animator;

        /// <summary>
        /// This is cleared when a navigation or exit flow starts, so other buttons do nothing until
        /// Exit restores it.
        /// </summary>
        private bool _active = true;

        private void Start()
        {
            // With debug tools on, any existing UiTest is destroyed before one is added, so only
            // one instance remains.
            if (Main.Instance.DebugTools)
            {
                GuiManager.Instance.DestroyGui("UiTest");
                GuiManager.Instance.AddGui("UiTest");
            }
            // The quest widgets stay hidden unless showQuestCount finds an active quest.
            _questContainer.SetActive(false);
            _questCountContainer.SetActive(false);
            _questTime = new TimeSpan();
            _initialized = false;
            showQuestCount();
            StartCoroutine(iSetColorGPGConected());
            _animator = GetComponent<Animator>();
            // Only one entry popup is opened: a custom pack first, otherwise a starter pack from a
            // notification, and the daily gift only when neither was shown.
            if (PushiapManager.Instance.GetShouldPushCustomPack())
            {
                PushiapManager.Instance.ShowCustomPack();
            }
            else
            {
                bool showed = ShowStarterFromNotification();
                if (!showed)
                {                    
                    DailyGiftManager.Instance.ShowDailyGift();
                }
            }
        }

        /// <summary>
        /// Counts active quests and keeps the one expiring soonest. Example: active quests expiring
        /// in 3 h and in 50 min leave _questCount at 2 and _questTime at 50 min. The text then
        /// shows days and hours when at least a day is left, hours and minutes when at least an
        /// hour is left, otherwise minutes and seconds.
        /// </summary>
        private void showQuestCount()
        {
            foreach (global::Quest quest in BxQuestManager.Instance.getQuesets())
            {
                if (quest.State == global::Quest.QuestState.Actived)
                {
                    _questCount++;
                    _initialized = true;
                    TimeSpan timeRemaining = quest.ExpirationTime - DateTime.Now;
                    // TimeSpan.Compare returns 1 when the stored time is longer, so only a
                    // strictly shorter remaining time replaces the current pick.
                    if (_lessQuestTime == null || TimeSpan.Compare(_questTime, timeRemaining) == 1)
                    {
                        _lessQuestTime = quest;
                        _questTime = timeRemaining;
                    }
                }
            }
            if (_initialized)
            {
                string timeString = string.Empty;
                if (_questTime.Days > 0)
                {
                    timeString = _questTime.Days.ToString() + "D " + _questTime.Hours.ToString() + "H";
                }
                else if (_questTime.Hours > 0)
                {
                    timeString = _questTime.Hours.ToString() + "H " + _questTime.Minutes.ToString() + "M";
                }
                else
                {
                    timeString = _questTime.Minutes.ToString() + "M " + _questTime.Seconds.ToString() + "S";
                }
                _questText.text = timeString;
                _questContainer.SetActive(true);
                _questIcon.sprite = _lessQuestTime.IconSprite;
                // From here the coroutine updates the label every frame with its own spaced
                // format, such as "2 D 5 H" where this method wrote "2D 5H".
                StartCoroutine(updateTimeString());
                _questCountText.text = _questCount.ToString();
                _questCountContainer.SetActive(true);
            }
        }

        private void Update()
        {
            // Escape is handled only while this menu is the front gui, and it follows the same
            // _active-guarded path as the exit button.
            if(Input.GetKeyDown(KeyCode.Escape) && GuiManager.Instance.getIsFrontGui(gameObject))
            {
                goExit();
            }
        }

        /// <summary>
        /// This loops for as long as the coroutine runs; Unity stops it when this GameObject is
        /// disabled or destroyed.
        /// </summary>
        IEnumerator iSetColorGPGConected()
        {
            while (true)
            {
                SetColorGPGConected();
                yield return new WaitForSeconds(1.0f);
            }
        }

        void SetColorGPGConected()
        {
            // Green means signed in and red means signed out, read from
            // GooglePlayServicesHandler.Logued.
            if (GooglePlayServicesHandler.Instance.Logued )
            {
                this._gpgConected.color = Color.green;
            }
            else
            {
                this._gpgConected.color = Color.red;
            }
        }

        /// <summary>
        /// Waits for the WWW request; on an error nothing changes. On success it builds a sprite
        /// from the whole texture with a centred pivot at 56 pixels per unit, activates the given
        /// object and sets it on the quest icon. Exceptions during creation are logged, not thrown.
        /// </summary>
        IEnumerator DownloadImage(string imageUrl, Sprite sprite, GameObject gameObject)
        {
            WWW localFile = new WWW(imageUrl);
            yield return localFile;
            if (localFile.error == null)
            {
                try
                {
                    sprite = Sprite.Create(localFile.texture, new Rect(0.0f, 0.0f, localFile.texture.width, localFile.texture.height), Vector2.one * 0.5f, 56.0f);
                    gameObject.SetActive(true);
                    _questIcon.sprite = sprite;
                }
                catch (Exception ex)
                {
                    Debug.Log("IxviRo image download error: " + ex.ToString());
                }
            }
        }

        /// <summary>
        /// Recomputes the remaining time each frame from the chosen quest's expiration, and hides
        /// the quest container once it reaches zero or below; a quest that has already expired
        /// hides it at once.
        /// </summary>
        private IEnumerator updateTimeString()
        {
            TimeSpan _questRemainingTime = _lessQuestTime.ExpirationTime - DateTime.Now;
            while (_questRemainingTime > TimeSpan.Zero)
            {
                _questRemainingTime = _lessQuestTime.ExpirationTime - DateTime.Now;
                _questTime = _questRemainingTime;
                string timeString = string.Empty;
                if (_questTime.Days > 0)
                {
                    timeString = _questTime.Days.ToString() + " D " + _questTime.Hours.ToString() + " H";
                }
                else if (_questTime.Hours > 0)
                {
                    timeString = _questTime.Hours.ToString() + " H " + _questTime.Minutes.ToString() + " M";
                }
                else
                {
                    timeString = _questTime.Minutes.ToString() + " M " + _questTime.Seconds.ToString() + " S";
                }
                _questText.text = timeString;
                yield return null;
            }
            _questContainer.SetActive(false);
        }

        /// <summary>
        /// Does the same selection as showQuestCount for Google Play Games quests in the Accepted
        /// state, but loads the icon from the quest's URL instead of a ready sprite.
        /// </summary>
        private void GetQuestCallback(List<global::GooglePlayGames.BasicApi.Quests.IQuest> _questList)
        {
            foreach (global::GooglePlayGames.BasicApi.Quests.IQuest quest in _questList)
            {
                if (quest.State == global::GooglePlayGames.BasicApi.Quests.QuestState.Accepted)
                {
                    _questCount++;
                    _initialized = true;
                    TimeSpan timeRemaining = quest.ExpirationTime - DateTime.Now;
                    if (_lessTimeQuest == null || TimeSpan.Compare(_questTime, timeRemaining) == 1)
                    {
                        _lessTimeQuest = quest;
                        _questTime = timeRemaining;
                    }
                }
            }

            if (_initialized)
            {
                string timeString = string.Empty;
                if (_questTime.Days > 0)
                {
                    timeString = _questTime.Days.ToString() + " D " + _questTime.Hours.ToString() + "H";
                }
                else if (_questTime.Hours > 0)
                {
                    timeString = _questTime.Hours.ToString() + " H " + _questTime.Minutes.ToString() + "M";
                }
                else
                {
                    timeString = _questTime.Minutes.ToString() + " M " + _questTime.Seconds.ToString() + "S";
                }
                _questText.text = timeString;
                StartCoroutine(DownloadImage(_lessTimeQuest.IconUrl, _questIcon.sprite, _questContainer));
                StartCoroutine(updateTimeString());               
                _questCountText.text = _questCount.ToString();
                _questCountContainer.SetActive(true);
            }
        }



        /// <summary>
        /// Runs its check at most once, guarded by a Configuration flag, and only when the app was
        /// opened from the starter-pack notification. If the player has bought any in-app product,
        /// StarterPack2 is preferred unless it is already bought; otherwise StarterPack1 is offered
        /// unless it is bought. Example: nothing bought gives StarterPack1. If both packs are
        /// bought it returns false, so Start shows the daily gift.
        /// </summary>
        private bool ShowStarterFromNotification()
        {
            bool showed = false;
            
            if (!global::Configuration.Instance.OpenFromNotificationShowed)
            {
                // The flag is set before the source is checked, so a later Start does not repeat
                // this even when no pack was shown.
                global::Configuration.Instance.OpenFromNotificationShowed = true;
                string from = NotificationsAdapter.GetInstance().GameOpenedFromNotification();
                if (from == "NotificationStarterPack")
                {
                    eStoreId starterPack = eStoreId.StarterPack1;
                    bool starter1Bought = global::MyStore.Instance.FindProduct(eStoreId.StarterPack1).IsBought();
                    bool starter2Bought = global::MyStore.Instance.FindProduct(eStoreId.StarterPack2).IsBought();
                    if (!starter1Bought || !starter2Bought)
                    {
                        showed = true;
                        if (global::MyStore.Instance.GetIapBought())
                        {
                            if (!starter2Bought)
                            {
                                starterPack = eStoreId.StarterPack2;
                            }
                            else
                            {
                                starterPack = eStoreId.StarterPack1;
                            }
                        }                        
                        else if (starter1Bought)
                        {
                            starterPack = eStoreId.StarterPack2;
                        }
                        else
                        {
                            starterPack = eStoreId.StarterPack1;
                        }
                        GuiManager.Instance.AddGui("UiPushIap").GetComponent<UiPushIap>().SetPack(starterPack, buyStarterCallback, true);
                    }
                }
            }
            return showed;
        }

        /// <summary>
        /// A purchase from the notification offer leads straight to bike selection; a closed or
        /// failed offer leaves the menu as it is.
        /// </summary>
        private void buyStarterCallback(bool p)
        {
            if (p)
            {
                GuiManager.Instance.ChangeGui("UiMotoSelection");
            }
        }

        /// <summary>
        /// Like the other navigation buttons, this clears _active before the animated gui change,
        /// so further taps are ignored.
        /// </summary>
        public void goConfiguration()
        {
            if (_active)
            {
                _active = false;
                UISoundController.Instance.playButtonSound();
                StartCoroutine(animAndChangeGui("UiGameOptions"));
                JPAnalyticsController.Instance.ButtonPress("Configuration");
            }
        }

        public void goQuests()
        {
            if (_active)
            {
                _active = false;
                UISoundController.Instance.playButtonSound();
                StartCoroutine(animAndChangeGui("UiQuest"));
                JPAnalyticsController.Instance.ButtonPress("goQuests");
            }
        }

        public void goAchievements()
        {
            if (_active)
            {
                _active = false;
                UISoundController.Instance.playButtonSound();
                StartCoroutine(animAndChangeGui("UiAchievements"));
                JPAnalyticsController.Instance.ButtonPress("goAchievements");
            }
        }

        public void goLeaderboard()
        {
            if (_active)
            {
                _active = false;
                UISoundController.Instance.playButtonSound();
                StartCoroutine(animAndChangeGui("UiLeaderboards"));

                JPAnalyticsController.Instance.ButtonPress("goLeaderboard");
            }
        }

        /// <summary>
        /// This toggles sign-in without clearing _active. The indicator is recoloured immediately,
        /// and the one-second poll keeps it in step afterwards.
        /// </summary>
        public void goConectGPS()
        {
            if (_active)
            {
                UISoundController.Instance.playButtonSound();
                if (!global::GooglePlayServicesHandler.Instance.Logued)
                {
                    global::GooglePlayServicesHandler.Instance.Login(null);
                }
                else
                {
                    global::GooglePlayServicesHandler.Instance.SingOut();
                }
                SetColorGPGConected();
                JPAnalyticsController.Instance.ButtonPress("goConectGPS");
            }
        }

        /// <summary>
        /// Sharing and rating leave _active set, so the menu stays usable afterwards.
        /// </summary>
        public void goShare()
        {
            if (_active)
            {
                UISoundController.Instance.playButtonSound();
                BxWrapper.Instance.Share(string.Empty, "Hey! I'm playing Moto Traffic Race. Get your motorcycle and let's ride!");
                JPAnalyticsController.Instance.ButtonPress("goShare");
            }
        }

        public void goRate()
        {
            if (_active)
            {
                UISoundController.Instance.playButtonSound();
                // The store link comes from the "market_url" property, with a built-in default
                // when that property is absent.
                BxWrapper.Instance.Rate(BxWrapper.Instance.GetStringProperty("market_url", "https://play.google.com/store/apps/details?id=com.quanetor.mototrafficrace2"));
                JPAnalyticsController.Instance.ButtonPress("goRate");
            }
        }

        /// <summary>
        /// The demo race is offered only while it is unfinished and no bike is bought, the app was
        /// not opened from a dynamic link and the demo mode is active; any of those conditions
        /// marks it finished instead. Otherwise the tutorial prompt is shown when the tutorial
        /// state is eMenuPlay. In every other case the menu goes to UiMotoSelection, or to
        /// UiCharacterSelection when the tutorial is unfinished and a bike is bought.
        /// </summary>
        public void goPlay()
        {
            if (_active)
            {
                _active = false;
                JPAnalyticsController.Instance.ButtonPress("Play");
                UISoundController.Instance.playButtonSound();

                // The garage background is moved only when such an object exists in the scene.
                global::GarageBackground _garageCamera = UnityEngine.Object.FindObjectOfType<global::GarageBackground>();
                if (_garageCamera)
                {
                    _garageCamera.moveRight();
                }

                bool gameModeDemoRace = false;
                if (!global::Configuration.Instance.GameMode.GetDemoRaceFinished())
                {
                    bool boughtBike = global::MyStore.Instance.GetAnyBikeBought();
                    bool fromSuggest = global::Configuration.Instance.OpenFromDynamicLink;
                    bool inactive = global::Configuration.Instance.GameMode.GetDemoGameMode().Inactive;
                    if (boughtBike || fromSuggest || inactive)
                    {
                        global::Configuration.Instance.GameMode.SetDemoRaceFinished();
                    }
                    else
                    {
                        gameModeDemoRace = true;
                    }
                }

                if (gameModeDemoRace)
                {
                    global::GuiManager.Instance.AddGui("UiTutorialPopUp").GetComponent<global::UIGenericPopUp>().SetProperties(ePopUpType.Desition, Language.LanguageSettings.GetString("txtTutorialTitle"), Language.LanguageSettings.GetString("txtWelcomeDesc") + "\n" + Language.LanguageSettings.GetString("txtFirstBike"), PopupDemoRaceCallback);
                    FirebaseManager.Instance.Analytics.SendEvent("StartTutorial");
                }
                else if (Configuration.Instance.GetTutorialState() == MenuTutorial.eTutorialState.eMenuPlay)
                {
                    FirebaseManager.Instance.Analytics.SendEvent("StartTutorial");
                    global::GuiManager.Instance.AddGui("UiTutorialPopUp").GetComponent<global::UIGenericPopUp>().SetProperties(ePopUpType.Desition, Language.LanguageSettings.GetString("txtTutorialTitle"), Language.LanguageSettings.GetString("txtWelcomeDesc") + "\n" + Language.LanguageSettings.GetString("txtTutorialInit"), PopupGoTutorialCallback);
                }
                else
                {
                    string _targetGui = "UiMotoSelection";
                    if(Configuration.Instance.GetTutorialState() != MenuTutorial.eTutorialState.finished && MyStore.Instance.GetAnyBikeBought())
                    {
                        _targetGui = "UiCharacterSelection";
                    }
                    StartCoroutine(animAndChangeGui(_targetGui));
                }
            }
        }

        /// <summary>
        /// Waits for half the length of the animator's current state on layer 0, counted in scaled
        /// frame time; for example, a 1.2 s clip gives about 0.6 s before the gui changes.
        /// </summary>
        private IEnumerator animAndChangeGui(String _targetGui)
        {
            _animator.Play("exit");
            float _time = _animator.GetCurrentAnimatorStateInfo(0).length / 2;
            while (_time > 0)
            {
                _time -= Time.deltaTime;
                yield return null;
            }
            GuiManager.Instance.ChangeGui(_targetGui);
        }

        /// <summary>
        /// This is not gated by _active; it stacks the controls tutorial over the menu without
        /// leaving it.
        /// </summary>
        public void goTutorial()
        {
            UISoundController.Instance.playButtonSound();
            GuiManager.Instance.AddGui("UiTutorialControls");
            JPAnalyticsController.Instance.ButtonPress("TutorialControls");
        }

        public void goExit()
        {
            if (_active)
            {
                _active = false;
                UISoundController.Instance.playButtonSound();                
                // With ads enabled, the exit prompt uses the UiExit gui and shows a native ad;
                // otherwise it uses the generic popup. Both prompts report to Exit.
                if (global::BxWrapper.Instance.IsAdsEnabled())
                {
                    global::GuiManager.Instance.AddGui("UiExit").GetComponent<global::UIGenericPopUp>().SetProperties(ePopUpType.Desition, global::Language.LanguageSettings.GetString("txtExitGame"), global::Language.LanguageSettings.GetString("txtExitGameDescription"), this.Exit);
                    BxWrapper.Instance.ShowNativeAd();                    
                }
                else
                    global::GuiManager.Instance.AddGui("UiGenericPopUp").GetComponent<global::UIGenericPopUp>().SetProperties(ePopUpType.Desition, global::Language.LanguageSettings.GetString("txtExitGame"), global::Language.LanguageSettings.GetString("txtExitGameDescription"), this.Exit);
            }

        }

        /// <summary>
        /// Declining skips the tutorial; both answers lead to bike selection.
        /// </summary>
        private void PopupGoTutorialCallback(bool value)
        {
            string _targetGui = "UiMotoSelection";
            if (!value)
            {
                MenuTutorial.Instance.SkipTutorial();
                JPAnalyticsController.Instance.ButtonPress("SkipTutorial");
            }
            else
            {
            }
            StartCoroutine(animAndChangeGui(_targetGui));
        }

        /// <summary>
        /// Accepting copies the demo game and race modes into Configuration; a quickmatch also
        /// takes its level from the category of one fixed bike prefab. The loading gui is then
        /// added before the in-game scene loads. Declining skips the tutorial and goes to bike
        /// selection.
        /// </summary>
        private void PopupDemoRaceCallback(bool value)
        {
            if (value)
            {
                SGameMode demoGameMode = global::Configuration.Instance.GameMode.GetDemoGameMode();
                global::Configuration.Instance.GameMode.setGameMode(demoGameMode.Game);
                global::Configuration.Instance.GameMode.setRaceMode(demoGameMode.Race);
                if (demoGameMode.Game == eGameMode.Race && demoGameMode.Race == eRaceMode.Quickmatch)
                {
                    eBikeCategory _category = PrefabsList.Instance.getBike(eBike.BmwR1200).GetComponent<CarController>().BikeCategory;
                    global::Configuration.Instance.GameMode.SetQuickmatchLevel(_category);
                    GhostBike _ghostBikeDemoRace = Main.Instance.GhostBikeManager.GetGhostBikes(global::Configuration.Instance.GameMode.GetQuickmatchOpponentNumber(), _category)[0];
                }
                GuiManager.Instance.AddGui("UiLoading").GetComponent<UILoading>().SetTips();
                GuiManager.Instance.LoadScene(eScenes.SceneInGame, null);
            }
            else
            {
                MenuTutorial.Instance.SkipTutorial();
                JPAnalyticsController.Instance.ButtonPress("SkipTutorial");
                string _targetGui = "UiMotoSelection";
                StartCoroutine(animAndChangeGui(_targetGui));
            }
        }

        private void Exit(bool exit)
        {
            if (exit)
            {
                // Quitting waits for BxWrapper to call back, which then calls ExitCallback.
                global::BxWrapper.Instance.OnApplicationExit(new OnAdClosedDelegate(ExitCallback));                
            }
            else
            {   
                // Cancelling hides the native ad shown by goExit and lets the menu buttons work
                // again.
                BxWrapper.Instance.HideNativeAd();
                _active = true;
            }
        }

        private void ExitCallback()
        {
            global::UnityEngine.Application.Quit();
        }
    }
}
