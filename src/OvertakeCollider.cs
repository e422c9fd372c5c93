/*
 * Reports an overtake when an AI car's "IACarCollider" trigger leaves this trigger. It ignores
 * AI-owned instances, the same car twice in a row, and cars that report a collision. The overtake
 * message needs the player above 100 KPH. In TwoWay mode, a player at x below 0 also triggers
 * baddirectionovertake.
 */
using UnityEngine;

public class OvertakeCollider : MonoBehaviour {

    private CarController _carcontroller;
    bool _isIA = false;
    eGameMode _gamemode;
    GameObject _lastCar = null;
    
    public bool IsIA
    {
        get { return _isIA; }
        set { _isIA = value; }
    }

    void Start ()
    {
        Game _game = Game.Instance;
        if (_game != null)
        {
            _gamemode = _game.getGameMode();
            _carcontroller = _game.getPlayerBikeController();
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (!_isIA && other.gameObject.tag == "IACarCollider" && _lastCar != other.gameObject && 
            !other.gameObject.GetComponentInParent<IACarController>().getCollision())
        {
            _lastCar = other.gameObject;
            if (_carcontroller.Speedometer.KPH > 100.0f)
                GameMessenger.Broadcast(GameMessageType.overtake, 1);
            if(_carcontroller.transform.position.x < 0 && _gamemode == eGameMode.TwoWay)
                GameMessenger.Broadcast(GameMessageType.baddirectionovertake, 1);
        }
    }
}
