/*
 * Drives a bike's first-person dashboard from the car's speedometer and engine. Start caches the
 * CarController, speedometer and maximum speed, subscribes to camera-change messages and schedules
 * the GPS material lookup. Each frame, Update sets only the gauges whose flags are enabled, and
 * only while the first-person camera is active. OnChangeCamera re-reads the camera setting and
 * shows or hides the dashboard object to match.
 */
using UnityEngine;
using UnityEngine.UI;

public class BikeDashboard : MonoBehaviour
{
    [SerializeField] float _fillFactor = 0.45f;
    bool _firstPersonCamera;
    [SerializeField] GameObject _dashboard;

    [SerializeField] bool _analogKPH;
    [SerializeField] GameObject _arrow;
    [SerializeField] Vector3 _rotMin;
    [SerializeField] Vector3 _rotMax;
    [SerializeField] bool _analogRPM;
    [SerializeField] GameObject _arrowRPM;
    [SerializeField] Vector3 _rpmRotMin;
    [SerializeField] Vector3 _rpmRotMax;

    [SerializeField] bool _digitalKPH;
    [SerializeField] TextMesh _digitalVelocityMesh;

    [SerializeField] bool _digitalRPM;
    [SerializeField] Image _tacometro;
    float _lastFill;

    [SerializeField] bool _digitalGear;
    [SerializeField] TextMesh _digitalGearMesh;
    int _gear;

    [SerializeField] bool _GpsMap;
    Vector2 _GpsOffset = Vector2.zero;
    [SerializeField] GameObject GPS;
    Material _gpsMapMaterial;

    float _maxVel;
    Speedometer _speedometer;
    CarController _carcontroller;
    float _lastVelocity;

    void Start()
    {
        _carcontroller = GetComponent<CarController>();
        // Destroy removes only this component, and Unity defers it to the end of the frame, so the
        // rest of Start still runs.
        if (_carcontroller.IsIA)
            Destroy(this);

        _speedometer = _carcontroller.Speedometer;
        _maxVel = _carcontroller.Engine.GetMaxKPH();

		GameMessenger.AddListener (GameMessageType.changecamera, OnChangeCamera);

        _firstPersonCamera = (Configuration.Instance.getCamara() == eCamara.CamaraFirstPerson);
        if (_dashboard != null)
        {
            _dashboard.SetActive(_firstPersonCamera);
        }
        if (_digitalKPH)
        {
            // Queue 5000 draws this text after the standard geometry, transparent and overlay
            // queues.
            _digitalVelocityMesh.font.material.renderQueue = 5000;
        }
        if (_digitalGear)
        {
            _digitalGearMesh.font.material.renderQueue = 5000;
        }
        if (_GpsMap)
        {
            // Until SetGPSMaterial runs, _gpsMapMaterial stays null and Update skips the GPS
            // scroll.
            Invoke("SetGPSMaterial", .1f);
        }
    }

    void OnDestroy()
    {
        // Pairs with the AddListener call in Start.
        GameMessenger.RemoveListener(GameMessageType.changecamera, OnChangeCamera);
    }

    void SetGPSMaterial()
    {
        // Renderer.material returns this renderer's own material instance, so later offset changes
        // affect only this renderer.
        _gpsMapMaterial = GPS.GetComponent<MeshRenderer>().material;
        Debug.Log("GPS Material name: " + _gpsMapMaterial.name);
        if (_gpsMapMaterial != null)
        {
            _GpsOffset = _gpsMapMaterial.mainTextureOffset;
        }
    }

    void Update()
    {
        if (_firstPersonCamera)
        {
            if (_analogKPH)
            {
                // Lerp clamps t to 0..1, so 90 KPH with a 180 maximum gives the midpoint rotation,
                // and faster speeds stay at _rotMax.
                _arrow.transform.localEulerAngles = Vector3.Lerp(_rotMin, _rotMax, _speedometer.KPH / _maxVel);
            }
            if (_analogRPM)
            {
                // With 2500 subtracted, any RPM at or below 2500 clamps the needle to _rpmRotMin.
                _arrowRPM.transform.localEulerAngles = Vector3.Lerp(_rpmRotMin, _rpmRotMax, (_carcontroller.Engine.RPM - 2500) / _carcontroller.Engine.OriginalMaxRPM);
            }
            if (_digitalKPH)
            {
                // Eases toward the real speed: at deltaTime 0.02 the value closes 2% of the gap
                // per frame.
                _lastVelocity = Mathf.Lerp(_lastVelocity, _speedometer.KPH, Time.deltaTime);
                _digitalVelocityMesh.text = _lastVelocity.ToString("n0");
            }
            if (_digitalRPM)
            {
                float newFill = (_carcontroller.Engine.RPM / _carcontroller.Engine.OriginalMaxRPM) * _fillFactor;
                // Changes of 0.005 or less are ignored to keep the fill steady. For example, 6000
                // of 8000 RPM gives 0.75 × 0.45 = 0.3375.
                if (Mathf.Abs(newFill - _lastFill) > 0.005f)
                {
                    _lastFill = newFill;
                }
                _tacometro.fillAmount = _lastFill;
            }
            if (_digitalGear)
            {
                // Adds one, so currentGear 0 displays as 1.
                _gear = _carcontroller.Engine.currentGear + 1;
                _digitalGearMesh.text = _gear.ToString("n0");
            }
            if (_GpsMap)
            {
                if (_gpsMapMaterial != null)
                {
                    if (!_digitalKPH)
                    {
                        _lastVelocity = Mathf.Lerp(_lastVelocity, _speedometer.KPH, Time.deltaTime);
                    }
                    // At a smoothed 100 KPH, the map scrolls 0.001 per frame. Subtracting 1 above
                    // 1 keeps the offset within the texture's 0..1 range.
                    _GpsOffset.y += 0.00001f * _lastVelocity;
                    if (_GpsOffset.y > 1)
                    {
                        _GpsOffset.y -= 1;
                    }
                    _gpsMapMaterial.SetTextureOffset("_MainTex", _GpsOffset);
                }
            }
        }
    }

	void OnChangeCamera(int id)
	{
		_firstPersonCamera = (Configuration.Instance.getCamara() == eCamara.CamaraFirstPerson);
        if (_dashboard != null)
        {
            _dashboard.SetActive(_firstPersonCamera);
        }
	}

}
