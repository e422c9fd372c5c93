/*
 * Fills one quest card in a quest list from either of two quest sources: a Google Play Games
 * IQuest or a Quest object, each with its own createButton and SetStateProperties overload. Each
 * createButton picks localized title and description keys from the quest id and reads the reward
 * count. It then calls the matching SetStateProperties, which shows or hides the action button,
 * status text and timer for the quest's state and starts the remaining-time display. Both paths
 * share _rewardCount, the UI fields and iTimer, but the IQuest path keeps its data in _questInfo
 * and the Quest path in _quest, and each state method reads only its own path's field. ButtonClick
 * claims the reward through the quest manager and credits the coins.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;
using System;
using System.Collections.Generic;

using GooglePlayGames.BasicApi.Quests;
using GooglePlayGames.BasicApi;

public class ButtonQuestObj : MonoBehaviour {

    [Header("TextFields:")]
    [SerializeField]
    private Text _title;
    [SerializeField]
    private Text _description;
    [SerializeField]
    private Text _prizeValueText;
    [SerializeField]
    private Text _prizeText;
    [SerializeField]
    private Text _remainingTime;
    [SerializeField]
    private Text _state;
    [SerializeField]
    private Text _accept;

    [Header("Icons:")]
    [SerializeField]
    private GameObject _timeContainer;
    [SerializeField]
    private Image _icon;
    [SerializeField]
    private Sprite[] _iconList;

    [Header("Buttons:")]
    [SerializeField]
    private GameObject _button;
    /// <summary>
    /// Index 0 is the sprite for the accept layout and index 1 for the claim layout, so the array
    /// needs at least two entries.
    /// </summary>
    [SerializeField]
    private Sprite[] _buttonColor;

    /// <summary>
    /// Set only by the IQuest overload of createButton; the QuestState overload of
    /// SetStateProperties reads its milestone state and expiry time.
    /// </summary>
    private IQuest _questInfo;
    private int _index;
    private int _coins;
    /// <summary>
    /// Reward amount shown on the card and paid out on claim, filled either from the "coin1" entry
    /// of the milestone data or from the number after the colon in Quest.Reward.
    /// </summary>
    public int _rewardCount;

    private string _internalID;
    /// <summary>
    /// Set only by the Quest overload of createButton; read for logging, expiry and the id sent
    /// when claiming.
    /// </summary>
    private Quest _quest;
    private string _rewardType;

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Builds the card from a Google Play Games quest: the milestone reward bytes are turned into a
    /// key/value dictionary whose "id" and "coin1" entries give the quest id and reward count, then
    /// the icon download starts and the state layout is applied.
    /// </summary>
    public void createButton(int pIndex, IQuest pQuestInfo)
    {
        _button.SetActive(true);
        _questInfo = pQuestInfo;
        _state.gameObject.SetActive(false);
        // ToShortTimeString shows only the clock time of the expiry, without the date;
        // SetStateProperties later replaces this text with a day/hour figure or the countdown.
        _remainingTime.text = pQuestInfo.ExpirationTime.ToShortTimeString();

        // SetStateProperties later replaces this text with the formatted reward count.
        _prizeValueText.text = pQuestInfo.Milestone.CompletionRewardData.ToString();

        byte[] resultBytes = pQuestInfo.Milestone.CompletionRewardData;
        string serializedString = MilestoneSerializer.DeserializeFromByteArray(resultBytes);
        Dictionary<string, string> resultDictionary = MilestoneSerializer.DesSerializeFromString(serializedString);

        // Dictionary keys are unique, so each of the two keys is read at most once; a "coin1"
        // value that is not an integer makes int.Parse throw and stops building the card.
        foreach (var item in resultDictionary)
        {
            if (item.Key == "id")
            {
                _internalID = item.Value;
            }

            if( item.Key == "coin1")
            {
                _rewardCount = int.Parse(item.Value);
            }
        }

        // If the dictionary had no "id" entry, _internalID keeps its previous value (null on first
        // use) and a null or unknown id falls to default, leaving the title and description texts
        // unchanged. Each case passes the figure that appears in its id, for example 100 for
        // drive_100_km.
        switch (_internalID)
        {
            case "checkpoint_5":
                _title.GetComponent<Language.Components.StringLanguageSettings>().SetIdString("txtQuestTitle5", 5);
                _description.GetComponent<Language.Components.StringLanguageSettings>().SetIdString("txtQuest5", 5);
                break;

            case "checkpoint_5_night":
                _title.GetComponent<Language.Components.StringLanguageSettings>().SetIdString("txtQuestTitle6", 5);
                _description.GetComponent<Language.Components.StringLanguageSettings>().SetIdString("txtQuest6", 5);
                break;

            case "win_10_races":
                _title.GetComponent<Language.Components.StringLanguageSettings>().SetIdString("txtQuestTitle9", 10);
                _description.GetComponent<Language.Components.StringLanguageSettings>().SetIdString("txtQuest9", 10);
                break;

            case "win_10_night_races":
                _title.GetComponent<Language.Components.StringLanguageSettings>().SetIdString("txtQuestTitle10", 10);
                _description.GetComponent<Language.Components.StringLanguageSettings>().SetIdString("txtQuest10", 10);
                break;

            case "make_30_checkpoints":
                _title.GetComponent<Language.Components.StringLanguageSettings>().SetIdString("txtQuestTitle7", 30);
                _description.GetComponent<Language.Components.StringLanguageSettings>().SetIdString("txtQuest7", 30);
                break;

            case "drive_100_km":
                _title.GetComponent<Language.Components.StringLanguageSettings>().SetIdString("txtQuestTitle1", 100);
                _description.GetComponent<Language.Components.StringLanguageSettings>().SetIdString("txtQuest1", 100);
                break;

            case "hi_speed_drive":
                _title.GetComponent<Language.Components.StringLanguageSettings>().SetIdString("txtQuestTitle4", 40);
                // This case and two others pass a second number, and only to the description.
                _description.GetComponent<Language.Components.StringLanguageSettings>().SetIdString("txtQuest4", 40, 200);
                break;

            case "drive_60_seconds_reverse":
                _title.GetComponent<Language.Components.StringLanguageSettings>().SetIdString("txtQuestTitle8", 60);
                _description.GetComponent<Language.Components.StringLanguageSettings>().SetIdString("txtQuest8", 60, 200);
                break;

            case "make_50_overtakes":
                _title.GetComponent<Language.Components.StringLanguageSettings>().SetIdString("txtQuestTitle2", 50);
                _description.GetComponent<Language.Components.StringLanguageSettings>().SetIdString("txtQuest2", 50);
                break;

            case "make_30_reverse_overtakes":
                _title.GetComponent<Language.Components.StringLanguageSettings>().SetIdString("txtQuestTitle3", 30);
                _description.GetComponent<Language.Components.StringLanguageSettings>().SetIdString("txtQuest3", 30, 150);
                break;

            default:
                break;

        }//switch

        // Reassigning the sprite parameter inside DownloadImage does not change _icon.sprite, so
        // the coroutine assigns _icon.sprite directly when the download finishes.
        StartCoroutine(DownloadImage(_questInfo.IconUrl, _icon.sprite));

        // IQuest.State is the Google Play Games QuestState enum, so this call resolves to the
        // QuestState overload, not the Quest.QuestState one.
        SetStateProperties(_questInfo.State);
    }

    /// <summary>
    /// Builds the card from a Quest object, whose Reward string and IconSprite are used directly
    /// instead of parsed milestone bytes and a download.
    /// </summary>
    public void createButton(int pIndex, Quest pQuestInfo)
    {
        _button.SetActive(true);
        _quest = pQuestInfo;

        switch (_quest.Id)
        {
            case "checkpoint_5":
                _title.GetComponent<Language.Components.StringLanguageSettings>().SetIdString("txtQuestTitle5", 5);
                _description.GetComponent<Language.Components.StringLanguageSettings>().SetIdString("txtQuest5", 5);
                break;

            case "checkpoint_5_night":
                _title.GetComponent<Language.Components.StringLanguageSettings>().SetIdString("txtQuestTitle6", 5);
                _description.GetComponent<Language.Components.StringLanguageSettings>().SetIdString("txtQuest6", 5);
                break;

            case "win_10_races":
                _title.GetComponent<Language.Components.StringLanguageSettings>().SetIdString("txtQuestTitle9", 10);
                _description.GetComponent<Language.Components.StringLanguageSettings>().SetIdString("txtQuest9", 10);
                break;

            case "win_10_night_races":
                _title.GetComponent<Language.Components.StringLanguageSettings>().SetIdString("txtQuestTitle10", 10);
                _description.GetComponent<Language.Components.StringLanguageSettings>().SetIdString("txtQuest10", 10);
                break;

            case "make_30_checkpoints":
                _title.GetComponent<Language.Components.StringLanguageSettings>().SetIdString("txtQuestTitle7", 30);
                _description.GetComponent<Language.Components.StringLanguageSettings>().SetIdString("txtQuest7", 30);
                break;

            case "drive_100_km":
                _title.GetComponent<Language.Components.StringLanguageSettings>().SetIdString("txtQuestTitle1", 100);
                _description.GetComponent<Language.Components.StringLanguageSettings>().SetIdString("txtQuest1", 100);
                break;

            case "hi_speed_drive":
                _title.GetComponent<Language.Components.StringLanguageSettings>().SetIdString("txtQuestTitle4", 40);
                _description.GetComponent<Language.Components.StringLanguageSettings>().SetIdString("txtQuest4", 40, 200);
                break;

            case "drive_60_seconds_reverse":
                _title.GetComponent<Language.Components.StringLanguageSettings>().SetIdString("txtQuestTitle8", 60);
                _description.GetComponent<Language.Components.StringLanguageSettings>().SetIdString("txtQuest8", 60, 200);
                break;

            case "make_50_overtakes":
                _title.GetComponent<Language.Components.StringLanguageSettings>().SetIdString("txtQuestTitle2", 50);
                _description.GetComponent<Language.Components.StringLanguageSettings>().SetIdString("txtQuest2", 50);
                break;

            case "make_30_reverse_overtakes":
                _title.GetComponent<Language.Components.StringLanguageSettings>().SetIdString("txtQuestTitle3", 30);
                _description.GetComponent<Language.Components.StringLanguageSettings>().SetIdString("txtQuest3", 30, 150);
                break;

            default:
                break;

        }//switch


        // Sets _rewardType and _rewardCount before SetStateProperties formats the count.
        DesSerializeFromString(_quest.Reward);

        if (_quest.State == Quest.QuestState.Completed)
        {
            _remainingTime.text = "0:00:00";
        }
        else if(_quest.State == Quest.QuestState.Actived)
        {
            // At least one hour left gives a days-and-hours label, e.g. 2 days 5 hours gives "2d
            // 5hs"; under an hour the per-second iTimer countdown takes over.
            TimeSpan deltaTime = _quest.ExpirationTime - DateTime.Now;
            if (deltaTime.Days == 0 && deltaTime.Hours == 0)
            {
                StartCoroutine(iTimer(_quest.ExpirationTime));
            }
            else
                _remainingTime.text =
                deltaTime.Days + "d " + deltaTime.Hours + "hs";
        }

        else
        {
            _remainingTime.text = string.Empty;
        }

        _icon.sprite = _quest.IconSprite;
        _icon.gameObject.SetActive(true);

        // The remaining-time text chosen above is recomputed at the end of SetStateProperties for
        // every state.
        SetStateProperties(_quest.State);
    }

    /// <summary>
    /// Splits the reward string on ':' and drops empty pieces; the first piece is the reward type
    /// and the second the count, e.g. "coin1:250" gives type coin1 and count 250. Fewer than two
    /// pieces makes the indexing throw, and a non-integer count makes Int32.Parse throw.
    /// </summary>
    private void DesSerializeFromString(string pString)
    {
        string[] strResults = new string[2];

        strResults = pString.Split(new string[] { ":" }, StringSplitOptions.RemoveEmptyEntries);

        _rewardType = strResults[0];
        _rewardCount = Int32.Parse(strResults[1]);
    }//EF

    /// <summary>
    /// Layout for Quest states: Upcoming hides button, timer and status; Actived shows green
    /// accepted text; Completed shows the claim button with sprite [1]; Failed shows red expired
    /// text. Any other value leaves the layout as it was.
    /// </summary>
    private void SetStateProperties(Quest.QuestState pQuestState)
    {
        Debug.Log("Quest: " + _quest.Id + " State: " + pQuestState);
        // The n0 format adds group separators and no decimals, so 1500 becomes "1,500" under a
        // culture that groups with commas.
        _prizeValueText.text = _rewardCount.ToString("n0");

        switch (pQuestState)
        {
            case Quest.QuestState.Upcoming:
                _button.SetActive(false);
                _timeContainer.SetActive(false);
                _state.gameObject.SetActive(false);
                break;
            case Quest.QuestState.Actived:
                _button.SetActive(false);
                _state.gameObject.SetActive(true);
                _state.text = Language.LanguageSettings.GetString("txtQuestAccepted");
                _state.color = Color.green;

                break;
            case Quest.QuestState.Completed:
                _timeContainer.SetActive(false);
                _state.gameObject.SetActive(false);
                _button.SetActive(true);
                _button.GetComponent<Image>().sprite = _buttonColor[1];
                _accept.text = Language.LanguageSettings.GetString("txtQuestClaim");
                break;
            case Quest.QuestState.Failed:
                _timeContainer.SetActive(false);
                _button.SetActive(false);
                _state.gameObject.SetActive(true);
                _state.text = Language.LanguageSettings.GetString("txtQuestExpired");
                _state.color = Color.red;
                break;
            default:
                break;
        }




        // Runs after the switch whatever the state. When Days and Hours are both 0 the countdown
        // starts; otherwise the label shows days and hours, e.g. 1 day 3 hours gives "1d 3hs". An
        // expiry passed within the last hour also gives 0 and 0, so iTimer starts and at once
        // writes "0:00:00".
        TimeSpan deltaTime = _quest.ExpirationTime - DateTime.Now;

        if (deltaTime.Days == 0 && deltaTime.Hours == 0) {
            StartCoroutine( iTimer(_quest.ExpirationTime) );
        }
        else
            _remainingTime.text =
            deltaTime.Days + "d " + deltaTime.Hours + "hs";



    }

    /// <summary>
    /// Layout for Google Play Games quest states; Open is the only state that shows the accept
    /// button, using sprite [0] and the accept text.
    /// </summary>
    private void SetStateProperties(QuestState pQuestState )
    {
        _prizeValueText.text = _rewardCount.ToString("n0");

        switch (pQuestState)
        {
            case QuestState.Upcoming:
                _button.SetActive(false);
                _timeContainer.SetActive(false);
                break;
            case QuestState.Open:
                _button.SetActive(true);
                _button.GetComponent<Image>().sprite = _buttonColor[0];

                _timeContainer.SetActive(true);
                _accept.text = Language.LanguageSettings.GetString("txtQuestAccept");
                break;
            case QuestState.Accepted:
                _button.SetActive(false);
                _state.gameObject.SetActive(true);
                _state.text = Language.LanguageSettings.GetString("txtQuestAccepted");
                _state.color = Color.green;

                break;
            case QuestState.Completed:
                _timeContainer.SetActive(false);

                //Has the user already claimed the milestone?
                if (_questInfo.Milestone.State == MilestoneState.CompletedNotClaimed)
                {
                    _button.SetActive(true);
                    _button.GetComponent<Image>().sprite = _buttonColor[1];
                    _accept.text = Language.LanguageSettings.GetString("txtQuestClaim");
                }
                else
                {
                    _button.SetActive(false);
                    _state.gameObject.SetActive(true);
                    _state.text = Language.LanguageSettings.GetString("txtQuestClaimed");
                    _state.color = Color.white;
                }
                break;
            case QuestState.Expired:
                _timeContainer.SetActive(false);
                _button.SetActive(false);
                _state.gameObject.SetActive(true);
                _state.text = Language.LanguageSettings.GetString("txtQuestExpired");
                // Moves the status label to a local y of -39.7 and keeps its local x, while the z
                // comes from the world position.
                _state.transform.localPosition = new Vector3(_state.transform.localPosition.x, -39.7f, _state.transform.position.z);
                _state.color = Color.red;
                break;
            case QuestState.Failed:
                _timeContainer.SetActive(false);
                _button.SetActive(false);
                _state.gameObject.SetActive(true);
                _state.text = Language.LanguageSettings.GetString("txtQuestFailed");
                _state.color = Color.red;
                break;
            default:
                break;
        }



        // Same remaining-time rule as the Quest overload, but read from the expiry of _questInfo.
        TimeSpan deltaTime = _questInfo.ExpirationTime - DateTime.Now;

        if(deltaTime.Days == 0 && deltaTime.Hours == 0) {
            StartCoroutine( iTimer(_questInfo.ExpirationTime) );
        }
        else
            _remainingTime.text =
            deltaTime.Days + "d " + deltaTime.Hours + "hs";
    }//EF

    /// <summary>
    /// Refreshes the remaining-time text until d has passed, then shows "0:00:00". Under a day it
    /// shows h:mm:ss, e.g. 1 hour 5 minutes 9 seconds gives "1:05:09"; from one day on it shows
    /// days and hours. Each SetStateProperties call that finds under an hour left starts another
    /// instance.
    /// </summary>
    IEnumerator iTimer(DateTime d) {
        while (d > DateTime.Now) {
            TimeSpan time = d - DateTime.Now;
            if (time.Days == 0) {
                _remainingTime.text =
                    time.Hours.ToString() + ":"
                    + time.Minutes.ToString("D2") + ":"
                    + time.Seconds.ToString("D2");
            } else {
                _remainingTime.text =
                    (time.Days) + "d " + (time.Hours) + "hs";
            }
            
            // WaitForSeconds uses scaled time, so the refresh rate follows Time.timeScale.
            yield return new WaitForSeconds(1);
        }
        _remainingTime.text = "0:00:00";
    }


    /// <summary>
    /// Asks the quest manager to claim the milestone for _quest.Id, updates the card and credits
    /// the coins, then reports the button press to analytics.
    /// </summary>
    private void ClaimReward()
    {
        ClaimReward(BxQuestManager.Instance.ClaimMilestone(_quest.Id));
        JPAnalyticsController.Instance.ButtonPress("ClaimReward");
    }

    private void ClaimReward(string reward)
    {
        // The card gets the same white claimed label that the already-claimed Completed layout
        // shows.
        _button.SetActive(false);
        _state.text = Language.LanguageSettings.GetString("txtQuestClaimed");
        _state.color = Color.white;

        // Credits _rewardCount in the coin1 currency, then opens a notification pop-up naming that
        // same amount.
        MyStore.Instance.GiveCoins(_rewardCount, eCurrency.coin1);
        GuiManager.Instance.AddGui("UiGenericPopUp").GetComponent<UIGenericPopUp>().SetProperties(
            ePopUpType.Notification,
            Language.LanguageSettings.GetString("txtRewardTitle"),
            Language.LanguageSettings.GetString("txtRewardEarned") + " " + _rewardCount + " " + Language.LanguageSettings.GetString("txtCoins"),
            null);
    }

    private void AcceptQuestCallback(IQuest quest)
    {
        SetStateProperties(QuestState.Accepted);
    }

    /// <summary>
    /// Entry point for the card's button; it always takes the claim path, whatever the quest state.
    /// </summary>
    public void ButtonClick()
    {
        ClaimReward();
    }

    /// <summary>
    /// Downloads the icon with the WWW class and, on success, wraps the texture in a sprite with a
    /// centered pivot and 56 pixels per unit. On a download error nothing changes; an exception
    /// while building the sprite is logged.
    /// </summary>
    private IEnumerator DownloadImage(string imageUrl, Sprite sprite) {
        WWW www = new WWW(imageUrl);
        yield return www;
        if (www.error == null) {
            try {
                sprite = Sprite.Create(
                    www.texture, 
                    new Rect(0, 0, www.texture.width, www.texture.height), 
                    Vector2.one * 0.5f,
                    56);

                _icon.sprite = sprite;

                // Re-activates the card's GameObject once the icon is in place.
                gameObject.SetActive(true);
            }

            catch (System.Exception e) {
                Debug.Log("IxviRo image download error: " + e.ToString());
            }
        }
    }
}
