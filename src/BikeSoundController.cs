/*
 * Builds and drives a bike's engine and effect audio. Init caches the camera, controller and
 * engine, then starts a coroutine that next frame reads the engine clips and pitch factor from
 * ConfigCar and creates a child object with an AudioSource for each sound. FixedUpdate sets the
 * throttle loop's volume and pitch from the RPM fraction, and Update re-fetches the player bike
 * controller if it is lost after setup. Horn, crash, skid and backfire play as one-shots on this
 * object's own AudioSource, while nitro fades in and out through a coroutine.
 */
using UnityEngine;
using System.Collections;

public class BikeSoundController : MonoBehaviour {
    AudioClip engineThrottle;
    AudioClip engineNoThrottle;
    public AudioClip startEngine;
    public GameObject enginePosition;
    public AudioClip transmission;
    public AudioClip brakeNoise;
    public AudioClip skid;
    public AudioClip crashHiSpeed;
    public AudioClip crashLowSpeed;
    public AudioClip scrapeNoise;
    public AudioClip shiftTrigger;
    public AudioClip wind;
    [SerializeField]
    public AudioClip[] _crashSounds;
    [SerializeField]
    public AudioClip _skidSound;
    [SerializeField]
    public AudioClip _backfireSound;
    [SerializeField]
    AudioClip nitroSound;

    AudioSource engineThrottleSource;
    AudioSource engineNoThrottleSource;
    AudioSource AudioSourceNitro;
    AudioSource startEngineSource;
    AudioSource transmissionSource;
    AudioSource brakeNoiseSource;
    AudioSource[] skidSource;
    AudioSource crashHiSpeedSource;
    AudioSource crashLowSpeedSource;
    AudioSource scrapeNoiseSource;
    AudioSource ABSTriggerSource;
    AudioSource shiftTriggerSource;
    AudioSource windSource;
    AudioSource[] rollingNoiseSource;

    public float engineThrottleVolume = 1.0f;
    [SerializeField]
    float engineThrottlePitchFactor = 1f;
    public float engineNoThrottleVolume = 1.0f;
    public float engineNoThrottlePitchFactor = 1.0f;
    public float startEngineVolume = 1.0f;
    public float startEnginePitch = 1.0f;
    public float transmissionVolume = 0.5f;
    public float transmissionVolumeReverse = 0.5f;
    public float transmissionSourcePitch = 1.0f;
    public float brakeNoiseVolume = 0.2f;
    public float skidVolume = 1.0f;
    public float skidPitchFactor = 1.0f;
    public float crashHighVolume = 0.75f;
    public float crashLowVolume = 0.7f;
    public float scrapeNoiseVolume = 1.0f;
    public float shiftTriggerVolume = 1.0f;
    public float windVolume = 1.0f;
    float volumeFactor;
    int i;
    int k;

    CarController _car;
    Engine _engine;
    GameObject camera;
    [SerializeField]public AudioClip _hornSound;
    [SerializeField]public AudioClip IACarHornSound;

    Coroutine _nitroFade;

    public void Init(CarController bike)
    {
        camera = GameObject.Find("Main Camera");
        _car = bike;
        _engine = _car.Engine;
        if (!initialized)
            StartCoroutine(InitializeCarPropertiesAsync());
    }

    bool initialized;
    /// <summary>
    /// Engine max RPM read at setup; it is the divisor for the pitch fraction.
    /// </summary>
    float _originalMaxRpm;

    IEnumerator InitializeCarPropertiesAsync()
    {
        yield return null;  //Lo ejecutamos en el siguiente frame para esperar que se le ponga transform al coche.

        // From here on Init starts no further setup coroutine, and Update may re-fetch the
        // controller.
        initialized = true;
        Vector3 enginePositionV = Vector3.zero;
        if (enginePosition != null)
        {
            enginePositionV = enginePosition.transform.position;
        }
        _originalMaxRpm = _engine.maxRPM;
        var configCar = _car.gameObject.GetComponent<ConfigCar>();
        engineThrottle = configCar.EngineThrottle;
        engineNoThrottle = configCar.EngineNoThrottle;
        engineThrottlePitchFactor = configCar.EngineThrottlePitchFactor;

        // Looping sources start at volume 0; FixedUpdate raises the throttle source and the nitro
        // fade raises the nitro source.
        engineThrottleSource = CreateAudioSource(engineThrottle, true, true, enginePositionV);
        engineNoThrottleSource = CreateAudioSource(engineNoThrottle, true, true, enginePositionV);
        AudioSourceNitro = CreateAudioSource(nitroSound, true, true, enginePositionV);

        transmissionSource = CreateAudioSource(transmission, true, true, Vector3.zero);

        brakeNoiseSource = CreateAudioSource(brakeNoise, true, true, Vector3.zero);

        // Looping creation zeroes the volume, so the start sound's volume and pitch are set after
        // it is built; it is not played here.
        startEngineSource = CreateAudioSource(startEngine, true, false, enginePositionV);
        startEngineSource.volume = startEngineVolume;
        startEngineSource.pitch = startEnginePitch;

        // Non-looping and not played on creation, so these keep their default volume.
        crashHiSpeedSource = CreateAudioSource(crashHiSpeed, false, false, Vector3.zero);
        crashLowSpeedSource = CreateAudioSource(crashLowSpeed, false, false, Vector3.zero);

        scrapeNoiseSource = CreateAudioSource(scrapeNoise, false, false, Vector3.zero);
        shiftTriggerSource = CreateAudioSource(shiftTrigger, false, false, Vector3.zero);
        shiftTriggerSource.volume = shiftTriggerVolume;

        windSource = CreateAudioSource(wind, true, true, Vector3.zero);
    }

    void Update()
    {
        // Once the controller has been destroyed after setup, the player's bike is fetched from
        // Game and the engine and max RPM are read again.
        if (initialized && _car == null)
        {
            _car = Game.Instance.getPlayerBikeController();
            if (_car != null)
            {
                _engine = _car.Engine;
                _originalMaxRpm = _engine.maxRPM;
            }
        }
    }

    void FixedUpdate()
    {
        if (_engine != null)
        {
            // RPM 6000 with an original max of 8000 gives 0.75, and with pitch factor 1 the pitch
            // is 0.75.
            float RPMpercentage = _engine.RPM / _originalMaxRpm;
            if (engineThrottleSource != null)
            {
                // Volume is written every physics step, so changes to engineThrottleVolume apply
                // at once.
                engineThrottleSource.volume = engineThrottleVolume;
                engineThrottleSource.pitch = RPMpercentage * engineThrottlePitchFactor;
            }
        }
    }

    AudioSource CreateAudioSource(AudioClip clip, bool loop, bool playImmediately, Vector3 position)
    {
        // Each source gets its own child tagged "audio", placed at position in the bike's local
        // space, so engine sounds come from the engine point.
        GameObject newAudio = new GameObject("audio");
        newAudio.transform.tag = "audio";
        newAudio.transform.parent = transform;
        newAudio.transform.localPosition = position;
        newAudio.transform.localRotation = Quaternion.identity;
        newAudio.AddComponent(typeof(AudioSource));
        newAudio.GetComponent<AudioSource>().clip = clip;
        newAudio.GetComponent<AudioSource>().playOnAwake = false;

        if (loop)
        {
            // Looping sources start silent and their volume is set later by the caller.
            newAudio.GetComponent<AudioSource>().volume = 0;
            newAudio.GetComponent<AudioSource>().loop = true;
        }
        else
        {
            newAudio.GetComponent<AudioSource>().loop = false;
        }

        if (playImmediately)
        {
            newAudio.GetComponent<AudioSource>().Play();
        }

        return newAudio.GetComponent<AudioSource>();
    }

    public void playHornSound()
    {
        // Needs an AudioSource on this GameObject; PlayOneShot overlaps whatever that source is
        // already playing.
        GetComponent<AudioSource>().PlayOneShot(_hornSound);
    }

    public void playCrashSound()
    {
        // The int overload of Random.Range excludes the upper bound, so the index is always
        // between 0 and Length-1.
        int randomIndex = UnityEngine.Random.Range(0, _crashSounds.Length);
        GetComponent<AudioSource>().PlayOneShot(_crashSounds[randomIndex]);
    }

    public void playSkidSound()
    {
        GetComponent<AudioSource>().PlayOneShot(_skidSound);
    }

    public void playBackfireSound()
    {
        GetComponent<AudioSource>().PlayOneShot(_backfireSound);
    }

    public void playBackNitroSound()
    {
        // A Unity object converts to false when null or destroyed, so this does nothing before
        // setup.
        if ((bool)AudioSourceNitro)
        {
            // Stopping the running fade first keeps a fade-in and a fade-out from changing the
            // volume at the same time.
            if (_nitroFade != null)
                StopCoroutine(_nitroFade);
            _nitroFade = StartCoroutine(iFadeNitroSound(true));
        }
    }


    public void StopBackNitroSound()
    {
        if ((bool)AudioSourceNitro)
        {
            if (_nitroFade != null)
                StopCoroutine(_nitroFade);
            _nitroFade = StartCoroutine(iFadeNitroSound(false));
        }
    }

    IEnumerator iFadeNitroSound(bool volume)
    {
        if (volume){
            if (!AudioSourceNitro.isPlaying)
            {
                AudioSourceNitro.Play();
            }

            // Volume rises 0.25 per second, so from 0 to 1 takes about four seconds.
            while(AudioSourceNitro.volume<1f)
            {
                AudioSourceNitro.volume+= Time.deltaTime*0.25f;
                yield return null;
            }
        }
        else
        {
            while (AudioSourceNitro.volume>0f)
            {
                AudioSourceNitro.volume-= Time.deltaTime*0.25f;
                yield return null;
            }
            // Stopped once silent, so the next fade-in starts it again with Play.
            AudioSourceNitro.Stop();
        }
    }
}
