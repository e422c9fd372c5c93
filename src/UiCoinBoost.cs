/*
 * Shows one floating coin-change label: Show moves it to a screen position, prefixes positive
 * amounts with a plus sign ("+50"; zero and negatives as-is, e.g. "−500"), and fires the SHOW
 * trigger.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiCoinBoost : MonoBehaviour {

    public GameObject coin;
    public GameObject text;
    public Animator anim;

    void Start () {
        // Starts hidden; UiCoinPool treats a hidden coin as a free slot.
        coin.SetActive(false);
    }

    public void Show(int amount, Vector3 pos)
    {

        GetComponent<RectTransform>().position = pos;

        if (amount > 0)
        {
            text.GetComponent<Text>().text = "+" + amount.ToString();
        } else
        {
            text.GetComponent<Text>().text = amount.ToString();
        }
        
        anim.SetTrigger("SHOW");
    }
}
