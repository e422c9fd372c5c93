/*
 * Plain input state for one car: CarRaceIA writes it and CarDriver reads it.
 */
using UnityEngine;

public class Inputer
{
    public bool handbreak;
    public float vertical;
    public float horizontal;
    public bool horn;
    public bool nitro;

    /// <summary>
    /// The vertical value comes first.
    /// </summary>
    public void SetAxis(float pVertical, float pHorizontal)
    {
        horizontal = pHorizontal;
        vertical = pVertical;
    }

    public void SetHorn(bool pHorn)
    {
        horn = pHorn;
    }

    public void SetNitro(bool pNitro)
    {
        nitro = pNitro;
    }
}
