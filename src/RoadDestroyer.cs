/*
 * Destroys this road piece once it is over 1000 units behind the player's bike on z, except in
 * Race mode or after the bike has collided. The bike's CarController is fetched once a player bike
 * exists.
 */
using UnityEngine;

public class RoadDestroyer : MonoBehaviour {

	private Game _game;
	private CarController _car;

	// Use this for initialization
	void Start () {
		_game = Game.Instance;
		if (_game.getPlayerBike() != null) {
			_car = _game.getPlayerBike().GetComponent<CarController>();
		}

	}
	
	// Update is called once per frame
	void Update () {
		if (_game.getPlayerBike() != null && _car == null) {
			_car = _game.getPlayerBike().GetComponent<CarController>();
		}
		else if (_car != null && _game.getGameMode() != eGameMode.Race) {
			if (transform.position.z + 1000 < _game.getPlayerBike().transform.position.z && !_car.Collided) {
				Destroy(this.gameObject);
			}
		}
	}
}
