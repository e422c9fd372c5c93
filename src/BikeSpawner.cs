/*
 * Creates the player bike with its rider, plus AI and ghost rival bikes, from prefabs that
 * PrefabsList looks up. Each bike's CarController is linked to the Game and SoundManager
 * singletons. Start positions come from GetInitialDisplacement, which staggers bikes by grid order
 * behind a point 50 units along +z. The player bike is kept in _playerBike and replaced on each
 * spawn, and the newest rival is kept in _IABike. The AI controller is handed _playerBike, so the
 * player should be spawned before a race rival. Rivals are tagged IACarRace, which is how
 * DestroyIABikes finds them.
 */
using UnityEngine;

/// <summary>
/// Script en charge de gestionar la creacion de la moto principal y las motos de Inteligencia Artificial
/// </summary>
public class BikeSpawner : MonoBehaviour {

    #region VARIABLES
    private GameObject _playerBike;
    /// <summary>
    /// Model of the current player bike, set on every spawn and used for the prefab, the object
    /// name and the saved paint colour.
    /// </summary>
    private eBike PlayerCarType;

    /// <summary>
    /// Newest rival, AI or ghost; each rival spawn overwrites it, so earlier rivals can only be
    /// reached through their tag.
    /// </summary>
    private GameObject _IABike;
    private GhostBike _ghostBike;
    
	/// <summary>
	/// Bike model for the AI rival at each difficulty level, chosen in SpawnIABike.
	/// </summary>
	[SerializeField,Header("IA RAce Config")]
    private eBike _IABasic=eBike.YamahaXmax;

	[SerializeField]
    private eBike _IAMedium=eBike.HondaXR650L;
	
	[SerializeField]
    private eBike _IAHard=eBike.HondaVt750;
	
	[SerializeField]
    private eBike _IAExtreme=eBike.LotusC01;
	
	/// <summary>
	/// Gap along z between grid rows: orders 0 and 1 both sit one gap back, and orders 2, 3 and 4
	/// sit 2, 3 and 4 gaps back.
	/// </summary>
	[SerializeField]
	private float _backDistance=2.0f;
	
	
    #endregion

    /// <summary>
    /// Normal race start: the bike goes to the grid slot for order.
    /// </summary>
    public GameObject SpawnPlayerBike(eBike bike, int order) {
		return SpawnPlayerBike(bike, false, order, Vector3.zero);
    }
	
    /// <summary>
    /// Revive: the bike goes to the given position and grid order is ignored.
    /// </summary>
    public GameObject SpawnPlayerBike(eBike bike, Vector3 reviveposition) {
		return SpawnPlayerBike(bike, true, 0, reviveposition);
    }
	
    private GameObject SpawnPlayerBike(eBike bike, bool revive, int order, Vector3 revivePosition) {
        PlayerCarType = bike;
		// Removes any previous player bike, so a respawn replaces it instead of adding a second
		// one.
		Destroy(_playerBike);
        GameObject playerBikePrefab = PrefabsList.Instance.getBike(PlayerCarType);
        Vector3 position;
		if(revive) {
			position = revivePosition;
		}
		else {
			// Example: order 1 with _backDistance 2 gives (1.25, 0, 48).
			position = Vector3.forward * 50f + GetInitialDisplacement(order);
		}
        _playerBike = Instantiate(playerBikePrefab, position, new Quaternion(0, 0, 0, 0)) as GameObject;
        _playerBike.name = "Bike_Player_" + PlayerCarType;
        CarController pbc = _playerBike.GetComponent<CarController>();
        pbc.InGame = true;
        pbc.Game = Game.Instance;
        pbc.SoundController = SoundManager.Instance.BikeSoundController;
        // The paint colour comes from the saved configuration for this bike model.
        _playerBike.GetComponent<CarAccesories>().SetCarColor(Configuration.Instance.Bike.GetCarColorRGB(PlayerCarType));

        SpawnDriver(pbc);
        return _playerBike;
    }
	
    /// <summary>
    /// The configured rider is used only once the demo race is finished; before that it is always
    /// DriverMale1. The rider is placed at DriverPivot when the bike has one and at the bike root
    /// otherwise.
    /// </summary>
    private void SpawnDriver(CarController playerCarController) {
        eDriver driver;
		if (Configuration.Instance.GameMode.GetDemoRaceFinished())
        {
			driver = Configuration.Instance.getDriverType();
		}else{
			driver = eDriver.DriverMale1;
		}
		
		
		Transform driverParent = _playerBike.transform;
		if(playerCarController.DriverPivot!=null){
			driverParent = playerCarController.DriverPivot;
		}
        GameObject pilotoPlayerBikePrefab = PrefabsList.Instance.getDriver(driver);
        GameObject pp = Instantiate(pilotoPlayerBikePrefab, driverParent.position, _playerBike.transform.rotation) as GameObject;
        // The rider is parented to the bike root even when it was placed at the pivot.
        pp.transform.parent = _playerBike.transform;
        pp.GetComponent<CarDriver>().CarController = playerCarController;
		
		Transform volante = _playerBike.GetComponent<CarController>().Volante;
		// Manubrio is assigned only when the bike has a Volante transform; otherwise it keeps the
		// prefab's value.
		if (volante != null) {
			pp.GetComponent<CarDriver>().Manubrio = volante.gameObject;
        }
    }
	
	#region IABIKES
	
    /// <summary>
    /// The default order 1 puts the AI in the front row at +1.25 on x.
    /// </summary>
    public GameObject SpawnIABike (int order=1) {
        eIALevel iaLevel = Configuration.Instance.GameMode.getIALevel();
        // Vespa is used only for a level the switch does not cover.
        eBike bike = eBike.Vespa;
        switch(iaLevel){
            case eIALevel.Easy:
                bike = _IABasic;
                break;
            case eIALevel.Normal:
                bike = _IAMedium;
                break;
            case eIALevel.Hard:
                bike = _IAHard;
                break;
            case eIALevel.Extreme:
                bike = _IAExtreme;
                break;
        }

        GameObject playerBikePrefab = PrefabsList.Instance.getBike(bike);

        _IABike = Instantiate(playerBikePrefab, Vector3.forward * 50f + GetInitialDisplacement(order), new Quaternion(0, 0, 0, 0)) as GameObject;
        _IABike.tag = "IACarRace";
        _IABike.name = "Bike_IA_" + bike;
        CarController pbc = _IABike.GetComponent<CarController>();
        pbc.InGame = true;
        pbc.Game = Game.Instance;
        pbc.SoundController = SoundManager.Instance.BikeSoundController;
        pbc.IsIA = true;
        // CarRaceIA is added at runtime and given the current player bike; that reference is null
        // if no player bike has been spawned.
        _IABike.AddComponent<CarRaceIA>();
        _IABike.GetComponent<CarRaceIA>().PlayerCar = _playerBike;

        // Rider mapping: a DriverMale1, DriverMale2 or DriverMale3 player rider gives
        // DriverFemale1, and DriverFemale1, DriverFemale2 or MaxDriver gives DriverMale1. Any
        // other value keeps DriverMale1.
        eDriver driver = eDriver.DriverMale1;
        switch (Configuration.Instance.getDriverType()) {
            case eDriver.DriverMale1:
                driver = eDriver.DriverFemale1;
                break;
            case eDriver.DriverMale2:
                driver = eDriver.DriverFemale1;
                break;
            case eDriver.DriverMale3:
                driver = eDriver.DriverFemale1;
                break;
            case eDriver.DriverFemale1:
                driver = eDriver.DriverMale1;
                break;
            case eDriver.DriverFemale2:
                driver = eDriver.DriverMale1;
                break;
            case eDriver.MaxDriver:
                driver = eDriver.DriverMale1;
                break;
            default:
                break;
        }
        GameObject pilotoPlayerBikePrefab = PrefabsList.Instance.getDriver(driver);
        Transform driverParent = _IABike.transform;
        GameObject pp = Instantiate(pilotoPlayerBikePrefab, driverParent.position, _IABike.transform.rotation) as GameObject;
        pp.transform.parent = _IABike.transform;
        pp.GetComponent<CarDriver>().IsIA = true;
        pp.GetComponent<CarDriver>().CarController = _IABike.GetComponent<CarController>();

        CarAccesories carAccesories = _IABike.GetComponent<CarAccesories>();
        carAccesories.SetNewMaterials();
        // Integer Random.Range excludes its maximum, so the index is always valid, but
        // PaintsColors must hold at least one colour.
        carAccesories.SetCarColor(carAccesories.PaintsColors[Random.Range(0, carAccesories.PaintsColors.Count)]);

        return _IABike;
    }

    public void DestroyIABikes()
    {
        // First removes every object tagged Conductor, then every IACarRace bike, which covers
        // both AI and ghost rivals. This class never gives the player bike that tag.
        GameObject[] contenedores = GameObject.FindGameObjectsWithTag("Conductor");
        foreach (GameObject t in contenedores) {
            Destroy(t);
        }

        GameObject[] bikes = GameObject.FindGameObjectsWithTag("IACarRace");
        for (int i = 0; i < bikes.Length; i++)
        {
            Destroy(bikes[i]);
        }
    }
    #endregion

    #region GHOSTBIKES

    /// <summary>
    /// The bike model, rider and colour come from the recorded GhostBike instead of from difficulty
    /// or a random paint. The default order 0 takes the front centre slot.
    /// </summary>
    public GameObject SpawnGhostBike(GhostBike ghostBike, int order = 0) {
        _ghostBike = ghostBike;
        Vector3 displacement = GetInitialDisplacement(order);
        GameObject playerBikePrefab = PrefabsList.Instance.getBike(_ghostBike.Bike);

        _IABike = Instantiate(playerBikePrefab, Vector3.forward * 50f + displacement, new Quaternion(0, 0, 0, 0)) as GameObject;
        _IABike.tag = "IACarRace";
        _IABike.name = "Bike_Ghost_" + _ghostBike.Bike;
        CarController pbc = _IABike.GetComponent<CarController>();
        pbc.InGame = true;
        pbc.Game = Game.Instance;
        pbc.SoundController = SoundManager.Instance.BikeSoundController;
        pbc.IsIA = true;
        _IABike.AddComponent<GhostBikeController>().SetGhostBike(_ghostBike);
        // Passes a fixed displacement of 5 to the replay controller, separate from the grid offset
        // used for placement above.
        _IABike.GetComponent<GhostBikeController>().SetInitialDisplacement(5f);

        GameObject pilotoPlayerBikePrefab = PrefabsList.Instance.getDriver(_ghostBike.Driver);
        Transform driverParent = _IABike.transform;
        GameObject pp = Instantiate(pilotoPlayerBikePrefab, driverParent.position, _IABike.transform.rotation) as GameObject;
        pp.transform.parent = _IABike.transform;
        pp.GetComponent<CarDriver>().IsIA = true;
        pp.GetComponent<CarDriver>().CarController = _IABike.GetComponent<CarController>();

        CarAccesories carAccesories = _IABike.GetComponent<CarAccesories>();
        carAccesories.SetNewMaterials();
        carAccesories.SetCarColor(_ghostBike.Color);
        return _IABike;
    }



    #endregion





    /// <summary>
    /// Order 0 is centred, and later orders alternate between +1.25 and -1.25 on x while moving
    /// further back. Example: order 2 with _backDistance 2 gives (-1.25, 0, -4). Orders outside 0–4
    /// return zero, which puts the bike exactly on the start point.
    /// </summary>
    private Vector3 GetInitialDisplacement(int order) {
        Vector3 displacement = Vector3.zero;
        float side = 1.25f;// Half the distance between gates
        switch (order) {
            case 0: //i am first (ia is second)
                displacement = new Vector3(0, 0, -_backDistance);
                break;
            case 1: //i am second (ia is first)
                displacement = new Vector3(side, 0, -_backDistance);
                break;
            case 2:
                displacement = new Vector3(-side, 0, -_backDistance* 2.0f);
                break;
            case 3:
                displacement = new Vector3(side, 0, -_backDistance * 3.0f);
                break;
            case 4:
                displacement = new Vector3(-side, 0, -_backDistance * 4.0f);
                break;
        }
        return displacement;
    }

}
