using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a product's localized price and, as the old price, double its numeric price.
/// </summary>
public class UiStoreItemPrices : MonoBehaviour
{
    [SerializeField]
    private eStoreId _storeId;
    [SerializeField]
    private Text _oldprice;
    [SerializeField]
    private Text _price;
    // Use this for initialization
    void Start()
    {
        ProductIAP aux = MyStore.Instance.FindProduct(_storeId);
        _price.text = aux.LocalizedPriceString;
        // The old price is the raw number without a currency symbol, e.g. 1.99 shows as 3.98.
        _oldprice.text = (aux.Price * 2).ToString();
    }

    // Update is called once per frame
    void Update()
    {

    }
}
