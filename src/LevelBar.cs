/*
 * Draws a stat as three bar images, for the current level, the next level and the car's cap, each
 * scaled against the full bar width read in Start, and shows the level as a score out of 10.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelBar : MonoBehaviour {
    [SerializeField]
    private float _minLevel;
    [SerializeField]
    private float _maxLevel;
    [SerializeField]
    private Image _imgLevel;
    [SerializeField]
    private Image _imgNextLevel;
    [SerializeField]
    private Image _imgMaxLevel;
    [SerializeField]
    private Language.Components.StringLanguageSettings _text;

    private float width;

    public float MaxLevel
    {
        get { return _maxLevel; }
        set { _maxLevel = value; }
    }

    public float MinLevel
    {
        get { return _minLevel; }
        set { _minLevel = value; }
    }

    // Use this for initialization
    void Start () {
        // The full-scale width comes from the level image's starting size; a setLevel call before
        // Start sees 0 and draws every bar empty.
        width = _imgLevel.rectTransform.sizeDelta.x;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void setLevel(float pCarLevel, float pMaxCarLevel, float pNextLevel, float pMaxLevelStat)
    {
        //Tambien actualizo los valores max

        float pMaxCarWidth = pMaxCarLevel * width / pMaxLevelStat;

        // Each width works out to value * width / pMaxLevelStat: with width 200, pMaxLevelStat 10,
        // pMaxCarLevel 8, pCarLevel 4 and pNextLevel 5, the bars are 80, 100 and 160 and the label
        // reads 4.0. A zero pMaxLevelStat or pMaxCarLevel gives infinite or NaN sizes.
        float pCarWidth = pCarLevel * pMaxCarWidth / pMaxCarLevel;
        _imgLevel.rectTransform.sizeDelta = new Vector2(pCarWidth, _imgLevel.rectTransform.sizeDelta.y);

        pCarWidth = pNextLevel * pMaxCarWidth / pMaxCarLevel;
        _imgNextLevel.rectTransform.sizeDelta = new Vector2(pCarWidth, _imgNextLevel.rectTransform.sizeDelta.y);

        _imgMaxLevel.rectTransform.sizeDelta = new Vector2(pMaxCarWidth, _imgMaxLevel.rectTransform.sizeDelta.y);
        
        float lvl = (pCarLevel / pMaxLevelStat) * 10;

        _text.SetAttribute(lvl.ToString("n1"));
    }
}
