/*
 * Shows two quest notices on the HUD: the time left on the quest that expires soonest and how far
 * the most advanced quest has got. Start hides both containers and runs init, which picks these
 * quests from BxQuestManager. GetQuestCallback picks them from a list of Google Play quests and
 * also downloads their icons. Both paths write the shared fields _questRemaining, _questTime and
 * _questExpiration, and both start RefreshInfo, which rewrites the two texts once a second. Escape
 * during play pauses the game when this GUI is in front.
 */
using UnityEngine;
using UnityEngine.UI;
using GooglePlayGames.BasicApi.Quests;
using System;
using System.Collections;
[AddComponentMenu("Gui/MenuGui/UiHud")]
public class UiHudQuest : MonoBehaviour 
{ 
    #region Editor
    [Header("Ends In:")]
    [SerializeField] private GameObject _endsInContainer;
    [SerializeField] private Text _endsInText;
    [SerializeField] private Image _endsInIcon;

    [Header("Progress:")]
    [SerializeField] private GameObject _completedContainer;
    [SerializeField] private Text _completedText;
    [SerializeField] private Image _completedIcon;
    #endregion
    private Game _game;
    //ANDROID VARIABLES
    private bool _initialized;
    private IQuest _mostAdvancedQuest;
    private int _questRemaining;
    private IQuest _lessTimeQuest;
    private TimeSpan _questTime;
    private DateTime _questExpiration;
    //BX VARIABLES
    private Quest _lessTimeBxQuest;
    private Quest _mostAdvancedBxQuest;
    //INITIALIZE METHODS
    void Start()
    {
        _endsInContainer.SetActive(false);
        _completedContainer.SetActive(false);
        // _questTime starts at zero, but the null checks in init and GetQuestCallback let the
        // first matching quest replace it anyway.
        _questTime = TimeSpan.Zero;
        _game = Game.Instance;
        init();
    }

    void Update()
    {
        if (_game.getGameState() == eGameState.play && Input.GetKeyDown(KeyCode.Escape) && GuiManager.Instance.getIsFrontGui(this.gameObject))
        {
            pressPause();
        }
    }

    public void pressPause()
    {
        if (_game.getGameState() == eGameState.play)
        {
            _game.setGameState(eGameState.pause);
        }
    }

    private void init()
    {
        // Only Actived quests count. Progress is stored as a whole percentage in _questRemaining
        // and the largest one wins; progress 0.42 and then 0.7 give 42 and then 70, so the second
        // quest is kept.
        foreach (Quest quest in BxQuestManager.Instance.getQuesets())
        {
            if (quest.State == Quest.QuestState.Actived)
            {
                _initialized = true;

                int progress = (int)(quest.getProgress()*100);

                TimeSpan ts = quest.ExpirationTime - DateTime.Now;

                if (_mostAdvancedBxQuest == null || progress > _questRemaining)
                {
                    _mostAdvancedBxQuest = quest;
                    _questRemaining = progress;
                }

                // TimeSpan.Compare returns 1 when _questTime is longer than ts, so the quest
                // nearest to expiry wins: quests ending in 2 h and then in 30 min leave the 30 min
                // quest selected.
                if (_lessTimeBxQuest == null || TimeSpan.Compare(_questTime, ts) == 1)
                {
                    _lessTimeBxQuest = quest;
                    _questTime = ts;
                    _questExpiration = quest.ExpirationTime;
                }
            }
        }

        // _initialized is set only when at least one active quest was found, so the refresh loop
        // and the icon assignment never run with null quest fields.
        if (_initialized)
        {
            StartCoroutine(RefreshInfo());
            _completedIcon.sprite = _mostAdvancedBxQuest.IconSprite;
            _endsInIcon.sprite = _lessTimeBxQuest.IconSprite;
        }
    }

    //ANDROID WORLD
    public void GetQuestCallback(System.Collections.Generic.List<IQuest> _questList)
    {
        foreach (IQuest quest in _questList)
        {
            if (quest.State == QuestState.Accepted)
            {
                _initialized = true;

                // Here _questRemaining holds the milestone steps still to do, and the smallest
                // wins: 10 of 12 done gives 2, which beats 5 of 12 done.
                int remaining = (int)(quest.Milestone.TargetCount - quest.Milestone.CurrentCount);

                TimeSpan ts = quest.ExpirationTime - DateTime.Now;

                if(_mostAdvancedQuest == null || remaining < _questRemaining)
                {
                    _mostAdvancedQuest = quest;
                    _questRemaining = remaining;
                }
                
                if( _lessTimeQuest == null || TimeSpan.Compare(_questTime, ts) == 1)
                {
                    _lessTimeQuest = quest;
                    _questTime = ts;
                    _questExpiration = quest.ExpirationTime;
                }
            }
        }

        if(_initialized)
        {
            StartCoroutine(RefreshInfo());
            // The sprite argument is a copy of the reference; DownloadImage picks which Image to
            // fill by comparing the container it receives with _completedContainer.
            StartCoroutine(DownloadImage(_mostAdvancedQuest.IconUrl, _completedIcon.sprite, _completedContainer));
            StartCoroutine(DownloadImage(_lessTimeQuest.IconUrl, _endsInIcon.sprite, _endsInContainer));
        }
    }

    IEnumerator RefreshInfo()
    {
        // Loops while the coroutine runs. The remaining time is recomputed from the stored
        // expiration on each pass, so the text counts down without rescanning quests.
        while(true)
        {
            //REFRESH ENDS IN
            string timeString = string.Empty;
            _questTime = _questExpiration - DateTime.Now;
            
            // Only the two largest units are shown: 1 day 3 h 20 min reads "1 D 3H", and 45 min 10
            // s reads "45 M 10S".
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

            _endsInText.text = Language.LanguageSettings.GetString("txtEndsIn") + timeString;

            //REFRESH COMPLETED
            string completedString = _mostAdvancedBxQuest != null
                ? (_mostAdvancedBxQuest.getProgress() * 100).ToString()
                : (_mostAdvancedQuest.Milestone.CurrentCount * 100f / _mostAdvancedQuest.Milestone.TargetCount).ToString();

            // A BX quest takes precedence; otherwise the Google Play milestone ratio is used, so 3
            // of 4 gives 75. The float uses default formatting, so ratios that are not round print
            // their decimals.
            _completedText.text = completedString + "% " + Language.LanguageSettings.GetString("txtCompleted");

            yield return new WaitForSeconds(1);
        }
    }

    IEnumerator DownloadImage(string imageUrl, Sprite sprite, GameObject gameObject)
    {
        WWW www = new WWW(imageUrl);
        yield return www;
        // On a request error nothing happens and the container stays hidden.
        if (www.error == null)
        {
            try
            {
                // The sprite covers the whole downloaded texture, pivots at its centre and uses 56
                // pixels per unit.
                sprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), Vector2.one * 0.5f, 56);

                if (gameObject == _completedContainer)
                {
                    _completedIcon.sprite = sprite;
                }
                else
                {
                    _endsInIcon.sprite = sprite;
                }

                // Each successful download shows its container and starts a five-second wait that
                // then hides both containers.
                gameObject.SetActive(true);
                StartCoroutine(deactiveQuestContainers());
            }
            catch (Exception e)
            {
                Debug.Log("IxviRo image download error: " + e.ToString());
            }
        }
    }

    IEnumerator deactiveQuestContainers()
    {
        yield return new WaitForSeconds(5);
        _endsInContainer.SetActive(false);
        _completedContainer.SetActive(false);
    }

}
