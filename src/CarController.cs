/*
 * Drives a bike along a track whose forward axis is world z, for the player or an AI rider. Each
 * FixedUpdate copies the rigidbody velocity into _velocidad and updates the speedometer, engine
 * RPM and gear. It then applies steering, wheel torque, braking, speed and lane limits and player
 * nitro, writes the velocity back and sweeps a sphere to catch hits on AI cars. Afterwards it
 * leans the body, turns the handlebar and places the wheel models. Engine and BreakSystem scale
 * their base values by the upgrade factor from Upgradeable, and ChangeModel keeps the model and
 * the first-person flag in step.
 */
using UnityEngine;

[System.Serializable]
public class Wheel
{
	public Transform transform;
	public WheelCollider collider;
	/// <summary>
	/// Visual spin in degrees, advanced by WheelModelActions and wrapped once it passes 360.
	/// </summary>
	public float rotationValue;
	public bool isFront;
}

[System.Serializable]
public class Engine : Upgradeable
{
	/// <summary>
	/// CalcEngineRPM multiplies wheel RPM by these. The last entry sets top speed, and SetMaxKPH
	/// rescales the whole array.
	/// </summary>
	public float[]  gearRatios; // ratios for all the gears
	public int      currentGear;
	[SerializeField]
	private float   _force;

    [SerializeField]
	private float   _maxRPM;
	public float    RPM;
	public float    minRPM;
    private float _wheelRatio; // la longitud de la circunferencia
	private float _nitroForce;

	/// <summary>
	/// Raises maxRPM while nitro fires: a value of 0.5 lifts it to 1.5 times the upgraded limit.
	/// CarController.Nitro rewrites it on every player physics step.
	/// </summary>
	public float NitroFactor{
		set { _nitroForce = value; }
	}

    public float OriginalMaxRPM
    {
        get { return _maxRPM; }
    }

    /// <summary>
    /// Upgraded and nitro-boosted limit; for example, _maxRPM 6000 with upgradeFactor 1.2 and no
    /// nitro gives 7200.
    /// </summary>
    public float maxRPM
	{
		get { return _maxRPM * upgradeFactor * (1.0f + _nitroForce); }
	}

	public float force
	{
		get { return _force * upgradeFactor; }
	}

	public float WheelRatio
	{
			set { _wheelRatio = value; }
	}

	/// <summary>
	/// Top speed in km/h at the current upgrade level without nitro. The max and next variants swap
	/// in the other factors.
	/// </summary>
	public float getLevel(){
		return (_maxRPM * upgradeFactor) * GetWheelGearRatioKMH();
	}
	public float getMaxLevel(){
		return (_maxRPM * maxUpgradeFactor) * GetWheelGearRatioKMH();
	}
	public float getNextLevel(){
		return (_maxRPM * nextUpgradeFactor) * GetWheelGearRatioKMH();
	}

	/// <summary>
	/// Formula matematica que convierte las rotacion del motor de una moto 
	/// en la rotacion global de las ruedas dada su velocidad
	/// </summary>
	/// <param name="gearIndex">Gear index.</param>
	/// <param name="velMS">Current speed in meters per second.</param>
	public float CalcEngineRPM( int gearIndex, float velMS )
	{
		// Wheel revolutions per second: 20 m/s on a 2 m circumference gives 10, which is 600 per
		// minute, and gear ratio 3 makes that 1800 RPM.
		float n = velMS / _wheelRatio;
		// conversion from 1/s to 1/min
		n *= 60.0f;
		return n * gearRatios[gearIndex];
	}

	/// <summary>
	/// 1. Calc CalcEngineRPM with each of the gearRatios.
	/// 2. Find the value closet to maxRPM.
	/// 3. Set the value as the one to use.
	/// </summary>
	/// <param name="velMS">Current speed in meters per second.</param>
	public void ShiftGears( float velMS )
	{
		// Upshift takes the first gear index whose RPM at this speed is below the limit. If none
		// qualifies, the gear stays and nothing is broadcast. The broadcast also fires when the
		// chosen index equals the current one.
		if( RPM >= maxRPM )
		{
			for( int i = 0; i < gearRatios.Length; i++ )
			{
				if( CalcEngineRPM( i, velMS ) < maxRPM )
				{
					currentGear = i;
					GameMessenger.Broadcast(GameMessageType.shiftGear);
					return;
				}
			}
		}
      
		// Downshift searches from the last index backwards and takes the first gear whose RPM
		// stays above minRPM.
		if( RPM <= minRPM )
		{
			for( int i = gearRatios.Length - 1; i >= 0; i-- )
			{
				if( CalcEngineRPM( i, velMS ) > minRPM )
				{
					currentGear = i;
					GameMessenger.Broadcast(GameMessageType.shiftGear);
					return;
				}
			}
		}
	}
	public float GetMaxKPH()
	{
		// Inverse of CalcEngineRPM in the last gear. maxRPM divided by the ratio gives wheel RPM,
		// times circumference gives metres per minute, and times 60 and 0.001 gives km/h.
		return maxRPM / gearRatios[gearRatios.Length - 1] * _wheelRatio * 60.0f * 0.001f;
	}
	/// <summary>
	/// Modifying gears ratios to set new maxKPH
	/// </summary>
	public void SetMaxKPH(float pMaxKPH)
	{
		// Uses maxRPM as it is at call time, including upgrade and nitro, so the ratios hold
		// pMaxKPH only for that value. Example: a current top speed of 120 with target 100 gives
		// 1.2. Every ratio grows by 1.2, so the last gear reaches maxRPM at 100.
		float _KH = maxRPM / gearRatios[gearRatios.Length - 1] * _wheelRatio * 60.0f * 0.001f;
		float diference = _KH / pMaxKPH;
		for (int i = 0; i < gearRatios.Length; i++) {			
			gearRatios[i] = gearRatios[i] * diference;
		}		
	}

	public float getInstantForce() {
		// Force falls linearly from full at minRPM to 35% at maxRPM, so halfway gives 0.675 times
		// force. Lerp clamps, so below minRPM force stays full and above maxRPM it stays at 35%.
		return Mathf.Lerp (1.0f, 0.35f, (RPM - minRPM) / (maxRPM - minRPM)) * force;
	}

	/// <summary>
	/// Km/h per engine RPM in the last gear, shared by the three level getters.
	/// </summary>
	private float GetWheelGearRatioKMH(){
		return _wheelRatio / gearRatios[gearRatios.Length - 1] * 60.0f * 0.001f;
	}


}

[System.Serializable]
public class BreakSystem : Upgradeable
{
	[SerializeField]
	private float _breakForce;

	/// <summary>
	/// Deceleration in m/s per second that WheelActions takes off forward speed while the brake
	/// input is held.
	/// </summary>
	public float breakForce { 
		get{ return _breakForce * upgradeFactor; }
	}
	public float getLevel(){
		return _breakForce * upgradeFactor;
	}
	public float getMaxLevel(){
		return _breakForce * maxUpgradeFactor;
	}
	public float getNextLevel(){
		return _breakForce * nextUpgradeFactor;
	}
}


public class CarController : MonoBehaviour{
	[SerializeField]
	private eBike _carType;
	[SerializeField]
	private eBikeCategory _bikeCategory;

	[SerializeField]
	private Collider _collider;


	[SerializeField]
	private LayerMask _roadLayer;
	/// <summary>
	/// Target top speed handed to Engine.SetMaxKPH in Awake; the speedometer reading is also
	/// divided by it to pick a point on _handlingCurve.
	/// </summary>
	[SerializeField]
	int 		_maxKPH = 100;

	[SerializeField]
	private Transform _modelLD;
    [SerializeField]
    private Transform _modelHD;

    [SerializeField]
    private Transform _Volante;

	[SerializeField]
	private Transform _driverPivot;

	private Transform _Model;


	[SerializeField]
	Wheel 		wheelF;
	[SerializeField]
	Wheel 		wheelR;

	[SerializeField]
	Engine 		engine;
	[SerializeField]
	BreakSystem breakSystem;
    [SerializeField]
    Handling    handling;
	[SerializeField]
	Speedometer speedometer;

	/// <summary>
	/// Smoothed steering value that Turn moves toward the raw horizontal input by a fixed step.
	/// </summary>
	[SerializeField]
    float _inputerFactor;
	/// <summary>
	/// Scales lateral speed by the fraction of MaxKPH reached, so handling can change with speed.
	/// </summary>
	[SerializeField]
	AnimationCurve _handlingCurve;

	/// <summary>
	/// Largest body roll in degrees for the first-person view; the factor below sets how fast it is
	/// approached.
	/// </summary>
	[SerializeField]
    int _anguloMaximoRotacionBodyFP = 5;
    [SerializeField]
    float _anguloMaximoRotacionBodyFPFActor = 5;
	[SerializeField]
	int _AnguloMaximoVolante = 10;


	private BikeSoundController _SoundController;
	private bool 			    _brakePlayer;

	private Inputer inputer;

	private bool _inGame;
	private bool _finish;

	private Game _game;
	private bool _isIA;

	/// <summary>
	/// Working copy of the rigidbody velocity; the steps of FixedUpdate edit it, and one write at
	/// the end commits it.
	/// </summary>
	private Vector3 _velocidad;
	private Vector3 _rotacion;

	private float _anguloY_FP;
	private float _anguloY_TP;

	private float _anguloZ_FP;
    private float _anguloZ_TP;
	/// <summary>
	/// Rear wheel circumference in metres, set in Awake and shared with Engine as its wheel ratio.
	/// </summary>
	private float _longitudRueda = 1.0f;

	private bool _collided;

	private Rigidbody _rigidbody;


	private BikeNitro _nitro;

	private bool _firstPersonCamera;

	/// <summary>
	/// Rigidbody position at the end of the last CheckColision, which is the start of the next
	/// sweep.
	/// </summary>
	private Vector3 previousPosition;

	/// <summary>
	/// Speedometer reading at the last hit on an AI vehicle or the road.
	/// </summary>
	public float CollisionVelocityKPH = 0.0f;

    public float getWheelRadius()
    {
        return wheelR.collider.radius;
    }
    public bool getBrakePlayer()
    {
        return _brakePlayer;
    }

    public Rigidbody Rigidbody
    {
        get { return _rigidbody; }
	}

	public bool Collided
	{
		get { return _collided; }
		set { _collided = value; }
	}

    public Game Game {
		get{ return _game; }
		set{ _game = value; }
		}

    public bool InGame
    {
        get { return _inGame; }
        set { _inGame = value; }
    }
 

 
    public BikeSoundController SoundController
	{
		get { return _SoundController; }
		set { _SoundController = value; }
		}

    public bool IsIA
    {
        get { return _isIA; }
        set { _isIA = value; }
    }
	public Speedometer Speedometer
	{
		get { return speedometer; }
	}


	public Engine Engine
	{
		get { return engine; }
		set { engine = value; }
	}

	public BreakSystem BreakSystem
	{
		get { return breakSystem; }
		set { breakSystem = value; }
	}

	public Handling Handling
	{
		get { return handling; }
		set { handling = value; }
    }

	public Transform Volante
	{
		get { return _Volante; }
		set { _Volante = value; }
	}

	public Collider Collider
	{
		get { return _collider; }
		set { _collider = value; }
		}

    public int MaxKPH
    {
        get { return _maxKPH; }
    }

	public Transform DriverPivot
	{
		get { return _driverPivot; }
	}
	public bool Finish {
		get{ return _finish; }
		set{ _finish = value; }
	}

    public eBikeCategory BikeCategory
    {
        get { return _bikeCategory; }
    }

    void Awake()
    {
		// Requires a Rigidbody; the centre of mass is set half a unit up.
		_rigidbody = gameObject.GetComponent<Rigidbody>();
		_rigidbody.centerOfMass = new Vector3(0, 0.5f, 0);

		inputer = new Inputer();
        speedometer = new Speedometer();  
		        
		// The circumference must reach Engine before SetMaxKPH, because the top-speed formula
		// multiplies by it; with zero, every gear ratio would become zero.
		_longitudRueda = 2.0f * Mathf.PI * wheelR.collider.radius;
        Engine.WheelRatio = _longitudRueda;
        
		engine.SetMaxKPH(MaxKPH);

		// Requires a BikeNitro on the same object, and gives it the Inputer created above.
		_nitro = gameObject.GetComponent<BikeNitro>();
		_nitro.Inputer = inputer;

		_Model = _modelLD;

    }

    void Start()
	{
		Finish = false;

        CollisionVelocityKPH = 0.0f;
        // AI bikes use the low-detail model. The player gets the detailed first-person model only
        // when in game with the first-person camera configured.
        if(_isIA)
        {
            GetComponentInChildren<OvertakeCollider>().IsIA = true;
			ChangeModel(false);		
		}else{
			ChangeModel (Configuration.Instance.getCamara() == eCamara.CamaraFirstPerson && _inGame);
        }
		GameMessenger.AddListener(GameMessageType.changecamera, OnChangeCamera);
        // Lets OnDestroy remove the listener only when Start has run.
        _listenerAdded = true;
        previousPosition = Rigidbody.position;

		// _SoundController must be assigned before Start for an in-game player bike.
		if(_inGame && !_isIA){
			_SoundController.Init (this);
		}

    }

    void FixedUpdate(){
		if (InGame) {
			if (_game.IngameActive) {
				_velocidad = Rigidbody.velocity;
				// After the finish the input is overridden on every step, and limitMovements then
				// only stops backward motion.
				if (_finish) {
					inputer.SetAxis (-1, 0);
				}

				// Only the z component counts as speed; sideways motion is ignored.
				Speedometer.SetSpeed (transform.position, Rigidbody.velocity.z * Common.MStoKPH);

				// RPM uses the gear from the previous step, so a shift takes effect on the next
				// step.
				Engine.RPM = Engine.CalcEngineRPM (Engine.currentGear, Rigidbody.velocity.z);
				Engine.ShiftGears (Rigidbody.velocity.z);

				Turn ();

				WheelActions (wheelF);
				WheelActions (wheelR);

				limitMovements ();

				if (!_isIA) {
					Nitro (Time.fixedDeltaTime);
				}

				// Single write-back: steering, braking, the speed floor and nitro have all changed
				// _velocidad before this.
				Rigidbody.velocity = _velocidad;

				CheckColision ();
			}
		}else {
            // Outside a game the bike is held still while the visual steps below still run.
            inputer.SetAxis(-1, 0);
			_velocidad = Vector3.zero;
			Rigidbody.velocity = _velocidad;
		}
		
		CalculateRotation();
		RotateBody ();
		RotateVolante ();

		WheelModelActions (wheelF);
		WheelModelActions (wheelR);
    }


    void Turn(){
		float _power = 0;
		// Time.deltaTime inside FixedUpdate returns the fixed step, so the steering ramp follows
		// physics time.
		float handlingAcceleration = Time.deltaTime * Handling.HandlingAcceleration;

		if (_inputerFactor < inputer.horizontal) {
			_inputerFactor += handlingAcceleration;
		}
		if (_inputerFactor > inputer.horizontal) {
			_inputerFactor -= handlingAcceleration;
		}
		// Snaps to zero when input is released and the value is within one step; without this it
		// would keep stepping back and forth around zero.
		if (inputer.horizontal == 0f && Mathf.Abs (_inputerFactor) < handlingAcceleration) {
			_inputerFactor = 0f;
		}
		float handlingMaxForce = Handling.HandlingMaxSpeed;
		// Maps -1..1 onto 0..1: a factor of 0.5 gives 0.75, so power is half of HandlingMaxSpeed
		// to the right.
		float lerpP = (_inputerFactor + 1f) * 0.5f; 
		_power = Mathf.Lerp (-handlingMaxForce, handlingMaxForce, lerpP);

        Vector3 p = transform.position;
        // Beyond 4.75 on either side, steering further outward gives no lateral speed;
        // limitMovements clamps the position at 5.
        if (p.x > 4.75f)
        {
            if(inputer.horizontal > 0)
            {
                _power = 0;
            }
        }
        if (p.x < -4.75f)
        {
            if (inputer.horizontal < 0)
            {
                _power = 0;
            }
        }
		// Example: 50 km/h with MaxKPH 100 evaluates the curve at 0.5.
		_velocidad.x = _power * _handlingCurve.Evaluate(speedometer.KPH / MaxKPH);

	}

	void CalculateRotation()
	{
		if (_rotacion.x > 180f)
			_rotacion.x = _rotacion.x - 360f;
		if (_rotacion.y > 180f)
			_rotacion.y = _rotacion.y - 360f;
		if (_rotacion.z > 180f)
			_rotacion.z = _rotacion.z - 360f;

        if (Collided == false && _finish == false)
        {
			/// FP
            _anguloY_FP = 0.0f;

            // First-person roll eases toward input times the limit only while it is still inside
            // the limit; otherwise it relaxes toward zero.
            if (inputer.horizontal != 0f && Mathf.Abs(_anguloZ_FP) < _anguloMaximoRotacionBodyFP)
            {
                _anguloZ_FP = Mathf.Lerp(_anguloZ_FP, inputer.horizontal * _anguloMaximoRotacionBodyFP, Time.fixedDeltaTime * _anguloMaximoRotacionBodyFPFActor);
            }
            else
            {
                _anguloZ_FP = Mathf.Lerp(_anguloZ_FP, 0.0f, Time.fixedDeltaTime * _anguloMaximoRotacionBodyFPFActor);
            }

			/// TP
            _anguloY_TP = Mathf.Lerp(_anguloY_TP, 1f * inputer.horizontal, Time.fixedDeltaTime);

            // Third-person lean of up to 20 degrees happens only above 20 km/h; at lower speed the
            // lean relaxes slowly.
            if(speedometer.KPH > 20)
            {
                if (inputer.horizontal != 0f && Mathf.Abs(_anguloZ_TP) < 20)
                {
                    _anguloZ_TP = Mathf.Lerp(_anguloZ_TP, inputer.horizontal * 20, Time.fixedDeltaTime*10);
                }
                else
                {
                    _anguloZ_TP = Mathf.Lerp(_anguloZ_TP, 0.0f, Time.fixedDeltaTime*10);
                }
            }else
            {
                _anguloZ_TP = Mathf.Lerp(_anguloZ_TP, 0.0f, Time.fixedDeltaTime);
            }
		} else
        {
			/// FP
            _anguloY_FP = Mathf.Lerp(_anguloY_FP, 0.0f, Time.fixedDeltaTime);
            /// TP
            _anguloY_TP = Mathf.Lerp(_anguloY_TP, 0.0f, Time.fixedDeltaTime);

			// After a crash or the finish, every angle eases back to zero at the slow rate.
			_anguloZ_FP = Mathf.Lerp(_anguloZ_FP, 0.0f, Time.fixedDeltaTime);
			_anguloZ_TP = Mathf.Lerp(_anguloZ_TP, 0.0f, Time.fixedDeltaTime);

        }
	}


	/// <summary>
	/// Keeps the current pitch and replaces yaw and roll with the eased angles of the chosen view,
	/// with roll negated. After a crash or the finish, pitch becomes zero and the third-person
	/// angles are used.
	/// </summary>
	public Vector3 GetCalculatedRotation(bool firstPersonCamera)
    {
		_rotacion = transform.eulerAngles;

		if (Collided == false && _finish == false) {

			if (firstPersonCamera) {
				return new Vector3(_rotacion.x, _anguloY_FP, -_anguloZ_FP);
			} else {
				return new Vector3(_rotacion.x, _anguloY_TP, -_anguloZ_TP);
			}

		} else {
			return new Vector3(0, _anguloY_TP, -_anguloZ_TP);
		}

	}


    void RotateBody()
	{
		// Skipped after a crash, when colliderAction has frozen the rigidbody.
		if(InGame && _game.IngameActive && !Collided)
		{			
			_rotacion = GetCalculatedRotation(_firstPersonCamera);

			transform.eulerAngles = _rotacion;
		}
	}

	void Nitro (float dt)
	{
		// Written on every step so maxRPM tracks the current nitro force.
		engine.NitroFactor = _nitro.NitroForce;
		if( Engine.RPM < Engine.maxRPM )
		{
			// Example: nitro force 1 and a 0.02 s step add 0.2 m/s, and only while RPM is below
			// the limit.
			_velocidad.z += _nitro.NitroForce * dt * 10.0f;
		}
		if(_inGame){
			// The loop sound plays only during the play state, even while nitro force stays above
			// zero.
			if(_nitro.NitroForce > 0 && (global::Game.Instance.getGameState() == eGameState.play))
			{
				SoundController.playBackNitroSound ();
			}else
			{
				SoundController.StopBackNitroSound ();
			}
		}
	}

	void limitMovements ()
	{
		if (!_finish) {
			if (_velocidad.z * Common.MStoKPH < Common.VelocidadMinimaKPH) {
				// Before the finish, forward speed never drops below VelocidadMinimaKPH converted
				// to m/s.
				_velocidad.z = Common.VelocidadMinimaKPH / Common.MStoKPH;
			}
		}else{
			if (_velocidad.z < 0.0f) {
				_velocidad.z = 0.0f;
			}
		}

        Vector3 p = transform.position;
        if (p.x > 5f)
        {
            p.x = 5f;
        }
        if (p.x < -5f)
        {
            p.x = -5f;
        }
        // Clamps the transform directly, outside the velocity written to the rigidbody.
        transform.position = p;
    }

    void RotateVolante()
    {
        if (_Volante != null)
        {
			// Stays 0 outside first person, so the handlebar snaps straight at once.
			float rotateToZ = 0;
			if (_firstPersonCamera) { 
				float zz = _Volante.localEulerAngles.z;
				// Local Euler z comes back in 0..360, so it is made signed before easing toward
				// the target.
				if (zz > 180f)
					zz = zz - 360f;
				if (zz <- 180f)
					zz = zz + 360f;
				
				rotateToZ = Mathf.Lerp(zz, inputer.horizontal * _AnguloMaximoVolante, Time.deltaTime*5);
        	}
            _Volante.localEulerAngles = new Vector3(_Volante.localEulerAngles.x, _Volante.localEulerAngles.y, rotateToZ);
        }
    }

    void WheelActions( Wheel wheel )
	{

	    float tourque = 0.0f;
	    
		// Both wheels receive the same drive torque, and none once RPM reaches maxRPM or without
		// forward input.
		if( Engine.RPM < Engine.maxRPM && inputer.vertical > 0 )
		{
			float instantForce = Engine.getInstantForce();
			tourque += instantForce * inputer.vertical;
			
        }

        wheel.collider.motorTorque = tourque;
	    

		float breakForce = 0.0f;

	    if( inputer.vertical < 0 )
	    {
            breakForce = BreakSystem.breakForce;
        }
        // Braking is applied once per step, through the rear wheel call, so calling this for both
        // wheels does not double it. Example: breakForce 20 and a 0.02 s step take 0.4 m/s off
        // forward speed.
        if (wheel == wheelR)
        {
            _velocidad -= breakForce * Time.fixedDeltaTime * Vector3.forward;
        }

    }

    void WheelModelActions( Wheel wheel )
	{
		RaycastHit hitWheelModel;

		Vector3 cp = wheel.collider.transform.TransformPoint(wheel.collider.center);
		// Casts down from the collider centre over suspension travel plus radius, scaled by the
		// bike's height scale, against the road layer only.
		if (Physics.Raycast(cp, -wheel.collider.transform.up, out hitWheelModel, (wheel.collider.suspensionDistance + wheel.collider.radius) * this.transform.localScale.y, _roadLayer)){
			// On a hit the model sits one radius above the ground; with no hit it hangs at full
			// suspension drop.
			wheel.transform.position = hitWheelModel.point + (wheel.collider.transform.up * transform.localScale.y * wheel.collider.radius);
		}else{
			wheel.transform.position = cp - (wheel.collider.transform.up * transform.localScale.y * wheel.collider.suspensionDistance);
		}
		
	    // Wheel revolutions per second times 6 degrees per step: 10 m/s on a 2 m circumference
	    // gives 5 rev/s, so 30 degrees.
	    wheel.rotationValue += (_velocidad.z / _longitudRueda) * 360.0f / 60.0f;

	    if( wheel.rotationValue > 360 )
	    {
	        wheel.rotationValue -= 360;
	    }

		wheel.transform.rotation = wheel.collider.transform.rotation * Quaternion.Euler(wheel.rotationValue, 0, 0);
	}

	void OnDestroy ()
	{
        if (!_isIA && _listenerAdded)
        {
            GameMessenger.RemoveListener(GameMessageType.changecamera, OnChangeCamera);
        }
	}



	void OnChangeCamera (int id)
	{
		if (!_isIA) {
			// Camera id 2 selects the detailed model and the first-person angles; any other id
			// selects the low-detail model.
			ChangeModel(id == 2);
		}
	}

    public Inputer getInputer()
    {
        return inputer;
    }
	public float getInputerVertical()
	{
		// Before Awake creates the Inputer, this reports full throttle.
		if(inputer == null)
		{
			return 1;
		}
        return inputer.vertical;
    }

	public eBike BikeType
    {
        get
        {
            return _carType;
        }
    }
    
    public float getSpeedLevel(){
		return Engine.getLevel();
	}
	public float getMaxSpeedLevel(){
		return Engine.getMaxLevel();
	}
	public float getNextSpeedLevel(){
		return Engine.getNextLevel();
	}

	public Transform CameraFPSTarget
	{
		get { return _cameraFPSTarget; }
	}

	[SerializeField]
    Transform _cameraFPSTarget;
	
	public BikeNitro getNitro(){
		return _nitro;
	}

	/// <summary>
	/// _firstPersonCamera is set only here, so the detailed model and the first-person body angles
	/// change together. AI bikes are forced to the low-detail model.
	/// </summary>
	private void ChangeModel(bool hd){
		if (_isIA) {
			hd = false;
		}
		_firstPersonCamera = hd;
		if(_modelHD!=null){
			_modelHD.gameObject.SetActive(hd);
		}
		if(_modelLD!=null){
			_modelLD.gameObject.SetActive(!hd);
		}
		if (hd) {
			_Model = _modelHD;
        } else {
			_Model = _modelLD;
        }
	}
	private void CheckColision()
	{	
		// The distance moved since the last step sets the sweep length.
		var delta = (previousPosition - Rigidbody.position);
        float deltaMagnitude = delta.sqrMagnitude;
        float magnitude = Mathf.Sqrt(deltaMagnitude);

        RaycastHit hit;

		// Starts one unit up and one unit forward of the bike and points along the move since the
		// last step, catching AI cars the physics step could pass through.
		Ray r = new Ray(transform.position + Vector3.up + Vector3.forward, transform.position - previousPosition);

		Debug.DrawRay(r.origin, r.direction, Color.magenta);

        // Sphere radius 0.25 with no layer mask, so any collider can be hit.
        if (Physics.SphereCast(r, 0.25f, out hit, magnitude))
        {
            if (hit.collider.tag == "IACarCollider")
            {
                // Outside Race mode the first hit ends the run with a crash; in Race mode, or
                // after a crash, the rigidbody is only stopped.
                if (!Collided && global::Game.Instance.getGameMode () != eGameMode.Race)
                {
                    IACarController iaCar = hit.transform.gameObject.GetComponentInParent<IACarController>();
                    colliderAction(iaCar);
					SoundController.playCrashSound ();
                }
                else
                {
                    Rigidbody.velocity = Vector3.zero;
                }
            }
        }



        // Updated on every active step, hit or not.
        previousPosition = Rigidbody.position;

	}
    private void OnCollisionEnter(Collision col)
    {
		// Only the in-game player reacts to physical contacts.
		if(InGame && !_isIA)
        {
            Collision(col);
        }
    }
    private void Collision(Collision col)
    {
        // An AI vehicle without an IACarController is handled by CollisionIAMoto and only slows
        // the player by 10%.
        if (col.gameObject.tag == "IACarCollider" || col.gameObject.tag == "IACarRace")
        {
            IACarController iaCar = col.gameObject.GetComponentInParent<IACarController>();
            if (iaCar != null)
            {
                CollisionIACar(iaCar, col);
            } else
            {
                CollisionIAMoto();
            }
			SoundController.playCrashSound ();
            CollisionVelocityKPH = speedometer.KPH;
        }
		if (col.gameObject.tag == "Road"){

			CollisionRoad();
			CollisionVelocityKPH = speedometer.KPH;

		}
    }
    private void CollisionRoad ()
    {
		Rigidbody.velocity *= 0.9f;
    }
	private void CollisionIAMoto()
	{		
        Rigidbody.velocity *= 0.9f;
    }

    #region CAR COLLISON
    private void CollisionIACar(IACarController iaCar, Collision col)
    {
        float abs_kph = Mathf.Abs(this.Speedometer.KPH);

        // Only the first contact point is used.
        ContactPoint cont = col.contacts[0];
        
        // Side hit: the contact normal points mostly along x.
        bool auxCollisionSide_0 = (Mathf.Abs(cont.normal.x) > 0.5f && Mathf.Abs(cont.normal.z) < 0.5f);
        bool auxCollisionSide_1 = inputer.horizontal != 0;

        // When the normal points mostly along positive z, the player gains 1 m/s of forward speed.
        bool auxCollisionSide_2 = Mathf.Abs(cont.normal.x) < Mathf.Abs(cont.normal.z) && cont.normal.z > 0;

		if (auxCollisionSide_2)
        {
			Rigidbody.velocity += Vector3.forward;            
        }

        // A crash needs either a contact that is not a side hit or active steering. It also needs
        // an AI car that is not moving forward, or a player above CollisionMinVelocity with the
        // car ahead in z.
        if (auxCollisionSide_0 == false || auxCollisionSide_1)
        {
            if (iaCar.getForward() == false || (abs_kph > global::Game.Instance.CollisionMinVelocity && iaCar.transform.position.z > this.transform.position.z))
            {
                if (!Collided && global::Game.Instance.getGameMode () != eGameMode.Race)
                {
                    colliderAction(iaCar);
                }
            }
        }
    }

    /// <summary>
    /// Ends the player's run: it flags the AI car for a player collision only once, marks the bike
    /// collided, drops to the low-detail third-person model and freezes the rigidbody, which also
    /// stops RotateBody.
    /// </summary>
    private void colliderAction(IACarController iaCar)
    {
        iaCar.setCollision();
        if (!iaCar.getPlayerCarCollision())
        {
            iaCar.setPlayerCarCollision();
        }
        Collided = true;
		ChangeModel (false);
		Rigidbody.constraints = RigidbodyConstraints.FreezeAll;
    }
    #endregion

	bool _listenerAdded = false;
}
