using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Traffic of one ingame session. Init makes a pool of IA cars (IACarsPool) from the PrefabsList
/// cars; cars are placed ahead of the player and given back to the pool once left behind.
/// In a race the cars are drawn from TrafficSeed and move on the race timer, so a ghost recorded
/// with a seed meets the same traffic when it is replayed; in the endless modes they are placed at
/// random, change lane, brake and crash, a drunk driver shows up now and then, and every checkpoint
/// adds Game.CheckpointIACarsIncrement cars.
/// </summary>
public class IACarSpawner : MonoBehaviour
{
	[SerializeField]
	int _poolSize = 24;

	/// <summary>
	/// Cars on the road at once at the start of an endless run.
	/// </summary>
	[SerializeField]
	int _initialCars = 8;

	/// <summary>
	/// Cars are placed up to this distance ahead of the player and removed this far behind it.
	/// </summary>
	[SerializeField]
	float _spawnDistance = 250f;
	[SerializeField]
	float _deleteDistance = 60f;

	/// <summary>
	/// Where the first car goes, ahead of the player's start.
	/// </summary>
	[SerializeField]
	float _firstCarDistance = 80f;

	/// <summary>
	/// Gap along the road between two cars, by bike category (initial, bronze, silver, gold).
	/// </summary>
	[SerializeField]
	sTrafficDistance[] _trafficDistances = {
		new sTrafficDistance { Min = 40, Max = 80 },
		new sTrafficDistance { Min = 35, Max = 70 },
		new sTrafficDistance { Min = 30, Max = 60 },
		new sTrafficDistance { Min = 25, Max = 50 }
	};

	/// <summary>
	/// Random offset of a car from its lane centre, both ways.
	/// </summary>
	[SerializeField]
	float _laneDisplacement = 0.3f;

	/// <summary>
	/// Metres between two drunk drivers in the endless modes.
	/// </summary>
	[SerializeField]
	float _drunkDriverDistance = 1500f;

	struct sRaceCar
	{
		public float z;
		public int lane;
		public float displacement;
		public eIAcar type;
	}

	IACarsPool _pool;
	GameObject _poolParent;
	CarController _player;
	eBikeCategory _category;
	bool _race;
	bool _initialized = false;

	int _carsCount;
	float _nextCarZ;
	float _nextDrunkDriverZ;

	System.Random _raceRandom;
	sRaceCar _nextRaceCar;
	IACarVelocities _velocities;

	public int TrafficSeed { get; set; }

	void Start()
	{
		GameMessenger.AddListener(GameMessageType.checkpoint, onCheckpoint);
	}

	void OnDestroy()
	{
		GameMessenger.RemoveListener(GameMessageType.checkpoint, onCheckpoint);
	}

	/// <summary>
	/// Runs at every start and restart: the cars of the last session are destroyed and a fresh pool
	/// is made for the new player bike. Every kind of race gets its traffic from TrafficSeed, so the
	/// race mode changes nothing here.
	/// </summary>
	public void Init(CarController player, eGameMode mode, eRaceMode raceMode, eBikeCategory category)
	{
		_player = player;
		_category = category;
		_race = mode == eGameMode.Race;

		if (_poolParent == null)
		{
			_poolParent = new GameObject("IACarsPool");
			_pool = new IACarsPool();
		}
		else if (_pool.IacarList != null)
		{
			foreach (GameObject car in _pool.IacarList)
				Destroy(car);
			// The pool keeps its drunk driver and sets it up again in Init, which needs it active.
			_pool.getDrunkDriver().SetActive(true);
		}

		GameObject[] prefabs = PrefabsList.Instance.getIACarsList();
		eIAcar[] list = new eIAcar[_poolSize];
		for (int i = 0; i < _poolSize; i++)
		{
			list[i] = prefabs[i % prefabs.Length].GetComponent<IACarController>().Type;
		}
		_pool.Init(_poolParent, player, list);

		// Pooled cars stay hidden until they are placed on the road.
		foreach (GameObject car in _pool.IacarList)
			car.SetActive(false);
		_pool.getDrunkDriver().SetActive(false);

		_carsCount = _initialCars;
		_nextCarZ = player.transform.position.z + _firstCarDistance;
		_nextDrunkDriverZ = player.transform.position.z + _drunkDriverDistance;

		_velocities = FindObjectOfType<IACarVelocities>();
		_raceRandom = new System.Random(TrafficSeed);
		_nextRaceCar = NextRaceCar(player.transform.position.z + _firstCarDistance);

		_initialized = true;
	}

	/// <summary>
	/// Points every car at the new player bike after a revive.
	/// </summary>
	public void SetPlayer(CarController player)
	{
		_player = player;
		_pool.SetPlayer(player);
	}

	/// <summary>
	/// Takes off the road every car within metres of the player, ahead or behind.
	/// </summary>
	public void DeleteNearCars(int metres)
	{
		foreach (GameObject car in ActiveCars())
		{
			if (Mathf.Abs(car.transform.position.z - _player.transform.position.z) < metres)
				Remove(car);
		}
	}

	/// <summary>
	/// Clears the collided state of every car, so they drive on after a revive.
	/// </summary>
	public void SetNotCollided()
	{
		foreach (GameObject car in _pool.IacarList)
			car.GetComponent<IACarController>().setNotCollided();
		_pool.getDrunkDriver().GetComponent<IACarController>().setNotCollided();
	}

	void onCheckpoint()
	{
		if (_initialized && !_race)
		{
			_carsCount = Mathf.Min(_carsCount + Game.Instance.CheckpointIACarsIncrement, _poolSize);
		}
	}

	void Update()
	{
		if (!_initialized || _player == null)
			return;

		float playerZ = _player.transform.position.z;

		int activeCars = 0;
		foreach (GameObject car in ActiveCars())
		{
			if (car.transform.position.z < playerZ - _deleteDistance)
				Remove(car);
			else
				activeCars++;
		}

		if (_race)
			SpawnRaceCars(playerZ);
		else
			SpawnEndlessCars(playerZ, activeCars);
	}

	/// <summary>
	/// Race cars come one after another from the seed; a car's place is its start z plus its lane
	/// speed times the race timer, so it does not depend on when it was put on the road.
	/// </summary>
	void SpawnRaceCars(float playerZ)
	{
		float timer = Game.Instance.Timer;
		while (_nextRaceCar.z + LaneVelocityMS(_nextRaceCar.lane) * timer < playerZ + _spawnDistance)
		{
			if (_nextRaceCar.z + LaneVelocityMS(_nextRaceCar.lane) * timer > playerZ - _deleteDistance)
			{
				GameObject car = _pool.getIACar(_nextRaceCar.type);
				if (car == null)
					car = _pool.getIACar();
				// With every car on the road the next one waits for a free car.
				if (car == null)
					return;
				Place(car, _nextRaceCar.lane, _nextRaceCar.displacement, _nextRaceCar.z, false);
			}
			_nextRaceCar = NextRaceCar(_nextRaceCar.z);
		}
	}

	sRaceCar NextRaceCar(float lastZ)
	{
		sTrafficDistance gap = Gap();
		GameObject[] prefabs = PrefabsList.Instance.getIACarsList();
		sRaceCar car = new sRaceCar();
		car.z = lastZ + _raceRandom.Next(gap.Min, gap.Max + 1);
		car.lane = _raceRandom.Next(0, Common.CantidadCarriles);
		car.displacement = ((float)_raceRandom.NextDouble() * 2f - 1f) * _laneDisplacement;
		car.type = prefabs[_raceRandom.Next(0, prefabs.Length)].GetComponent<IACarController>().Type;
		return car;
	}

	sTrafficDistance Gap()
	{
		return _trafficDistances[Mathf.Clamp((int)_category, 0, _trafficDistances.Length - 1)];
	}

	float LaneVelocityMS(int lane)
	{
		return _velocities.GetLaneVelocitiesKPH(lane, _category) * 0.2777778f;
	}

	void SpawnEndlessCars(float playerZ, int activeCars)
	{
		// A fast player may leave the next place behind; cars then start at the edge of the view.
		if (_nextCarZ < playerZ + _firstCarDistance)
			_nextCarZ = playerZ + _spawnDistance;

		if (_nextCarZ < playerZ + _spawnDistance && activeCars < _carsCount)
		{
			GameObject car = _pool.getIACar();
			if (car != null)
			{
				Place(car, Random.Range(0, Common.CantidadCarriles), Random.Range(-_laneDisplacement, _laneDisplacement), _nextCarZ, true);
				_nextCarZ += Random.Range(Gap().Min, Gap().Max + 1);
			}
		}

		GameObject drunk = _pool.getDrunkDriver();
		if (playerZ > _nextDrunkDriverZ && !drunk.GetComponent<IACarController>().getIsActive())
		{
			Place(drunk, Random.Range(0, Common.CantidadCarriles), 0f, playerZ + _spawnDistance, true);
			_nextDrunkDriverZ = playerZ + _drunkDriverDistance;
			GameMessenger.Broadcast(GameMessageType.drunkdriverspawn);
		}
	}

	void Place(GameObject car, int lane, float displacement, float z, bool multiLane)
	{
		IACarController controller = car.GetComponent<IACarController>();
		car.SetActive(true);
		controller.SetMultiLaneActions(multiLane);
		controller.setLaneDisplacement(displacement);
		controller.setNumeroCarril(lane);
		// Lane x as IACarController lays out its four lanes.
		controller.setPosition(new Vector3((2.5f * (lane - 2)) + 1.25f + displacement, 0f, z));
		controller.setVelocity();
		controller.setIsActive(true);
		controller.setCambioCarrilAutomatico();
	}

	void Remove(GameObject car)
	{
		car.GetComponent<IACarController>().setIsActive(false);
		car.SetActive(false);
	}

	List<GameObject> ActiveCars()
	{
		List<GameObject> cars = new List<GameObject>();
		foreach (GameObject car in _pool.IacarList)
		{
			if (car.GetComponent<IACarController>().getIsActive())
				cars.Add(car);
		}
		if (_pool.getDrunkDriver().GetComponent<IACarController>().getIsActive())
			cars.Add(_pool.getDrunkDriver());
		return cars;
	}
}
