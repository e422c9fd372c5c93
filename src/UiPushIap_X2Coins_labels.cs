/*
 * Fills a price label once, on Start, with the store's localized price for the coin multiplier
 * product.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiPushIap_X2Coins_labels : MonoBehaviour
{
	[SerializeField]
	private Text _textPrice;

	private void Start()
	{
		_textPrice.text = MyStore.Instance.FindProduct(eStoreId.MultiplicadorCoins).LocalizedPriceString;
	}
	
	private void Update()
	{
		
	}
}
