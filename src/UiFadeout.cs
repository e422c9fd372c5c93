/*
 * Fades a background image out in real time. Init moves this UI object to the last sibling,
 * drawing it on top, and starts iExit. iExit lowers alpha from 1 to 0 by unscaled delta time, so
 * the fade takes about one second and runs even at time scale zero.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UiFadeout : MonoBehaviour {

	// Private Inspector Variables
    
    [SerializeField]
    private Image _background;

    // Private Variables
    private float alpha = 1;

	// Functions

	// Start this instance.
	private void Start () {
	
	}

	// Update this instance.
	private void Update () {
	
	}

	public void Init(){
        ((RectTransform)transform).SetAsLastSibling();
        StartCoroutine(iExit());
    }

    private IEnumerator iExit()
    {
        if (alpha == 1)
        {
            alpha = 1;

            while (alpha > 0)
            {
                // Frames longer than 0.2 s do not lower alpha, so a hitch does not make the fade
                // jump.
                if (Time.unscaledDeltaTime < 0.2f)
                {
                    Color c = _background.color;
                    alpha -= Time.unscaledDeltaTime;
                    c.a = alpha;
                    _background.color = c;
                }
                yield return null;
            }
        }
        alpha = 1;
    }
}
