/*
 * Samples the player bike's position, rotation, velocity and race clock into a GhostBike four
 * times a second, starting from SetRecord. The recording carries the bike's type, category,
 * colour, driver, player name, country, traffic seed, weather and night mode. FinishRecord keeps
 * sampling one second more, then stops and calls back with the recording only when the race was
 * won. If recording never started, FinishRecord only stores the callback.
 */
using UnityEngine;
using System.Collections;
using System;

public class GhostBikeRecorder : MonoBehaviour 
{
	[SerializeField]
	bool _debug;

	bool _active = false;
	float _timer;

	GameObject _playerbike;
	CarController _playerbikeController;
	Rigidbody _rigidbody;

	GhostBike _ghost;

	Action<GhostBike> _callback;

	public void FinishRecord(Action<GhostBike> callback)
	{
		_callback = callback;

		// Without an active recording no coroutine starts, so the callback never runs.
		if (_active)
			StartCoroutine (iWaitSave ());
	}

	IEnumerator iWaitSave()
	{
		yield return new WaitForSeconds (1f); // Para grabar un poco MÁS que el player
		// Stopping here lets Update sample one more second than the player's finish time.
		_active = false;

		// A lost race, or a missing Game instance, ends the recording quietly without calling
		// back.
		if (Game.Instance != null && Game.Instance.getWinRace()) {
			_ghost.Time = Game.Instance.getFinishRaceTime ();
			_callback.Invoke (_ghost);
		}
	}

	void Update()
	{
		if (_active && _playerbike != null) {
			RecordState ();
		}
	}

	public void SetRecord(GameObject playerbike, int trafficseed)
	{
		if (_debug)
			Debug.Log ("Recording Ghost Bike...");
		
		_active = true;
		_playerbike = playerbike;
		_rigidbody = _playerbike.GetComponent<Rigidbody> ();
		_playerbikeController = _playerbike.GetComponent<CarController> ();

		// Inicializar reproduccion de estados
		_ghost = new GhostBike();
		_ghost.Bike = _playerbike.GetComponent<CarController>().BikeType;
		_ghost.Category = _playerbike.GetComponent<CarController>().BikeCategory;
		_ghost.Color = Configuration.Instance.Bike.GetCarColorRGB(Configuration.Instance.Bike.GetBike());
		_ghost.Driver = Configuration.Instance.getDriverType();
		_ghost.PlayerName = Configuration.Instance.GetPlayerName ();
		_ghost.Country = Configuration.Instance.GetCountry ();
		_ghost.TrafficSeed = trafficseed;
		_ghost.Weather = WeatherController.Instance.GetWeather ();
		_ghost.Night = Game.Instance.NightMode;

		// The first sample is taken right away, since _timer starts at 0.
		RecordState ();
	}

	void RecordState()
	{
		// GRABAR ESTADOS DE LA BICI CADA X TIEMPO
		_timer -= Time.deltaTime;

		if (_timer < 0) {

			// Reset to 0.25 seconds, which gives about four samples per second; a long frame still
			// produces only one sample.
			_timer = 0.25f;

			sGhostState state;
			state = new sGhostState ();
			state.position = _playerbike.transform.position;
			Vector3 calrot = _playerbikeController.GetCalculatedRotation (false);
			state.rotation = calrot;
			state.velocity = _rigidbody.velocity;
			state.time = Game.Instance.Timer;

			_ghost.States.Add (state);

		}
	}

}
