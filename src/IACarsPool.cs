using UnityEngine;

//Clase que nos permite tener una pool de autos IA ya generados desde el inicio de la carrera.
//Hasta que el auto no sea llamado no se muestra.
public class IACarsPool {
	GameObject _IACarPool; //Pool aka la carpeta del editor
	GameObject[] _iacarList;//Contiene los autos que la van a usar
	GameObject _iacarDrunkDriver;
	int CantAutos;
	int _lastIndex;

	public GameObject[] IacarList {
		get {
			return _iacarList;
		}
		set {
			_iacarList = value;
		}
	}

	public void Init(GameObject pool,CarController playercar, eIAcar[] list){//Generador de la pool
		_lastIndex =0;
		_IACarPool = pool;
		_iacarList = new GameObject[list.Length];
		CantAutos = list.Length;
		for (int i=0; i<list.Length; i++) {
            // All cars are spawned once at race start under the pool object and reused afterwards.
            _iacarList[i] = GameObject.Instantiate(PrefabsList.Instance.getIACar(list[i]), new Vector3(0f, 0f, 0f), new Quaternion(0f, 0f, 0f, 0f)) as GameObject;
			_iacarList[i].transform.parent = _IACarPool.transform;
		}
        // The drunk driver is created only once, even if Init runs again on the same pool.
        if (_iacarDrunkDriver == null)
        {
            _iacarDrunkDriver = GameObject.Instantiate(PrefabsList.Instance.DrunkDriver, new Vector3(0f, 0f, 0f), new Quaternion(0f, 0f, 0f, 0f)) as GameObject;
            _iacarDrunkDriver.transform.parent = _IACarPool.transform;
        }
        foreach (GameObject go in _iacarList)
        {
            go.GetComponent<IACarController>().Init(playercar.gameObject);
        }
        _iacarDrunkDriver.GetComponent<IACarController>().Init(playercar.gameObject);
    }

	//Setea la nueva referencia para los auto ia y los iniciliza
	public void SetPlayer(CarController player)
	{
		foreach(GameObject go in _iacarList)
		{
			go.GetComponent<IACarController>().SetPlayer(player.gameObject);
		}
        _iacarDrunkDriver.GetComponent<IACarController>().SetPlayer(player.gameObject);
    }

	//Busca en la pool un auto no activo lo devuelve si no hay devuelve null
	public GameObject getIACar()
	{
		bool retry = false;
		// Scans round robin from the last index; after wrapping once with no free car it returns
		// null rather than recursing forever.
		if (_lastIndex == CantAutos){
			_lastIndex = 0;
			retry = true;
		}
		for (int i= _lastIndex; i < CantAutos; i++) {
			// The index advances even when the car is taken, so the next call starts after it.
			_lastIndex++;
			if (!_iacarList [i].GetComponent<IACarController>().getIsActive())
			{
				return _iacarList[i];
			}
		}
		if (retry){
			return null;
		}
		return getIACar();
	}
  
	public GameObject getIACar(eIAcar type )
	{
		IACarController _iaCarController = null;
		// Searches from the start each time and returns the first inactive car of that type, or
		// null.
		for (int i=0; i < _iacarList.Length; i++) {
			_iaCarController = _iacarList[i].GetComponent<IACarController>();
			if (!_iaCarController.getIsActive())
			{
				if(_iaCarController.Type == type){
					return _iaCarController.gameObject;
				}
			}
		}
		return null;
	}

    public GameObject getDrunkDriver()
    {
        return _iacarDrunkDriver;
    }
    
}
