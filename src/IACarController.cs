/*
 * Drives one pooled AI traffic car in one of two modes. With multi-lane actions off, Update places
 * the car each frame at its start position plus its target speed times the game timer along z.
 * With them on, Update steers toward a lane x, eases toward a target speed, brakes on raycast hits
 * ahead and after collisions, sets IACarLight flags, and may change lanes every 13 seconds through
 * a coroutine; drunk drivers hand movement to IADrunkDriver. Init must run first, because it
 * builds the lane table that setNumeroCarril and lane changes index, and setIsActive(false) reruns
 * Init to return the car to its pooled state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/**
 * Clase que contiene la logica de los autos de control
 */
public class IACarController : MonoBehaviour
{
    /// <summary>
    /// When false, the car never starts the lane-change coroutine, and an explosive collision
    /// freezes its Rigidbody's X rotation.
    /// </summary>
    [SerializeField] private bool _CambiaCarril = true;
    [SerializeField] private LayerMask m_mask;
    [SerializeField] private eIAcar _type;
    [SerializeField] private GameObject[] _wheels;
    [SerializeField] private IACarLight _lights;
    [SerializeField] private bool _isDrunkDriver = false;
    [SerializeField] private float _targetVelocityMS;
    /// <summary>
    /// Chooses the path Update takes and gates collisions, lane changes, random speeds and player
    /// hits; only SetMultiLaneActions sets it, and Init leaves it unchanged.
    /// </summary>
    private bool _multiLaneActions = false;
    [SerializeField]private bool debug = false;
    private int _numeroCarril;
    /// <summary>
    /// Half of the 2.5 lane width: it is added to every lane center, and it is the distance from
    /// target x inside which setVelocity runs.
    /// </summary>
    private float _centroCarril = 1.25f;
    private float[] _PosicionCarriles;
    /// <summary>
    /// Extra x offset on lane centers; it must be set before setNumeroCarril to take effect.
    /// </summary>
    private float _randomLaneDisplacement = 0;

    private bool _cambioCarrilAutomatico;
    private Coroutine _cambioCarrilCoroutine;
    private bool _forward;
    private bool _isActive;
    private bool _colision;
    private bool _playerCarCollision;
    private float _hornTimer;
    /// <summary>
    /// Lane center x the car steers toward; MultiLaneMove closes part of the gap each frame.
    /// </summary>
    private float _targetPosX;
    /// <summary>
    /// Current speed along z in m/s, negative for oncoming cars, eased toward _targetVelocityMS.
    /// </summary>
    private float _velocity;
    /// <summary>
    /// Position at the last WheelAlign, used to measure travel and as the base of the explosion
    /// point.
    /// </summary>
    private Vector3 _lastPos;
    /// <summary>
    /// Start point for the single-lane formula in CalculatePosition.
    /// </summary>
    private Vector3 _initialPosition;
    private bool _explosiveColision;

    private Game _game;
    private eGameMode _gameMode;
    private GameObject _playerCar; //Referencia para calcular la velocidad relativa de los autos IA respecto del auto del player
    private IADrunkDriver _drunkDriver;
    private IACarCollider _IACarCollider;

    //Setea el auto del jugador
    public void SetPlayer(GameObject player)
    {
        // Drunk drivers also pass the player to IADrunkDriver, which must sit on the same
        // GameObject.
        _playerCar = player;

        if (_isDrunkDriver)
        {
            _drunkDriver = gameObject.GetComponent<IADrunkDriver>();
            _drunkDriver.Init(player);
        }        
    }

    //Se usa para inicializar las variables de cada auto.
    public void Init(GameObject player)
    {
        // Removes any Rigidbody added by SetExplosiveCollision, so a reused car is moved by its
        // transform again.
        Destroy(gameObject.GetComponent<Rigidbody>());
        _game = Game.Instance;
        gameObject.transform.rotation = Quaternion.identity;
        gameObject.transform.position = new Vector3(0f, 0f, 0f);
        _playerCarCollision = false;
        _explosiveColision = false;
        _colision = false;
        _isActive = false;
        _velocity = 0;
        _numeroCarril = 0;
        // Zeroes the target speed even when one is set in the Inspector; setForward assigns it
        // again.
        _targetVelocityMS = 0;
        _forward = false;
        _cambioCarrilAutomatico = false;
        _lights.InitLights();
        //Guardo las posiciones antes de generar una lista de autos
        _PosicionCarriles = new float[Common.CantidadCarriles];
        for (int i = 0; i < Common.CantidadCarriles; i++)
        {
            // Lane centers lie 2.5 apart around 1.25, so lanes 0 to 3 give -3.75, -1.25, 1.25 and
            // 3.75.
            _PosicionCarriles[i] = (2.5f * (i - 2))+_centroCarril;
        }
        _gameMode = Configuration.Instance.GameMode.getGameMode();
        _playerCar = player;
        if (_isDrunkDriver)
        {
            _drunkDriver = gameObject.GetComponent<IADrunkDriver>();
            _drunkDriver.Init(player);
        }
        // Turns the shadow back on after setCollision hid it.
        GetComponentInChildren<CarShadowController>().SetActive(true);

        // The ray methods use this child collider for the car's length and to skip their own hits.
        _IACarCollider = GetComponentInChildren<IACarCollider>();
        _IACarCollider.Init();
    }

    void Update()
    {
        if (_multiLaneActions)
        {
            updateEngineSound();

            if (_isActive)
            {
                // After an explosive collision the Rigidbody moves the car, so steering and speed
                // control stop, but the wheels still turn with that motion.
                if (!_explosiveColision)
                {
                    if (IsDrunkDriver)
                    {
                        _drunkDriver.Move();
                    }
                    else
                    {
                        MultiLaneActions();
                    }
                }
                WheelAlign();
            }
        }
        else
        {
            // Single-lane cars ignore _isActive, collisions and lights; their position comes only
            // from the game timer.
            SingleLaneMove(Time.deltaTime);
            WheelAlign();
        }
    }

    public void updateEngineSound()
    {

        // Acts only while the source is off: it switches on once the car is within the source's
        // max distance along z and active, and nothing here switches an enabled source off.
        if (!GetComponent<AudioSource>().enabled)
        {
            if (Mathf.Abs(transform.position.z - _playerCar.transform.position.z) < GetComponent<AudioSource>().maxDistance)
            {
                GetComponent<AudioSource>().enabled = true && _isActive;
            }
            else
            {
                GetComponent<AudioSource>().enabled = false;
            }
        }
    }

    private void WheelAlign(){
		// Wheels turn 90 degrees per unit travelled since the last frame, e.g. 0.5 units gives
		// 360*0.5*0.25 = 45 degrees.
		float rotation = 360 * Vector3.Distance(gameObject.transform.position, _lastPos) * (0.25f);
		for(int i=0; i < _wheels.Length; i++)
			_wheels[i].transform.Rotate(Vector3.left, rotation);
		_lastPos = gameObject.transform.position;
	}

	private void Horn(){
		// Runs every frame while collided; the horn sounds once the timer passes 15, so a start of
		// 0.5 gives the first horn after about 14.5 seconds, then every 15. The timer resets even
		// when the source is off.
		_hornTimer += Time.deltaTime;
		if(_hornTimer > 15){
			if(GetComponent<AudioSource>().enabled)
			GetComponent<AudioSource>().PlayOneShot(SoundManager.Instance.BikeSoundController.IACarHornSound);
			_hornTimer = 0;
		}
	}

    private void MultiLaneActions()
    {

        if (!_colision)
        {
            float dif = Mathf.Abs(gameObject.transform.position.x - _targetPosX);
            // Beyond 0.01 from the lane center a turn signal is requested, and closer than 1.25
            // setVelocity runs on each such frame, drawing a new random target speed in multi-lane
            // mode.
            if (dif > 0.01f)
            {
                _lights.TurnEnabled = true;
                if (dif < _centroCarril)
                {
                    setVelocity();
                }

            }
            if (detectForwardCars())
            {
                reduceVelocity(Time.deltaTime);
                _lights.BrakeEnabled = true;
            }
            else
            {

                // Moves a dt fraction of the remaining gap each frame, e.g. from 0 toward 20 m/s
                // at dt 0.02 gives 0.4 m/s.
                _velocity = _velocity + (_targetVelocityMS - _velocity) * Time.deltaTime;

            }
        }
        else
        {

            // A forward car slows gradually; otherwise dt*100 is used, which Mathf.Lerp clamps to
            // 1 at usual frame times (0.016*100 = 1.6), stopping the car at once.
            if (_forward)
            {
                reduceVelocity(Time.deltaTime);
            }
            else
            {
                reduceVelocity(Time.deltaTime * 100f);
            }
            _lights.BrakeEnabled = true;
            _lights.EmergencyEnabled = true;
            Horn();

        }
        // pLeft is true when the target lane lies at lower x. UpdateLights clears the flags
        // afterwards, so they must be set again every frame before this call.
        _lights.UpdateLights(gameObject.transform.position.x > _targetPosX);
        //me aseguro de q vaya a derecha o izquierda segun el auto venga o vaya.
        MultiLaneMove( Time.deltaTime);

    }


    private void MultiLaneMove(float deltaTime)
    {
        Quaternion origin;
        Quaternion target;
        //Si estoy cambiando de carril
        if (Mathf.Abs(transform.position.x - _targetPosX) > 1f)
        {

            // Beyond 1 unit from the lane, a temporary object 4 units ahead in the travel
            // direction at the target x gives a heading through LookAt; the rotation is then
            // restored so that only the Slerp below turns the car.
            GameObject aux = new GameObject();
            if (_forward)
                aux.transform.position = new Vector3(_targetPosX, transform.position.y, transform.position.z + 4f);
            else
                aux.transform.position = new Vector3(_targetPosX, transform.position.y, transform.position.z - 4f);

            origin = transform.rotation;
            transform.LookAt(aux.transform);
            target = transform.rotation;
            transform.rotation = origin;
            Destroy(aux);
        }
        else
        {
            // Near the lane the car straightens to 0 or 180 degrees about y, which is what
            // Quaternion (0,1,0,0) represents.
            if (_forward)
                target = Quaternion.identity;
            else
                target = new Quaternion(0, 1, 0, 0);
        }
        // 2.777778 m/s is 10 km/h; below that speed steering and lateral shift scale down toward
        // zero, so a stopped car neither turns nor drifts sideways.
        float t = Mathf.Clamp(Mathf.Abs(_velocity) / 2.777778f, 0f, 1f);
        transform.rotation = Quaternion.Slerp(transform.rotation, target, deltaTime * t);
        // The sideways step is the remaining gap times dt*t, so the car approaches the lane center
        // asymptotically.
        float lateralShift = (_targetPosX - transform.position.x) * deltaTime * t;
        transform.position = new Vector3(transform.position.x + lateralShift, transform.position.y, transform.position.z + _velocity * deltaTime);

    }

    private void SingleLaneMove(float deltaTime)
    {

        transform.position = CalculatePosition();
    }

    public Vector3 CalculatePosition()
    {
        Vector3 newPosition = _initialPosition;
        // Position follows from the game timer alone, e.g. start z 100, 20 m/s and timer 5 give z
        // 200.
        newPosition.z = _initialPosition.z + (_targetVelocityMS * _game.Timer);
        newPosition.x = _initialPosition.x;
        return newPosition;
    }

    private void reduceVelocity(float dt)
    {
        // Lerp clamps dt to 0..1, so a dt of 1 or more stops the car.
        _velocity = Mathf.Lerp(_velocity, 0, dt);
    }

    public void setVelocity()
    {
        // In TwoWay mode lanes 0 and 1 carry oncoming traffic, while drunk drivers always go
        // forward.
        if (!_isDrunkDriver)
        {
            //Si es el carril que esta en medio y estoy en multijugador sentido dos carriles-> contramano
            if (_gameMode == eGameMode.TwoWay && _numeroCarril < 2)
                setForward(false);
            else
                setForward(true);
        }
        else
        {
            //Si es una banda de drunks
            setForward(true);
        }
    }
    public void setForward(bool pValue)
    {
        _forward = pValue;
        float kph = 0f;
        float playerSpeed = _playerCar.GetComponent<CarController>().Engine.GetMaxKPH();
        // Multi-lane speed is 0.6 of the player's max km/h plus up to a sixth either way, clamped
        // to 40..150; e.g. 200 km/h gives 86.7..153.3, so the top is clamped to 150.
        if(_multiLaneActions)
			kph = Mathf.Clamp(playerSpeed*0.6f + Random.Range(-playerSpeed/6,playerSpeed/6), 40, 150);
		else{
			eBikeCategory category = eBikeCategory.bronze;
			// Single-lane speed comes from the per-lane table, always with the bronze category.
			kph = FindObjectOfType<IACarVelocities>().GetLaneVelocitiesKPH(_numeroCarril , category );
		}
        // 0.2777778 converts km/h to m/s (1/3.6).
        _targetVelocityMS = kph * 0.2777778f;
		if(debug){
			Debug.Log("targetVelocityKPH "+kph+" _numeroCarril"+_numeroCarril+" playerSpeed * 0.6f "+playerSpeed * 0.6f);
			Debug.Log("_targetVelocity "+_targetVelocityMS);
			Debug.Log("KPHtoMS "+0.2777778f);
		}
        if (!_isDrunkDriver && _gameMode == eGameMode.TwoWay)
        {
            if (!_forward)
            {
                // Oncoming cars run at half speed with negative velocity and face backwards, e.g.
                // 120 km/h gives -16.67 m/s.
                _targetVelocityMS = -kph * (0.2777778f) * 0.5f;
                transform.rotation = new Quaternion(0, 1, 0, 0);
            }
            else
                transform.rotation = Quaternion.identity;
        }
    }

    public bool getForward()
    {
        return _forward;
    }

    //Si al terminar el frame el auto esta activo
    public bool getIsActive()
    {
        return _isActive;
    }

    //Setea el auto como activo (usado en el pool
    //cuando necesita un auto lo setea como activo)
    public void setIsActive(bool pValue)
    {
        _isActive = pValue;
        // Deactivating moves the car to the origin and reruns Init with the stored player car.
        if (!pValue)
        {
            //muevo el auto a la posicion 0 antes de resetear las variables
            gameObject.transform.position = new Vector3(0f, 0f, 0f);
            Init(_playerCar);
        }
    }

    public void setPosition(Vector3 pPosition)
    {
        if (_gameMode == eGameMode.TwoWay)
        {
            if (!_isDrunkDriver)
            {
                // In TwoWay mode a normal car placed left of the lane 2 center (1.25) faces
                // backwards, which matches the oncoming lanes 0 and 1 in setVelocity.
                if (pPosition.x < _PosicionCarriles[2])
                    transform.rotation = new Quaternion(0, 1, 0, 0);
                else
                    transform.rotation = Quaternion.identity;
            }
            else
                transform.rotation = Quaternion.identity;
        }
        transform.position = pPosition;
        // Stored for CalculatePosition; setNumeroCarril later overwrites its x.
        _initialPosition = pPosition;
    }

    public void setLaneDisplacement(float displacement){
        _randomLaneDisplacement = displacement;
    }

    //El auto recibe el carril en el que se encuentra
    public void setNumeroCarril(int pCarril)
    {
        _numeroCarril = pCarril;
        // pCarril indexes the table built by Init, so it must lie in 0..Common.CantidadCarriles-1.
        _targetPosX = _PosicionCarriles[_numeroCarril] + _randomLaneDisplacement;
        _initialPosition.x = _targetPosX;
    }

    //El auto setea su propio comportamiento de posible cambio de carril
    public void setCambioCarrilAutomatico()
    {
        if (_CambiaCarril && !IsDrunkDriver &&_multiLaneActions)
        {
            // Stopping any earlier coroutine keeps a single lane-change loop per car.
            if (_cambioCarrilCoroutine != null)
                StopCoroutine(_cambioCarrilCoroutine);
            _cambioCarrilAutomatico = true;
            _cambioCarrilCoroutine = StartCoroutine(iCambiarCarrilAutomatico());
        }
    }

    IEnumerator iCambiarCarrilAutomatico()
    {
        // The flag is checked only after each 13 second wait, so clearing it, as Init does, ends
        // the loop at the next wake-up.
        while (_cambioCarrilAutomatico)
        {
            // Random.Range(0, 2) returns 0 or 1, a 50% chance per tick.
            if (UnityEngine.Random.Range(0, 2) == 1)
            {
                calcularNuevoCarril();
            }
            yield return new WaitForSeconds(13f);
        }
    }

    //Método para calcular si un auto cambiara de carril
    private void calcularNuevoCarril()
    {
        // Lanes pair 0 with 1 and 2 with 3, and a car moves within its pair only when the diagonal
        // ray toward the other lane finds nothing. For lanes 0 and 1 the side depends on
        // direction, because a backward-facing car has its transform.right flipped, so its left
        // ray points toward higher x. Other lane numbers never change.
        switch (_numeroCarril)
        {
            case 0:
                if (!(_forward ? detectFrontRightCars() : detectFrontLeftCars()))
                    _numeroCarril++;
                break;
            case 1:
                if (!(_forward ? detectFrontLeftCars() : detectFrontRightCars()))
                    _numeroCarril--;
                break;
            case 2:
                if (!detectFrontRightCars())
                    _numeroCarril++;
                break;
            case 3:
                if (!detectFrontLeftCars())
                    _numeroCarril--;
                break;
        }
        // Recomputed even when the lane stays the same.
        _targetPosX = _PosicionCarriles[_numeroCarril] + _randomLaneDisplacement;
    }

    private bool detectForwardCars()
    {
        Vector3 pos = gameObject.transform.position;
        bool detect = false;
        // Rays start half a collider length toward the car's rear: lower z for forward cars,
        // higher z for oncoming ones.
        if (_forward)
        {
            pos.z -= _IACarCollider.GetSize().z*0.5f;
        }
        else
            pos.z += _IACarCollider.GetSize().z*0.5f;

        //Raycast abajo
        Vector3 dir3 = Vector3.down;
        float dist3 = 4;
        // The first ray drops 4 units from height 4, catching anything that overlaps that point.
        pos.y = 4f;
        Debug.DrawRay(pos, dir3 * dist3, Color.green);
        RaycastHit[] hit = Physics.RaycastAll(pos, dir3, dist3, m_mask);

        foreach (RaycastHit hitCheck in hit)
        {
            if (hitCheck.collider.gameObject != _IACarCollider.gameObject)
            {
                if (hitCheck.collider.gameObject.tag == "IACarCollider")
                {
                    // Another AI car counts only when it lies ahead in the travel direction;
                    // anything tagged MotoCollider counts wherever it is, and the car's own
                    // collider is skipped.
                    if ((hitCheck.collider.gameObject.transform.position.z > gameObject.transform.position.z && _forward) || (hitCheck.collider.gameObject.transform.position.z < gameObject.transform.position.z && !_forward))
                    {
                        detect = true;
                    }
                }

                else if (hitCheck.collider.gameObject.tag == "MotoCollider")
                {
                    detect = true;
                }
            }
        }

        // The second ray runs at height 0.5, 30 units ahead for forward cars or 60 units toward -z
        // for oncoming ones.
        if (_forward)
        {
            //Raycast adelante
            dir3 = Vector3.forward;
            dist3 = 30;
        }
        else
        {
            //Raycast atrás
            dir3 = Vector3.back;
            dist3 = 60;
        }
        pos.y = 0.5f;
        Debug.DrawRay(pos, dir3 * dist3, Color.green);
        hit = Physics.RaycastAll(pos, dir3, dist3, m_mask);
        foreach (RaycastHit hitCheck in hit)
        {
            if (hitCheck.collider.gameObject != _IACarCollider.gameObject)
            {
                if (hitCheck.collider.gameObject.tag == "IACarCollider")
                {
                    if ((hitCheck.collider.gameObject.transform.position.z > gameObject.transform.position.z && _forward) || (hitCheck.collider.gameObject.transform.position.z < gameObject.transform.position.z && !_forward))
                    {
                        detect = true;
                    }
                }
                else if (hitCheck.collider.gameObject.tag == "MotoCollider")
                {
                    detect = true;
                }
            }
        }

        return detect;
    }

    private bool detectFrontLeftCars()
    {
        //Raycast diagonal izq
        bool detect = false;
        Vector3 dir3;
        Vector3 pos = gameObject.transform.position;
        if (_forward)
        {
            // Diagonal rays start 0.6 collider lengths ahead and reach 3 units, here along forward
            // minus right, the car's front-left.
            pos.z += _IACarCollider.GetSize().z*0.6f;
        }
        else
            pos.z -= _IACarCollider.GetSize().z*0.6f;
        dir3 = transform.forward - transform.right;
        float dist3 = 3;
        RaycastHit[] hit = Physics.RaycastAll(pos, dir3, dist3, m_mask);
        foreach (RaycastHit hitCheck in hit)
        {
            if (hitCheck.collider.gameObject != _IACarCollider.gameObject)
            {
                if (hitCheck.collider.gameObject.tag == "IACarCollider")
                {
                    if ((hitCheck.collider.gameObject.transform.position.z > gameObject.transform.position.z && _forward) || (hitCheck.collider.gameObject.transform.position.z < gameObject.transform.position.z && !_forward))
                    {
                        detect = true;
                    }
                }
                else if (hitCheck.collider.gameObject.tag == "MotoCollider")
                {
                    detect = true;
                }
            }
        }
        return detect;
    }

    private bool detectFrontRightCars()
    {
        //Raycast diagonal derecha
        bool detect = false;
        Vector3 dir3;
        Vector3 pos = gameObject.transform.position;
        if (_forward)
        {
            pos.z += _IACarCollider.GetSize().z*0.6f;
        }
        else
            pos.z -= _IACarCollider.GetSize().z*0.6f;
        // Same checks as detectFrontLeftCars, along forward plus right.
        dir3 = transform.forward + transform.right;
        float dist3 = 3;
        RaycastHit[] hit = Physics.RaycastAll(pos, dir3, dist3, m_mask);
        foreach (RaycastHit hitCheck in hit)
        {
            if (hitCheck.collider.gameObject != _IACarCollider.gameObject)
            {
                if (hitCheck.collider.gameObject.tag == "IACarCollider")
                {
                    if ((hitCheck.collider.gameObject.transform.position.z > gameObject.transform.position.z && _forward) || (hitCheck.collider.gameObject.transform.position.z < gameObject.transform.position.z && !_forward))
                    {
                        detect = true;
                    }
                }
                else if (hitCheck.collider.gameObject.tag == "MotoCollider")
                {
                    detect = true;
                }

            }
        }
        return detect;
    }

    public void SetExplosiveCollision() {
        // Runs once per activation and only in multi-lane mode; Init removes the Rigidbody and
        // clears the flag.
        if (!_explosiveColision && _multiLaneActions)
        {
            _explosiveColision = true;
            gameObject.AddComponent<Rigidbody>();
            if (!_CambiaCarril)
            {
                Rigidbody rb = GetComponent<Rigidbody>();
                rb.constraints = RigidbodyConstraints.FreezeRotationX;
            }
            // The explosion point comes from the last position, with x mirrored and multiplied by
            // 5, 30 below and 15 further along z; e.g. (2, 0, 100) gives (-10, -30, 115), with
            // force 1000 and radius 100.
            gameObject.GetComponent<Rigidbody>().AddExplosionForce(1000f, new Vector3(-_lastPos.x * 5f, _lastPos.y -30f, _lastPos.z + 15f), 100f);
            // Disabled colliders are no longer hit by other cars' rays, and setting _colision here
            // makes setCollision do nothing.
            _IACarCollider.DisableColliders();
            _colision = true;
            _lights.BlinkTurn = false;
            _hornTimer = 0.5f;
           
            _lights.Timer = 0;
            _lights.EmergencyEnabled = true;
        }
    }

    public void setNotCollided()
    {
        // Clears only the flag; lights and shadow are not restored here.
        _colision = false;
    }

    public void setCollision()
    {
        // Ignored when already collided or in single-lane mode; the shadow stays hidden until Init
        // shows it again.
        if (!_colision && _multiLaneActions)
        {

            _colision = true;
            _lights.BlinkTurn = false;
            _hornTimer = 0.5f;

            _lights.Timer = 0;
            _lights.EmergencyEnabled = true;

            GetComponentInChildren<CarShadowController>().SetActive(false);
        }
    }

    public bool getCollision()
    {
        return _colision;
    }

    public void setPlayerCarCollision()
    {
        // Only multi-lane cars record player hits, and Init clears the flag.
        if(_multiLaneActions)
        _playerCarCollision = true;
    }
    public bool getPlayerCarCollision()
    {
        return _playerCarCollision;
    }
    public bool IsDrunkDriver
    {
        get { return _isDrunkDriver; }
    }

    public eIAcar Type
    {
        get { return _type; }
    }

    public void SetMultiLaneActions(bool value){
        _multiLaneActions = value;
    }
}
