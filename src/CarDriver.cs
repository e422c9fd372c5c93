/*
 * Drives what is seen of a car's driver: it switches between a low-detail body and spawned arms,
 * feeds speed and steering into the body animator, and turns the body into a thrown ragdoll once
 * the car has collided. Start spawns the arms under the Manubrio object, picks the model, and then
 * either subscribes to camera changes or, when IsIA is set, hands the body's materials to
 * CurveMaterial. Update polls CarController every frame; a collision runs the crash sequence once,
 * and until then the body and arms follow the shared Inputer. CarController, Manubrio and IsIA are
 * read in Start, so they must be set before it runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CarDriver  : MonoBehaviour
{
    [SerializeField] private eDriver _driverType;
    [SerializeField] private bool _isMale;
    [SerializeField] private Animator _animador;
    [SerializeField] private Transform _modeloLD;
    [SerializeField] private Transform _modeloHD;
    [SerializeField] private bool _debug;
    [SerializeField] private GameObject _arms;
    [SerializeField] private Price _price;

    /// <summary>
    /// Set by ChangeModel to whichever of _modeloHD or _modeloLD was just activated; it is null
    /// when that model is unset.
    /// </summary>
    private Transform _Model;

    private float timerTurn;
    /// <summary>
    /// Becomes true when the crash sequence starts and never resets, so the crash runs once and
    /// body animation stops for good.
    /// </summary>
    private bool _choque;

    /// <summary>
    /// Eased values for the animator's "vel" and "dir" floats, kept between frames so each frame
    /// moves them only part of the way toward their targets.
    /// </summary>
    private float _vel;
    private float _dir;

    private CarController _carController;
    private Inputer inputer;
    private AnimatorToRagdoll ragdoll;
    
	private bool _isIA;
    public Price Price { get { return _price; } }
    /// <summary>
    /// When this is non-null at Start, the arms prefab is spawned under it and takes the place of
    /// _modeloHD.
    /// </summary>
    public GameObject Manubrio
    {
        get { return _manubrio; }
        set { _manubrio = value; }
    }
    public eDriver DriverType
    {
        get { return _driverType; }
    }

    public bool IsIA
    {
        get
        {
            return _isIA;
        }

        set
        {
            _isIA = value;
        }
    }

    
    public CarController CarController
    {
        get
        {
            return _carController;
        }

        set
        {
            _carController = value;
        }
    }
    
    GameObject _manubrio;
    ArmController _actualArm;
    
    public bool IsMale
    {
        get { return _isMale; }
        set { _isMale = value; }
    }

    /// <summary>
    /// Records the camera-change subscription so that OnDestroy removes only a listener that was
    /// actually added.
    /// </summary>
    bool _listenerAdded;

    private void Start()
    {
        if (Game.Instance != null)
        {
            // Without a Game instance inputer stays null, so Update runs neither body nor arm
            // animation.
            inputer = CarController.getInputer();
        }

        if (_manubrio != null)
        {
            GameObject armsTemp = Instantiate(_arms);
            _actualArm = armsTemp.GetComponent<ArmController>();
            _actualArm.Init(IsMale,_driverType);
            // The arms are first placed under the Manubrio's parent and zeroed there, then
            // reparented; the transform.parent setter keeps the world pose, so the arms end at
            // that parent's origin with zero world rotation.
            armsTemp.transform.parent = _manubrio.transform.parent;

            armsTemp.transform.eulerAngles = Vector3.zero;
            armsTemp.transform.localPosition = Vector3.zero;
            armsTemp.transform.parent = _manubrio.transform;
            // From here on the arms are the HD model, so the first-person view shows them and not
            // any serialized _modeloHD.
            _modeloHD = armsTemp.transform;
        }

        if (!_isIA)
        {
            // HD only when the first-person camera is configured and a Game is running; later
            // camera messages switch it through OnChangeCamera.
            ChangeModel(Configuration.Instance.getCamara() == eCamara.CamaraFirstPerson && Game.Instance != null);

            GameMessenger.AddListener(GameMessageType.changecamera, OnChangeCamera);
            _listenerAdded = true;
        }else
        {
            ChangeModel(false);

            // Reading .material gives each renderer its own material instance, and those instances
            // are what CurveMaterial receives.
            SkinnedMeshRenderer[] skinnedMesh = GetComponentsInChildren<SkinnedMeshRenderer>();
            List<Material> mats = new List<Material>();

            if (skinnedMesh != null)
            {
                foreach (SkinnedMeshRenderer smr in skinnedMesh)
                {
                    mats.Add(smr.material);
                }

                
                CurveMaterial curvematerial = GetComponent<CurveMaterial>();
                if (curvematerial != null)
                {
                    curvematerial.SetMaterials(mats.ToArray());
                }
            }
        }

        
    }


	void Update()
    {
		if (Game.Instance != null && CarController.Collided && !_choque)
        {
            Choque();
        }

        // The animator lookup is retried on every frame while _animador is null, since setAnimator
        // may clear it again.
        if (_animador == null)
        {
            setAnimator();
        }

        if (!_choque && inputer != null && CarController.InGame && _animador != null)
        {
            bodyAnimationController();
        }

        if (_actualArm && inputer != null)
            armAnimationController();
    }

    /// <summary>
    /// Assigns CarAnimationController.AnimatorMale when an AnimatorToRagdoll, an Animator in the
    /// children and a CarAnimationController in the parents are all present. Otherwise, if a
    /// Manubrio exists, it drops the animator it found, so Update keeps calling this method.
    /// </summary>
    private void setAnimator()
    {
        _animador = GetComponentInChildren<Animator>();
        if (_animador != null)
        {
            AnimatorToRagdoll ragdoll = GetComponent<AnimatorToRagdoll>();
            CarAnimationController anims = GetComponentInParent<CarAnimationController>();

            if(ragdoll != null && _animador != null && anims != null)
            {
                _animador.runtimeAnimatorController = anims.AnimatorMale;
            }else if(_manubrio != null)
                _animador = null; 
        }
    }

    private void bodyAnimationController()
    {
        // Target vel is 1 above 100 KPH, 0 above 50 up to 100, and -1 at or below 50. With t =
        // deltaTime*5 at 60 fps (about 0.083), _vel 0 at 120 KPH becomes about 0.083 after one
        // frame; Mathf.Lerp clamps t to 1, so frames longer than 0.2 s jump straight to the
        // target.
        if (_carController.Speedometer.KPH > 100)
        {
            _vel = Mathf.Lerp(_vel,1,Time.deltaTime*5);
        }else if (_carController.Speedometer.KPH > 50)
        {
            _vel = Mathf.Lerp(_vel, 0, Time.deltaTime * 5);
        }else
        {
            _vel = Mathf.Lerp(_vel, -1, Time.deltaTime * 5);
        }

        _dir = Mathf.Lerp(_dir,inputer.horizontal,Time.deltaTime*5);

        // Smoothing continues while the animator's object is inactive; only the parameter writes
        // are skipped.
        if(_animador.gameObject.activeSelf)
        {
            _animador.SetFloat("dir", _dir);
            _animador.SetFloat("vel", _vel);
        }
    }

    /// <summary>
    /// Runs on every frame: zero throttle resets the arms, negative input brakes and positive input
    /// accelerates.
    /// </summary>
    private void armAnimationController() {
        if(inputer.vertical == 0f)
            _actualArm.animationReset();
        else if(inputer.vertical < 0f)
            _actualArm.animationBrake();
        else
            _actualArm.animationAccelerate();
    }

    private void Choque()
    {
        // Drops to the low-detail body before the ragdoll takes over.
        ChangeModel(false);

        _choque = true;
        StartCoroutine(iChoque());
    }

    private IEnumerator iChoque()
    {
        // The ragdoll setup waits one frame after the crash is flagged.
        yield return null;
        // Detaching keeps the world pose, so the body leaves the car from where it sits and stops
        // moving with it.
        transform.parent = null;
        Rigidbody r = gameObject.AddComponent<Rigidbody>();
        r.mass = 100;
        // Vector3.forward is world +z, so the push is the same whatever way the car faces.
        r.velocity = 20 * Vector3.forward;

        if (_animador != null)
        {
            _animador.enabled = false;
        }
        // Expects an AnimatorToRagdoll on this same GameObject.
        ragdoll = GetComponent<AnimatorToRagdoll>();
        ragdoll.SetChildRigidBodiesKinimatic(false);

        // The car's current Rigidbody velocity is passed on to the ragdoll's spine.
        ragdoll.FuerzaALaEspina(_carController.Rigidbody.velocity);

        ragdoll.SetChildCollider(true);
    }

    private void OnDestroy()
    {
        if (!_isIA && _listenerAdded)
        {
            GameMessenger.RemoveListener(GameMessageType.changecamera, OnChangeCamera);
        }
    }
    private void OnChangeCamera(int id)
    {
        // The message id is compared with the first-person camera value, so any other camera shows
        // the low-detail body.
        ChangeModel(id == (int)eCamara.CamaraFirstPerson);
    }

    /// <summary>
    /// Shows exactly one of the two models when both are set: hd=true shows _modeloHD and hides
    /// _modeloLD, and false does the opposite.
    /// </summary>
    private void ChangeModel(bool hd)
    {
        if (_modeloHD != null)
        {
            _modeloHD.gameObject.SetActive(hd);   
        }

        if (_modeloLD != null)
        {
            _modeloLD.gameObject.SetActive(!hd);
        }

        if (hd)
        {
            _Model = _modeloHD;
        }else
        {
            _Model = _modeloLD;
        }
    }

    public void setMenuFocus()
    {
        // Each male or female driver type plays one of three idle states; types not listed play
        // nothing.
        if (_animador)
        {
            switch (_driverType)
            {
                #region Masculinos

                case eDriver.DriverMale1:
                    _animador.Play("Man_idle_Akira");
                    break;
                case eDriver.DriverMale2:
                    _animador.Play("Man_idle_Casual");
                    break;
                case eDriver.DriverMale3:
                    _animador.Play("Man_idle_Racing");
                    break;
                case eDriver.DriverMale4:
                    _animador.Play("Man_idle_Akira");
                    break;
                case eDriver.DriverMale5:
                    _animador.Play("Man_idle_Casual");
                    break;
                case eDriver.DriverMale6:
                    _animador.Play("Man_idle_Casual");
                    break;
                case eDriver.DriverMale7:
                    _animador.Play("Man_idle_Racing");
                    break;
                case eDriver.DriverMale8:
                    _animador.Play("Man_idle_Akira");
                    break;
                case eDriver.DriverMale9:
                    _animador.Play("Man_idle_Casual");
                    break;
                case eDriver.DriverMale10:
                    _animador.Play("Man_idle_Casual");
                    break;
                case eDriver.DriverMale11:
                    _animador.Play("Man_idle_Casual");
                    break;
                case eDriver.DriverMale12:
                    _animador.Play("Man_idle_Akira");
                    break;
                case eDriver.DriverMale13:
                    _animador.Play("Man_idle_Casual");
                    break;
                case eDriver.DriverMale14:
                    _animador.Play("Man_idle_Racing");
                    break;
                case eDriver.DriverMale15:
                    _animador.Play("Man_idle_Akira");
                    break;
                case eDriver.DriverMaleBadBunny:
                    _animador.Play("Man_idle_Casual");
                    break;
                case eDriver.DriverMaleAstronaut:
                    _animador.Play("Man_idle_Racing");
                    break;

                #endregion

                #region Femeninos

                case eDriver.DriverFemale1:
                    _animador.Play("Girl_idle_Casual");
                    break;
                case eDriver.DriverFemale2:
                    _animador.Play("Girl_idle_Racing");
                    break;
                case eDriver.DriverFemale3:
                    _animador.Play("Girl_idle_Casual");
                    break;
                case eDriver.DriverFemale4:
                    _animador.Play("Girl_idle_Racing");
                    break;
                case eDriver.DriverFemale5:
                    _animador.Play("Girl_idle_Casual");
                    break;
                case eDriver.DriverFemale6:
                    _animador.Play("Girl_idle_Racing");
                    break;
                case eDriver.DriverFemale7:
                    _animador.Play("Girl_idle_Racing");
                    break;
                case eDriver.DriverFemale8:
                    _animador.Play("Girl_idle_Racing");
                    break;
                case eDriver.DriverFemale9:
                    _animador.Play("Girl_idle_Casual");
                    break;
                case eDriver.DriverFemale10:
                    _animador.Play("Girl_idle_Racing");
                    break;
                case eDriver.DriverFemale11:
                    _animador.Play("Girl_idle_Racing");
                    break;
                case eDriver.DriverFemale12:
                    _animador.Play("Girl_idle_Racing");
                    break;
                case eDriver.DriverFemale13:
                    _animador.Play("Girl_idle_Casual");
                    break;
                case eDriver.DriverFemale14:
                    _animador.Play("Girl_idle_Racing");
                    break;
                case eDriver.DriverFemale15:
                    _animador.Play("Girl_idle_Racing");
                    break;
                case eDriver.DriverFemaleAzuka:
                    _animador.Play("Girl_idle_Racing");
                    break;
                #endregion
                default:
                    break;
            }
        }else
        {
            // With no animator yet, it retries after 0.01 s through Invoke, and keeps doing so
            // until Update has found one through setAnimator.
            Invoke("setMenuFocus",0.01f);
        }
    }

    private void OnCollisionEnter(Collision col)
    {
        // Uses CarController's Collided flag, not the collision data, to switch to the low-detail
        // body.
        if (_carController.Collided)
        {
            ChangeModel(false);
        }
    }
}
