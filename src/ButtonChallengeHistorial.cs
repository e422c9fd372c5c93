/*
 * Shows one finished challenge in the history list and lets the player claim its coin reward, then
 * share the result. createButton must run first, because it stores the data and controller that
 * ClaimOnClick and Share read. Claiming passes through two asynchronous steps: a server check,
 * then an acknowledgement through UIChallengesController. Only after both succeed are coins
 * granted, the challenge marked acknowledged for both players, and the share button revealed.
 */
using UnityEngine;
using UnityEngine.UI;


public class ButtonChallengeHistorial : MonoBehaviour
{
    [Header("TextFields:")]
    [SerializeField] private Text _txtPlayerName;
    [SerializeField] private GameObject _resultWin;
    [SerializeField] private GameObject _resultLose;
    [SerializeField] private GameObject _buttonClaim;
    [SerializeField] private GameObject _buttonShare;
    [SerializeField] private UIChallengeHistorialItem _player1Item;
    [SerializeField] private UIChallengeHistorialItem _player2Item;
    
    private ChallengeHistorialData _challengeData;
    private UIChallengeHistorial _historial;
    private UIChallengesController _ChallengesController;

    private bool _active = true;

    // Use this for initialization
    void Awake()
    {
        // Both result markers stay hidden until createButton picks one of them.
        _resultWin.SetActive(false);
        _resultLose.SetActive(false);
    }

    /// <summary>
    /// The win and lose markers are opposites of oponentwin, so exactly one is shown. Claim and
    /// share visibility come straight from the data's flags.
    /// </summary>
    public void createButton(ChallengeHistorialData challenge, UIChallengesController ChallengesController)
    {
        _ChallengesController = ChallengesController;

        _challengeData = challenge;

        _txtPlayerName.text = _challengeData.oponentName;

        // Names longer than 20 characters are cut to 20 plus an ellipsis; a 26-character name is
        // displayed as 23 characters.
        if(_txtPlayerName.text.Length > 20)
        {
            _txtPlayerName.text = _txtPlayerName.text.Substring(0, 20) + "...";
        }

        _player1Item.SetValues(_challengeData.player1.Time, _challengeData.player1.AvatarSprite, _challengeData.player1.BikeSprite);
        _player2Item.SetValues(_challengeData.player2.Time, _challengeData.player2.AvatarSprite, _challengeData.player2.BikeSprite);

        _resultWin.SetActive(!_challengeData.oponentwin);
        _resultLose.SetActive(_challengeData.oponentwin);
        _buttonClaim.SetActive(_challengeData.claim);
        _buttonShare.SetActive(_challengeData.share);
    }

    public void ClaimOnClick()
    {
        UISoundController.Instance.playButtonSound();

        Vector3 endPoint = _buttonClaim.gameObject.transform.position;

        // Claim is hidden before the server check so a second tap cannot claim again while
        // waiting. It comes back only when the check or the acknowledgement fails.
        _buttonClaim.SetActive(false);

        // The callback receives the server check result. False restores the claim button so the
        // player can retry.
        FindObjectOfType<UIServerChallengeCheck>().CheckServer(delegate (bool a)
        {       
            if (a) 
            {            
                _ChallengesController.SetChallengeAcknowledgedResult(_challengeData, delegate (bool result)
                {
                    // A failed acknowledgement returns before any coins are given, leaving the
                    // challenge unclaimed and the button visible again.
                    if (!result)
                    {
                        _buttonClaim.SetActive(true);
                        return;
                    }

                    float rewardCoins = 0;
                   
                    // getWinRaceReward receives the bike category of the player who is not the
                    // opponent first, and the opponent's second. Which of player1 or player2 fills
                    // each slot depends on oponentBxId.
                    if (_challengeData.oponentBxId == _challengeData.player1.BxId)
                    {
                        rewardCoins = ScoresManager.Instance.getWinRaceReward(   PrefabsList.Instance.getBike(_challengeData.player2.Biketype).GetComponent<CarController>().BikeCategory,
                                                                                 PrefabsList.Instance.getBike(_challengeData.player1.Biketype).GetComponent<CarController>().BikeCategory);
                    }
                    else
                    {
                        rewardCoins = ScoresManager.Instance.getWinRaceReward(   PrefabsList.Instance.getBike(_challengeData.player1.Biketype).GetComponent<CarController>().BikeCategory, 
                                                                                 PrefabsList.Instance.getBike(_challengeData.player2.Biketype).GetComponent<CarController>().BikeCategory);
                    }

                    // The reward is scaled by the multiplier before granting; a base of 100 with a
                    // multiplier of 1.5 gives 150.
                    rewardCoins *= ScoresManager.Instance.MultiplicadorCoinsIAP;


                    MyStore.Instance.GiveCoins((float)rewardCoins, eCurrency.coin1);

                    _challengeData.challenge.Player1AcknowledgedResult = true;
                    _challengeData.challenge.Player2AcknowledgedResult = true;

                    // The coin animation gets the floored amount, so a granted 150.7 shows 150
                    // coins.
                    FindObjectOfType<UiCoinPool>().ShowCoins(Mathf.FloorToInt(rewardCoins), _buttonClaim.gameObject.transform.position);
                    Debug.Log("Claim");

                    // Sharing is offered only after a successful claim in this handler, or when
                    // the data's share flag was already set.
                    _buttonShare.SetActive(true);
                });
            }
            else
            {
                _buttonClaim.SetActive(true);
            }
        });   
    }

    /// <summary>
    /// Builds the share panel with the winner always in the first slot of each pair. The smaller
    /// time wins, except that a time of 0 counts as abandoning. An abandoning player goes second,
    /// and their time text is replaced by the localized abandon string.
    /// </summary>
    public void Share()
    {
        UiShareChallenge uiShareChallenge = GuiManager.Instance.AddGui("UiShareChallenge").GetComponent<UiShareChallenge>();

        
        // "n2" gives two decimals with group separators, so 35.2 becomes "35.20s". Despite the
        // variable names, playerTime always comes from player1 and opponentTime from player2.
        string playerTime = _challengeData.player1.Time.ToString("n2") + "s";
        string opponentTime = _challengeData.player2.Time.ToString("n2") + "s";
        string abandonLocalizedString = Language.LanguageSettings.GetString("txtAbandon");

        // Example: player1 at 0 and player2 at 41.5 enter this branch but fall to the inner else,
        // so player2 is shown as the winner against an abandon.
        if (_challengeData.player1.Time < _challengeData.player2.Time)
        {
            //Victory
            if(_challengeData.player1.Time != 0)
            {
                uiShareChallenge.SetValues(_challengeData.player1.AvatarSprite, _challengeData.player2.AvatarSprite, _challengeData.player1.BikeSprite, _challengeData.player2.BikeSprite, _challengeData.player1.Name, _challengeData.player2.Name, playerTime, opponentTime);
            }
            else
            {
                //Defeat
                uiShareChallenge.SetValues(_challengeData.player2.AvatarSprite, _challengeData.player1.AvatarSprite, _challengeData.player2.BikeSprite, _challengeData.player1.BikeSprite, _challengeData.player2.Name, _challengeData.player1.Name, opponentTime, abandonLocalizedString);
            }
        }
        else
        {
            //Defeat
            if(_challengeData.player2.Time != 0)
            {
                // Reached when player2's time is less than or equal to player1's and is not zero,
                // so equal times show player2 as the winner.
                uiShareChallenge.SetValues(_challengeData.player2.AvatarSprite, _challengeData.player1.AvatarSprite, _challengeData.player2.BikeSprite, _challengeData.player1.BikeSprite, _challengeData.player2.Name, _challengeData.player1.Name, opponentTime, playerTime);
            }
            else
            {
                //Victory
                uiShareChallenge.SetValues(_challengeData.player1.AvatarSprite, _challengeData.player2.AvatarSprite, _challengeData.player1.BikeSprite, _challengeData.player2.BikeSprite, _challengeData.player1.Name, _challengeData.player2.Name, playerTime, abandonLocalizedString);
            }
        }
    }
}
