/*
 * Rewrites the coin1 balance label every frame, with group separators.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiCoins : MonoBehaviour {

    [SerializeField]
    private Text _textCoins;

    void Start () {
	
	}
	
	void Update () {

        _textCoins.text = MyStore.Instance.FindCurrency(eCurrency.coin1).stock.ToString("n0");
    }
}
