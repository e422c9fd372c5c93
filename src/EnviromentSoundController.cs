/*
 * Plays the race countdown, a looping ambient sound and a checkpoint sound. Init creates one child
 * AudioSource per countdown clip plus a looping ambient source. It also subscribes to road-module
 * messages, so each road entered switches the ambient clip. playContDown lets each count play
 * once, in rising order.
 */
using UnityEngine;

public class EnviromentSoundController : MonoBehaviour {

	[Header("CountDown")]
	[SerializeField] AudioClip count_1Sound;
	[SerializeField] AudioClip count_2Sound;
	[SerializeField] AudioClip count_3Sound;
	[SerializeField] AudioClip count_goSound;
	
	AudioSource count_1SoundSource;
	AudioSource count_2SoundSource;
	AudioSource count_3SoundSource;
	AudioSource count_goSoundSource;
	
	[Header("Ambient")]
	[SerializeField] AudioClip CitySound;
	[SerializeField] AudioClip FieldSound;
	[SerializeField] AudioClip TunnelSound;
	[SerializeField] AudioClip MountainSound;
	[SerializeField] AudioClip DesertSound;
    [SerializeField] public AudioClip checkpointSound;

    [SerializeField] float _ambientVolumne = 0.5f;
    AudioSource ambientSoundSource;

    /// <summary>
    /// Found by name in Init; Init throws if no object named "Main Camera" exists.
    /// </summary>
    GameObject camera;
    
    /// <summary>
    /// Last count played; it starts at 0, so the first call with 1 plays.
    /// </summary>
    int contCount;

    void Awake(){
        Init();
    }

    public void Init(){

        camera = GameObject.Find("Main Camera");

        // The camera's world position is used as a local position under this object, so the
        // sources sit on the camera only when this transform is at the origin, unrotated and
        // unscaled.
        count_1SoundSource = CreateAudioSource (count_1Sound,false, false,camera.transform.position);
        // Overrides the "audio" tag that CreateAudioSource sets.
        count_1SoundSource.transform.gameObject.tag = "Untagged";
        
        count_2SoundSource = CreateAudioSource (count_2Sound,false, false,camera.transform.position);
        count_2SoundSource.transform.gameObject.tag = "Untagged";
        
        count_3SoundSource = CreateAudioSource (count_3Sound,false, false,camera.transform.position);
        count_3SoundSource.transform.gameObject.tag = "Untagged";
        
        count_goSoundSource = CreateAudioSource (count_goSound,false, false,camera.transform.position);
        count_goSoundSource.transform.gameObject.tag = "Untagged";
        
        // Starts playing immediately at volume 0 with the field clip; playAmbientSound sets the
        // real volume.
        ambientSoundSource = CreateAudioSource (FieldSound, true, true,camera.transform.position);
        ambientSoundSource.transform.gameObject.tag = "Untagged";

        GameMessenger.AddListener(GameMessageType.enteredRoadModule, new System.Action<int>(EnteredRoad));

    }

    AudioSource CreateAudioSource(AudioClip clip, bool loop, bool playImmediately,Vector3 position){
    GameObject newAudio = new GameObject("audio");
    newAudio.transform.tag = "audio";
    newAudio.transform.parent = transform;
    newAudio.transform.localPosition = position;
    newAudio.transform.localRotation = Quaternion.identity;
    newAudio.AddComponent(typeof(AudioSource));

    newAudio.GetComponent<AudioSource>().clip = clip;
    newAudio.GetComponent<AudioSource>().playOnAwake = false;
    
    if (loop) {
        // Looping sources start silent; non-looping ones keep the AudioSource default volume.
        newAudio.GetComponent<AudioSource>().volume = 0f;
        newAudio.GetComponent<AudioSource>().loop = true;
        }else{
        newAudio.GetComponent<AudioSource>().loop = false;
        }

         if (playImmediately) {
            newAudio.GetComponent<AudioSource>().Play();
        }

        return newAudio.GetComponent<AudioSource>();

    }

    public void playContDown(int countVal){

            // Only higher counts play, except 1 right after 4, which restarts the cycle. Example:
            // calls 1, 1, 2, 3, 3, 4, 1 play count 1, 2, 3, go, then 1 again. Values above 4 play
            // nothing but still raise contCount, and after that a call with 1 no longer passes.
            if (contCount < countVal || (contCount == 4 && countVal == 1)) {

            contCount = countVal;
            switch (countVal) {
            case 1:
                count_1SoundSource.Play();
                break;
            case 2:
                count_2SoundSource.Play();
                break;
            case 3:
                count_3SoundSource.Play();
                break;
            case 4:
                count_goSoundSource.Play();
                break;
            default:
                break;
            }

            }


    }

    public void EnteredRoad(int road)
    {
        playAmbientSound((eRoadType)road);
    }

    public void playAmbientSound(eRoadType val){

        // Volume is reread from the sound setting on every road change, so toggling sound takes
        // effect at the next road entered.
        if(Configuration.Instance.getSound())
        {
            ambientSoundSource.volume = _ambientVolumne;
        }else{
            ambientSoundSource.volume = 0;
        }
        

        // Every case calls Play, restarting the clip even when the road keeps the same sound; road
        // types not listed get the desert clip.
        switch (val){
            case eRoadType.campo:
                ambientSoundSource.clip = FieldSound;
                ambientSoundSource.Play();

            break;

            case eRoadType.bosque:

                ambientSoundSource.clip = MountainSound;
                ambientSoundSource.Play();

            break;

            case eRoadType.ciudad:

                ambientSoundSource.clip = CitySound;
                ambientSoundSource.Play();

            break;

                case eRoadType.tokio:
                case eRoadType.tokio_bridgeA1:
                case eRoadType.tokio_bridgeA2:
                case eRoadType.tokio_garden:

                    ambientSoundSource.clip = CitySound;
                    ambientSoundSource.Play();

                    break;

            case eRoadType.canyon_tunnel:

                ambientSoundSource.clip = TunnelSound;
                ambientSoundSource.Play();

            break;
                default:

                ambientSoundSource.clip = DesertSound;
                ambientSoundSource.Play();

            break;


        }
    }

    public void playCheckpointSound(){

        // Uses an AudioSource on this object itself, not one of the created children; PlayOneShot
        // layers over any clip already playing on it.
        GetComponent<AudioSource>().PlayOneShot(checkpointSound);

    }

    void OnDestroy()
    {
        GameMessenger.RemoveListener(GameMessageType.enteredRoadModule, new System.Action<int>(EnteredRoad));
    }
}
