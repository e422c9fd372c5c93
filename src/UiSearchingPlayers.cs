/*
 * Simulates matchmaking. SetProperties picks the player's slot, a countdown length and a reveal
 * delay for each opponent card, filling the cards from ghost bikes and the player's own profile.
 * Update spins the loading wheel and counts down. Once the time is used up, the screen removes
 * itself and runs the optional callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class UiSearchingPlayers : MonoBehaviour
{
    [SerializeField]
    private OpponentContainer[] _opponents;
    [SerializeField]
    private Image loadingWheel;
    private float _timer;
    private float _seconds;
    private string _dots = string.Empty;
    private string _text = string.Empty;
    private float _infoSeconds;
    private Action _callback;
    private GhostBike[] _gBikes;
    private bool _ghostInfoShown;
    private int _playerPos;

    // Update is called once per frame
    void Update()
    {
        if (loadingWheel.gameObject.activeSelf)
        {
            loadingWheel.rectTransform.Rotate(0, 0, -1);
        }

        float aux = 0.5f;
        _timer += Time.deltaTime;
        // Time is taken off in half-second steps, each after more than 0.5 seconds have built up.
        // Before SetProperties runs, _seconds is 0, which does not end the wait.
        if (_timer > aux)
        {
            _seconds -= aux;
            _timer = 0;
        }

        if (_seconds < 0)
        {
            GuiManager.Instance.DestroyGui(gameObject);
            if (_callback != null)
                _callback();
        }
    }

    public void SetProperties(float minSeconds, float maxSeconds, Action callback = null)
    {
        _gBikes = Main.Instance.GhostBikeManager.GetGhostBikes();
        int NOpponents = Configuration.Instance.GameMode.GetQuickmatchOpponentNumber();
        int init = 0;
        if (NOpponents == 1)
        {
            init = 1;
        }
        // The integer Range excludes its upper bound, so with 3 opponents the player slot is 0 to
        // 3. With one opponent, init is 1 and the slot is 1 or 2.
        _playerPos = UnityEngine.Random.Range(0, NOpponents + 1) + init;
        // Later slots wait less: a roll of 6 in slot 2 gives 3 seconds. In slot 0 the float
        // division gives infinity, which the clamp turns into maxSeconds.
        _seconds = Mathf.Clamp(UnityEngine.Random.Range(minSeconds, maxSeconds) / _playerPos, 0, maxSeconds); ;
        _callback = callback;




        float _auxtimer = 0f;
        int _indexGBikes = 0;
        // The first reveal delay is a tenth to a fifth of the wait, scaled by the slot plus one.
        // For 3 seconds in slot 2 it lies between 0.9 and 1.8.
        float _auxseconds = UnityEngine.Random.Range(_seconds / 10, _seconds / 5) * (_playerPos + 1);
        _auxtimer = _auxtimer + _auxseconds;

        //Setting opponents
        for (int i = 0; i < _opponents.Length; i++)
        {
            _opponents[i].gameObject.SetActive(false);
        }

        float _score = Configuration.Instance.Scores.getScore();
        float _opScore = Configuration.Instance.Scores.getScore();

        // Opponent scores fall within plus or minus 10 percent of the player's score, floored at
        // 10000. A score of 20000 gives 18000 to 22000, and 3000 gives 9000 to 11000.
        if (_opScore < 10000)
        {
            _opScore = 10000;
        }

        // Slots outside init to Length - init stay hidden from the loop above. Ghost bikes are
        // used in order, so _gBikes needs one entry per filled opponent slot.
        for (int i = init; i < _opponents.Length - init; i++)
        {
            _opponents[i].gameObject.SetActive(true);
            float dif = _opScore * 0.1f;


            if (i < _playerPos)
            {
                GhostBike _gbike = _gBikes[_indexGBikes];
                _opponents[i].SetInfo(_gbike.PlayerName, UnityEngine.Random.Range(_opScore - dif, _opScore + dif), _gbike.Country, _gbike.Bike, _gbike.Driver, false, _auxseconds);
                _indexGBikes = _indexGBikes + 1;

            }
            else if (i == _playerPos)
            {
                _opponents[i].SetInfo(Configuration.Instance.GetPlayerName(), _score, Configuration.Instance.GetCountry(), Configuration.Instance.Bike.GetBike(), Configuration.Instance.getDriverType(), true, _auxseconds);
            }
            else
            {
                // Opponents after the player appear one by one, each adding a random gap of at
                // least 0.2 seconds to the cumulative delay.
                float _playeraux = UnityEngine.Random.Range(0.2f, _seconds - _auxtimer - 1);
                _auxtimer = _auxtimer + _playeraux;
                GhostBike _gbike = _gBikes[_indexGBikes];
                _opponents[i].SetInfo(_gbike.PlayerName, UnityEngine.Random.Range(_opScore - dif, _opScore + dif), _gbike.Country, _gbike.Bike, _gbike.Driver, false, _auxtimer);
                _indexGBikes = _indexGBikes + 1;
            }
        }
    }
}
