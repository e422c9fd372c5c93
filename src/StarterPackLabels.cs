using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Labels of the starter pack offer in UiPushIap: price, coins, free bikes and free riders, as
/// PushiapManager.GiveStarterPack grants them (pack 1 one of each, pack 2 two of each).
/// </summary>
public class StarterPackLabels : MonoBehaviour
{
    [SerializeField]
    private Text _price;
    [SerializeField]
    private Text _coins;
    [SerializeField]
    private Text _freeBikes;
    [SerializeField]
    private Text _freeDrivers;

    public void SetPack(eStoreId pPack)
    {
        int count = (pPack == eStoreId.StarterPack1) ? 1 : 2;

        // Needs the store to return the pack's product, as PushRemoveAdsLabels does.
        _price.text = MyStore.Instance.FindProduct(pPack).LocalizedPriceString;
        _coins.text = PushiapManager.Instance.GetPackCoins(pPack).ToString();
        _freeBikes.text = "x" + count;
        _freeDrivers.text = "x" + count;
    }
}
