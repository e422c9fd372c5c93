/*
 * Plays menu or in-game music on the AudioSource of the same GameObject. Start reads the music
 * setting once and sets the volume to full or muted.
 */
using UnityEngine;

public class MusicController : MonoBehaviour
{
    [SerializeField]
    private AudioClip MenuMusic;

    [SerializeField]
    private AudioClip[] IngameMusic;
    int indiceIngameMusic;

    // Use this for initialization
    void Start ()
    {
        // Changes to the listener volume then leave the music unaffected.
        this.GetComponent<AudioSource> ().ignoreListenerVolume = true;
        indiceIngameMusic = 0;
        if (Configuration.Instance.getMusic()) {
            this.GetComponent<AudioSource> ().volume = 1;
        } else {
            this.GetComponent<AudioSource> ().volume = 0;
        }
    }

    public void setInGameMusic ()
    {
        // The integer Random.Range excludes its upper bound, so any index from 0 to Length - 1 can
        // be chosen.
        int index = UnityEngine.Random.Range (0, IngameMusic.Length);
        this.GetComponent<AudioSource> ().clip = IngameMusic [index];
        this.GetComponent<AudioSource> ().Play ();
    }

    public void setMenuMusic ()
    {
        this.GetComponent<AudioSource> ().clip = MenuMusic;
        this.GetComponent<AudioSource> ().Play ();
    }

}
