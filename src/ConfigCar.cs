/*
 * Holds the engine sound settings of a car, two audio clips and a pitch factor that defaults to 1,
 * editable in the Inspector and readable and writable through properties.
 */
using UnityEngine;

public class ConfigCar : MonoBehaviour {
    [SerializeField] private AudioClip _engineThrottle;
    [SerializeField] private AudioClip _engineNoThrottle;
    [SerializeField] private float _engineThrottlePitchFactor = 1;

    public AudioClip EngineThrottle {
        get {
            return _engineThrottle;
        }

        set {
            _engineThrottle = value;
        }
    }

    public AudioClip EngineNoThrottle {
        get {
            return _engineNoThrottle;
        }

        set {
            _engineNoThrottle = value;
        }
    }

    public float EngineThrottlePitchFactor {
        get {
            return _engineThrottlePitchFactor;
        }

        set {
            _engineThrottlePitchFactor = value;
        }
    }
}
