/*
 * Drives one row of the challenge list, for either a friend or a random player. createButton sets
 * the row's look and shows one action button for the challenge state. Update keeps asking
 * UIChallengesController for fresh data until an avatar arrives. Each click handler runs a server
 * check through UIServerChallengeCheck and, on success, sets game mode, weather and the ghost bike
 * manager before loading the in-game scene. _active latches against repeated taps: handlers clear
 * it on start, and it is set again only on failure or timeout.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ButtonChallengeObj : MonoBehaviour
{
    [SerializeField] private GameObject _backgroundFriend;
    [SerializeField] private GameObject _backgroundRandomPlayer;
    [SerializeField] private GameObject _won_lost;
    [SerializeField]
    [Header("TextFields:")]
    private Text _name;
    [Header("Icons:")]
    [SerializeField] private Image _image;
    [SerializeField] private Image _imageBike;
    [Header("Buttons:")]
    [SerializeField] private GameObject _buttonInvite;
    [SerializeField] private GameObject _buttonChallenge;
    [SerializeField] private GameObject _buttonPlay;
    [SerializeField] private GameObject _buttonSent;

    [SerializeField] private Language.Components.StringLanguageSettings _txtWon;
    [SerializeField] private Language.Components.StringLanguageSettings _txtLost;

    [SerializeField] private Animator _newFriendAnim;

    private ChallengePlayerData _friendData;
    private UIChallengesController _UIChallengesController;
    /// <summary>
    /// Becomes true once an avatar sprite is shown, which stops the polling in Update.
    /// </summary>
    private bool _updated;

    /// <summary>
    /// Shared between the PlayChallenge download callback and iCheckTimeout; whichever sets it
    /// first wins, and the other then does nothing.
    /// </summary>
    private bool _dataLoaded = false;

    private bool _active = true;

    // Use this for initialization
    void Awake()
    {
        // All action buttons and both images start hidden; createButton reveals at most one of the
        // buttons.
        _buttonInvite.SetActive(false);
        _buttonChallenge.SetActive(false);
        _buttonPlay.SetActive(false);
        _buttonSent.SetActive(false);

        _image.gameObject.SetActive(false);
        _imageBike.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        // Polls every frame until an avatar exists. createButton must run before the first Update,
        // because it assigns _UIChallengesController and _friendData.
        if (!_updated)
        {
            UpdateButton(_UIChallengesController.GetChallengePlayerData(_friendData.fbid));
        }
    }

    public void UpdateButton(ChallengePlayerData user)
    {
        // Data without an avatar is ignored entirely, so the name also stays as it was until the
        // avatar arrives.
        if (user.avatar != null)
        {
            _friendData = user;
            _name.text = user.name;

            if (_name.text.Length > 20)
            {
                _name.text = _name.text.Substring(0, 20) + "...";
            }

            // Takes the 128x128 region at the texture's bottom-left corner, so avatar textures are
            // expected to be at least that size.
            _image.sprite = Sprite.Create(user.avatar, new Rect(0, 0, 128, 128), Vector2.zero);
            _image.gameObject.SetActive(true);

            _updated = true;
        }
    }


    public void createButton(ChallengePlayerData user)
    {
        _friendData = user;

        _UIChallengesController = FindObjectOfType<UIChallengesController>();
        // Friend rows show the friend background and the won/lost counters; random-player rows
        // show the other background and no counters.
        _backgroundFriend.SetActive(!_friendData.isRandomPlayer);
        _backgroundRandomPlayer.SetActive(_friendData.isRandomPlayer);
        _won_lost.SetActive(!_friendData.isRandomPlayer);
        _image.gameObject.SetActive(false);

        _name.text = user.name;

        if (_name.text.Length > 20)
        {
            _name.text = _name.text.Substring(0, 20) + "...";
        }

        if (user.avatar != null)
        {
            _image.sprite = Sprite.Create(user.avatar, new Rect(0, 0, 128, 128), Vector2.zero);
            _image.gameObject.SetActive(true);

            _updated = true;
        }

        // The bike icon appears only when the row is ready to play, using the bike stored in the
        // row data.
        if (user.state == eChallegeState.play)
        {
            _imageBike.sprite = PrefabsList.Instance.GetBikeIcon(user.bike);
            _imageBike.gameObject.SetActive(true);
        }

        _txtWon.SetAttribute(user.win.ToString());
        _txtLost.SetAttribute(user.loss.ToString());

        // Any state other than these four leaves every action button hidden.
        switch (user.state)
        {
            case eChallegeState.invite:
                {
                    _buttonInvite.SetActive(true);
                }
                break;

            case eChallegeState.send:
                {
                    _buttonChallenge.SetActive(true);
                    // The new-friend animation plays only for friend rows in the send state that
                    // are flagged as new.
                    if (user.newBxFriend && !user.isRandomPlayer)
                    {
                        _newFriendAnim.SetTrigger("newfriend");
                    }
                }
                break;

            case eChallegeState.sent:
                {
                    _buttonSent.SetActive(true);
                }
                break;

            case eChallegeState.play:
                {
                    _buttonPlay.SetActive(true);
                }
                break;
        }
    }

    public void InviteOnClick()
    {
    }

    /// <summary>
    /// Starts a race that sends a new challenge. Game mode is set before race mode, and the ghost
    /// bike manager receives the target fbid before the scene loads.
    /// </summary>
    public void ChallengeOnClick()
    {
        if (_active)
        {
            _active = false;

            GuiManager.Instance.AddGui("UILoadingSimple");
            FindObjectOfType<UIServerChallengeCheck>().CheckServer((bool a) =>
            {
                // The simple loading panel is removed whatever the check returns. On failure
                // _active is restored so the button works again.
                GuiManager.Instance.DestroyGui("UILoadingSimple");
                if (a)
                {
                    Configuration.Instance.GameMode.setGameMode(eGameMode.Race);

                    Configuration.Instance.GameMode.setRaceMode(eRaceMode.RaceFBChallenge);
                    Main.Instance.GhostBikeManager.SetSendChallenge(_friendData.fbid, _friendData.isRandomPlayer);
   

                    JPAnalyticsController.Instance.ButtonPress("goPlay");
                    UISoundController.Instance.playButtonSound();
                    GuiManager.Instance.AddGui("UiLoading").GetComponent<UILoading>().SetTips();
                    GuiManager.Instance.LoadScene(eScenes.SceneInGame);
                }
                else
                {
                    _active = true;
                }
            });
        }
    }

    /// <summary>
    /// A random player with no stored challenge is played as a quickmatch against the row's ghost
    /// bike; every other row plays its received challenge.
    /// </summary>
    public void PlayOnClick()
    {
        if (_friendData.isRandomPlayer && _friendData.challenge == null)
        {
            PlayQuickmatch();
        }
        else
        {
            PlayChallenge();
        }
    }

    private void PlayChallenge()
    {
        if (_active)
        {
            _active = false;

            GuiManager.Instance.AddGui("UILoadingSimple");
            FindObjectOfType<UIServerChallengeCheck>().CheckServer((bool a) =>
            {
                GuiManager.Instance.DestroyGui("UILoadingSimple");
                if (a)
                {
                    // Reset before the timer starts, so a true value left from an earlier run
                    // neither ends the new timer nor blocks the callback.
                    _dataLoaded = false;
                    StartCoroutine(iCheckTimeout(Main.Instance.ChallengesWebService.Timeout));                

                    Debug.Log("Challenge ChallangeReceiverPlayMatch init...");

                    GuiManager.Instance.AddGui("UiLoading").GetComponent<UILoading>().SetTips();
                    Main.Instance.ChallengesWebService.ChallangeReceiverPlayMatch(_friendData.challenge, (string data) =>
                    {
                        // Ignored if the timeout already fired, so a late response cannot start a
                        // race behind the timeout popup.
                        if (!_dataLoaded)
                        {
                            _dataLoaded = true;

                            // The raw match data is stored on the challenge before it is passed to
                            // SetPlayChallenge. The ghost fetched afterwards supplies the race's
                            // weather and night mode.
                            _friendData.challenge.Player1Match.RawData = data;

                            Configuration.Instance.GameMode.setGameMode(eGameMode.Race);
                            Configuration.Instance.GameMode.setRaceMode(eRaceMode.RaceFBChallenge);

                            Sprite sprite = null;

                            // The avatar is optional; without one, SetPlayChallenge receives a
                            // null sprite.
                            if (_friendData.avatar != null)
                            {
                                sprite = Sprite.Create(_friendData.avatar, new Rect(0, 0, 128, 128), Vector2.zero);

                            }
                            Main.Instance.GhostBikeManager.SetPlayChallenge(_friendData.fbid, _friendData.challenge, sprite);


                            Debug.Log("match data received");



                            Debug.Log("GetGhostBikeWebService init ");

                            GhostBike ghostBike = Main.Instance.GhostBikeManager.GetGhostBikeWebService(true);

                            
                            


                            Debug.Log("GetGhostBikeWebService finish ");

                            //setear weather y night


                            Configuration.Instance.Weather.setWeather(ghostBike.Weather, false, true, false);

                            Configuration.Instance.Weather.setNightMode(ghostBike.Night, false, true, false);


                            JPAnalyticsController.Instance.ButtonPress("goPlay");
                            UISoundController.Instance.playButtonSound();
                            GuiManager.Instance.LoadScene(eScenes.SceneInGame);
                        }
                    });
                }
                else
                {
                    GuiManager.Instance.DestroyGui("UiLoading");
                    _active = true;
                }
            });
        }
    }

    private void PlayQuickmatch()
    {
        if (_active)
        {
            _active = false;
            GuiManager.Instance.AddGui("UILoadingSimple");
            FindObjectOfType<UIServerChallengeCheck>().CheckServer((bool a) =>
            {
                GuiManager.Instance.DestroyGui("UILoadingSimple");
                if (a)
                {
                    Debug.Log("GoQuickmatch");
                    
                    JPAnalyticsController.Instance.ButtonPress("GoQuickmatch");

                    // Level, weather and night mode all come from the ghost bike stored in the row
                    // data, so the race runs in the ghost's conditions.
                    Configuration.Instance.GameMode.SetQuickmatchLevel(_friendData.ghostbike.Category);
                    Configuration.Instance.Weather.setWeather(_friendData.ghostbike.Weather, false, true, false);
                    Configuration.Instance.Weather.setNightMode(_friendData.ghostbike.Night, false, true, false);

                    Configuration.Instance.GameMode.setRaceMode(eRaceMode.Quickmatch);
                    Main.Instance.GhostBikeManager.SetGhostBike(_friendData.ghostbike);

                    // Clears any challenge state first, then marks the run as a local challenge
                    // against the ghost set above.
                    Main.Instance.GhostBikeManager.SetNoChallenge();
                    Main.Instance.GhostBikeManager.PlayChallengeLocal = true;
                    Main.Instance.GhostBikeManager.IsRandomPlayer = _friendData.isRandomPlayer;

                    UISoundController.Instance.playButtonSound();
                    GuiManager.Instance.AddGui("UiLoading").GetComponent<UILoading>().SetTips();
                    GuiManager.Instance.LoadScene(eScenes.SceneInGame);
                }
                else
                {
                    _active = true;
                }
            });
        }
    }

    /// <summary>
    /// Counts unscaled time, so a paused or slowed timeScale does not delay the timeout. With a
    /// timeout of 10 at 60 fps, roughly 600 frames pass before the popup appears. Closing the popup
    /// removes UiLoading and re-arms the button. The loop ends on the frame after either side sets
    /// _dataLoaded.
    /// </summary>
    private IEnumerator iCheckTimeout(float timeout)
    {
        float timer = 0;

        timer = 0;
        while (!_dataLoaded)
        {
            timer += Time.unscaledDeltaTime;

            if (timer > timeout)
            {
                _dataLoaded = true;
                GuiManager.Instance.AddGui("UiGenericPopUp").GetComponent<UIGenericPopUp>().SetProperties(ePopUpType.Warning, Language.LanguageSettings.GetString("txtTimeOutTitle"), Language.LanguageSettings.GetString("txtTimeOutDesc"), (bool response) =>
                {
                    GuiManager.Instance.DestroyGui("UiLoading");
                    _active = true;
                });
            }

            yield return null;
        }
    }

    /// <summary>
    /// Shows the invite button and clears _active, which also makes the challenge and play handlers
    /// do nothing for this row.
    /// </summary>
    public void SetInviteFriends()
    {
        if (_active)
        {
            _active = false;
            _buttonInvite.SetActive(true);
        }
    }

    /// <summary>
    /// Shows the play button only while _active is still set, meaning no action is running and
    /// SetInviteFriends has not latched the row off.
    /// </summary>
    public void SetQuickmatch()
    {
        if (_active)
        {
            _buttonPlay.SetActive(true);
        }
    }
}
