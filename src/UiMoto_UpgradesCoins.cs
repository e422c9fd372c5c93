/*
 * Shows coin amounts for five bike upgrade categories and for the bike itself, each inside a
 * container object that is switched on or off. SetCoins routes one value by accessory to the
 * matching text and container, while SetBikeCoins and SetBikeCash both drive a single bike
 * container. After SetInactive hides the upgrade containers, later SetCoins calls are ignored, so
 * those containers stay hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiMoto_UpgradesCoins : MonoBehaviour
{
    [SerializeField]
    private GameObject _ContainerEngine;

    [SerializeField]
    private GameObject _ContainerBrake;

    [SerializeField]
    private GameObject _ContainerHandling;

    [SerializeField]
    private GameObject _ContainerNitro;

    [SerializeField]
    private GameObject _ContainerPaint;

    [SerializeField]
    private Text _textEngine;

    [SerializeField]
    private Text _textBrake;

    [SerializeField]
    private Text _textHandling;

    [SerializeField]
    private Text _textNitro;

    [SerializeField]
    private Text _textPaint;

    [SerializeField]
    private GameObject _ContainerBike;

    [SerializeField]
    private Text _textBikeCost;

    [SerializeField]
    private Text _textBikeCash;

    /// <summary>
    /// Only SetInactive sets this, and nothing here clears it.
    /// </summary>
    private bool _inactive = false;

    /// <summary>
    /// The label always gets the value, but its container shows only when buyed is true and coins
    /// is above zero. Example: 1500 with buyed true shows "1,500" under the "n0" format (the
    /// separator depends on the culture); 0, or buyed false, keeps the container hidden. Accessory
    /// values outside the five cases change nothing.
    /// </summary>
    public void SetCoins(int coins, eAccesory accessory, bool buyed)
    {
        if (!_inactive)
        {
            switch (accessory)
            {
                case eAccesory.Speed:
                    _ContainerEngine.SetActive(buyed && coins > 0);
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
                case eAccesory.Nitro:
                    _ContainerNitro.SetActive(buyed && coins > 0);
                    _textNitro.text = coins.ToString("n0");
                    break;
                case eAccesory.Paint:
                    _ContainerPaint.SetActive(buyed && coins > 0);
                    _textPaint.text = coins.ToString("n0");
                    break;
                default:
                    break;
            }
        }
    }

    public void SetBikeCoins(int coins,bool buyed)
    {
        // The bike container is visible only while the bike is not bought; unlike SetCoins, this
        // ignores _inactive.
        _ContainerBike.SetActive(!buyed);
        _textBikeCost.text = coins.ToString("n0");
    }

    public void SetBikeCash(string cost, bool buyed)
    {
        // This drives the same container as SetBikeCoins, so whichever call comes last sets its
        // visibility; the cost string is shown exactly as passed in.
        _ContainerBike.SetActive(!buyed);
        _textBikeCash.text = cost;
    }

    public void SetInactive()
    {
        // The flag is set first so that SetCoins is blocked; the bike container is left as it is.
        _inactive = true;
        _ContainerEngine.SetActive(false);
        _ContainerHandling.SetActive(false);
        _ContainerBrake.SetActive(false);
        _ContainerNitro.SetActive(false);
        _ContainerPaint.SetActive(false);
    }
}
