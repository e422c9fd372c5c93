using UnityEngine;
using UnityEngine.UI;
using Language;

public class PushRemoveAdsLabels : MonoBehaviour
{
    [SerializeField]
    private Text _price;
    [SerializeField]
    private Text _title;

    // Use this for initialization
    void Start()
    {
        // Needs the store to return the RemoveAds product by the time Start runs.
        _price.text = MyStore.Instance.FindProduct(eStoreId.RemoveAds).LocalizedPriceString;
        _title.text = LanguageSettings.GetString("txtRemoveAds") + "!";
    }

    // Update is called once per frame
    void Update()
    {
    }
}
