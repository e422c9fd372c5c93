/*
 * Central access point for the scene's sound controllers and for turning all sound on or off.
 * Instance and the environment and bike properties search the scene on first use when nothing was
 * assigned. The music controller is looked up by Init, which also sets the listener volume from
 * the saved setting, and the UI controller is only what the Inspector assigned. stopAllSound and
 * playAllSound act on objects tagged 'audio' and record the state that isPlaySound returns.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{

    public EnviromentSoundController EnviromentSoundController
    {
        get
        {
            // A null field, whether never assigned or pointing at a destroyed object, triggers a
            // scene search. If none is found, null is returned and the search repeats on the next
            // access.
            if (_EnviromentSoundController == null)
                _EnviromentSoundController = FindObjectOfType<EnviromentSoundController>();
            return _EnviromentSoundController;
        }
    }

    public BikeSoundController BikeSoundController
    {
        get
        {
            if (_BikeSoundController == null)
                _BikeSoundController = FindObjectOfType<BikeSoundController>();
            return _BikeSoundController;
        }
    }

    public MusicController MusicSoundController
    {
        get
        {
            return _MusicSoundController;
        }
    }

    public UISoundController UiSoundController
    {
        get
        {
            return _UiSoundController;
        }
    }

	private static SoundManager _instance;

	private bool _isSoundPlay = true;

	public static SoundManager Instance {
		get {
			// Finds the first SoundManager in the scene on first access; none is created if the
			// scene has none.
			if (_instance == null)
			 _instance = GameObject.FindObjectOfType<SoundManager>();
			
			return _instance;
		}
	}


	/// <summary>
	/// Must run before setInGameMusic, because it replaces _MusicSoundController with the scene's
	/// MusicController and parents it under this object.
	/// </summary>
	public void Init(){

		//SPAWN
        _MusicSoundController = FindObjectOfType<MusicController>();
		_MusicSoundController.setMenuMusic();
        _MusicSoundController.transform.parent = transform;

		
		if (Configuration.Instance.getSound()){
			// AudioListener.volume is global, so 0 mutes every source whatever the stop or play
			// state set below.
			AudioListener.volume = 1f;
		}else{
			AudioListener.volume = 0;
		}
	}


	public void stopAllSound()
	{
		_isSoundPlay = false;
		
		// Every object with this tag needs an AudioSource, because GetComponent otherwise returns
		// null and the call throws.
		foreach (GameObject go in GameObject.FindGameObjectsWithTag("audio"))
		{
			go.GetComponent<AudioSource>().Stop();
		}
	}

	public void playAllSound()
	{
		_isSoundPlay = true; 
        foreach (GameObject go in GameObject.FindGameObjectsWithTag("audio"))
		{
			// Play starts each tagged source from the beginning, including ones that were not
			// playing before stopAllSound.
			go.GetComponent<AudioSource>().Play();
		}
	}

	public bool isPlaySound()
	{
		return _isSoundPlay;
	}

    [SerializeField]
    private EnviromentSoundController _EnviromentSoundController;
    [SerializeField]
    private BikeSoundController _BikeSoundController;
    [SerializeField]
    private MusicController _MusicSoundController;
    [SerializeField]
    private UISoundController _UiSoundController;

    public void setInGameMusic(bool pInGame)
	{
		if (pInGame) {
            _MusicSoundController.setInGameMusic();
		} else {
            _MusicSoundController.setMenuMusic();
		}
	}

}
