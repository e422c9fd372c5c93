/*
 * Drives the race camera that follows the player bike in one of three modes: near, far or first
 * person. Each mode is described by a serialized Camara preset. Init must be called with the bike
 * before Update does anything; it caches components, reads the saved mode, and lets setCamera
 * choose the matching preset and target transform. Each frame MoveCamera either holds a
 * road-centred fixed height or follows the target with an offset, and widens the field of view
 * under nitro. In first person it also adds sideways sway from steering input and a braking dip
 * from speed. changeCamera cycles the modes, saves the choice and broadcasts it.
 */
using UnityEngine;
using System;

public class CameraController : MonoBehaviour
{

    /// <summary>
    /// Per-mode preset. Altura is height: it is added to the target's y in follow mode and used as
    /// is otherwise. Inclinacion is pitch in degrees, DesplazamientoZ is the distance kept behind
    /// the target, and PlayerPos chooses follow mode over road-centred mode.
    /// </summary>
    [System.Serializable]
    public class Camara
    {
        [SerializeField]
        eCamara _type;        
        public float Altura;
        public float Inclinacion;
        public float DesplazamientoZ;
        public bool PlayerPos;


        [SerializeField,Header("Movimiento en Y Config")]
        public float _velocidadMovimientoY;
        public float maxPosY;
        public float _velocidadMovimientoYFin;
        [SerializeField]
        float _TiempoInclinacion;

        [SerializeField,Header("Acelereacion")]
        public float _TimeMovZIni = 1;
        [SerializeField]
        public float _velocidadMovimientoIni = 3;
        [SerializeField]
        public float _TimeMovZFin = 5;

        [SerializeField, Header("Field of View System")]
        public float _FOVMinVal=5;
        [SerializeField]
        public float _FOVNormalVal = 20;
        [SerializeField]
        public float _FOVMaxVal = 45;

        [SerializeField,Header("Freno")]
        public float _FTimeMovZIni = 1;
        [SerializeField]
        public float _FvelocidadMovimientoIni = -3;
        [SerializeField]
        public float _FTimeMovZFin = 5;

        public eCamara Type { get { return _type; } set { _type = value; } }
        public float TiempoInclinacion { get { return _TiempoInclinacion; } set { _TiempoInclinacion = value; } }


    };
    

    //Camara primera persona
    [SerializeField, Header("Camara PP")]
    AnimationCurve _curvaMovimientoLateral;
    /// <summary>
    /// Sway state that moves toward the horizontal input at _LateralVelRatio per second; its sign
    /// gives the side of the sway.
    /// </summary>
    float _lateralTimer;
    float _lastDirection;
    [SerializeField]
    AnimationCurve _curvaCabeceo;

    [SerializeField, Header("Mirror Camera")]
    GameObject _mirrorCamera;

    //Cabeceo

    float _verticalTimer;
    float _bikeSpeed;
    /// <summary>
    /// Vertical and z offsets applied in first person while braking; they relax back to zero after
    /// the brake is released.
    /// </summary>
    float _modifiedBikeYPosition;
    float _modifiedBikeZPosition;
    /// <summary>
    /// Speed captured when braking begins, used to normalise the pitch curve input.
    /// </summary>
    float _brakeSpeed;
    bool _braking;
    float _verticalDirection;

    [SerializeField, Header("Config Comun")]
    float _tiempoLerp;
    
    [SerializeField]
    float _tiempoLerpChoque;
    public bool _cameraInCollision;

    [SerializeField]
    float _velocidadMovimientoFin;
    [SerializeField]
    public float _FvelocidadMovimientoFin;





    [SerializeField]
    float maxPosZ;
    [SerializeField]
    float _TimerPosZ;
    [SerializeField]
    float _TimerPosVuelta;
    bool _TiempoIdaOk;

    [SerializeField]
    float _FTimerPosVuelta;
    bool _FTiempoIdaOk;
    



    //Contenedor de Camaras
    public Camara[] Camaras;
    public Camara _camaraActual;
    //Fin camaras
    [SerializeField]
    Transform _target;

    ParticleEmitter _VelocityEffectParticle;
    float _centerOfRoad;
    Inputer _inputer;

    Camera _CameraComponent;
    /// <summary>
    /// Despite its name, this scales the first-person sideways sway amplitude.
    /// </summary>
    const float cColisiontime = 0.1f;
    CarController _bikecontroller;
    eCamara _cameraType;
    CameraFx _cameraFx;

    public GameObject MirrorCamera
    {
        get { return _mirrorCamera; }
    }

    public CarController Bikecontroller {
        set { _bikecontroller = value; }
    }

    [SerializeField]
    float _LateralVelRatio = 1;
    [SerializeField]
    float _MaxLateralVelRatio = 1;
    [SerializeField]
    float despV = 0.25f;
    [SerializeField]
    float despZ = 0.1f;
    [SerializeField]
    float _lateralAngleSmoothness = .5f;

    float zVelocity = 0;
    bool _firstTime = true;
    /// <summary>
    /// Keeps Update idle until Init has run, because MoveCamera needs the bike, the inputer and a
    /// preset.
    /// </summary>
    bool initialized;

    void Start()
    {
    }


    /// <summary>
    /// Order matters: _bikecontroller and _cameraType must be set before setCamera, which reads
    /// both.
    /// </summary>
    public void Init(CarController bike)
    {
        _CameraComponent = gameObject.GetComponent<Camera>();
        _cameraFx = GetComponent<CameraFx>();

        _cameraInCollision = false;
        _cameraType = Configuration.Instance.getCamara();
        _centerOfRoad = 0;
        _bikecontroller = bike;
        _inputer = _bikecontroller.getInputer();
        setCamera();
        initialized = true;
    }

    // Update is called once per frame
    public void Update()
    {
        if (initialized) { 
            float dt = Time.deltaTime;
            MoveCamera(dt);
        }
    }



    void MoveCamera(float dt){
        Vector3 camposition = Vector3.zero;
        Vector3 rotator = Vector3.zero;
        // The target FOV is the preset value, 20% wider during nitro (e.g. 20 becomes 24). The
        // actual FOV eases toward it at dt*2 per frame.
        float fieldOfView = _camaraActual._FOVNormalVal;
        if (_bikecontroller.getNitro().NitroForce > 0)
        {
            fieldOfView *= 1.2f;
        }

        // Road-centred mode: x stays at _centerOfRoad (0 after Init) and height is absolute, so
        // only z tracks the bike.
        if(!_camaraActual.PlayerPos)
        {                
            camposition = new Vector3(_centerOfRoad,_camaraActual.Altura, _target.position.z - _camaraActual.DesplazamientoZ);
            rotator = new Vector3(0, 0, 0);                
            rotator.x = _camaraActual.Inclinacion;
            transform.position = camposition;
            transform.rotation = Quaternion.Euler(rotator);
            _CameraComponent.fieldOfView = Mathf.Lerp(_CameraComponent.fieldOfView, fieldOfView, dt * 2);
        }else{
            float Xpot = _target.position.x;
            float Ypot = _target.position.y + _camaraActual.Altura;
            float Zpot = _target.position.z - _camaraActual.DesplazamientoZ;
            _CameraComponent.fieldOfView = Mathf.Lerp(_CameraComponent.fieldOfView, fieldOfView, dt * 2);                                
            
            
            if (_cameraType == eCamara.CamaraFirstPerson && _target != null && _bikecontroller != null && Game.Instance.getGameState() == eGameState.play)
            {
                Xpot = calcFPLateralPosition(Xpot, dt);
                Vector2 vertFPPOSxz = calcFPVerticalPosition(Ypot, Zpot, dt);

                // Sideways sway also lowers the camera by despV and moves it along +z by despZ per
                // unit of sway. Example with the defaults: a sway of 0.4 lowers it by 0.1 and
                // moves it 0.04 along z.
                Ypot = vertFPPOSxz.x - Mathf.Abs(Xpot - _target.position.x) * despV;
                Zpot = vertFPPOSxz.y + Mathf.Abs(Xpot - _target.position.x) * despZ;
            }
            
            
            Vector3 fpPos = new Vector3(Xpot, Ypot, Zpot);
            camposition = fpPos;

            float inclinacion = 0;
            float giroy = 0;
            float giroz = 0;


            //Rotation
            if(_cameraType == eCamara.CamaraFirstPerson){
                // First person adds 10 degrees to the preset pitch, keeps yaw at 0, and smooths
                // roll toward the target's z angle.
                inclinacion = _camaraActual.Inclinacion + 10f;
                giroy = 0;
                giroz = Mathf.SmoothDampAngle(transform.eulerAngles.z, _target.eulerAngles.z, ref zVelocity, _lateralAngleSmoothness, Mathf.Infinity, Time.deltaTime);
                
                transform.position = camposition;
                rotator = new Vector3(inclinacion, giroy, giroz);
                transform.rotation = Quaternion.Euler(rotator.x, 0, rotator.z);
            }
            else
            {
                rotator = new Vector3(0, 0, 0);                
                rotator.x = _camaraActual.Inclinacion;
                transform.position = camposition;
                transform.rotation = Quaternion.Euler(rotator);
            }
        }

        // Shake scales with speed in KPH and is five times stronger during nitro.
        if (_bikecontroller.getNitro().NitroForce > 0)
        {
            _cameraFx.ShakeCamera(_bikecontroller.Speedometer.KPH * 5);
        }
        else
        {
            _cameraFx.ShakeCamera(_bikecontroller.Speedometer.KPH);
        }
    }

    /// <summary>
    /// Steps _lateralTimer toward the horizontal input by dt*_LateralVelRatio, with a 0.05 dead
    /// zone so it stops once close. The curve is sampled at the absolute value and the sign is
    /// restored, so left and right mirror. Example: timer 0.5, curve value 0.8 and ratio 1 give an
    /// offset of 0.8*0.1*1 = 0.08.
    /// </summary>
    float calcFPLateralPosition(float targetXpos, float dt){
        //Calculate spring deformation for car.
        if (Mathf.Abs(_lateralTimer - _inputer.horizontal) > 0.05f) {
            if (_lateralTimer > _inputer.horizontal) {
                _lateralTimer -= dt * _LateralVelRatio;
            }
            else {
                _lateralTimer += dt * _LateralVelRatio;
            }
        }
        float _modifiedTarget = targetXpos;

        _modifiedTarget += _curvaMovimientoLateral.Evaluate(Mathf.Abs(_lateralTimer)) * cColisiontime * _MaxLateralVelRatio * Mathf.Sign(_lateralTimer);
        return _modifiedTarget;

    }

    /// <summary>
    /// While vertical input is negative, the camera drops and moves along +z by
    /// curve(speed/brakeSpeed)*0.0002*speed. Example: at 100 KPH at brake start the ratio is 1, and
    /// a curve value of 1 gives 0.02. On release, both offsets shrink by speed*dt*0.001 each frame
    /// with a floor of 0, so at a standstill they stay where they are. The result is packed as (y,
    /// z).
    /// </summary>
    Vector2 calcFPVerticalPosition(float targetYpos, float targetZpos, float dt){
        if (_bikecontroller != null) {
            _bikeSpeed = _bikecontroller.Speedometer.KPH;
        }
        else {
            _bikeSpeed = 0;
        }
        float modifiedYpos = targetYpos;
        float modifiedZpos = targetZpos;


        if (_inputer.vertical < 0) {
            if (!_braking) {
                // Captured once per brake press; clamping to at least 1 keeps the division above
                // from dividing by zero.
                _brakeSpeed = Mathf.Clamp(_bikeSpeed, 1, _bikeSpeed);
                _braking = true;
            }
            _modifiedBikeYPosition = _curvaCabeceo.Evaluate(_bikeSpeed / _brakeSpeed) * 0.0002f * _bikeSpeed;
            _modifiedBikeZPosition = _curvaCabeceo.Evaluate(_bikeSpeed / _brakeSpeed) * 0.0002f * _bikeSpeed;
        }
        else {
            if (_modifiedBikeYPosition > 0) {
                _modifiedBikeYPosition -= _bikeSpeed * dt * 0.001f;
                if (_modifiedBikeYPosition < 0) {
                    _modifiedBikeYPosition = 0;
                }
            }
            if (_modifiedBikeZPosition > 0) {
                _modifiedBikeZPosition -= _bikeSpeed * dt * 0.001f;
                if (_modifiedBikeZPosition < 0) {
                    _modifiedBikeZPosition = 0;
                }
            }
            _braking = false;
        }
        modifiedYpos -= _modifiedBikeYPosition;
        modifiedZpos += _modifiedBikeZPosition;

        return new Vector2(modifiedYpos, modifiedZpos);
    }

    

    /// <summary>
    /// Eases the camera toward a point 10 behind the target and 5 (follow mode) or 10 (road-centred
    /// mode) above it, moving _tiempoLerpChoque units per second.
    /// </summary>
    private void MoveCameraInCollision(float dt)//only for CamaraNear, CamaraFar
    {
        
        if (_camaraActual.PlayerPos) {
            gameObject.transform.position = Vector3.MoveTowards(gameObject.transform.position, new Vector3(_target.transform.position.x, _target.transform.position.y + 5, _target.transform.position.z - 10), dt * _tiempoLerpChoque);
        } else {
            float despZ = _target.position.z - _camaraActual.DesplazamientoZ;
            transform.position = Vector3.MoveTowards(new Vector3(transform.position.x, _camaraActual.Altura, despZ), new Vector3(_target.transform.position.x, _target.transform.position.y + 10, _target.transform.position.z - 10), Time.fixedDeltaTime * _tiempoLerpChoque);
        }
    }

    void SetInputer(Inputer p)
    {
        _inputer = p;
    }

    /// <summary>
    /// Snaps the camera onto the target with the preset pitch. It reads _camaraActual, so the
    /// preset must be chosen first, as setCamera does.
    /// </summary>
    void setTarget(Transform pTarget)
    {
        _target = pTarget;
        transform.position = new Vector3(_target.transform.position.x, _target.transform.position.y, _target.transform.position.z);
        Vector3 rotator = new Vector3(0, 0, 0);
        rotator.x = _camaraActual.Inclinacion;
        transform.rotation = Quaternion.Euler(rotator);
    }

    public void changeCamera()
    {
        // Cycles Near, then Far, then FirstPerson, then back to Near.
        switch (_cameraType) {
            case eCamara.CamaraNear:
                _cameraType = eCamara.CamaraFar;
                break;
            case eCamara.CamaraFar:
                _cameraType = eCamara.CamaraFirstPerson;
                break;
            case eCamara.CamaraFirstPerson:
                _cameraType = eCamara.CamaraNear;
                break;
        }
        Configuration.Instance.setCamara(_cameraType);
        GameMessenger.Broadcast(GameMessageType.changecamera, (int)_cameraType);
        setCamera();
    }

    private void setCamera()
    {
        // If several presets share a type, the last match wins. If none matches, _camaraActual
        // keeps its previous preset. First person targets the bike's CameraFPSTarget; the other
        // modes target the bike root.
        foreach (Camara camara in Camaras) {
            if (camara.Type == _cameraType) {
                this._camaraActual = camara;
            }
        }
        switch (_cameraType) {
            case eCamara.CamaraNear:
                setTarget(_bikecontroller.transform);
                break;
            case eCamara.CamaraFirstPerson:
                setTarget(_bikecontroller.CameraFPSTarget);
                break;
            case eCamara.CamaraFar:
                this.setTarget(_bikecontroller.transform);
                break;
        }
    }

  
}
