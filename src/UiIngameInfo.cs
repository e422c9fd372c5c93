/*
 * Drives the in-game HUD for the player's bike: speed, tachometer and nitro bars, distance, timer,
 * score, race position, and brief notices for high speed, wrong-way driving, overtakes,
 * checkpoints and drunk-driver spawns. Start resets counters, decides whether positions apply and,
 * for races other than RaceIA, clones an enemy panel per opponent. Update first fetches the
 * player's CarController, then calls UpdateVisual every frame. A notice stays up while its source
 * value changes and hides when a countdown, reduced by Time.deltaTime, runs out. A checkpoint
 * notice holds back the drunk-driver notice.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("Gui/MenuGui/UiHud")]
public class UiIngameInfo : MonoBehaviour
{
    #region Editor
    [SerializeField]
    private Text _velocityText;
    [SerializeField]
    private Text _distanceText;
    [SerializeField]
    private GameObject _highSpeedContainer;
    [SerializeField]
    private Text _highSpeedTimeText;
    [SerializeField]
    private GameObject _oppositeContainer;
    [SerializeField]
    private Text _OppositeTimeText;
    [SerializeField]
    private GameObject _timerContainer;
    [SerializeField]
    private Text _timerText;
    [SerializeField]
    private GameObject _scoreContainer;
    [SerializeField]
    private Text _scoreText;
    [SerializeField]
    private GameObject _overtakesContainer;
    [SerializeField]
    private Text _overtakesCountText;

    [SerializeField]
    private GameObject _positionContainer;
    [SerializeField]
    private Text _positionCountText;
    [SerializeField]
    private Text _playersNumberText;

    [SerializeField]
    private GameObject _checkpointContainer;
    [SerializeField]
    private Text _checkpointText; // number of checkpoints

    [SerializeField]
    private GameObject _drunkDriverContainer;

    [SerializeField]
    private Image _tacometro;

    [SerializeField]
    private GameObject _enemyInfo;

#endregion
    /// <summary>
    /// The smoothed speed that is shown; it is seeded with the real speed when the bike is found,
    /// so the display does not climb from zero.
    /// </summary>
    private float _lastVelocity = 0f;
    private float _maxdistance = 1f;
    private float timeToDeactiveOpposite = 3f;
    private float timeToDeactiveHiSpeed = 3f;
    private float timeToDeactiveCheckpoint = 2f;
    private float timeToDeactiveDrunkDriver = 5f;

    private Image imgBodyBar;
    private Image imgMotoIndicator;

    private float _distanceNowToCheckpoint = 0f;

    private eGameMode _gameMode;
    private eControls _inputmode;
    //INPUT DE TOUCH
    private bool _touchBrake;
    private bool _touchAccelerate;
    private bool _touchTurnLeft;
    private bool _touchTurnRight;
    private bool _touchHorn;
    private bool _touchNitro;
    private Game _game;
    private CarController _bikeController;

    [SerializeField]
    private Image _nitroLevel;
    [SerializeField]
    private GameObject _nitroRecargaObject;
    [SerializeField]
    private Language.Components.StringLanguageSettings _nitroRecarga;
    [SerializeField]
    private GameObject _pauseButton;


    private int _overtakes = 0;
    private int _checkpoints = 0;

    private float _oppositeTime = 0;
    private float _highSpeedTime = 0;

    /// <summary>
    /// True while a checkpoint notice has pushed the drunk-driver notice aside; it pauses the
    /// drunk-driver countdown and makes that container reappear when the checkpoint notice ends.
    /// </summary>
    bool deactivateDrunkNotice = false;

    // Use this for initialization
    void Start()
    {
        // The listener is removed in OnDestroy. OnDrunkDriverSpawn only sets a flag, which
        // UpdateVisual consumes on a later frame.
        GameMessenger.AddListener(GameMessageType.drunkdriverspawn, OnDrunkDriverSpawn);

        _game = Game.Instance;

        _inputmode = Configuration.Instance.getControls();
        _checkpointContainer.SetActive(false);
        _drunkDriverContainer.SetActive(false);

        _highSpeedTime = 0; _oppositeTime = 0;
        _overtakes = 0; _checkpoints = 0;
        deactivateDrunkNotice = false;
        // Zero countdowns keep the checkpoint and drunk-driver containers hidden until their
        // events arrive.
        timeToDeactiveCheckpoint = 0; timeToDeactiveDrunkDriver = 0;
        _drunkDriverNotice = false;

        // _enemyInfo is a template: it stays inactive, and each opponent gets an activated copy
        // parented to this HUD.
        _enemyInfo.SetActive(false);

        eRaceMode mode = Game.Instance.getRaceMode();
        // Positions apply to Race mode with Quickmatch or RaceIA, and to RaceFBChallenge only
        // while GhostBikeManager.PlayChallenge is set.
        _isRace = Game.Instance.getGameMode() == eGameMode.Race && (mode == eRaceMode.Quickmatch || mode == eRaceMode.RaceIA || (mode == eRaceMode.RaceFBChallenge && Main.Instance.GhostBikeManager.PlayChallenge));
        if (Game.Instance.getGameMode() == eGameMode.Race && _isRace)
        {
            if (mode != eRaceMode.RaceIA)
            {
                // instantiate emeny information based on bikeracecontainer
                foreach (CarController bike in Game.Instance.getOpponentBikeController())
                {
                    GameObject container = Instantiate(_enemyInfo);
                    container.transform.SetParent(this.transform);
                    container.GetComponent<EnemyInfo>().Init(bike.gameObject);
                    container.SetActive(true);
                }
            }

            // The count includes the player, so three opponents give "/4".
            _playersNumberText.text = "/" + (Game.Instance.getOpponentBikeController().Count + 1);

            // The first entry flagged IsPlayer is kept, and its Position is read every frame while
            // _isRace is true.
            foreach (BikeRaceInfo bikeinfo in Game.Instance.GetBikeRaceInfo())
            {
                if (bikeinfo.IsPlayer)
                {
                    _playerBikeRaceInfo = bikeinfo;
                    break;
                }
            }
        }

        _positionContainer.SetActive(_isRace);
    }

    private void OnDestroy()
    {
        GameMessenger.RemoveListener(GameMessageType.drunkdriverspawn, OnDrunkDriverSpawn);
    }

    private bool _drunkDriverNotice = false;
    private bool _isRace = false;
    private BikeRaceInfo _playerBikeRaceInfo;
    private BikeNitro _BikeNitro;
    private BikeIngameData _BikeIngameData;
    private float _lastFill = 0f; 
     
    // Update is called once per frame
    void Update()
    {
        if (_bikeController != null)
        {
            UpdateVisual();
        }
        else
        {
            // Components are only fetched on this frame; UpdateVisual starts on the next one, once
            // _BikeNitro and _BikeIngameData are known.
            _bikeController = _game.getPlayerBike().GetComponent<CarController>();
            _lastVelocity = _bikeController.Speedometer.KPH;
            _BikeNitro = _bikeController.GetComponent<BikeNitro>();
            _BikeIngameData = _bikeController.GetComponent<BikeIngameData>();
        }
    }

    void UpdateVisual()
    {
        //ATUALIZANDO DISPLAY
        _lastVelocity = Mathf.Lerp(_lastVelocity, _bikeController.Speedometer.KPH, Time.deltaTime);
        // The Lerp above moves the shown speed by Time.deltaTime of the remaining gap each frame,
        // about 1.7% at 60 fps, so the number eases toward the real speed.
        _velocityText.text = _lastVelocity.ToString("n0");
        
        // At the original maximum RPM the dial is 65% full. A new value is only taken when it
        // moves by more than 0.005, which keeps the needle from jittering.
        float fill = _bikeController.Engine.RPM / _bikeController.Engine.OriginalMaxRPM * 0.65f;

        if (Mathf.Abs(fill - _lastFill) > 0.005f)
        {
            _lastFill = fill;
        }

        _tacometro.fillAmount = _lastFill;

        // update depending on nitro charge
        float carga = (_BikeNitro.Carga / _BikeNitro.getMaxCarga());
        // A full charge fills 75% of the nitro image.
        _nitroLevel.fillAmount = carga * 0.75f;

        // Distance is divided by 1000 and shown with one decimal, so 2340 gives "2.3".
        _distanceText.text = (ScoresManager.Instance.Distance / 1000f).ToString("n1");

        // The colour thresholds apply only outside Race mode: 15 seconds left turns the text
        // yellow, and 8 seconds turns it red.
        if(_game.getGameMode() != eGameMode.Race)
        {
            if (_game.Timer <= 10f)
            {
                _timerText.color = Color.red;
            }
            else if (_game.Timer <= 20f)
            {
                _timerText.color = Color.yellow;
            }
            else
            { 
                _timerText.color = Color.white;
            }
        }

        _timerText.text = _game.Timer.ToString("n1");
        _scoreText.text = ScoresManager.Instance.Score.Total.ToString("n0");
     

        // The shown time is the stored high-speed time plus the bike's running timer. While it
        // changes by more than 0.01 per frame, the notice stays up and the countdown is reset to 3
        // s, so the notice hides 3 seconds after the value settles.
        if(Mathf.Abs(_highSpeedTime - (ScoresManager.Instance.LastHighSpeedTime + _BikeIngameData._highspeedTimer)) > 0.01f)
        {
            timeToDeactiveHiSpeed = 3;
            _highSpeedContainer.SetActive(true);
            _highSpeedTime = ScoresManager.Instance.LastHighSpeedTime + _BikeIngameData._highspeedTimer;
            _highSpeedTimeText.text = _highSpeedTime.ToString("n1") + "s";
        }
        else
        {
            if (timeToDeactiveHiSpeed > 0)
            {
                timeToDeactiveHiSpeed -= Time.deltaTime;
            }
            else
            {
                timeToDeactiveHiSpeed = 0;
                _highSpeedContainer.SetActive(false);
            }
        }

        // Wrong-direction time uses the same scheme: it is visible while the total grows and
        // hidden 3 seconds after the total stops.
        if (Mathf.Abs(_oppositeTime - (ScoresManager.Instance.BadDirectionSeconds + _BikeIngameData._badDirectionTimer)) > 0.01f)
        {
            timeToDeactiveOpposite = 3;
            _oppositeContainer.SetActive(true);
            _oppositeTime = ScoresManager.Instance.BadDirectionSeconds + _BikeIngameData._badDirectionTimer;
            _OppositeTimeText.text = _oppositeTime.ToString("n1") + "s";
        }
        else
        {
            if (timeToDeactiveOpposite > 0)
            {
                timeToDeactiveOpposite -= Time.deltaTime;
            }
            else
            {
                timeToDeactiveOpposite = 0;
                _oppositeContainer.SetActive(false);
            }
        }

        // The nitro recharge marker is only refreshed here, when an overtake is counted: it is
        // shown while the charge is below 99% and hidden once it is nearly full.
        if (_overtakes != ScoresManager.Instance.Overtakes)
        {
            // reinit the counter
            StopCoroutine(deactiveOvertakesContainer());

            _overtakes = ScoresManager.Instance.Overtakes;
            _overtakesContainer.SetActive(true);
            _overtakesCountText.text = _overtakes.ToString("n0");

            // update nitro recarga
            if (carga > .99f)
            {
                if (_nitroRecargaObject.activeSelf)
                    _nitroRecargaObject.SetActive(false);
            }
            else
            {
                if (!_nitroRecargaObject.activeSelf)
                    _nitroRecargaObject.SetActive(true);
            }

            // The coroutine hides the overtakes container after 3 seconds of accumulated frame
            // time.
            StartCoroutine(deactiveOvertakesContainer());   
        }

        // A count of zero is ignored. Each new checkpoint shows its notice for 2 seconds and hides
        // the drunk-driver container meanwhile.
        if (_checkpoints != _game.Checkpoint.NCheckpoint && _game.Checkpoint.NCheckpoint > 0)
        {
            timeToDeactiveCheckpoint = 2;
            _checkpoints = _game.Checkpoint.NCheckpoint;
            _checkpointText.GetComponent<Language.Components.StringLanguageSettings>().SetIdString("txtAchievements1", _checkpoints); 
            _checkpointContainer.SetActive(true);

            _drunkDriverContainer.SetActive(false);
            deactivateDrunkNotice = true;
        }
        else
        {
            if (timeToDeactiveCheckpoint > 0)
            {
                timeToDeactiveCheckpoint -= Time.deltaTime;
            }
            else
            {
                timeToDeactiveCheckpoint = 0;
                _checkpointContainer.SetActive(false);
                
                // The drunk-driver container is switched back on, but the block below hides it
                // again in the same frame unless its own countdown still has time left.
                if (deactivateDrunkNotice)
                {
                    _drunkDriverContainer.SetActive(true);
                }

                deactivateDrunkNotice = false;
            }
        }

        // A pending spawn notice waits while a checkpoint notice has priority. Once shown it lasts
        // 5 seconds, and that countdown does not advance while deactivateDrunkNotice is set.
        if (_drunkDriverNotice && !deactivateDrunkNotice)
        {
            timeToDeactiveDrunkDriver = 5;
            _drunkDriverNotice = false;
            _drunkDriverContainer.SetActive(true);
        }
        else
        {
            if (timeToDeactiveDrunkDriver > 0)
            {
                if (!deactivateDrunkNotice)
                {
                    timeToDeactiveDrunkDriver -= Time.deltaTime;
                }
            }
            else
            {
                timeToDeactiveDrunkDriver = 0;
                _drunkDriverContainer.SetActive(false);
            }
        }

        if (_isRace)
        {
            _positionCountText.text = _playerBikeRaceInfo.Position.ToString();
        }
    }

    IEnumerator deactiveOvertakesContainer()
    {
        float timeToDeactive = 0f;
        while (timeToDeactive < 3)
        {
            timeToDeactive += Time.deltaTime;
            yield return null;
        }
        _overtakesContainer.SetActive(false);

    }

    void OnDrunkDriverSpawn()
    {
        _drunkDriverNotice = true;
    }
}
