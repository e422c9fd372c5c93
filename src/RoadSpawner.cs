/*
 * Builds an endless track along the z axis from road prefabs while the game is in play. Init
 * resets state and picks a starting road type. A coroutine then lays the first two pieces and sets
 * the flag that lets Update run. From then on, each Update compares the leading bike with
 * _backLimit, deletes pieces far behind the trailing bike and spawns one more piece at
 * _frontLimit. Before placing a piece, spawnRoad asks either the endless or the story cycle method
 * to advance a small state machine held in _roadType, _roadCount and _maxRoadCount, which decides
 * the next kind of piece and how many follow in a row.
 */
using UnityEngine;
using System.Collections;

public class RoadSpawner : MonoBehaviour 
{

	private bool _collision = false;
	
	/// <summary>
	/// When set, the AI bike also counts when choosing the leading and trailing bike, so
	/// _IARaceBike must be assigned before play in race mode.
	/// </summary>
	private bool _raceMode = false;
	/// <summary>
	/// Only Init sets this flag; it chooses which cycle method spawnRoad uses and how Init picks
	/// the starting type.
	/// </summary>
	private bool _storyMode = false;

	/// <summary>
	/// _roadCount is the number of pieces already spawned of the current _roadType. When it equals
	/// _maxRoadCount, the next spawn switches type. Init starts them at 0 and 2, so the starting
	/// type gets exactly two pieces.
	/// </summary>
	private int _roadCount = 0;
	private int _maxRoadCount;

	private eRoadType _roadType;
	private int Secuencia = 0;

	public GameObject PlayerBike {
		get {
			return _playerBike;
		}
		set {
			_playerBike = value;
		}
	}

	public GameObject IARaceBike {
		get {
			return _IARaceBike;
		}
		set {
			_IARaceBike = value;
		}
	}

	public bool RaceMode {
		get { return  _raceMode;}
		set { _raceMode = value;}
	}



	private bool _canyonCicle = false;

	/// <summary>
	/// _frontLimit is the z where the next piece goes and _backLimit trails it by 400, since Init
	/// sets them 400 apart and both advance by the same length. A spawn therefore happens once the
	/// leading bike comes within 400 units of the next piece's position.
	/// </summary>
	private float _frontLimit = 0;
	private float _backLimit;

	private EnviromentSoundController _soundController;
	private GameObject _roadParent;
	private GameObject _playerBike;
	private GameObject _IARaceBike;
	private GameObject _frontBike;
	private GameObject _backBike;

	void Start () 
	{
		_collision = false;
	}

	/// <summary>
	/// Stays false until iSpawnFirstRoads has placed the first two pieces, so Update does nothing
	/// before then.
	/// </summary>
	private bool initialized = false;

	void Update () 
	{
		if (initialized)
		{
			if (Game.Instance.getGameState() == eGameState.play)
			{
				
				// Both roles start as the player bike. In race mode the AI bike takes whichever
				// role its z gives it, and on equal z it becomes the trailing bike.
				_frontBike = _playerBike; 
				_backBike = _playerBike; 

				if (_raceMode){
					if (_IARaceBike.transform.position.z > _playerBike.transform.position.z){
						_frontBike = _IARaceBike;
					}else{
						_backBike = _IARaceBike;
					}
				}

				// At most one piece is added per frame; if the bike is still past the new limit,
				// the check passes again next frame.
				if (_frontBike.transform.position.z > _backLimit)
				{
					checkBackRoads();
					spawnRoad();
				}
			}
		}

	}

	void checkBackRoads()
	{
		foreach (Transform t in _roadParent.transform)
		{
			// Each piece's origin is compared with the trailing bike, so removal lags 400 units
			// behind it. Destroy takes effect at the end of the frame, so the children stay in
			// place while the parent's transform is being enumerated.
			if (t.position.z < _backBike.transform.position.z - 400)
				Destroy(t.gameObject);
		}
	}

	void spawnRoad()
	{
		if (!_storyMode)
		{
			SetRoadTypeCycle();
		}else{
			SetStoryModeCycle();
		}
		
		Vector3 pos = new Vector3(0,0,_frontLimit);
		// getRandomRoad supplies a prefab of the current type. It is cloned at x 0 and z
		// _frontLimit with this spawner's rotation, then parented to the Roads object where
		// checkBackRoads and Init find it.
		GameObject go = PrefabsList.Instance.getRandomRoad(_roadType);

		go = (GameObject)Instantiate(go,pos, gameObject.transform.rotation);
		go.transform.parent = _roadParent.transform;
	
		// Both limits move by one road length and keep their 400 gap. With length L, after the
		// first two pieces front is 2L and back is 2L - 400.
		_backLimit += Common.cLargoRoad;
		_frontLimit += Common.cLargoRoad;
	}

	/// <summary>
	/// Endless-mode transition table. When the current run is complete, it picks the next type from
	/// the current one with a roll of 0 to 99 and draws the new run length; otherwise it only
	/// counts the piece. Integer Random.Range excludes its upper bound, so Range(8,20) gives 8 to
	/// 19 pieces. Types without a case keep both their type and their length. Trace from Init:
	/// calls one and two raise the count to 1 and 2, and the third call switches.
	/// </summary>
	void SetRoadTypeCycle()
	{
		if (_roadCount == _maxRoadCount)
		{	
			// For campo, rolls 0 to 32 give campo_bosque, 33 to 65 give campo_ciudad, and 66 to 99
			// (34 values) give tokio_bridgeA1. ciudad uses <=, so its bands are 0 to 35, 36 to 70
			// and 71 to 99.
			int random = Random.Range(0,100);

			switch(_roadType)
			{
				case eRoadType.campo: 
									if (random < 33){
										_roadType = eRoadType.campo_bosque;
									}else if (random < 66){
										_roadType = eRoadType.campo_ciudad;
									}else{
										// Both campo and bosque can jump straight into the tokio
										// pieces through tokio_bridgeA1, while ciudad enters the
										// canyon pieces through canyon_tunnelA.
										_roadType = eRoadType.tokio_bridgeA1;
									}
									_maxRoadCount = 1;
									break;
				
				case eRoadType.bosque: 
									if (random < 33){
										_roadType = eRoadType.bosque_campo;
									}else if (random < 66){
										_roadType = eRoadType.bosque_ciudad;
									}else{
										_roadType = eRoadType.tokio_bridgeA1;
									}
									_maxRoadCount = 1;
									break; 

				case eRoadType.ciudad: 
									if (random <= 35){
										_roadType = eRoadType.ciudad_campo;
									}else if (random <= 70){
										_roadType = eRoadType.ciudad_bosque;
									}else{
										_roadType = eRoadType.canyon_tunnelA;
									}
									_maxRoadCount = 1;
									break;
				
				// Each transition type runs for one piece and then hands over to its destination
				// type, whose run length is drawn here.
				case eRoadType.bosque_ciudad: 
									_roadType = eRoadType.ciudad;
									_maxRoadCount = Random.Range(8,16);
									break;

				case eRoadType.bosque_campo: 
									_roadType = eRoadType.campo;
									_maxRoadCount = Random.Range(8,20);
									break;
				
				case eRoadType.campo_bosque: 
									_roadType = eRoadType.bosque;
									_maxRoadCount = Random.Range(8,20);
									break;
				
				case eRoadType.campo_ciudad: 
									_roadType = eRoadType.ciudad;
									_maxRoadCount = Random.Range(8,16);
									break;
				
				case eRoadType.ciudad_campo: 
									_roadType = eRoadType.campo;
									_maxRoadCount = Random.Range(8,20);
									break;
				
				case eRoadType.ciudad_bosque: 
									_roadType = eRoadType.bosque;
									_maxRoadCount = Random.Range(8,20);
									break;

				// The second part of each pair (wallsA2, bridgeA2, asymA2, asymB2) is reached only
				// from its first part and runs for exactly one piece. The first part can repeat,
				// e.g. Range(1,3) gives one or two canyon_wallsA1 pieces.
				case eRoadType.canyon: 
									if (random <= 30){
										_roadType = eRoadType.canyon_tunnelA;
										_maxRoadCount = 1;
									}else if(random <= 50){
										_roadType = eRoadType.canyon_bridgeA1;
										_maxRoadCount = 1;
									}else{
										_roadType = eRoadType.canyon_wallsA1;
										_maxRoadCount = Random.Range(1,3);
									}
									break;

				case eRoadType.canyon_wallsA1: 
									_roadType = eRoadType.canyon_wallsA2;
									_maxRoadCount = 1;
									break;
				
				case eRoadType.canyon_wallsA2:
									if (random <= 30){
										_roadType = eRoadType.canyon_asymA1;
										_maxRoadCount = Random.Range(1,4);
									}else if (random <= 60){
										_roadType = eRoadType.canyon_asymB1;
										_maxRoadCount = Random.Range(1,4);
									}else{
										_roadType = eRoadType.canyon;
										_maxRoadCount = Random.Range(1,5);
									} 
									break;
				
				case eRoadType.canyon_bridgeA1: 
									_roadType = eRoadType.canyon_bridgeA2;
									_maxRoadCount = 1;
									break;
				
				case eRoadType.canyon_bridgeA2: 
									if (random <= 30){
										_roadType = eRoadType.canyon_wallsA1;
										_maxRoadCount = Random.Range(1,4);
									}else{
										_roadType = eRoadType.canyon;
										_maxRoadCount = Random.Range(1,6);
									}
									break;

				case eRoadType.canyon_asymA1: 
									_roadType = eRoadType.canyon_asymA2;
									_maxRoadCount = 1;
									break;
				
				case eRoadType.canyon_asymA2: 
									_roadType = eRoadType.canyon_tunnel;
									_maxRoadCount = Random.Range(1,3);
									break;
				
				case eRoadType.canyon_asymB1: 
									_roadType = eRoadType.canyon_asymB2;
									_maxRoadCount = 1;
									break;
				
				case eRoadType.canyon_asymB2: 
									_roadType = eRoadType.canyon_tunnel;
									_maxRoadCount = Random.Range(1,3);
									break;

				case eRoadType.canyon_tunnelA: 
									_roadType = eRoadType.canyon_tunnelB;
									_maxRoadCount = Random.Range(4,8);
									break;
				
				// This is the only canyon case with a target outside the canyon pieces: rolls 61
				// to 80 lead to ciudad for 8 to 15 pieces.
				case eRoadType.canyon_tunnel: 
									if (random <= 20){
										_roadType = eRoadType.canyon_asymA1;
										_maxRoadCount = Random.Range(1,4);
									}else if (random <= 40){
										_roadType = eRoadType.canyon_asymB1;
										_maxRoadCount = Random.Range(1,4);
									}else if (random <= 60){
										_roadType = eRoadType.canyon_tunnelB;
										_maxRoadCount = Random.Range(4,8);
									}else if (random <= 80){
										_roadType = eRoadType.ciudad;
										_maxRoadCount = Random.Range(8,16);
									}else{
										_roadType = eRoadType.canyon;
										_maxRoadCount = Random.Range(1,5);
									}
									break;
				
				case eRoadType.canyon_tunnelB: 
									if (random <= 30){
										_roadType = eRoadType.canyon_bridgeA1;
										_maxRoadCount = 1;
									}else{
										_roadType = eRoadType.canyon;
										_maxRoadCount = Random.Range(1,6);
									}
									break;

				// Bands are 0 to 29 for tokio_garden, 30 to 50 for tokio_bridgeA1, and 51 to 99
				// for another tokio run of 5 to 9. tokio_garden is the tokio case that can lead
				// back to bosque or campo.
				case eRoadType.tokio: 
									if (random < 30){
										_roadType = eRoadType.tokio_garden;
										_maxRoadCount = Random.Range(1,4);
									}else if (random <= 50){
										_roadType = eRoadType.tokio_bridgeA1;
										_maxRoadCount = 1;
									}else{
										_roadType = eRoadType.tokio;
										_maxRoadCount = Random.Range(5,10);
									}
									break;
				
				case eRoadType.tokio_garden: 
									if (random < 25){
										_roadType = eRoadType.bosque;
										_maxRoadCount = Random.Range(1,4);
									}else if (random <= 50){
										_roadType = eRoadType.campo;
										_maxRoadCount = Random.Range(1,4);
									}else{
										_roadType = eRoadType.tokio;
										_maxRoadCount = Random.Range(5,10);
									}
									break;

				case eRoadType.tokio_bridgeA1: 
									_roadType = eRoadType.tokio_bridgeA2;
									_maxRoadCount = 1;
									break;
				
				case eRoadType.tokio_bridgeA2: 
									_roadType = eRoadType.tokio;
									_maxRoadCount = 1;
									break;
			}
			// The piece spawned right after a switch is the first of the new run, hence 1 rather
			// than 0.
			_roadCount = 1;
		}else{
			_roadCount ++;
		}

	}

	/// <summary>
	/// Story-mode table. In every case it lists, the next type stays among related pieces: campo,
	/// bosque and ciudad only renew their run, and canyon and tokio pieces move only among canyon
	/// or tokio pieces. The bands differ slightly from endless mode; for example, tokio sends 0 to
	/// 20 to tokio_bridgeA1 and 21 to 40 to tokio_garden.
	/// </summary>
	void SetStoryModeCycle()
	{

		if (_roadCount == _maxRoadCount)
		{	
			int random = Random.Range(0,100);

			switch(_roadType)
			{
				case eRoadType.campo: 
									_maxRoadCount = Random.Range(8,16);
									break;
				
				case eRoadType.bosque: 
									_maxRoadCount = Random.Range(8,16);
									break; 

				case eRoadType.ciudad: 
									_maxRoadCount = Random.Range(8,16);
									break;

				case eRoadType.canyon: 
									if (random <= 30){
										_roadType = eRoadType.canyon_tunnelA;
										_maxRoadCount = 1;
									}else if(random <= 50){
										_roadType = eRoadType.canyon_bridgeA1;
										_maxRoadCount = 1;
									}else{
										_roadType = eRoadType.canyon_wallsA1;
										_maxRoadCount = Random.Range(1,3);
									}
									break;

				case eRoadType.canyon_wallsA1: 
									_roadType = eRoadType.canyon_wallsA2;
									_maxRoadCount = 1;
									break;
				
				case eRoadType.canyon_wallsA2:
									if (random <= 30){
										_roadType = eRoadType.canyon_asymA1;
										_maxRoadCount = Random.Range(1,4);
									}else if (random <= 60){
										_roadType = eRoadType.canyon_asymB1;
										_maxRoadCount = Random.Range(1,4);
									}else{
										_roadType = eRoadType.canyon;
										_maxRoadCount = Random.Range(1,5);
									} 
									break;
				
				case eRoadType.canyon_bridgeA1: 
									_roadType = eRoadType.canyon_bridgeA2;
									_maxRoadCount = 1;
									break;
				
				case eRoadType.canyon_bridgeA2: 
									if (random <= 30){
										_roadType = eRoadType.canyon_wallsA1;
										_maxRoadCount = Random.Range(1,4);
									}else{
										_roadType = eRoadType.canyon;
										_maxRoadCount = Random.Range(1,6);
									}
									break;

				case eRoadType.canyon_asymA1: 
									_roadType = eRoadType.canyon_asymA2;
									_maxRoadCount = 1;
									break;
				
				case eRoadType.canyon_asymA2: 
									_roadType = eRoadType.canyon_tunnel;
									_maxRoadCount = Random.Range(1,3);
									break;
				
				case eRoadType.canyon_asymB1: 
									_roadType = eRoadType.canyon_asymB2;
									_maxRoadCount = 1;
									break;
				
				case eRoadType.canyon_asymB2: 
									_roadType = eRoadType.canyon_tunnel;
									_maxRoadCount = Random.Range(1,3);
									break;

				case eRoadType.canyon_tunnelA: 
									_roadType = eRoadType.canyon_tunnelB;
									_maxRoadCount = Random.Range(4,8);
									break;
				
				case eRoadType.canyon_tunnel: 
									if (random <= 20){
										_roadType = eRoadType.canyon_asymA1;
										_maxRoadCount = Random.Range(1,4);
									}else if (random <= 40){
										_roadType = eRoadType.canyon_asymB1;
										_maxRoadCount = Random.Range(1,4);
									}else if (random <= 70){
										_roadType = eRoadType.canyon_tunnelB;
										_maxRoadCount = Random.Range(4,8);
									}else{
										_roadType = eRoadType.canyon;
										_maxRoadCount = Random.Range(1,5);
									}
									break;
				
				case eRoadType.canyon_tunnelB: 
									if (random <= 30){
										_roadType = eRoadType.canyon_bridgeA1;
										_maxRoadCount = 1;
									}else{
										_roadType = eRoadType.canyon;
										_maxRoadCount = Random.Range(1,6);
									}
									break;

				case eRoadType.tokio: 
									if (random <= 20){
										_roadType = eRoadType.tokio_bridgeA1;
										_maxRoadCount = 1;
									}else if (random <= 40){
										_roadType = eRoadType.tokio_garden;
										_maxRoadCount = Random.Range(1,5);
									}else{
										_roadType = eRoadType.tokio;
										_maxRoadCount = Random.Range(5,10);
									}
									break;

				case eRoadType.tokio_bridgeA1: 
									_roadType = eRoadType.tokio_bridgeA2;
									_maxRoadCount = 1;
									break;
				
				case eRoadType.tokio_bridgeA2: 
									_roadType = eRoadType.tokio;
									_maxRoadCount = Random.Range(5,10);
									break;

				case eRoadType.tokio_garden: 
									_roadType = eRoadType.tokio;
									_maxRoadCount = Random.Range(5,10);
									break;
			}
			_roadCount = 1;
		}else{
			_roadCount ++;
		}

	}



	/// <summary>
	/// Must be called before any spawning. Calling it again destroys every existing piece under
	/// Roads and restarts limits and counters. The starting type comes from the story level, or in
	/// endless mode from one of five types at random.
	/// </summary>
	public void Init()
	{
		_storyMode = Configuration.Instance.GameMode.GetStoryMode();

		_canyonCicle = false;

		if (_roadParent == null){
			_roadParent = new GameObject("Roads");
		}else{
			foreach (Transform t in _roadParent.transform)
			{
				Destroy(t.gameObject);
			}
		}

		_frontLimit = 0;
		_backLimit = -400;

		_roadCount = 0;
		_maxRoadCount = 2;
		
		if (_storyMode)
		{
			StoryModeLevel currentLevel = Main.Instance.StoryMode.GetStoryLevel();
			_roadType = currentLevel.RoadType;
		}else{
			// Range(0,5) yields 0 to 4, so each of the five cases is equally likely and the
			// default branch is not reached by these rolls.
			switch(UnityEngine.Random.Range(0,5))
			{
				case 0: _roadType = eRoadType.bosque;break;
				case 1: _roadType = eRoadType.campo;break;
				case 2: _roadType = eRoadType.ciudad;break;
				case 3: _roadType = eRoadType.canyon;break;
				case 4: _roadType = eRoadType.tokio;break;
				default: _roadType = eRoadType.tokio;break;
			}
		}
		
		StartCoroutine(iSpawnFirstRoads());
	}

	IEnumerator iSpawnFirstRoads()
	{
		// Spawning waits, checking once per frame, until LightmapReferences has an instance.
		while(LightmapReferences.Instance == null){
			yield return null;
		}
		
		// These two pieces cover z 0 to 2L before Update starts adding more.
		spawnRoad();
		spawnRoad();
		initialized = true;
	}

}
