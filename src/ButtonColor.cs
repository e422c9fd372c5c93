/*
 * Stores a paint color for a UI button and applies it to the Image on the same GameObject;
 * setColor relies on Start having fetched that Image first.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonColor : MonoBehaviour {

    private Color _paintColor;
    private Image _image;

    public Color PaintColor
    {
        get
        {
            return _paintColor;
        }
        set
        {
            _paintColor = value;
        }
    }

	// Use this for initialization
	void Start () {
        _image = GetComponent<Image>();
	}

    // Update is called once per frame
    void Update()
    {
    }

    public void setColor(Color pColor) {
        PaintColor = pColor;
        _image.color = pColor;
    }
}
