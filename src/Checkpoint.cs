/*
 * Moves a single goal line along the z axis ahead of the player's bike and counts how many times
 * the bike crosses it. Nothing runs until Init, which places the first line at z 55, picks the
 * finish line in Race mode or the checkpoint line otherwise, puts it at 55 plus Distance, and sets
 * the flag Update checks. Each crossing increments NCheckpoint and broadcasts checkpoint messages.
 * Outside Race mode the gap grows by the game's multiplier and the line jumps ahead; in Race mode
 * the line stays and opponents are tested against it.
 */
using System.Collections.Generic;
using UnityEngine;

public class Checkpoint : MonoBehaviour {

    [SerializeField]
    private GameObject _firstLine;
    [SerializeField]
    private GameObject _CheckpointLine;
    [SerializeField]
    private GameObject _FinishLine;

    private float _distance;
    private float _distanceIncrementMultiplicator;

    private CarController _playerBike;
    private List<CarController> _opponentsBikes;

    private int _nCheckpoint = 0;
    private Game _game;

    private bool _raceMode = false;
    private bool _opponentFinished = false;

    /// <summary>
    /// z of the line just passed, updated only outside Race mode; zero after Init.
    /// </summary>
    private float _lastPos;

    private GameObject _Line;

    private bool initialized = false;
    // Use this for initialization
    void Start ()
    {
    }

    public CarController PlayerBike
    {
        set { _playerBike = value; }
    }

    public int NCheckpoint
    {
        get { return _nCheckpoint; }
        set { _nCheckpoint = value; }
    }

    public float LastPos
    {
        get { return _lastPos; }
    }

    // Update is called once per frame
    void Update () {
        
        if (initialized)
        {
            checkBikes();
        }
    }

    void checkBikes()
    {
        if (_game.IngameActive && !_game.getFinishRace() && !_game.getGameFinished())
        {
            if (_playerBike.transform.position.z > _Line.transform.position.z)
            { 
                _nCheckpoint++;
                if (!_raceMode)
                {
                    // Worked example: Init with distance 100 and multiplier 1.5 puts the line at
                    // 155; when the bike passes 155, Distance becomes 150, LastPos 155 and the
                    // line moves to 305.
                    Distance *= _distanceIncrementMultiplicator;
                    _lastPos = _Line.transform.position.z;

                    _Line.transform.position += Vector3.forward * Distance;
                }

                // Opponents are only tested on frames where the player is also past the line, and
                // _opponentFinished limits the onOpponentFinishRace call to one per Init.
                if (_raceMode)
                {
                    for (int i = 0; i < _opponentsBikes.Count; i++)
                    {
                        if (!_opponentFinished)
                        {
                            if (_opponentsBikes[i].transform.position.z > _Line.transform.position.z )
                            {
                                _opponentFinished = true;
                                _game.onOpponentFinishRace();
                            }
                        }
                    }
                }
                SendMessages();
            }
        }
    }

    void SendMessages()
    {
        GameMessenger.Broadcast(GameMessageType.checkpoint);

        if(_game.NightMode)
        {
            GameMessenger.Broadcast(GameMessageType.nightcheckpoint);
        }
    }

    public void Init(int distance, CarController player, List<CarController> opponents)
    {
        Distance = distance;
        _playerBike = player;
        _opponentsBikes = opponents;
        _game = Game.Instance;

        _lastPos = 0;

        _raceMode = _game.getGameMode() == eGameMode.Race;
        _opponentFinished = false;
        _nCheckpoint = 0;

        _firstLine.transform.position = Vector3.forward * 55;
        if (_raceMode)
        {
             _Line = _FinishLine;
        }
        else
        {
            _Line = _CheckpointLine;    
        }
        _Line.transform.position = Vector3.forward * 55 + Vector3.forward * Distance;
        _Line.SetActive(true);

        _distanceIncrementMultiplicator = Game.Instance.CheckpointDistanceIncrementMultiplicator;

        initialized = true;
    }

    public float Position
    {
        get
        {
            // Before Init has chosen a line, the component's own z is reported instead.
            if (_Line == null) { return this.transform.position.z; }
            return _Line.transform.position.z;
        }
    }

    public float Distance
    {
        get { return _distance; }
        set { _distance = value; }
    }
}
