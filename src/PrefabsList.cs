/*
 * Acts as the central lookup for prefabs and sprites. Some are assigned in the Inspector; others
 * are loaded from Resources on first request and cached in lists, so later requests reuse the same
 * asset. Bikes, drivers and GUI prefabs are each found by a linear scan of their cache, and when
 * absent they are loaded from a path built from their enum or name. UnloadAssets empties every
 * cache so Unity can release the assets, and the next request loads them again. LoadAssets creates
 * the persistent music object under Main.
 */
using UnityEngine;
using System.Collections.Generic;

public class PrefabsList : MonoBehaviour
{
    private static PrefabsList _instance;

    SpriteLists _spriteLists;

    public static PrefabsList Instance
    {
        get
        {
            if (_instance == null)
            {
                // Found on first access and cached; this class does not keep itself across scene
                // loads.
                _instance = FindObjectOfType<PrefabsList>();
            }
            return _instance;
        }
    }

    [SerializeField]
    private GameObject[] _Roads;

    [SerializeField]
    private GameObject[] IACars;

    [SerializeField]
    private GameObject _DrunkDriver;

    [SerializeField]
    private GameObject CarNitroFlames;

    [SerializeField]
    private GameObject VelEffect;

    List<GameObject> _guis = new List<GameObject>();
    List<GameObject> _bikes = new List<GameObject>();
    List<GameObject> _drivers = new List<GameObject>();

    [SerializeField]
    string _flagsFolder = "Flags";

    public GameObject DrunkDriver { get { return _DrunkDriver; } }

    public GameObject[] getIACarsList()
    {
        return IACars;
    }

    public GameObject getIACar(eIAcar type)
    {
        GameObject prefab = null;
        // Scans the whole array, so when several prefabs share a type the last one wins. Returns
        // null when none matches.
        for (int i = 0; i < IACars.Length; ++i)
        {
            if (IACars[i].GetComponent<IACarController>().Type == type)
            {
                prefab = IACars[i];
            }
        }

        return prefab;
    }

    public GameObject getRandomRoad(eRoadType pType)
    {
        int rand;
        GameObject _road = null;

        List<RoadTypeEnvironment> roads = new List<RoadTypeEnvironment>();

        foreach (GameObject _order in _Roads)
        {
            RoadTypeEnvironment _type = _order.GetComponent<RoadTypeEnvironment>();
            if (_type.getEnvironment() == pType)
            {
                roads.Add(_type);
            }
        }

        // The integer Random.Range excludes the maximum, giving each matching road an equal
        // chance. At least one road of the requested type must exist: with none, Count is 0 and
        // roads[0] throws.
        rand = Random.Range(0, roads.Count);

        _road = roads[rand].gameObject;

        return _road;
    }

    public List<GameObject> getBikes()
    {
        //carrega les motos
        GameObject _bike = null;

        // The fixed count covers bike enum values 0 through 18. Bikes already loaded by getBike
        // keep their place, so the list is in load order rather than enum order.
        if (_bikes.Count < 19)
        {
            for (int _type = 0; _type < 19; _type++)
            {
                _bike = getBike((eBike)_type);
            }
        }

        return _bikes;
    }

    
    public GameObject getBike(eBike pType)
    {
        GameObject _bike = null;

        for (int i = 0; i < _bikes.Count; ++i)
        {
            if (_bikes[i].GetComponent<CarController>().BikeType == pType)
            {
                _bike = _bikes[i];
            }
        }

        if (_bike == null)
        {
            // The path uses the enum name, so the prefab must sit at Bikes/Moto followed by that
            // name inside a Resources folder.
            _bike = (GameObject)Resources.Load("Bikes/Moto" + pType);
            _bikes.Add(_bike);
        }

        return _bike;
    }

    //Con este metodo, lo único que hacemos es cargar los conductores a la lista
    public List<GameObject> getDrivers()
    {
        //carrega els pilots
        GameObject _driver = null;

        // Same scheme as getBikes, for driver values 0 through 32.
        if (_drivers.Count < 33)
        {
            for (int _type = 0; _type < 33; _type++)
            {
                _driver = getDriver((eDriver)_type);
            }
        }

        return _drivers;
    }

    //Le pasamos un tipo de conductor y nos devuelve el conductor correspondiente de la lista
    public GameObject getDriver(eDriver pType)
    {
        GameObject _driver = null;
        for (int i = 0; i < _drivers.Count; ++i)
        {
            if (_drivers[i].GetComponent<CarDriver>().DriverType == pType)
            {
                _driver = _drivers[i];
            }
        }

        if (_driver == null)
        {
            // Driver prefabs are loaded from Drivers/, with the enum name as the file name.
            _driver = (GameObject)Resources.Load("Drivers/" + pType);
            _drivers.Add(_driver);
        }

        return _driver;
    }

    public GameObject getVelocityEffect()
    {
        return VelEffect;
    }

    public GameObject getGui(string pName)
    {
        GameObject _gui = null;
        for (int i = 0; i < _guis.Count; ++i)
        {
            // A prefab loaded from Resources carries its file name. When pName has no subfolder, a
            // cached entry therefore matches a later request with the same name.
            if (_guis[i].name == pName)
            {
                _gui = _guis[i];
            }
        }

        if (_gui == null)
        {
            _gui = (GameObject)Resources.Load("Ui/" + pName);
            _guis.Add(_gui);
        }

        return _gui;
    }

    public Sprite GetAchievementImage(string pName)
    {
        if (_spriteLists == null)
        {
            // The SpriteLists prefab is loaded once, by whichever sprite method is called first,
            // and UnloadAssets resets it.
            _spriteLists = ((GameObject)Resources.Load("SpriteLists")).GetComponent<SpriteLists>();
        }

        foreach (Sprite image in _spriteLists.AchievementsImages)
            if (image.name == pName)
                return image;

        return null;
    }

    public List<sMotoImage> GetBikeIcons()
    {
        if (_spriteLists == null)
        {
            _spriteLists = ((GameObject)Resources.Load("SpriteLists")).GetComponent<SpriteLists>();
        }
        return _spriteLists.BikeIcons;
    }

    public List<sCharacterImage> GetCharacterIcons()
    {
        if (_spriteLists == null)
        {
            _spriteLists = ((GameObject)Resources.Load("SpriteLists")).GetComponent<SpriteLists>();
        }
        return _spriteLists.CharacterIcons;
    }

    public Sprite GetBikeIcon(eBike type)
    {
        Sprite sprite = null;
        foreach(sMotoImage moto in GetBikeIcons())
        {
            // There is no break, so the last icon of a matching type is returned; the result is
            // null if none matches.
            if (moto.type == type)
                sprite = moto.image;
        }
        return sprite;
    }

    public Sprite GetCharacterIcon(eDriver type)
    {
        Sprite sprite = null;
        foreach (sCharacterImage character in GetCharacterIcons())
        {
            if (character.type == type)
                sprite = character.image;
        }
        return sprite;
    }

    public Sprite GetCountryFlag(string countryCode) //countryCode must be COUNTRY_FORMAT_ISO_3166_1_ALPHA_2 (2 character code)
    {
        Sprite _flag = Resources.Load<Sprite>(_flagsFolder + "/" + countryCode);
        // Unity's bool conversion of a null Sprite is false, so an unknown code falls back to the
        // "default" flag sprite.
        if (!_flag)
            _flag = Resources.Load<Sprite>(_flagsFolder + "/" + "default");
        return _flag;
    }

    public void UnloadAssets()
    {
        // Clearing the caches first drops their references, so UnloadUnusedAssets can free those
        // assets.
        for (int i = _guis.Count - 1; i >= 0; i--)
            _guis.RemoveAt(i);

        for (int i = _bikes.Count - 1; i >= 0; i--)
            _bikes.RemoveAt(i);

        for (int i = _drivers.Count - 1; i >= 0; i--)
            _drivers.RemoveAt(i);

        _spriteLists = null;
        Resources.UnloadUnusedAssets();
    }

    public void LoadAssets(System.Action callback)
    {
        // The callback runs right after the music object is created, within the same call.
        loadPrefab("MusicSource", true);
        callback.Invoke();
    }

    private GameObject loadPrefab(string pName, bool pPersist)
    {
        GameObject _prefab = (GameObject)Instantiate(Resources.Load(pName));

        if (pPersist)
        {
            _prefab.name = pName;
            // As a child of Main, which DontDestroyOnLoad keeps, the object survives scene loads.
            // The rename removes Unity's "(Clone)" suffix.
            _prefab.transform.parent = FindObjectOfType<Main>().transform;
        }
        else
            Destroy(_prefab);

        return _prefab;
    }
}
