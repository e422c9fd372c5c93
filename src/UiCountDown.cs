/*
 * Shows a traffic-light countdown. Start hides all lights and caches the sound controller, so
 * setCount must come after Start. Values 3, 2, 1, 0 turn on red, add yellow, swap to green, then
 * hide green and the background. Each step plays countdown sound 1 to 4.
 */
using UnityEngine;

public class UiCountDown : MonoBehaviour {

    [SerializeField]
    private GameObject _red;

    [SerializeField]
    private GameObject _green;

    [SerializeField]
    private GameObject _yellow;

    [SerializeField]
    GameObject _bg;

    EnviromentSoundController soundController;

	void Start () {
        init();
	}

    private void init()
    {
        _red.SetActive(false);
        _green.SetActive(false);
        _yellow.SetActive(false);

        soundController = SoundManager.Instance.EnviromentSoundController;
    }
	
	void Update () {
	
	}

    /// <summary>
    /// Each case only turns lights on or off relative to the last step, so calls must come in order
    /// 3, 2, 1, 0; any other value does nothing.
    /// </summary>
    public void setCount(int pCount)
    {
        switch (pCount)
        {
            case 3:
                {
                    _red.SetActive(true);
                    soundController.playContDown(1);
                }                
                break;

            case 2:
                {
                    _yellow.SetActive(true);
                    soundController.playContDown(2);
                }                  
                break;

            case 1:
                {
                    _red.SetActive(false);
                    _yellow.SetActive(false);
                    _green.SetActive(true);
                    soundController.playContDown(3);
                }               
                break;

            case 0:
                {
                    _green.SetActive(false);
                    _bg.SetActive(false);

                    soundController.playContDown(4);
                }               
                break;
        }
        
    }
}
