/*
 * Shows coin costs on the upgrade and bike shop panels. Each call updates one cost label and
 * toggles the container that holds it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradesCoins : MonoBehaviour
{
    [SerializeField] GameObject _ContainerEngine;
    [SerializeField] GameObject _ContainerBrake;
    [SerializeField] GameObject _ContainerHandling;
    [SerializeField] GameObject _ContainerPaint;


    [SerializeField] Text _textEngine;
    [SerializeField] Text _textBrake;
    [SerializeField] Text _textHandling;
    [SerializeField] Text _textPaint;


    [SerializeField] GameObject _ContainerBike;
    [SerializeField] Text _textBike;
    /// <summary>
    /// Containers that the accessory switch does not match, and enum values outside the four cases,
    /// are left untouched.
    /// </summary>
    public void SetCoins(int coins, eAccesory accessory,bool buyed)
    {
        switch (accessory)
        {
            case eAccesory.Speed:
                // The cost is shown only for a purchased accessory with a positive amount. The
                // label text is updated even while its container stays hidden.
                _ContainerEngine.SetActive( buyed && coins > 0 );
                // "n0" gives group separators and no decimals in the current culture, for example
                // 1500 becomes "1,500" in en-US.
                _textEngine.text = coins.ToString("n0");
                break;
            case eAccesory.Handling:
                _ContainerHandling.SetActive(buyed && coins > 0);
                _textHandling.text = coins.ToString("n0");
                break;
            case eAccesory.Brake:
                _ContainerBrake.SetActive(buyed && coins > 0);
                _textBrake.text = coins.ToString("n0");
                break;
            case eAccesory.Paint:
                _ContainerPaint.SetActive(buyed && coins > 0);
                _textPaint.text = coins.ToString("n0");
                break;
            default:
                break;
        }

    }

    public void SetBikeCoins(int coins, bool buyed)
    {

        // Unlike the accessories, the bike cost is visible only while the bike is not purchased.
        _ContainerBike.SetActive( !buyed );
        _textBike.text = coins.ToString("n0");
    }
}
