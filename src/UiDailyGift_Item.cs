/*
 * Draws one day slot of the daily gift list. SetValues switches between the coin and bike visuals,
 * writes the day number and chooses the active or inactive background. Slots already given fade
 * every child image and text to a quarter alpha. The current slot turns its day text yellow and
 * enables its Animator.
 */
using UnityEngine;
using Language.Components;
using UnityEngine.UI;
using System.Collections;

public class UiDailyGift_Item : MonoBehaviour {

	// Private Inspector Variables
    [SerializeField]
    private StringLanguageSettings _textDay;
    [SerializeField]
    private StringLanguageSettings _textCoins;
    [SerializeField]
    private Image _imgCoins;
    [SerializeField]
    private Image _imgBike;
    [SerializeField]
    private GameObject _imgActive;
    [SerializeField]
    private GameObject _imgInactive;
    

	// Functions


	public void SetValues (int day, int coins, Sprite imgGift, bool active, bool gaved, bool isbike){
        if (!isbike)
        {
            _imgBike.gameObject.SetActive(false);
            _imgCoins.gameObject.SetActive(true);
            _imgCoins.sprite = imgGift;
            _textCoins.gameObject.SetActive(true);
            _textCoins.SetText("x" + coins.ToString("n0"));
        }
        else
        {
            _imgBike.gameObject.SetActive(true);
            _imgCoins.gameObject.SetActive(false);
            _imgBike.sprite = imgGift;
            _textCoins.gameObject.SetActive(false);
        }

        _textDay.SetAttribute(day);

        // A slot counts as reached when it is current or already given, and exactly one of the two
        // backgrounds is shown.
        _imgActive.SetActive(active || gaved);
        _imgInactive.SetActive(!active && !gaved);

        if (gaved)
        {
            foreach(Image img in GetComponentsInChildren<Image>())
            {
                img.color = SetMidAlpha(img.color);
            }

            foreach (Text text in GetComponentsInChildren<Text>())
            {
               // Image colors change at once, but text colors go through SetTextColors, which
               // waits one frame before assigning them.
               StartCoroutine(SetTextColors(text, SetMidAlpha(text.color)));
            }
        }
        else
        if (active)
        {
            StartCoroutine(SetTextColors(_textDay.GetComponent<Text>(), Color.yellow));
            GetComponent<Animator>().enabled = true;
        }
    }

    /// <summary>
    /// Waits one frame, then assigns the color.
    /// </summary>
    private IEnumerator SetTextColors(Text text, Color color)
    {
        yield return null;
        text.GetComponent<Text>().color = color;
    }

    private Color SetMidAlpha(Color c)
    {
        // Sets alpha to 0.25 and keeps the RGB values.
        c.a = 25f / 100f;
        return c;
    }
}
